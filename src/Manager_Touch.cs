/*
 * Turns touches, or the left mouse button when there are no touches, into one gesture state per
 * frame in CurrentTouch, along with screen and world drag deltas. LateUpdate does nothing until
 * SetCamera has added cameras. After that, CheckMultiTouchState merges the frame's touches into
 * List_DataTouches by finger id, maps each phase to a Touch_State, and derives CurrentTouch from
 * how many fingers are tracked. It then drops ended touches and updates Delta and WorldDelta. The
 * mouse is handled as a touch with finger id 99, and Instance returns the most recently awakened
 * component.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using TMPro;
using System;
using System.Linq;
using UnityEngine.Assertions;
using UnityEngine.UI;
using UnityEngine.EventSystems;
[System.Serializable]
public class Data_Touch
{
	public Touch touch;
	public Vector2 Prev_Position;
	public Touch_State State = Touch_State.None;
	public int FingerID = -1;
}
public class Manager_Touch : MonoBehaviour
{
	public Camera Touch_Camera;
	public TextMeshProUGUI TexT_MouseInfo;
	public Text Text_Screen;
	public Text Text_World;
	public Text Text_UI;
	public Vector3 Pos_World;
	public Vector3 Pos_UI;
	public RectTransform RectTransform_UI;
	public eState_Camera State;
	public bool IsUIDrag;
	public bool IsMousePress;
	public List<Data_Touch> List_DataTouches = new List<Data_Touch>();
	public Touch_State CurrentTouch = Touch_State.None;
	public Touch_State PrevTouch = Touch_State.None;

	/// <summary>
	/// With two fingers it follows the one still held: if either is released it returns the other,
	/// otherwise the first one if it is pressing or dragging. Every other case, including no
	/// fingers or three or more, gives zero.
	/// </summary>
	public Vector3 Current_Position
	{
		get
		{
			if (List_DataTouches.Count == 1)
				return List_DataTouches[0].touch.position;
			if (List_DataTouches.Count == 2)
			{
				int nIndex = -1;
				if (List_DataTouches[0].State == Touch_State.Release)
					nIndex = 1;
				else if (List_DataTouches[1].State == Touch_State.Release)
					nIndex = 0;
				else if (List_DataTouches[0].State == Touch_State.Press || List_DataTouches[0].State == Touch_State.Drag)
					nIndex = 0;
				if (nIndex != -1)
					return List_DataTouches[nIndex].touch.position;
			}
			return Vector3.zero;
		}
	}
	public Vector3 Prev_Position = Vector3.zero;
	public Vector3 Delta = Vector3.zero;
	public Vector3 WorldDelta = Vector3.zero;
	private static Manager_Touch m_this = null;
	/// <summary>
	/// Indexes List_Cameras by the integer value of State, in the order SetCamera appended them:
	/// menu at 0, game at 1.
	/// </summary>
	public Camera CurrentCamera => List_Cameras[(int)State];
	public bool IsMultiTouch => Input.multiTouchEnabled;
	public List<Camera> List_Cameras = new List<Camera>();
	private Vector2 Prev_Mouse_Position = Vector2.zero;
	private void Awake()
	{
		m_this = this;
		// SetCamera only appends, so calling it twice after Awake adds a second pair behind the
		// first.
		List_Cameras.Clear();
	}
	public void SetCamera( Camera menu, Camera game)
	{
		List_Cameras.Add(menu);
		List_Cameras.Add(game);
	}
	public void SetCurrentCamera(eState_Camera state)
	{
		State = state;
	}

	void LateUpdate()
	{
		if (List_Cameras.Count == 0)
			return;
		CheckMultiTouchState();
	}

	public static Manager_Touch Instance { get { return m_this; } }

	private Data_Touch Get_TouchFromFingerID(int nFingerID)
	{
		for (int i = 0; i < List_DataTouches.Count; i++)
		{
			if (List_DataTouches[i].touch.fingerId == nFingerID)
				return List_DataTouches[i];
		}
		return null;
	}
	/// <summary>
	/// For a known finger id it stores this frame's Touch data; an unknown id starts being tracked.
	/// </summary>
	private Data_Touch Get_Touch(Touch touch)
	{
		for (int i = 0; i < List_DataTouches.Count; i++)
		{
			if (touch.fingerId == List_DataTouches[i].touch.fingerId)
			{
				List_DataTouches[i].touch = touch;
				return List_DataTouches[i];
			}
		}
		return Add_Touch(touch);
	}
	private Data_Touch Add_Touch(Touch touch)
	{
		Data_Touch data = new Data_Touch();
		data.touch = touch;
		data.FingerID = touch.fingerId;
		List_DataTouches.Add(data);
		return data;
	}
	private void Release_Touch(Data_Touch data)
	{
		if (List_DataTouches.IndexOf(data) == -1)
			return;
		List_DataTouches.Remove(data);
		data = null;
	}
	/// <summary>
	/// Treats a position as the mouse when no touch in the list sits exactly on it, and always when
	/// the list is empty.
	/// </summary>
	public bool IsMouse(List<Touch> listTouch, Vector2 pos)
	{
		if (listTouch.Count == 0)
			return true;
		for (int i = 0; i < listTouch.Count; i++)
		{
			if (listTouch[i].position.Equals(pos))
				return false;
		}
		return true;
	}
	void CheckMultiTouchState()
	{
		Vector2 pos = Vector2.zero;
		List<Touch> listTouches = new List<Touch>();
		listTouches.AddRange(Input.touches);
		// Without touches, the left button becomes a touch with finger id 99: Began on the first
		// held frame, Moved on later ones, and Ended on the first frame it is up.
		Touch mouseTouch = new Touch();
		mouseTouch.fingerId = 99;
		mouseTouch.position = Input.mousePosition;
		if (listTouches.Count == 0)
		{
			if (Input.GetMouseButton(0))
			{
				IsMousePress = true;
				if (CurrentTouch == Touch_State.Release || CurrentTouch == Touch_State.None)
				{
					CurrentTouch = Touch_State.Press;
					mouseTouch.phase = TouchPhase.Began;
					listTouches.Add(mouseTouch);
				}
				else
				{
					CurrentTouch = Touch_State.Drag;
					mouseTouch.phase = TouchPhase.Moved;
					mouseTouch.deltaPosition = Prev_Mouse_Position - mouseTouch.position;
					listTouches.Add(mouseTouch);
				}
			}
			else if (IsMousePress)
			{
				IsMousePress = false;
				// Ended is sent only while the mouse entry is still tracked, which keeps the
				// removal below in step with IsMousePress.
				if (Get_TouchFromFingerID(99) != null)
				{
					if (CurrentTouch == Touch_State.Press || CurrentTouch == Touch_State.Drag)
					{
						CurrentTouch = Touch_State.Release;
						mouseTouch.phase = TouchPhase.Ended;
						listTouches.Add(mouseTouch);
					}
				}
				else
				{
					Debug.LogError("What?");
				}
			}
		}
		Prev_Mouse_Position = mouseTouch.position;
		for (int i = 0; i < listTouches.Count; i++)
		{
			Data_Touch data = Get_Touch(listTouches[i]);
			// Each touch's Prev_Position is set to the world point of its current screen position.
			pos =  data.Prev_Position = CurrentCamera.ScreenToWorldPoint(data.touch.position);
		}

		for (int i = 0; i < List_DataTouches.Count; i++)
		{
			switch (List_DataTouches[i].touch.phase)
			{
				case TouchPhase.Began:
					List_DataTouches[i].State = Touch_State.Press;
					break;
				case TouchPhase.Moved:
				case TouchPhase.Stationary:
					List_DataTouches[i].State = Touch_State.Drag;
					break;
				case TouchPhase.Ended:
				case TouchPhase.Canceled:
					List_DataTouches[i].State = Touch_State.Release;
					break;
			}
		}


		// Two-finger combinations not listed, such as one pressed and one released, leave
		// CurrentTouch as it was last frame.
		if (List_DataTouches.Count == 2)
		{
			if ((List_DataTouches[0].State == Touch_State.Press && List_DataTouches[1].State == Touch_State.Press) ||
					(List_DataTouches[0].State == Touch_State.Drag && List_DataTouches[1].State == Touch_State.Press) ||
					(List_DataTouches[0].State == Touch_State.Press && List_DataTouches[1].State == Touch_State.Drag))
			{
				CurrentTouch = Touch_State.Double_Touch_Press;
			}
			else if ((List_DataTouches[0].State == Touch_State.Drag && List_DataTouches[1].State == Touch_State.Drag))
			{
				CurrentTouch = Touch_State.Double_Touch_Drag;
			}
			else if (List_DataTouches[0].State == Touch_State.Release && List_DataTouches[1].State == Touch_State.Drag
				|| List_DataTouches[0].State == Touch_State.Drag && List_DataTouches[1].State == Touch_State.Release)
			{
				CurrentTouch = Touch_State.Double_Touch_OneRelease;
			}
			else if (List_DataTouches[0].State == Touch_State.Release && List_DataTouches[1].State == Touch_State.Release)
			{
				CurrentTouch = Touch_State.Release;
			}
		}
		else if (List_DataTouches.Count == 1)
		{
			CurrentTouch = List_DataTouches[0].State;
		}
		else if (List_DataTouches.Count == 0)
		{
			CurrentTouch = Touch_State.None;
		}
		else
		{
			CurrentTouch = Touch_State.Multi_Touch;
		}

		// Removal happens after CurrentTouch is set, so the frame a finger lifts still reports
		// Release. Walking backwards keeps the indices valid while removing.
		for (int i = List_DataTouches.Count - 1; i >= 0; i--)
		{
			if ((List_DataTouches[i].touch.phase == TouchPhase.Ended) ||
				(List_DataTouches[i].touch.phase == TouchPhase.Canceled))
			{
				Release_Touch(List_DataTouches[i]);
			}

		}

		Vector3 Pos_World_Current = Vector3.zero;
		// Only single-touch Press and Drag update the deltas; other states keep the last values. A
		// drag that follows another state, such as a lifted second finger, starts over as a press.
		if (CurrentTouch == Touch_State.Press || CurrentTouch == Touch_State.Drag && PrevTouch != Touch_State.Press && PrevTouch != Touch_State.Drag)
		{
			Pos_World_Current = CurrentCamera.ScreenToWorldPoint(Current_Position);
			Delta = Vector3.zero;
			WorldDelta = Vector3.zero;
			Prev_Position = Current_Position;
		}
		else if (CurrentTouch == Touch_State.Drag)
		{
			Pos_World_Current = CurrentCamera.ScreenToWorldPoint(Current_Position);
			// Both deltas are previous minus current, so moving 10 pixels right gives Delta.x of
			// -10.
			Delta = Prev_Position - Current_Position;
			WorldDelta = CurrentCamera.ScreenToWorldPoint(Prev_Position) - Pos_World_Current;
			Prev_Position = Current_Position;
		}
		PrevTouch = CurrentTouch;





		// Shows the raw and tracked touch counts, the gesture state and the mouse flag, then one
		// line per finger, only when TexT_MouseInfo is assigned.
		StringBuilder sbTouchInfo = new StringBuilder();
		sbTouchInfo.AppendFormat("Touches : {0}, {1} - {2} [{3}]\n"
			, Input.touches.Length
			, List_DataTouches.Count
			, CurrentTouch.ToString()
			, IsMousePress);
		for (int i = 0; i < List_DataTouches.Count; i++)
		{
			sbTouchInfo.AppendFormat(
				"{0}[{1}] : {2}, {3}\n",
				List_DataTouches[i].FingerID,
				List_DataTouches[i].State,
				List_DataTouches[i].touch.phase,
				List_DataTouches[i].touch.position
			);
		}
		if (TexT_MouseInfo != null)
		{
			TexT_MouseInfo.text = sbTouchInfo.ToString();
		}
	}
}
