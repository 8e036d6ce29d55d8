using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// The MainMenu scene: the menus and their pages, the 3D city with its cameras, the stage root,
/// the popups, touch, resources and fade.
/// </summary>
public partial class Manager_Scene
{
	static readonly Color Color_Panel = new Color(0.9f, 0.9f, 0.9f, 1);
	static readonly Color Color_Button = new Color32(140, 140, 140, 255);
	static readonly string[] MenuNames = new string[] { "City", "Level", "Stage", "Quest" };
	const int MenuIndex_Quest = 3;

	static void Build_MainMenu()
	{
		// Prefabs are active children of this inactive root: they never run, and Instantiate
		// gives active clones.
		GameObject prefabs = new GameObject("Prefabs");
		prefabs.SetActive(false);

		// The UI camera; it sits far below the 3D city so the city's rays never reach the menus.
		Camera cameraMenu = Make_Camera("Camera_Menu", null, ReferenceResolution.y / 2, 0);
		cameraMenu.tag = "MainCamera";
		cameraMenu.transform.localPosition = new Vector3(0, -5000, 0);

		new GameObject("Manager_Touch").AddComponent<Manager_Touch>();
		Build_Fade();
		Manager_World manager = new GameObject("Manager_World").AddComponent<Manager_World>();
		Manager_Resource resource = Build_Resource();

		Control_3DWorld world = Build_3DWorld(prefabs.transform);
		Build_City(world, manager, prefabs.transform);
		Manager_Stage stage = Build_Stage(resource, prefabs.transform);
		// The popup canvas comes after the menu's so that it draws over it.
		Manager_MainMenu menu = Build_Menu(cameraMenu, stage.Control_Dock.GameCamera, world, prefabs.transform);
		menu.Control_Natives[2] = Build_Popup(cameraMenu, stage.Control_Dock.GameCamera, world, prefabs.transform);
	}

	static void Build_Fade()
	{
		Canvas canvas = Make_Canvas("Canvas_Fade", null, RenderMode.ScreenSpaceOverlay, null);
		Manager_Fade fade = canvas.gameObject.AddComponent<Manager_Fade>();
		fade.Image_Fade = Add_Image(Stretch("Image_Fade", canvas.transform), Color.black);
		fade.Image_Fade.gameObject.SetActive(false);
	}

	static Manager_Resource Build_Resource()
	{
		Manager_Resource resource = new GameObject("Manager_Resource").AddComponent<Manager_Resource>();
		resource.Mat_GrayScale = Make_Material("Mat_GrayScale");
		resource.Mat_DefaultSprite = Make_Material("Mat_DefaultSprite");

		// One map picture and one flag per city of the data (Database outlives the title).
		for (int i = 0; i < Database.Instance.List_City.Count; i++)
		{
			resource.List_CityTextures.Add(new Texture2D(4, 4, TextureFormat.RGB24, false));
			resource.List_CityFlagSprites.Add(BlankSprite());
		}
		return resource;
	}

	#region 3D World

