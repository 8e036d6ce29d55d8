/*
 * Keeps one persistent game object that sets frame rate, multi-touch, screen sleep and logging at
 * startup, caps the screen width at 720 pixels with the same aspect, and then moves the game into
 * the title state. Start waits for that resolution change to land before it records the safe area,
 * starts the version download, initialises consent and checks whether another app's launch intent
 * exists. The downloaded number fills LastVersion, which the main menu compares with
 * CurrentVersion to decide whether to show its update button. State changes go through SetState
 * and land one frame later, and LoadMainMenu reports scene loading progress through
 * ProgressLoading.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Manager_Game : MonoBehaviour
{
	public static Manager_Game Instance = null;

	public eGame_Platform Platform;
	public int Origin_Height;
	public int Origin_Width;

	public bool IsInstalledJigsawPuzzle;

	/// <summary>
	/// SetState writes this a frame after the call, so code that reads it right after SetState
	/// still sees the old state.
	/// </summary>
	public eState_Game State = eState_Game.None;

	/// <summary>
	/// Awake builds this by removing the dots from the version string, so 1.2.3 becomes 123. A
	/// version string with anything but digits and dots makes int.Parse throw.
	/// </summary>
	public int CurrentVersion = -1;   // 현재 버전
	/// <summary>
	/// Stays -1 until the server reply parses, and -1 keeps the update button hidden.
	/// </summary>
	public int LastVersion = -1;


	/// <summary>
	/// Start sets this to the full screen, and Update then follows Screen.safeArea. The main menu
	/// uses its yMax to work out the notch height.
	/// </summary>
	public Rect SafeArea;

	/// <summary>
	/// LoadScene writes this as a 0 to 1 value while the main menu scene loads, and sets it to
	/// exactly 1 once loading is done.
	/// </summary>
	public float ProgressLoading;

	private void Awake()
	{
		if (Instance != null)
			Debug.LogError($"Duplicate : {name}");

		Instance = this;

		Application.targetFrameRate = 60;
		Input.multiTouchEnabled = true;

		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		Debug.unityLogger.logEnabled = false;

		// 최초 Initialize
		State = eState_Game.Initialize;

		CurrentVersion = int.Parse(Application.version.Replace(".", string.Empty));
		DontDestroyOnLoad(this.gameObject);
		Origin_Height = Screen.height;
		Origin_Width = Screen.width;
		Platform = eGame_Platform.Google;

		// Wider screens are scaled down with the same aspect. For example, 1080x2340 gives a ratio
		// of about 2.1667, so the request is 720x1560 in full screen.
		if (Screen.width > 720)
		{
			float fAspect = (float)Screen.height / (float)Screen.width;
			Screen.SetResolution(720, (int)(720 * fAspect), true);
		}


	}

	IEnumerator Start()
	{
		QualitySettings.shadowDistance = 150;

		if (Manager_Sound.Instance != null)
		{
			Manager_Sound.Instance.Play_BGM((int)eSound_BGM.InGame);
		}

		yield return 0;

		// SetResolution applies later, so wait until the width really drops before the safe area
		// and title state depend on it; after three seconds (a platform that ignores it) go on.
		float timeOut = 3.0f;
		while (Screen.width > 720 && timeOut > 0.0f)
		{
			timeOut -= 0.1f;
			yield return new WaitForSeconds(0.1f);
		}

		// Because SetState defers the write, State becomes Title on a later frame.
		SetState(eState_Game.Title);

		SafeArea = new Rect(0, 0, Screen.width, Screen.height);

		SafeArea = new Rect(0, 0, Screen.width, Screen.height);

		StartCoroutine(Check_Version());

		AdmobConsent.Instance.Init();

		Check_AppInstall();
	}

	void Check_AppInstall()
	{
		// Asks the Android package manager, through the Java bridge, for the other app's launch
		// intent. If the result is null or the call throws, IsInstalledJigsawPuzzle is set to
		// false; if an intent comes back, it is set to true.
		AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

		AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");


		string packageName = "com.quadatro.jigsawmaster";

		AndroidJavaObject launchIntent = null;

		AndroidJavaObject PackageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");

		try
		{
			launchIntent = PackageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", packageName);
		}
		catch (System.Exception e)
		{
			Debug.Log("exception" + e.Message);
		}
		if (launchIntent == null)
		{
			IsInstalledJigsawPuzzle = false;
		}
		else
		{
			IsInstalledJigsawPuzzle = true;
		}
	}

	IEnumerator Check_Version()
	{
		// The file name is built from the platform's enum number, so each platform reads its own
		// version file.
		string versionUrl = $"https://versions.example/{(int)Manager_Game.Instance.Platform}_bcp.txt";

		WWW www = new WWW(versionUrl);

		// The download is abandoned after about three seconds of frame time. On a timeout, an
		// error or an empty reply, LastVersion keeps its old value and the menu is not told
		// anything.
		float timeOut = 3.0f;
		bool failed = false;
		while (!(www.isDone))
		{
			if (timeOut < 0.0f)
			{
				failed = true;
				break;
			}

			timeOut -= Time.deltaTime;

			yield return 0;
		}

		if (!failed)
		{
			if ((!(www.isDone)) || (!string.IsNullOrEmpty(www.error)) || (www.bytesDownloaded == 0))
			{
				failed = true;
			}
			else
			{

				// The reply must be a bare integer in the same dot-free form as CurrentVersion;
				// for example, 124 against a local 123 marks an update. Any other text makes
				// int.Parse throw, which ends the coroutine.
				LastVersion = int.Parse(www.text);
				if (Manager_MainMenu.Instance != null)
				{
					// Show_VersionCheck(false) runs the version comparison, so the update button
					// can appear when the reply arrives. InitMenu and Refresh_List run the same
					// comparison later.
					Manager_MainMenu.Instance.Show_VersionCheck(false);
				}
			}
		}
	}

	private void Update()
	{
		// Comparing the rect every frame picks up any change in the reported safe area, such as
		// after a rotation.
		if (Screen.safeArea != SafeArea)
		{
			Debug.Log($"Change Safe Area : {Screen.safeArea}");
			SafeArea = Screen.safeArea;
		}
	}

	public void SetState(eState_Game state)
	{
		StartCoroutine(SetState_Process(state));
	}

	IEnumerator SetState_Process(eState_Game state)
	{
		yield return 0;

		this.State = state;
	}

	public void LoadMainMenu()
	{
		StartCoroutine(LoadScene());
	}

	IEnumerator LoadScene()
	{
		AsyncOperation oper = SceneManager.LoadSceneAsync((int)eScene.MainMenu);

		while (!oper.isDone)
		{
			ProgressLoading = Mathf.Clamp01(oper.progress / 1f);

			yield return 0;
		}

		ProgressLoading = 1;
	}

	/// <summary>
	/// 플랫폼에 맞는 분류의 주소를 리턴
	/// </summary>
	/// <returns>플랫폼 별 주소</returns>
	public string GetUrl_Jigsaw(string campaign = "")
	{
		// Only the Google case adds the campaign as a referrer parameter. A platform with no case
		// returns an empty string.
		string sUrl = String.Empty;

		switch (Manager_Game.Instance.Platform)
		{
			case eGame_Platform.Google:
				sUrl = $"market://details?id=com.quadatro.jigsawmaster&referrer=utm_source%3Dblockpuzzlecity%26utm_campaign%3D{campaign}";
				break;
			case eGame_Platform.iPhone:
			case eGame_Platform.iPad:
				sUrl = "itms-apps://itunes.apple.com/app/id1203195517";
				break;
		}

		return sUrl;
	}

	/// <summary>
	/// 플랫폼에 맞는 분류의 주소를 리턴
	/// </summary>
	/// <returns>플랫폼 별 주소</returns>
	public string GetUrl_PuzzleCity(string campaign = "")
	{
		// Works like GetUrl_Jigsaw but points at a different store entry. The campaign reaches
		// only the Google URL; the menu's update notice passes "update".
		string sUrl = String.Empty;

		switch (Manager_Game.Instance.Platform)
		{
			case eGame_Platform.Google:
				sUrl = $"market://details?id=com.quadatro.bpc&referrer=utm_source%3Dblockpuzzlecity%26utm_campaign%3D{campaign}";
				break;
			case eGame_Platform.iPhone:
			case eGame_Platform.iPad:
				sUrl = "itms-apps://itunes.apple.com/app/id1203195517";
				break;
		}

		return sUrl;
	}
}
