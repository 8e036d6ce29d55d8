using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using TMPro;

/// <summary>
/// Start class: builds the objects each eScene holds and sets the references the scripts read, as
/// the scene files would (they are not in the repository). Art is blank placeholders. The player
/// calls Build for scene 0 at start and again for each scene SceneManager.LoadSceneAsync asks for.
/// </summary>
public partial class Manager_Scene
{
	// Reference resolution of every canvas (portrait 1080x1920, as Manager_Popup.Set_Camera_UI).
	static readonly Vector2 ReferenceResolution = new Vector2(1080, 1920);

	static Sprite m_BlankSprite;

	public static void Build(int sceneIndex)
	{
		m_BlankSprite = null;

		switch ((eScene)sceneIndex)
		{
			case eScene.Title:
				Build_Title();
				break;
			case eScene.MainMenu:
				Build_MainMenu();
				break;
		}
	}

	#region Title

	static void Build_Title()
	{
		// Manager_Game keeps its own GameObject with DontDestroyOnLoad, so the managers that outlive
		// the title sit on children of it. AdmobConsent's object keeps its name: the consent
		// plugin sends Recv_ConsentStatus to "AdmobConsent".
		GameObject root = new GameObject("Manager_Game");
		root.AddComponent<Manager_Game>();
		Child("Database", root.transform).AddComponent<Database>();
		Child("Document", root.transform).AddComponent<Document>();
		Child("AdmobConsent", root.transform).AddComponent<AdmobConsent>();
		Child("Admob", root.transform).AddComponent<Admob>();
		Build_Sound(root.transform);
		Child("EventSystem", root.transform).AddComponent<EventSystem>();

		// Control_Title keeps its own GameObject with DontDestroyOnLoad, so its canvas is a root.
		Canvas canvas = Make_Canvas("Canvas_Title", null, RenderMode.ScreenSpaceOverlay, null);
		Control_Title title = canvas.gameObject.AddComponent<Control_Title>();

		title.Image_Title = new Image[3];
		title.Image_Title[0] = Add_Image(Stretch("Image_Title_BG", canvas.transform), Color.white);
		title.Image_Title[1] = Add_Image(UI("Image_Title_Logo", canvas.transform, Center, Center, new Vector2(0, 300), new Vector2(800, 400)), Color.white);
		title.Image_Title[2] = Add_Image(UI("Image_Title_LogoFill", canvas.transform, Center, Center, new Vector2(0, 300), new Vector2(800, 400)), Color.white);

		title.Slider_Loading = Make_Slider("Slider_Loading", canvas.transform, new Vector2(0.5f, 0), new Vector2(0.5f, 0), new Vector2(0, 300), new Vector2(800, 40), 1);

		title.Text_TapToContinue = Add_TMP(UI("Text_TapToContinue", canvas.transform, new Vector2(0.5f, 0), new Vector2(0.5f, 0), new Vector2(0, 300), new Vector2(800, 100)), "TAP TO CONTINUE");
		title.Text_TapToContinue.gameObject.SetActive(false);

		title.ImageFade = Add_Image(Stretch("ImageFade", canvas.transform), Color.black);
	}

	/// <summary>
	/// One AudioSource per eSound_BGM / eSound_Effect index, named after the enum member. BGMs go up
	/// to index 2: the city plays 1 by day and 2 by night. BGMs loop.
	/// </summary>
	static void Build_Sound(Transform parent)
	{
		GameObject obj = Child("Manager_Sound", parent);
		Manager_Sound sound = obj.AddComponent<Manager_Sound>();

		for (int i = 0; i < 3; i++)
		{
			AudioSource bgm = Make_Audio("BGM_" + Name_Enum(typeof(eSound_BGM), i), obj.transform, 300);
			bgm.loop = true;
			sound.BGMs.Add(bgm);
		}

		int nEffect = Count_Enum(typeof(eSound_Effect));
		for (int i = 0; i < nEffect; i++)
		{
			sound.Effects.Add(Make_Audio("Effect_" + Name_Enum(typeof(eSound_Effect), i), obj.transform, 1));
		}
	}

	#endregion

	#region Helpers

	static readonly Vector2 Center = new Vector2(0.5f, 0.5f);
	static readonly Vector2 Top = new Vector2(0.5f, 1);
	static readonly Vector2 Bottom = new Vector2(0.5f, 0);

	/// <summary>
	/// Highest value + 1 of an int enum: the length of a list indexed by it.
	/// </summary>
	static int Count_Enum(Type type)
	{
		int nCount = 0;
		foreach (object value in Enum.GetValues(type))
		{
			nCount = Math.Max(nCount, Convert.ToInt32(value) + 1);
		}
		return nCount;
	}

	static string Name_Enum(Type type, int nValue)
	{
		return Enum.IsDefined(type, nValue) ? Enum.GetName(type, nValue) : nValue.ToString();
	}

	/// <summary>
	/// A plain GameObject under parent (a root when parent is null).
	/// </summary>
	static GameObject Child(string name, Transform parent)
	{
		GameObject obj = new GameObject(name);
		if (parent != null)
		{
			obj.transform.SetParent(parent, false);
		}
		return obj;
	}

	/// <summary>
	/// A UI object under parent, anchored between anchorMin and anchorMax, at pos with sizeDelta size.
	/// </summary>
	static GameObject UI(string name, Transform parent, Vector2 anchorMin, Vector2 anchorMax, Vector2 pos, Vector2 size)
	{
		GameObject obj = new GameObject(name, typeof(RectTransform));
		if (parent != null)
		{
			obj.transform.SetParent(parent, false);
		}
		RectTransform rect = obj.GetComponent<RectTransform>();
		rect.anchorMin = anchorMin;
		rect.anchorMax = anchorMax;
		rect.anchoredPosition = pos;
		rect.sizeDelta = size;
		return obj;
	}