	/// <summary>
	/// Control_3DWorld on a root holding the world: sun, live map, the land the map drag hits, the
	/// pan target with the three map cameras, and the canvas drawn by Camera_3DUI over the map
	/// viewport (capture image, zoom buttons, logo, icon roots, banner); Build_City adds the cities
	/// and the banner cameras.
	/// </summary>
	static Control_3DWorld Build_3DWorld(Transform prefabs)
	{
		GameObject root = new GameObject("Control_3DWorld");
		Control_3DWorld world = root.AddComponent<Control_3DWorld>();

		world.Obj_Root_World3D = Child("Root_World3D", root.transform);
		Transform root3D = world.Obj_Root_World3D.transform;

		world.SunLight = Child("SunLight", root3D).AddComponent<Hessburg.SunLight>();
		world.Material_Window = Make_Material("Mat_City_Window");
		world.Material_Lamp = Make_Material("Mat_City_Lamp");

		world.ActiveMap = Child("ActiveMap", root3D);

		BoxCollider land = Child("Land", root3D).AddComponent<BoxCollider>();
		land.center = new Vector3(0, -0.5f, 0);
		land.size = new Vector3(50000, 1, 50000);
		world.Collider_Land = land;

		world.Camera_Target = Child("Camera_Target", root3D);
		world.Camera_Map = Make_MapCamera("Camera_Map", world.Camera_Target.transform, 10);
		world.Camera_Animation = Make_MapCamera("Camera_Animation", world.Camera_Target.transform, 11);
		world.Camera_3DUI = Make_MapCamera("Camera_3DUI", world.Camera_Target.transform, 12);
		// Camera_3DUI draws only the UI over the map; the city is drawn by the map cameras.
		world.Camera_3DUI.cullingMask = 1 << LayerMask.NameToLayer("UI");

		Canvas canvas = Make_Canvas("Canvas_3DUI", root3D, RenderMode.ScreenSpaceCamera, world.Camera_3DUI);
		world.RectTransform_CanvasUI = Rect(canvas.gameObject);

		// The low-graphics capture: off until the first capture swaps it in for the live map.
		world.Image_Render = Add_RawImage(Stretch("Image_Render", canvas.transform));
		world.Image_Render.gameObject.SetActive(false);

		GameObject worldUI = Stretch("WorldUI", canvas.transform);
		world.RectTransform_WorldUI = Rect(worldUI);
		GameObject fill = Stretch("Rect_Fill", worldUI.transform);
		world.Rect_Fill = fill.AddComponent<RotatedNodeFillParent>();
		world.Rect_OnlyPortrait = Rect(Stretch("Rect_OnlyPortrait", fill.transform));
		world.Root_InfoIcon = Rect(Stretch("Root_InfoIcon", fill.transform));
		world.Root_NewIcon = Rect(Stretch("Root_NewIcon", fill.transform));

		world.Obj_GameLogo = Add_Image(UI("Obj_GameLogo", fill.transform, new Vector2(0, 1), new Vector2(0, 1), new Vector2(220, -100), new Vector2(400, 160)), Color.white).gameObject;

		Vector2 corner = new Vector2(1, 0);
		world.Button_ZoomIn = Make_Button("Button_ZoomIn", fill.transform, corner, corner, new Vector2(-100, 100), new Vector2(140, 140), null, world.OnClick_MapZoomIn);
		world.Button_ZoomOut = Make_Button("Button_ZoomOut", fill.transform, corner, corner, new Vector2(-100, 100), new Vector2(140, 140), null, world.OnClick_MapZoomIn);

		// The banner panel stays transparent and closed until the banner view opens it.
		GameObject banner = UI("Banner", fill.transform, Bottom, Bottom, new Vector2(0, 150), new Vector2(900, 200));
		world.RectTrans_Banner = Rect(banner);
		CanvasGroup group = banner.AddComponent<CanvasGroup>();
		group.alpha = 0;
		group.interactable = false;
		world.Button_Banner_Install = Make_Button("Button_Banner_Install", banner.transform, new Vector2(1, 0.5f), new Vector2(1, 0.5f), new Vector2(-160, 0), new Vector2(260, 120), "Install", world.OnClick_BannerInstall);
		world.Button_Banner_Install.interactable = false;
		world.Text_BannerInstall = world.Button_Banner_Install.GetComponentInChildren<TextMeshProUGUI>();

		// Debug read-out of the camera position, hidden as in a release scene.
		world.Text_CameraWorldPosition = Add_Text(UI("Text_CameraWorldPosition", fill.transform, Top, Top, new Vector2(0, -40), new Vector2(600, 60)), string.Empty);
		world.Text_CameraWorldPosition.gameObject.SetActive(false);

		world.Prefab_BuildingInfo = Make_FollowIcon("Prefab_BuildingInfo", prefabs);
		world.Prefab_NewBuilding = Make_FollowIcon("Prefab_NewBuilding", prefabs);

		return world;
	}

	/// <summary>
	/// An orthographic camera looking down on the pan target at (30, 45, 0), drawing the top quarter
	/// of the screen, as Control_3DWorld sets it in portrait.
	/// </summary>
	static Camera Make_MapCamera(string name, Transform target, float fDepth)
	{
		Camera camera = Make_Camera(name, target, 20, fDepth);
		camera.transform.localRotation = Quaternion.Euler(30, 45, 0);
		camera.transform.localPosition = camera.transform.localRotation * new Vector3(0, 0, -500);
		camera.rect = new Rect(0, 0.75f, 1, 0.25f);
		return camera;
	}

