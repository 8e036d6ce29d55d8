/*
 * Builds one example scene chosen by name. Build always adds an EventSystem and an overlay canvas,
 * then hands them to the matching builder; an unknown name leaves only those two. In the generator
 * scene three sliders feed Solve_Example on each press of the solve button, which partitions a
 * fixed board and shows the first solution. In the camera walk scene a coroutine started on the
 * CameraWalk component stands in for the board game, initialising it a frame later and forwarding
 * input every frame. The map and widget scenes only create objects with their settings.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Example scenes of the map tools and of the components made for other scenes. Their callers are
/// not in this game, so each scene does its caller's part; the player loads one by name.
/// </summary>
public partial class Manager_Scene
{
	/// <summary>
	/// The fixed board Solve_Example passes to InitString with a size of 6 by 6.
	/// </summary>
	const string Board_Example = @"OOOOOO\nOOOOOO\nOOXXOO\nOOXXOO\nOOOOOO\nOOOOOO";

	public static void Build(string sceneName)
	{
		// The field is static, so it is cleared before building to keep nothing over from a scene
		// built earlier.
		m_BlankSprite = null;

		Child("EventSystem", null).AddComponent<EventSystem>();
		Canvas canvas = Make_Canvas("Canvas_" + sceneName, null, RenderMode.ScreenSpaceOverlay, null);

		// Build_MapControl makes its own camera and ignores the canvas.
		switch (sceneName)
		{
			case "Generator":
				Build_Generator(canvas.transform);
				break;
			case "CameraWalk":
				Build_CameraWalk(canvas);
				break;
			case "MapControl":
				Build_MapControl();
				break;
			case "Widgets":
				Build_Widgets(canvas.transform);
				break;
		}
	}

	/// <summary>
	/// The map tool: pieces, smallest and largest piece from sliders; Button_Solve partitions the
	/// board.
	/// </summary>
	static void Build_Generator(Transform canvas)
	{
		Slider slice = Make_Slider("Slider_Slice", canvas, Top, Top, new Vector2(0, -100), new Vector2(800, 60), 20);
		Slider min = Make_Slider("Slider_MinBlockSize", canvas, Top, Top, new Vector2(0, -200), new Vector2(800, 60), 10);
		Slider max = Make_Slider("Slider_MaxBlockSize", canvas, Top, Top, new Vector2(0, -300), new Vector2(800, 60), 50);
		// The starting settings: 4 pieces, each between 2 and 16 cells.
		slice.value = 4;
		min.value = 2;
		max.value = 16;

		GameObject obj = UI("SolveText", canvas, Center, Center, Vector2.zero, new Vector2(800, 800));
		Control_SolveText solveText = obj.AddComponent<Control_SolveText>();
		solveText.MyButton = obj.AddComponent<Button>();
		solveText.Text_Solve = Add_Text(Stretch("Text_Solve", obj.transform), "");

		// The tile template is kept under an inactive root so it never shows or runs itself.
		GameObject prefabs = Child("Prefabs", null);
		prefabs.SetActive(false);
		GameObject tile = UI("Tile", prefabs.transform, Center, Center, Vector2.zero, new Vector2(40, 40));
		Add_Image(tile, Color.white);
		Unit_Tile prefab = tile.AddComponent<Unit_Tile>();
		UI("BG", canvas, Vector2.zero, Vector2.zero, new Vector2(60, 60), new Vector2(40, 40));

		// Created once and captured by the button's callback, so every solve re-initialises the
		// same GameData_Stage.
		GameData_Stage editor = new GameData_Stage();
		Make_Button("Button_Solve", canvas, Bottom, Bottom, new Vector2(0, 200), new Vector2(400, 120), "SOLVE", () =>
		{
			// The casts truncate the slider values, so 4.7 becomes 4.
			Solve_Example((int)slice.value, (int)min.value, (int)max.value, solveText, editor, prefab);
		}).Click_Sound = -1;
	}

	static void Solve_Example(int nSlice, int nMin, int nMax, Control_SolveText solveText, GameData_Stage editor, Unit_Tile prefab)
	{
		Solve_Stage stage = new Solve_Stage();
		stage.InitString(Board_Example, 6, 6);
		Stage_Environment env = new Stage_Environment();
		env.Slice = nSlice;
		env.MinBlockSize = nMin;
		env.MaxBlockSize = nMax;
		// Solve can return null, which the check below handles.
		Solve_Map solve = stage.Solve(env);

		// Init runs before the null check, so even a failed solve resets the editor to the board's
		// size.
		editor.Init(stage.MapSizeX, stage.MapSizeY, prefab);
		if (solve == null)
		{
			Debug.Log("Solve: null");
			return;
		}
		Debug.Log(solve.ToStringMap());
		Debug.Log(solve.ToStringSolve());
		// Only the first entry of List_Solves is shown and turned into map bytes.
		solveText.Init(solve.List_Solves[0]);
		editor.Init_MapEdit(solve.List_Solves[0]);
		Debug.Log("MapByte: " + string.Join(",", editor.MapByte));
	}

	/// <summary>
	/// A 900x900 board in a full-screen CameraWalk, at most 3 times larger; Marker follows its x.
	/// </summary>
	static void Build_CameraWalk(Canvas canvas)
	{
		GameObject view = Stretch("CameraWalk", canvas.transform);
		CameraWalk walk = view.AddComponent<CameraWalk>();
		GameObject board = UI("Board", view.transform, Center, Center, Vector2.zero, new Vector2(900, 900));
		Add_Image(board, Color.white);

		GameObject marker = UI("Marker", canvas.transform, Top, Top, new Vector2(0, -60), new Vector2(60, 60));
		Add_Image(marker, Color.black);
		marker.AddComponent<UI_Follow_Target>().Target = Rect(board);

		Make_Button("Button_Ending", canvas.transform, Bottom, Bottom, new Vector2(-250, 150), new Vector2(400, 120), "ENDING", () =>
		{
			walk.HandleMessage(GameMsg.Create(MsgID.CameraWalk_SetEndingAnimation).SetBooleanParam(false));
		}).Click_Sound = -1;
		Make_Button("Button_NewGame", canvas.transform, Bottom, Bottom, new Vector2(250, 150), new Vector2(400, 120), "NEW GAME", () =>
		{
			walk.HandleMessage(GameMsg.Create(MsgID.GameMediator_NewGameStarted));
		}).Click_Sound = -1;

		// Running on walk ties the coroutine to the CameraWalk's object: it stops once that object
		// is disabled or destroyed.
		walk.StartCoroutine(Walk_Touches(walk, canvas, Rect(board)));
	}

	/// <summary>
	/// The board game's part: Init once the canvas has its size, a new game, then each frame's
	/// touches (the mouse as finger 0 when none) to CameraWalk.
	/// </summary>
	static IEnumerator Walk_Touches(CameraWalk walk, Canvas canvas, RectTransform board)
	{
		// Waiting one frame lets layout size the canvas, so the board's rect reads 900 by 900 when
		// Init takes its width and height.
		yield return null;
		walk.Init(canvas.worldCamera, canvas, board.gameObject, 3, board.rect.width, board.rect.height, 0);
		walk.HandleMessage(GameMsg.Create(MsgID.GameMediator_NewGameStarted));

		bool bMouse = false;
		while (true)
		{
			List<Touch> touches = new List<Touch>(Input.touches);
			// The mouse stands in only when there are no real touches. bMouse holds last frame's
			// button state: on a press it is false, giving Began; while held it gives Moved; on
			// release it is still true, giving Ended, and then becomes false, so the next frame
			// adds nothing.
			if (touches.Count == 0 && (bMouse || Input.GetMouseButton(0)))
			{
				touches.Add(new Touch { fingerId = 0, position = Input.mousePosition, phase = !bMouse ? TouchPhase.Began : Input.GetMouseButton(0) ? TouchPhase.Moved : TouchPhase.Ended });
				bMouse = Input.GetMouseButton(0);
			}
			foreach (Touch touch in touches)
			{
				// Stationary touches are passed on to no handler.
				if (touch.phase == TouchPhase.Began)
					walk.OnPointerDown(touch);
				else if (touch.phase == TouchPhase.Moved)
					walk.OnDrag(touch);
				else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
					walk.OnPointerUp(touch);
			}
			yield return null;
		}
	}

	/// <summary>
	/// An orthographic camera over a map that fills its view; the wheel zooms between 2 and 5.
	/// </summary>
	static void Build_MapControl()
	{
		Camera camera = Make_Camera("Camera_Map", null, 5, 0);
		// Ten units back along -z, the camera looks along +z at the map on z = 0.
		camera.transform.position = new Vector3(0, 0, -10);
		MapControl control = camera.gameObject.AddComponent<MapControl>();
		control.myCamera = camera;
		control.minZoom = 2;
		control.maxZoom = 5;

		SpriteRenderer map = Child("Map", null).AddComponent<SpriteRenderer>();
		map.sprite = BlankSprite();
		// An orthographic size of 5 shows 10 units of height, and at a 9:16 screen 5.625 of width,
		// the ratio this scale uses.
		map.transform.localScale = new Vector3(5.625f, 10, 1);
	}

	/// <summary>
	/// A one-row AutoGridLayout of three cells; Control_FirstActive showing Text_FirstActive;
	/// Button_Play playing Anim_Played (it has an Animation) and Anim_Removed (it has none).
	/// </summary>
	static void Build_Widgets(Transform canvas)
	{
		AutoGridLayout grid = UI("Grid", canvas, Top, Top, new Vector2(0, -200), new Vector2(600, 200)).AddComponent<AutoGridLayout>();
		grid.padding.left = grid.padding.right = grid.padding.top = grid.padding.bottom = 10;
		grid.spacing = new Vector2(5, 5);
		for (int i = 0; i < 3; i++)
		{
			Add_Image(UI("Cell_" + i, grid.transform, Center, Center, Vector2.zero, Vector2.zero), Color.white);
		}

		GameObject text = UI("Text_FirstActive", canvas, Center, Center, new Vector2(0, 200), new Vector2(600, 100));
		Add_Text(text, "FIRST ACTIVE");
		text.SetActive(false);
		// The text starts inactive, and Control_FirstActive is handed it in List_ActiveObjects.
		Child("FirstActive", canvas).AddComponent<Control_FirstActive>().List_ActiveObjects.Add(text);

		GameObject played = UI("Anim_Played", canvas, Center, Center, new Vector2(-200, -200), new Vector2(200, 200));
		Add_Image(played, Color.white);
		// The clip is empty, so playing it changes nothing on screen.
		played.AddComponent<Animation>().clip = new AnimationClip();
		Control_SimpleAnimation animPlayed = played.AddComponent<Control_SimpleAnimation>();
		GameObject removed = UI("Anim_Removed", canvas, Center, Center, new Vector2(200, -200), new Vector2(200, 200));
		Add_Image(removed, Color.white);
		Control_SimpleAnimation animRemoved = removed.AddComponent<Control_SimpleAnimation>();
		Make_Button("Button_Play", canvas, Bottom, Bottom, new Vector2(0, 150), new Vector2(400, 120), "PLAY", () =>
		{
			animPlayed.Play();
			// One press plays both, so the object with an Animation and the one without are tried
			// together.
			animRemoved.Play();
		}).Click_Sound = -1;
	}
}
