using UnityEngine;
public class UI_ProgressBar : MonoBehaviour
{
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }
}