	/// <summary>
	/// The building info / "new" icon that follows a building on the map.
	/// </summary>
	static ControlUI_Follow_Object Make_FollowIcon(string name, Transform parent)
	{
		GameObject obj = UI(name, parent, Center, Center, Vector2.zero, new Vector2(120, 120));
		ControlUI_Follow_Object icon = obj.AddComponent<ControlUI_Follow_Object>();
		icon.CanGroup = obj.AddComponent<CanvasGroup>();
		icon.TargetImage = Add_Image(obj, Color.white);
		icon.MyButton = obj.AddComponent<Button>();
		icon.MyButton.targetGraphic = icon.TargetImage;
		icon.Sprite_RewardNew = BlankSprite();
		icon.Text_Message = Add_TMP(Stretch("Text_Message", obj.transform), string.Empty);
		return icon;
	}

	#endregion

	#region Stage

	/// <summary>
	/// Manager_Stage with the game camera and its canvas (shown by the stage): the stage root with
	/// the board (Root_Map), the dock (Control_BlockDock) along the bottom and the game UI
	/// (Control_GameUI) along the top; the piece and tile prefabs, and the tile sprites.
	/// </summary>
	static Manager_Stage Build_Stage(Manager_Resource resource, Transform prefabs)
	{
		GameObject root = new GameObject("Manager_Stage");
		Manager_Stage stage = root.AddComponent<Manager_Stage>();
		stage.DockSize = 600;

		Camera cameraGame = Make_Camera("Camera_Game", root.transform, ReferenceResolution.y / 2, 5);
		cameraGame.transform.localPosition = new Vector3(0, -10000, 0);

		Canvas canvas = Make_Canvas("Canvas_Game", root.transform, RenderMode.ScreenSpaceCamera, cameraGame);
		stage.CanvasScaler_Game = canvas.GetComponent<CanvasScaler>();
		canvas.gameObject.SetActive(false);

		stage.Root_Stage = Child("Root_Stage", canvas.transform).transform;
		stage.Root_Map = Child("Root_Map", stage.Root_Stage).transform;

		GameObject dockObj = UI("Control_BlockDock", canvas.transform, Vector2.zero, new Vector2(1, 0), new Vector2(0, stage.DockSize / 2), new Vector2(0, stage.DockSize));
		Control_BlockDock dock = dockObj.AddComponent<Control_BlockDock>();
		dock.GameCamera = cameraGame;
		dock.Manager = stage;
		dock.Root_MapTile = Child("Root_MapTile", dockObj.transform).transform;
		dock.Root_Map = Child("Root_Map", dockObj.transform).transform;
		dock.Obj_Center = Child("Obj_Center", dockObj.transform);
		stage.Control_Dock = dock;

		GameObject gameUI = Edge("Control_GameUI", canvas.transform, true, 200);
		Control_GameUI controlGameUI = gameUI.AddComponent<Control_GameUI>();
		controlGameUI.Text_HintCount = Add_TMP(UI("Text_HintCount", gameUI.transform, new Vector2(1, 0.5f), new Vector2(1, 0.5f), new Vector2(-100, 0), new Vector2(160, 120)), string.Empty);
		Make_Button("Button_Hint", gameUI.transform, new Vector2(1, 0.5f), new Vector2(1, 0.5f), new Vector2(-280, 0), new Vector2(200, 120), "Hint", stage.OnClick_Hint);
		Make_Button("Button_Back", gameUI.transform, new Vector2(0, 0.5f), new Vector2(0, 0.5f), new Vector2(140, 0), new Vector2(200, 120), "Back", stage.OnClick_Back);
		stage.Control_GameUI = controlGameUI;

		stage.Prefab_Block = Child("Unit_Block", prefabs).AddComponent<Unit_Block>();
		stage.Prefab_Block.gameObject.AddComponent<PolygonCollider2D>();

		// Tiles are drawn at a hundredth of their size, so the tile picture is 100 units (one cell).
		Sprite tileSprite = Sprite.Create(new Texture2D(4, 4, TextureFormat.RGB24, false), new Rect(0, 0, 4, 4), Center, 0.04f);
		GameObject tile = Child("Unit_Tile", prefabs);
		Unit_Tile unitTile = tile.AddComponent<Unit_Tile>();
		unitTile.MySprite = tile.AddComponent<SpriteRenderer>();
		unitTile.MySprite.sprite = tileSprite;
		stage.Prefab_Tile = unitTile;
		dock.Prefab_Tile = unitTile;

		// One picture per tile index, plus the outlined ones 40 further on.
		for (int i = 0; i < 80; i++)
		{
			resource.List_ColorBlock_Sprites.Add(tileSprite);
		}

		return stage;
	}

