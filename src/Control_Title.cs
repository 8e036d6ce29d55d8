/*
 * Runs the title screen. Start fades in from black once the game reaches the Title state, plays
 * the "StartTitle" tweens and fills the third title image, then asks Manager_Game to load the main
 * menu. Update then moves through Loading, Wait, Fade and End. It mirrors load progress on the
 * slider and shows the tap prompt near completion. On a press it fades to black, switches the game
 * to MainMenu and destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class Control_Title : MonoBehaviour
{
    public Image[] Image_Title;
    public Slider Slider_Loading;

    public static Control_Title Instance = null;
    public eState_Title State = eState_Title.Start;

    public Image ImageFade;
    public TextMeshProUGUI Text_TapToContinue;

    void Awake()
    {
        Instance = this;
        // Kept alive across the main-menu load so that Update can track progress and run the final
        // fade.
        DontDestroyOnLoad(gameObject);
    }

    IEnumerator Start()
    {
        ImageFade.color = Color.black;
        // The fill starts empty and is animated to full below.
        Image_Title[2].fillAmount = 0;

        yield return new WaitUntil(() => Manager_Game.Instance.State == eState_Game.Title);
        DOTween.Play("StartTitle");
        ImageFade.DOFade(0, 0.3f);
        State = eState_Title.Start;
        
        yield return new WaitForSeconds(0.3f);
        // The fill starts 2 seconds after this call and lasts 1.5 seconds, so loading begins at
        // the moment the fill starts to animate.
        Image_Title[2].DOFillAmount(1, 1.5f).SetEase(Ease.OutQuint).SetDelay(2);
        yield return new WaitForSeconds(2);

        // Actived - Loading Screen
        State = eState_Title.Loading;
        Manager_Game.Instance.LoadMainMenu();
    }

    private void Update()
    {
        if(State == eState_Title.Loading)
        {
            Slider_Loading.value = Manager_Game.Instance.ProgressLoading;
            // At 0.98 or above the slider is swapped for the tap prompt, and moving to Wait stops
            // this branch from running again.
            if(Manager_Game.Instance.ProgressLoading >= 0.98f)
            {
                Slider_Loading.gameObject.SetActive(false);
                Text_TapToContinue.gameObject.SetActive(true);
                Manager_Sound.Instance.Play_Effect(eSound_Effect.Popup_Dingdong);

                State = eState_Title.Wait;
            }
        }
        else if(State == eState_Title.Wait)
        {
            // Checks that the button is held, not a fresh press; switching to Fade at once keeps
            // the fade from starting again on later frames.
            if(Input.GetMouseButton(0))
            {
                State = eState_Title.Fade;
                ImageFade.DOFade(1, 0.5f).OnComplete(() =>
                {
                    State = eState_Title.End;
                    Manager_Game.Instance.SetState(eState_Game.MainMenu);

                    // Destroyed only after the state change, because DontDestroyOnLoad would
                    // otherwise keep it around.
                    Destroy(gameObject);
                });
            }
        }
    }
}