	/// <summary>
	/// A UI object filling its parent, inset by the given margins.
	/// </summary>
	static GameObject Stretch(string name, Transform parent, float left = 0, float bottom = 0, float right = 0, float top = 0)
	{
		GameObject obj = UI(name, parent, Vector2.zero, Vector2.one, Vector2.zero, Vector2.zero);
		RectTransform rect = obj.GetComponent<RectTransform>();
		rect.offsetMin = new Vector2(left, bottom);
		rect.offsetMax = new Vector2(-right, -top);
		return obj;
	}

	/// <summary>
	/// A strip along the top (bAtTop) or bottom edge of parent, fHeight high, full width.
	/// </summary>
	static GameObject Edge(string name, Transform parent, bool bAtTop, float fHeight, float fOffset = 0)
	{
		Vector2 anchor = bAtTop ? Top : Bottom;
		GameObject obj = UI(name, parent, new Vector2(0, anchor.y), new Vector2(1, anchor.y), new Vector2(0, bAtTop ? -fOffset : fOffset), new Vector2(0, fHeight));
		obj.GetComponent<RectTransform>().pivot = anchor;
		return obj;
	}

	static RectTransform Rect(GameObject obj)
	{
		return obj.GetComponent<RectTransform>();
	}

	static Sprite BlankSprite()
	{
		if (m_BlankSprite == null)
		{
			m_BlankSprite = Named_Sprite("Sprite_Blank");
		}
		return m_BlankSprite;
	}

	static Material Make_Material(string name)
	{
		Material material = new Material(Shader.Find("Standard"));
		material.name = name;
		return material;
	}

	/// <summary>
	/// An AudioSource with a silent placeholder clip nSeconds long.
	/// </summary>
	static AudioSource Make_Audio(string name, Transform parent, int nSeconds)
	{
		AudioSource source = Child(name, parent).AddComponent<AudioSource>();
		source.clip = AudioClip.Create(name, 44100 * nSeconds, 1, 44100, false);
		return source;
	}

	static Image Add_Image(GameObject obj, Color color)
	{
		Image image = obj.AddComponent<Image>();
		image.sprite = BlankSprite();
		image.color = color;
		return image;
	}

	static RawImage Add_RawImage(GameObject obj)
	{
		RawImage image = obj.AddComponent<RawImage>();
		image.texture = new Texture2D(4, 4, TextureFormat.RGB24, false);
		return image;
	}

	static Text Add_Text(GameObject obj, string text)
	{
		Text label = obj.AddComponent<Text>();
		label.text = text;
		return label;
	}

	static TextMeshProUGUI Add_TMP(GameObject obj, string text)
	{
		TextMeshProUGUI label = obj.AddComponent<TextMeshProUGUI>();
		label.text = text;
		return label;
	}

	/// <summary>
	/// A UI_Button with its Image as target graphic, an optional TMP label child and an optional
	/// click listener (what the inspector's OnClick list holds).
	/// </summary>
	static UI_Button Make_Button(string name, Transform parent, Vector2 anchorMin, Vector2 anchorMax, Vector2 pos, Vector2 size, string label, UnityAction action)
	{
		GameObject obj = UI(name, parent, anchorMin, anchorMax, pos, size);
		UI_Button button = obj.AddComponent<UI_Button>();
		button.targetGraphic = Add_Image(obj, Color.white);
		button.Click_Sound = (int)eSound_Effect.Click;
		if (label != null)
		{
			Add_TMP(Stretch("Text", obj.transform), label);
		}
		if (action != null)
		{
			button.onClick.AddListener(action);
		}
		return button;
	}

	static Slider Make_Slider(string name, Transform parent, Vector2 anchorMin, Vector2 anchorMax, Vector2 pos, Vector2 size, float fMax)
	{
		GameObject obj = UI(name, parent, anchorMin, anchorMax, pos, size);
		Slider slider = obj.AddComponent<Slider>();
		slider.targetGraphic = Add_Image(obj, Color.white);
		slider.maxValue = fMax;
		return slider;
	}

	static Toggle Make_Toggle(string name, Transform parent, Vector2 anchorMin, Vector2 anchorMax, Vector2 pos, Vector2 size, string label)
	{
		GameObject obj = UI(name, parent, anchorMin, anchorMax, pos, size);
		Toggle toggle = obj.AddComponent<Toggle>();
		toggle.targetGraphic = Add_Image(obj, Color.white);
		Add_TMP(Stretch("Text", obj.transform), label);
		return toggle;
	}

	/// <summary>
	/// A root canvas (under parent, if any) scaled to the reference resolution.
	/// </summary>
	static Canvas Make_Canvas(string name, Transform parent, RenderMode mode, Camera camera)
	{
		GameObject obj = new GameObject(name, typeof(RectTransform));
		if (parent != null)
		{
			obj.transform.SetParent(parent, false);
		}
		Canvas canvas = obj.AddComponent<Canvas>();
		canvas.renderMode = mode;
		canvas.worldCamera = camera;
		obj.AddComponent<CanvasScaler>().referenceResolution = ReferenceResolution;
		return canvas;
	}

	static Camera Make_Camera(string name, Transform parent, float fSize, float fDepth)
	{
		Camera camera = Child(name, parent).AddComponent<Camera>();
		camera.orthographicSize = fSize;
		camera.depth = fDepth;
		return camera;
	}

	#endregion
}