	#endregion

	#region Popup

	/// <summary>
	/// Manager_Popup on its own canvas. List_PrefabPopup by index: 0 OK and 1 yes/no are prefabs
	/// cloned per call; 2 exit (with its native ad), 3 hint reward, 4 building reward and 5 new city
	/// wait hidden under Root_Popup. Returns the exit popup's native ad.
	/// </summary>
	static Admob_NativeAdvanced Build_Popup(Camera cameraMenu, Camera cameraGame, Control_3DWorld world, Transform prefabs)
	{
		Canvas canvas = Make_Canvas("Canvas_Popup", null, RenderMode.ScreenSpaceCamera, cameraMenu);
		Manager_Popup popup = canvas.gameObject.AddComponent<Manager_Popup>();
		popup.Canvas_Root = canvas;
		popup.Camera_UI = cameraMenu;
		popup.Camera_Game = cameraGame;
		popup.Camera_3DUI = world.Camera_3DUI;

		GameObject rootPopup = Stretch("Rect_PopupRoot", canvas.transform);
		popup.Rect_PopupRoot = Rect(rootPopup);

		UI_Button block = Make_Button("Button_Block", rootPopup.transform, Vector2.zero, Vector2.one, Vector2.zero, Vector2.zero, null, null);
		block.targetGraphic.color = new Color(0, 0, 0, 0.5f);
		block.Click_Sound = -1;
		block.gameObject.SetActive(false);
		popup.Button_Block = block;

		popup.Root_Popup = Stretch("Root_Popup", rootPopup.transform).transform;

		Control_Popup popupOK = Make_Popup("Popup_OK", prefabs, false, "OK");
		Control_Popup popupYesNo = Make_Popup("Popup_YesNo", prefabs, true, "Yes");
		popupOK.IsDelete = popupYesNo.IsDelete = true;

		Control_Popup popupExit = Make_Popup("Popup_Exit", popup.Root_Popup, true, "Yes");
		popupExit.Type = ePopup_Type.GameExit;
		Admob_NativeAdvanced nativeExit = Make_Native("NativeAD_Exit", popupExit.transform, Center, Center, new Vector2(0, 0), new Vector2(860, 280), ADID_Type.NativeAdvanced);

		Control_Popup popupHint = Make_Popup("Popup_RewardHint", popup.Root_Popup, false, "OK");

		Control_Popup popupBuilding = Make_Popup("Popup_RewardBuilding", popup.Root_Popup, false, "OK");
		popup.Transform_RewardPosition = UI("Transform_RewardPosition", popupBuilding.transform, Center, Center, new Vector2(0, 50), new Vector2(300, 300)).transform;
		popup.List_RewardObjects.Add(Add_Image(UI("Reward_Building", prefabs, Center, Center, Vector2.zero, new Vector2(300, 300)), Color.white).gameObject);

		Control_Popup popupCity = Make_Popup("Popup_NewCity", popup.Root_Popup, false, "OK");
		popupCity.Image_Desc = Add_RawImage(UI("Image_Desc", popupCity.transform, Center, Center, new Vector2(0, 50), new Vector2(600, 300)));

		popup.List_PrefabPopup.AddRange(new Control_Popup[] { popupOK, popupYesNo, popupExit, popupHint, popupBuilding, popupCity });
		for (int i = 2; i < popup.List_PrefabPopup.Count; i++)
		{
			popup.List_PrefabPopup[i].gameObject.SetActive(false);
		}

		return nativeExit;
	}

