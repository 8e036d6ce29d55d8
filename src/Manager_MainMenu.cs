/*
 * Runs the main menu scene. It fills the settings widgets from Document.Instance.UserSetting and
 * writes changes back, lays the menu pages out side by side, and turns city, level and stage taps
 * into Document indices and Control_MenuDrag page moves. Start initialises three native ad
 * controls one second apart, then waits for a consent status and for Manager_Game to reach
 * MainMenu before it sets up the consent button, the touch cameras and the fade-in. Starting a
 * stage fades out, switches the game state and hides the menu root. ReturnStage undoes that: it
 * may ask for a rating, refreshes the pages and sets the state back to MainMenu.
 */
using DG.Tweening;
using DG.Tweening.Core;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Manager_MainMenu : MonoBehaviour
{
	public static Manager_MainMenu Instance = null;

	public List<RectTransform> List_ResizeImages = new List<RectTransform>();                    // 리사이즈 목록

	public Button Button_EUGDPR;

	public Admob_NativeAdvanced[] Control_Natives;

	public Control_MainMenuDrag Control_MenuDrag;

	/// <summary>
	/// Indexed by eMenu_Type values. Refresh_List reads indices 0 to 3, so it needs at least four
	/// entries.
	/// </summary>
	public List<ControlMenu> List_Menes = new List<ControlMenu>();

	public TextMeshProUGUI Text_Navigation;

	public GameObject BG_QuestClear;
	public TextMeshProUGUI Text_QuestClear;

	public Transform Image_CurrentStage;

	public RectTransform Rect_MainMenu;

	/// <summary>
	/// The Escape handler in Update reads this: a value of 0 or less opens the exit popup.
	/// </summary>
	public int MenuIndex;

	public int Current_Stage = -1;
	/// <summary>
	/// -1 means there is no page to go back to. Escape moves to this page and then resets it to -1.
	/// </summary>
	public int PrevMenuIndex = -1;

	public eStage_City Current_City;
	public int Current_Level;

	public Text Text_Debug;

	public GameObject Obj_Root_MainMenu;

	public Toggle Toggle_Graphic;

	public Slider Slider_Music;
	public Slider Slider_Effect;

	public Dropdown Dropdown_Language;

	public RectTransform Prefab_Page_CityObject;

	public RectTransform RectSize_ScrollView;                                          // 스크롤 전체 사이즈

	public Button Button_TitleFade;

	public Camera Camera_Menu;
	public Camera Camera_Game;

	public CanvasScaler CanvasScaler_Menu;

	public RectTransform RectMenu;
	public RectTransform RectNorchBG;
	public RectTransform RectOver;

	/// <summary>
	/// Height of the top unsafe strip in canvas units, computed in InitMenu.
	/// </summary>
	public int NorchSize;
	/// <summary>
	/// Distance between pages: the main menu width plus 200. Page i sits at x = i * MenuSize.
	/// </summary>
	public int MenuSize;

	public UI_Button Button_NewVersion;

	private void Awake()
	{
		Instance = this;
	}

	private IEnumerator Start()
	{
		if (!Document.Instance.isMapEditor)
		{
			// Indexes Control_Natives 0 to 2 and waits a second after each Init. Outside the map
			// editor, the menu is therefore built only after about three seconds.
			for (int i = 0; i < 3; ++i)
			{
				Control_Natives[i].Init();
				yield return new WaitForSeconds(1f);
			}
		}

		InitMenu();

		// Pages are placed after this frame end using the MenuSize that InitMenu computed. For
		// example, a 1080 wide menu gives a MenuSize of 1280, so page 2 sits at x 2560.
		yield return new WaitForEndOfFrame();

		for (int i = 0; i < List_Menes.Count; i++)
		{
			List_Menes[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(i * MenuSize, List_Menes[i].GetComponent<RectTransform>().anchoredPosition.y);
			List_Menes[i].Init();
		}

		// Both waits check once per frame with no timeout. The consent button, touch cameras and
		// fade-in are set up only after a consent status exists and the game state is MainMenu.
		while (AdmobConsent.Instance.ConsentStatus == ConsentStatus.None)
		{
			yield return 0;
		}

		while (Manager_Game.Instance.State != eState_Game.MainMenu)
		{
			yield return 0;
		}

		if (AdmobConsent.Instance.IsEEA)
		{
			Button_EUGDPR.onClick.AddListener(AdmobConsent.Instance.Show_ConsentForm);
			Button_EUGDPR.transform.parent.gameObject.SetActive(true);
		}
		else
		{
			Button_EUGDPR.transform.parent.gameObject.SetActive(false);
		}

		Manager_Touch.Instance.SetCamera(Camera_Menu, Camera_Game);

		Manager_Fade.FadeOff(null, 0.5f);

		Update_Navigation();

		yield return 0;
		yield return 0;
		yield return 0;
	}

	private void InitMenu()
	{
		// The badge is hidden at zero and otherwise shows the count. OnChange_QuestClearCount
		// applies the same rule when the count changes.
		if (0 == Document.Instance.ClearQuestCount)
		{
			BG_QuestClear.SetActive(false);
		}
		else
		{
			BG_QuestClear.SetActive(true);
			Text_QuestClear.text = $"{Document.Instance.ClearQuestCount}";
		}

		// The handler is subscribed before Check_QuestClear runs, so a count change found by that
		// call also reaches the badge.
		Document.Instance.OnChange_QuestClearCount += OnChange_QuestClearCount;
		Document.Instance.Check_QuestClear();

		Toggle_Graphic.isOn = Document.Instance.UserSetting.IsGraphicHigh;

		Toggle_Graphic.onValueChanged.AddListener((isOn) =>
		{
			Document.Instance.UserSetting.IsGraphicHigh = isOn;

			if (isOn)
				Manager_Sound.Instance.Play_Effect(eSound_Effect.Toggle_On);
			else
				Manager_Sound.Instance.Play_Effect(eSound_Effect.Toggle_Off);
		});

		Slider_Music.value = Document.Instance.UserSetting.Volume_BGM;
		Slider_Effect.value = Document.Instance.UserSetting.Volume_Effect;

		// Slider values are cast to whole numbers. Manager_Sound multiplies them by 0.01, so 50
		// becomes a volume of 0.5.
		Slider_Music.onValueChanged.AddListener((arg0) =>
		{
			Document.Instance.UserSetting.Volume_BGM = (int)arg0;
			Manager_Sound.Instance.SetBGMVolume();
		});

		Slider_Effect.onValueChanged.AddListener((arg0) =>
		{
			Document.Instance.UserSetting.Volume_Effect = (int)arg0;
			// Playing a click on each change lets the player hear the new effect volume.
			Manager_Sound.Instance.Play_Effect(eSound_Effect.Click);
		});

		MenuSize = (int)(Rect_MainMenu.rect.width + 200);

		Show_VersionCheck(false);


		// The scale from screen pixels to canvas units uses only height. For example, a 2400 high
		// screen with a 1920 reference height gives 1.25. A safe area ending at 2300 leaves 100
		// pixels, so NorchSize is 80.
		float fWorldScaleFactor = Screen.height / CanvasScaler_Menu.referenceResolution.y;

		float fUnsafeHeight = Screen.height - Manager_Game.Instance.SafeArea.yMax;

		NorchSize = (int)(fUnsafeHeight / fWorldScaleFactor);

		// The menu's bottom offset and the notch background's top offset both take the notch size.
		RectMenu.offsetMin = new Vector2(RectMenu.offsetMin.x, NorchSize);
		RectNorchBG.offsetMax = new Vector2(RectNorchBG.offsetMax.x, NorchSize);

		Control_Natives[0].SetEnable_Collider();
	}

	public void ReturnStage(int nTargetMenu)
	{
		Debug.LogWarning($"Return Stage : {nTargetMenu}");

		int nLog = Document.Instance.GetLog(eQuest_Type.Review);

		// 레이트 디스
		if (nLog >= 30 && nLog <= 999)
		{
			// Either answer sets the review log to 1000, which is above the 30 to 999 range that
			// shows this prompt.
			Manager_Popup.CreatePopup_YesNo($"Rate this game", "Rate This Game, if you Like it", () =>
			{
				OnClick_RateThisGame();
			}, () =>
			{
				Document.Instance.SetLog_Set(eQuest_Type.Review.ToString(), 1000);
				Document.Instance.UserData.IsReview = false;
			});
		}

		Instance.Obj_Root_MainMenu.SetActive(true);

		if (nTargetMenu != -1)
		{
			Instance.SetMenu(nTargetMenu);
		}

		Control_Natives[0].SetEnable_Collider();

		Refresh_List();

		// State returns to MainMenu a frame later, and from then on Update handles Escape again.
		Manager_Game.Instance.SetState(eState_Game.MainMenu);
	}

	public void Show_VersionCheck(bool bHide = false)
	{
		if (bHide)
		{
			Button_NewVersion.gameObject.SetActive(false);
			return;
		}

		// 버전 비교
		if (Manager_Game.Instance.CurrentVersion < Manager_Game.Instance.LastVersion)
		{
			// 버전이 낮다
			Button_NewVersion.gameObject.SetActive(true);
		}
		else
		{
			// 최신 버전이다
			Button_NewVersion.gameObject.SetActive(false);
		}
	}

	public void OnClick_NoticeVersion()
	{
		Manager_Popup.CreatePopup_OK($"Update New version", $"Update new version.\nDownload Now", "Download", () =>
		{
			Application.OpenURL(Manager_Game.Instance.GetUrl_PuzzleCity("update"));
		}, null);
	}

	public void OnChange_QuestClearCount()
	{
		if (0 == Document.Instance.ClearQuestCount)
		{
			BG_QuestClear.SetActive(false);
		}
		else
		{
			BG_QuestClear.SetActive(true);
			Text_QuestClear.text = $"{Document.Instance.ClearQuestCount}";
		}
	}

	public void SetMenu(int nMenu)
	{
		Control_MenuDrag.PlaceMenu(nMenu);
	}

	void ResizeImages()
	{
		for (int i = 0; i < List_ResizeImages.Count; ++i)
		{
			RectTransform rect = List_ResizeImages[i];

			if (0 == i)
			{
				float fSizeX = Rect_MainMenu.rect.width - 80;
				float multiple = fSizeX / rect.rect.width;

				Debug.Log(fSizeX);
				Debug.Log(multiple);
				Debug.Log(rect.rect.height);

				rect.sizeDelta = new Vector2(fSizeX, multiple * rect.rect.height);
			}
		}
	}

	private void Update()
	{
		// Escape is ignored outside the MainMenu state.
		if (Manager_Game.Instance.State == eState_Game.MainMenu)
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				if (Manager_Popup.Instance.IsShowPopup)
				{
					Manager_Popup.ReleaseLast();
				}
				else
				{
					if (Control_3DWorld.Instance.Orientation == DeviceOrientation.Portrait)
					{
						// Opens the exit popup when on the first page or when no previous page is
						// stored. Otherwise it goes back and clears the stored page, so a second
						// Escape opens the exit popup.
						if (MenuIndex <= 0 || this.PrevMenuIndex == -1)
						{
							Manager_Sound.Instance.Play_Effect(eSound_Effect.Back);
							Manager_Popup.CreatePopup_Exit();
						}
						else
						{
							Manager_Sound.Instance.Play_Effect(eSound_Effect.Back);
							SetMenu(this.PrevMenuIndex);
							PrevMenuIndex = -1;
						}
					}
					else
					{
						// In any orientation other than portrait, Escape zooms the map instead.
						Manager_Sound.Instance.Play_Effect(eSound_Effect.Click);
						Control_3DWorld.Instance.OnClick_MapZoomIn();
					}
				}
			}
		}
	}

	public void Refresh_List(int nMenuIndex)
	{
		List_Menes[nMenuIndex].ChangeData();
	}

	/// <summary>
	/// Recomputes the update button, then refreshes pages 0 to 2. Check_QuestClear runs before page
	/// 3 is refreshed, so that page uses the updated quest state.
	/// </summary>
	public void Refresh_List()
	{
		Show_VersionCheck(false);

		List_Menes[0].ChangeData();
		List_Menes[1].ChangeData();
		List_Menes[2].ChangeData();

		Document.Instance.Check_QuestClear();
		List_Menes[3].ChangeData();
	}

	public void OnClick_City(int nCityIndex)
	{
		// Tapping the city that is already chosen only slides to the level page.
		if (Document.Instance.CityIndex == nCityIndex)
		{
			Control_MenuDrag.PlaceMenu((int)eMenu_Type.Level);
		}
		else
		{
			Document.Instance.CityIndex = nCityIndex;
			Document.Instance.LevelIndex = 0;

			// LevelIndex starts at 0 and moves to the first level that is not cleared, so it stays
			// 0 if all levels are cleared. For example, with levels 0 and 1 cleared and level 2
			// not, it becomes 2.
			for (int i = 0; i < Document.Instance.CurrentCity.List_Levels.Count; i++)
			{
				if (Document.Instance.IsClearLevel(Document.Instance.CurrentCity.List_Levels[i]) == false)
				{
					Document.Instance.LevelIndex = i;
					break;
				}
			}

			Refresh_List();
			Control_MenuDrag.PlaceMenu((int)eMenu_Type.Level);

			Update_Navigation();
		}
	}

	private void Update_Navigation()
	{
		Text_Navigation.text = $"{Document.Instance.CurrentCity.Name} - {Document.Instance.CurrentLevel.Name}";
	}

	public void OnClick_Level(int nLevelIndex)
	{
		Document.Instance.LevelIndex = nLevelIndex;

		Control_MenuDrag.PlaceMenu((int)eMenu_Type.Stage);

		// Only the stage page is refreshed, because a level tap changes only which stages it
		// lists.
		List_Menes[(int)eMenu_Type.Stage].ChangeData();

		Update_Navigation();
	}

	public void OnClick_Stage(int nStageIndex)
	{
		Debug.Log($"OnClick_Stage : {nStageIndex}");

		// Stage taps outside portrait do nothing. In portrait, every native ad collider is
		// disabled before the game starts.
		if (Control_3DWorld.Instance.Orientation == DeviceOrientation.Portrait)
		{
			for (int i = 0; i < Control_Natives.Length; i++)
			{
				Control_Natives[i].SetDisable_Collier();
			}

			GameStart(nStageIndex);
		}
	}

	void GameStart(int nStageIndex)
	{
		// ReleaseMenu and StartGame run in the callback given to FadeOnOff, so the menu is hidden
		// and the stage begins inside the fade.
		Manager_Fade.FadeOnOff(() =>
		{
			ReleaseMenu();

			Manager_Stage.Instance.StartGame(nStageIndex);
		},
		null, 0.5f);
	}

	public void ReleaseMenu()
	{
		Manager_Game.Instance.SetState(eState_Game.Game);

		Control_3DWorld.Instance.Hide();
		Manager_Popup.Instance.Set_Camera_Game();

		Obj_Root_MainMenu.SetActive(false);
	}

	public void OnClick_RateThisGame()
	{
		// Only on Google does this open a store page. On every platform it sets the review log to
		// 1000 and IsReview to true, so the ReturnStage prompt stops appearing.
		if (Manager_Game.Instance.Platform == eGame_Platform.Google)
		{
			Application.OpenURL(Manager_Game.Instance.GetUrl_PuzzleCity());

			Document.Instance.UserData.IsReview = true;
		}

		Document.Instance.SetLog_Set(eQuest_Type.Review.ToString(), 1000);
		Document.Instance.UserData.IsReview = true;
	}

	public void OnClick_MoreGames()
	{
		string url = string.Empty;

		// A platform with no case leaves url empty when it is passed to OpenURL.
		switch (Manager_Game.Instance.Platform)
		{
			case eGame_Platform.Google:
				url = "market://search?q=pub:GB Games";
				break;
			case eGame_Platform.iPhone:
			case eGame_Platform.iPad:
				url = "itms-apps://itunes.apple.com/developer/bradanix/id420153373?mt=8";
				break;
		}

		Application.OpenURL(url);
	}
}