	/// <summary>
	/// A popup panel: title, description and Yes / No buttons (Control_Popup wires them in Init).
	/// </summary>
	static Control_Popup Make_Popup(string name, Transform parent, bool bNo, string yes)
	{
		GameObject obj = UI(name, parent, Center, Center, Vector2.zero, new Vector2(900, 800));
		Add_Image(obj, Color_Panel);
		Control_Popup popup = obj.AddComponent<Control_Popup>();
		popup.rectTransform = Rect(obj);
		popup.Text_Title = Add_TMP(Edge("Text_Title", obj.transform, true, 150), string.Empty);
		popup.Text_Desc = Add_TMP(Edge("Text_Desc", obj.transform, true, 150, 150), string.Empty);

		float fX = bNo ? 200 : 0;
		popup.Button_Yes = Make_Button("Button_Yes", obj.transform, Bottom, Bottom, new Vector2(fX, 100), new Vector2(300, 120), yes, null);
		if (bNo)
		{
			popup.Button_No = Make_Button("Button_No", obj.transform, Bottom, Bottom, new Vector2(-fX, 100), new Vector2(300, 120), "No", null);
		}
		return popup;
	}

	/// <summary>
	/// A native ad panel (see Add_Native).
	/// </summary>
	static Admob_NativeAdvanced Make_Native(string name, Transform parent, Vector2 anchorMin, Vector2 anchorMax, Vector2 pos, Vector2 size, ADID_Type type)
	{
		GameObject obj = UI(name, parent, anchorMin, anchorMax, pos, size);
		Add_Image(obj, Color.white);
		return Add_Native(obj, type);
	}

	/// <summary>
	/// Admob_NativeAdvanced on obj, with its parts around obj's centre: icon and image, headline,
	/// body, call-to-action button, and the badge and AdChoices icons each under their own holder
	/// (hidden until an ad fills the panel). Every part the ad registers carries the BoxCollider
	/// that UseCollider sizes.
	/// </summary>
	static Admob_NativeAdvanced Add_Native(GameObject obj, ADID_Type type)
	{
		Admob_NativeAdvanced native = obj.AddComponent<Admob_NativeAdvanced>();
		native.rectTransform = Rect(obj);
		native.ADType = type;

		native.ADImage = Add_RawImage(UI("ADImage", obj.transform, Center, Center, new Vector2(-340, 0), new Vector2(180, 180)));
		native.ADImage.gameObject.AddComponent<BoxCollider>();
		native.ADIcon = Add_RawImage(UI("ADIcon", obj.transform, Center, Center, new Vector2(-340, 0), new Vector2(180, 180)));
		native.ADIcon.gameObject.AddComponent<BoxCollider>();

		native.Text_AppName = Add_Text(UI("Text_AppName", obj.transform, Center, Center, new Vector2(0, 50), new Vector2(440, 70)), string.Empty);
		native.Text_AppName.gameObject.AddComponent<BoxCollider>();
		native.Text_AppDesc = Add_Text(UI("Text_AppDesc", obj.transform, Center, Center, new Vector2(0, -40), new Vector2(440, 100)), string.Empty);
		native.Text_AppDesc.gameObject.AddComponent<BoxCollider>();

		UI_Button action = Make_Button("Image_Action", obj.transform, Center, Center, new Vector2(340, 0), new Vector2(200, 100), null, null);
		action.gameObject.AddComponent<BoxCollider>();
		native.Image_Action = (Image)action.targetGraphic;
		native.Text_CallToAction = Add_Text(Stretch("Text_CallToAction", action.transform), string.Empty);

		native.ADBadge = Add_RawImage(Stretch("ADBadge", UI("Badge", obj.transform, Center, Center, new Vector2(-400, 110), new Vector2(60, 40)).transform));
		native.ADChoice = Add_RawImage(Stretch("ADChoice", UI("Choice", obj.transform, Center, Center, new Vector2(410, 110), new Vector2(40, 40)).transform));
		native.ADChoice.gameObject.AddComponent<BoxCollider>();
		return native;
	}

	#endregion

	#region Menu

	/// <summary>
	/// Manager_MainMenu and its canvas: the notch strip, and under the map the menu region with
	/// the parallax layers, the navigation and settings bar, the page strip (city, level, stage,
	/// quest; eMenu_Type order) and the bottom buttons that Control_MainMenuDrag highlights.
	/// </summary>
	static Manager_MainMenu Build_Menu(Camera cameraMenu, Camera cameraGame, Control_3DWorld world, Transform prefabs)
	{
		Manager_MainMenu menu = new GameObject("Manager_MainMenu").AddComponent<Manager_MainMenu>();
		menu.Camera_Menu = cameraMenu;
		menu.Camera_Game = cameraGame;

		Canvas canvas = Make_Canvas("Canvas_MainMenu", null, RenderMode.ScreenSpaceCamera, cameraMenu);
		menu.CanvasScaler_Menu = canvas.GetComponent<CanvasScaler>();

		GameObject root = Stretch("Root_MainMenu", canvas.transform);
		menu.Obj_Root_MainMenu = root;

		GameObject norch = Edge("RectNorchBG", root.transform, true, 0);
		Add_Image(norch, Color.black);
		menu.RectNorchBG = Rect(norch);

		// The region under the map; Control_3DWorld sets its height.
		GameObject ui = Edge("Rect_UI", root.transform, false, ReferenceResolution.y * 0.75f);
		world.RectTransform_UI = Rect(ui);

		GameObject rectMenu = Stretch("RectMenu", ui.transform);
		menu.RectMenu = Rect(rectMenu);
		Control_MainMenuDrag drag = rectMenu.AddComponent<Control_MainMenuDrag>();
		menu.Control_MenuDrag = drag;

		for (int i = 0; i < 3; i++)
		{
			GameObject layer = UI("BG_Layer_" + i, rectMenu.transform, Vector2.zero, new Vector2(0, 1), Vector2.zero, new Vector2(ReferenceResolution.x * 2, 0));
			Rect(layer).pivot = new Vector2(0, 0.5f);
			Add_Image(layer, Color_Panel);
			drag.List_LayerRect.Add(Rect(layer));
		}

		GameObject strip = Stretch("Rect_MainMenu", rectMenu.transform, 0, 200, 0, 300);
		menu.Rect_MainMenu = Rect(strip);

		// The pages; Manager_MainMenu lays them out side by side.
		Control_ScrollRect scroll;
		ControlMenu_City city = Make_Page<ControlMenu_City>("Menu_City", strip.transform, 300, out scroll);
		scroll.gameObject.AddComponent<Your.Namespace.Here18Feb19022002803.Lists.ListSRIACity>();
		Admob_NativeAdvanced nativeMenu = Make_Native("NativeAD_Menu", city.transform, Bottom, Bottom, new Vector2(0, 150), new Vector2(1000, 280), ADID_Type.NativeAdvanced_List);

		ControlMenu_Level level = Make_Page<ControlMenu_Level>("Menu_Level", strip.transform, 0, out scroll);
		level.ListSria = scroll.gameObject.AddComponent<Your.Namespace.Here18Feb20091235155.Lists.ListSRIALevel>();

		ControlMenu_Stage stagePage = Make_Page<ControlMenu_Stage>("Menu_Stage", strip.transform, 0, out scroll);
		stagePage.ScrollSria = scroll.gameObject.AddComponent<Your.Namespace.Here18Apr26023416325.Lists.ListSRIAStage>();
		// It fills the ad row it is moved into.
		stagePage.NativeAD = Make_Native("NativeAD_Stage", scroll.transform, Vector2.zero, Vector2.one, Vector2.zero, Vector2.zero, ADID_Type.NativeAdvanced_List);
		stagePage.Sprite_LockStage = Named_Sprite("Sprite_LockStage");
		stagePage.Sprite_Lock = Named_Sprite("Sprite_Lock");
		stagePage.Sprite_BuildingStage = Named_Sprite("Sprite_BuildingStage");
		stagePage.Sprite_OpenStage = Named_Sprite("Sprite_OpenStage");

		ControlMenu_Quest quest = Make_Page<ControlMenu_Quest>("Menu_Quest", strip.transform, 0, out scroll);
		scroll.gameObject.AddComponent<Your.Namespace.Here18Mar14031740099.Lists.ListSRIAQuest>();

		menu.List_Menes.AddRange(new ControlMenu[] { city, level, stagePage, quest });
		menu.Control_Natives = new Admob_NativeAdvanced[] { nativeMenu, stagePage.NativeAD, null };

		Build_MenuTop(menu, rectMenu.transform);

		// Bottom buttons: one per page; sprites come as the normal halves then the selected ones.
		GameObject bottom = Edge("Bottom_Buttons", rectMenu.transform, false, 200);
		for (int i = 0; i < MenuNames.Length; i++)
		{
			int nMenu = i;
			UI_Button button = Make_Button("Button_Menu_" + MenuNames[i], bottom.transform, new Vector2(i * 0.25f, 0), new Vector2((i + 1) * 0.25f, 1), Vector2.zero, Vector2.zero, MenuNames[i], () => menu.SetMenu(nMenu));
			button.targetGraphic.color = Color_Button;
			drag.List_MenuButtons.Add(button);
		}
		for (int i = 0; i < MenuNames.Length * 2; i++)
		{
			drag.List_Sprite_MenuButton.Add(BlankSprite());
		}

		// The badge with the count of claimable quests, on the quest button.
		Vector2 badge = new Vector2(1, 1);
		menu.BG_QuestClear = UI("BG_QuestClear", drag.List_MenuButtons[MenuIndex_Quest].transform, badge, badge, new Vector2(-40, -40), new Vector2(70, 70));
		Add_Image(menu.BG_QuestClear, Color.white);
		menu.Text_QuestClear = Add_TMP(Stretch("Text_QuestClear", menu.BG_QuestClear.transform), string.Empty);
		Build_Lists(city, level, stagePage, quest, prefabs);
		return menu;
	}

	/// <summary>
	/// A menu page filling the strip, its component T, and a "ScrollView" child (Control_ScrollRect)
	/// above a bottom margin of fBottom.
	/// </summary>
	static T Make_Page<T>(string name, Transform parent, float fBottom, out Control_ScrollRect scroll) where T : ControlMenu
	{
		GameObject page = Stretch(name, parent);
		T menu = page.AddComponent<T>();
		scroll = Stretch("ScrollView", page.transform, 0, fBottom, 0, 0).AddComponent<Control_ScrollRect>();
		return menu;
	}

	/// <summary>
	/// The top bar: navigation text, then the settings row (graphics toggle, music and effect
	/// sliders 0..100, the consent button's holder, the new-version button) and the more-games button.
	/// </summary>
	static void Build_MenuTop(Manager_MainMenu menu, Transform parent)
	{
		GameObject top = Edge("Top", parent, true, 300);
		menu.Text_Navigation = Add_TMP(Edge("Text_Navigation", top.transform, true, 120), string.Empty);

		GameObject row = Edge("Settings", top.transform, false, 180);
		menu.Toggle_Graphic = Make_Toggle("Toggle_Graphic", row.transform, new Vector2(0, 0), new Vector2(0.25f, 1), Vector2.zero, Vector2.zero, "Graphic");
		menu.Slider_Music = Make_Slider("Slider_Music", row.transform, new Vector2(0.25f, 0.3f), new Vector2(0.5f, 0.7f), Vector2.zero, Vector2.zero, 100);
		menu.Slider_Effect = Make_Slider("Slider_Effect", row.transform, new Vector2(0.5f, 0.3f), new Vector2(0.75f, 0.7f), Vector2.zero, Vector2.zero, 100);

		GameObject gdpr = UI("Panel_EUGDPR", row.transform, new Vector2(0.75f, 0), new Vector2(0.875f, 1), Vector2.zero, Vector2.zero);
		menu.Button_EUGDPR = Make_Button("Button_EUGDPR", gdpr.transform, Vector2.zero, Vector2.one, Vector2.zero, Vector2.zero, "GDPR", null);

		menu.Button_NewVersion = Make_Button("Button_NewVersion", row.transform, new Vector2(0.875f, 0), new Vector2(1, 1), Vector2.zero, Vector2.zero, "Update", menu.OnClick_NoticeVersion);

		Vector2 corner = new Vector2(1, 1);
		Make_Button("Button_MoreGames", top.transform, corner, corner, new Vector2(-130, -60), new Vector2(220, 100), "More games", menu.OnClick_MoreGames);
	}

	#endregion
}
