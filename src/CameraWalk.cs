/*
 * Pans and pinch-zooms a target board inside this object's RectTransform. The scale stays between
 * the fitted size and a maximum, and the board is snapped back so it keeps covering the view.
 * OnPointerDown, OnDrag and OnPointerUp give each finger one of two TouchInfo slots and forward
 * messages carrying the slot index to an Fsm of nested states: Ready, WaitUserInput, Translate
 * (one finger), TranslateScale (two fingers) and EndingWalk (a timed return to the fitted view).
 * Init must be called before any touch or message, because it builds the slots and the transform
 * cache.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class CameraWalk : MonoBehaviour, IMsgAble
{
	//싱글톤 패턴
	static CameraWalk m_this = null;

	public static CameraWalk Instance
	{
		get { return m_this; }
	}
	private const int MultiTouchCount = 2;
	/// <summary>
	/// One slot per finger; a third finger down at the same time finds no empty slot and is
	/// ignored.
	/// </summary>
	private TouchInfo[] m_touchInfos = new TouchInfo[MultiTouchCount];

	private Camera m_camera;
	private Canvas m_canvas;
	private GameObject m_targetObject;

	[SerializeField]
	private float 		m_fMaxScale;
	[SerializeField]
	private float		m_fBaseScale;
	[SerializeField]
	private float 		m_fDefaultScale;
	[SerializeField]
	private Vector3 	m_vBasePosition;
	private Vector2 	m_vBoardSize = new Vector2();
	[SerializeField]
	private Vector2[] 	m_vBasePoints = new Vector2[4];
	private float 		m_fMapLeft;
	private float 		m_fMapRight;
	private float 		m_fMapTop;
	private float 		m_fMapBottom;

	//FSM 관련 변수
	public Fsm<CameraWalk> m_fsm;
	public Transform m_transformCache;
	public IFsmState<CameraWalk> m_stateReady = new StateReady();
	public IFsmState<CameraWalk> m_stateWaitUserInput = new StateWaitUserInput();
	public IFsmState<CameraWalk> m_stateTranslate = new StateTranslate();
	public IFsmState<CameraWalk> m_stateTranslateScale = new StateTranslateScale();
	public IFsmState<CameraWalk> m_stateEndingWalk = new StateEndingWalk();

	private CameraWalk()
	{
		for (int a = 0; a < 4; ++a)
		{
			m_vBasePoints[a] = new Vector2();
		}
		m_fsm = new Fsm<CameraWalk>(this);
	}
	private void Awake()
	{
		m_this = this;
	}
	public void Init(Camera camera, Canvas canvas, GameObject targetObject
					, float fMaxScale, float fBoardWidth, float fBoardHeight, float fDefaultScaleRatio)
	{
		m_camera = camera;
		m_canvas = canvas;
		m_targetObject = targetObject;
		m_fMaxScale = fMaxScale;
		m_vBoardSize.Set(fBoardWidth, fBoardHeight);

		m_transformCache = m_targetObject.transform;
		m_vBasePosition = m_transformCache.localPosition;

		for (int i = 0; i < MultiTouchCount; ++i)
			m_touchInfos[i] = new TouchInfo(m_camera, this.gameObject, m_targetObject.gameObject);

		// This must run before the default scale is computed, because it sets m_fBaseScale; the
		// fitted scale it applies is then replaced below.
		SetDefaultTargetObjectTransform();

		// Linear blend from the fitted scale to the maximum: ratio 0 gives m_fBaseScale and 1
		// gives m_fMaxScale. With base 0.5, max 2 and ratio 0.5, the default is 1.25.
		m_fDefaultScale = m_fBaseScale + ((m_fMaxScale - m_fBaseScale) * fDefaultScaleRatio);
		m_transformCache.localScale = new Vector3(m_fDefaultScale, m_fDefaultScale, m_fDefaultScale);
		m_fsm.PushState(m_stateReady);
	}

	public void Reset()
	{
		m_transformCache.localPosition = Vector3.zero;
		m_transformCache.localScale = new Vector3(m_fDefaultScale, m_fDefaultScale, m_fDefaultScale);
	}

	public void HandleMessage(GameMsg msg)
	{
		switch (msg.m_id)
		{
			//애니매이션 모드 진입/해제
			case MsgID.CameraWalk_SetEndingAnimation:
				{
					// True snaps straight back to the fitted view. False starts the animated
					// return unless EndingWalk is already on top.
					if (msg.m_bParam[0] == true)
					{
						SetDefaultTargetObjectTransform();
					}
					else if(m_fsm.topState != m_stateEndingWalk)
					{
						m_fsm.ClearAndPushState(m_stateEndingWalk);
					}

				}
				break;
			case MsgID.GameMediator_NewGameStarted:
				{
					// Clear first so the forwarded message reaches StateReady, which moves on to
					// waiting for input; touches left from before (their ups dropped) are cleared.
					m_fsm.ClearAndPushState(m_stateReady);
					TouchInfoClear();
					m_fsm.HandleMessage(msg);
				}
				break;
			default:
				m_fsm.HandleMessage(msg);
				break;
		}
	}

	void Update()
	{

		// Both slots still hold a finger although no touch is on screen. A one- or two-finger
		// state then drops back to waiting and the slots are emptied, so new touches can take
		// them.
		if(FindEmptySlot() == -1 && Input.touchCount <= 0)
		{
			if(m_fsm.topState == m_stateTranslate || m_fsm.topState == m_stateTranslateScale)
			{
				m_fsm.ClearAndPushState(m_stateWaitUserInput);
				TouchInfoClear();
			}
		}
		m_fsm.Update(Time.deltaTime);
	}
	private TouchInfo FindFirstNotEmptyTouchInfo()
	{
		for (int a = 0; a < MultiTouchCount; ++a)
		{
			if (!m_touchInfos[a].IsEmpty)
				return m_touchInfos[a];
		}
		return null;
	}
	private void TouchInfoClear()
	{
		for (int i = 0; i < MultiTouchCount; ++i)
		{
			m_touchInfos[i].Clear();
		}
	}

	int FindEmptySlot()
	{
		for (int a = 0; a < MultiTouchCount; ++a)
		{
			if (m_touchInfos[a] != null && m_touchInfos[a].IsEmpty == true)
				return a;
		}
		return -1;
	}
	int FindSlot(int nPointerId)
	{
		for (int a = 0; a < MultiTouchCount; ++a)
		{
			if (m_touchInfos[a].m_nTouchID == nPointerId)
				return a;
		}
		return -1;
	}
	public bool IsWaitForUserInput()
	{
		if (m_fsm.topState == m_stateWaitUserInput)
			return true;
		return false;
	}
	/// <summary>
	/// True in every state except WaitUserInput, including Ready and EndingWalk.
	/// </summary>
	public bool IsWorking
	{
		get
		{
			if(m_fsm.topState == m_stateWaitUserInput)
			{
				return false;
			}
			return true;
		}
	}
	public void OnPointerDown(Touch touch)
	{
		// A down with no free slot is dropped. The slot index travels in m_nParam[0] and the Touch
		// in m_object.
		int nSlot = FindEmptySlot();

		if(nSlot != -1 )
		{
			m_fsm.HandleMessage(GameMsg.Create(MsgID.CameraWalk_PointerDown)
				.SetObject(touch).SetIntParam(nSlot, 0, 0));
		}
	}
	public void OnDrag(Touch touch)
	{
		// Moves and ups are matched by finger id, so only fingers that were given a slot reach the
		// FSM.
		int nSlot = FindSlot(touch.fingerId);
		if (nSlot != -1)
		{
			m_fsm.HandleMessage(GameMsg.Create(MsgID.CameraWalk_PointerDrag)
				.SetObject(touch).SetIntParam(nSlot, 0, 0));
		}
	}
	public void OnPointerUp(Touch touch)
	{
		int nSlot = FindSlot(touch.fingerId);
		if (nSlot != -1)
		{
			m_fsm.HandleMessage(GameMsg.Create(MsgID.CameraWalk_PointerUp)
				.SetObject(touch).SetIntParam(nSlot, 0, 0));
		}
	}

	public void TranslateTargetObject(TouchInfo touchInfo)
	{
		Vector3 diff = touchInfo.m_curLocalPosition - touchInfo.m_prevLocalPosition;
		m_transformCache.localPosition += diff;

	}
	public void SetDefaultTargetObjectTransform()
	{
		var canvasRectTransform = this.GetComponent<RectTransform>();

		float fScreenWidth = canvasRectTransform.rect.width;
		float fScreenHeight = canvasRectTransform.rect.height;

		m_fMapLeft = -m_vBoardSize[0] / 2;
		m_fMapRight = m_vBoardSize[0] / 2;
		m_fMapTop = m_vBoardSize[1] / 2;
		m_fMapBottom = -m_vBoardSize[1] / 2;

		// The fit scale is the smaller of the width and height ratios, so the whole board shows. A
		// 1080 by 1920 rect and a 2000 by 1000 board give min(0.54, 1.92) = 0.54.
		m_fBaseScale = Mathf.Min(
				fScreenWidth / m_vBoardSize[0],
				fScreenHeight / m_vBoardSize[1]
				);

		m_vBasePoints[0].Set(-(m_vBoardSize[0] * m_fBaseScale) / 2f, (m_vBoardSize[1] * m_fBaseScale) / 2);
		m_vBasePoints[1].Set((m_vBoardSize[0] * m_fBaseScale) / 2f, (m_vBoardSize[1] * m_fBaseScale) / 2);
		m_vBasePoints[2].Set(-(m_vBoardSize[0] * m_fBaseScale) / 2f, -(m_vBoardSize[1] * m_fBaseScale) / 2);
		m_vBasePoints[3].Set((m_vBoardSize[0] * m_fBaseScale) / 2f, -(m_vBoardSize[1] * m_fBaseScale) / 2);

		m_transformCache.localScale = new Vector3(m_fBaseScale, m_fBaseScale, m_fBaseScale);
		m_transformCache.localPosition = m_vBasePosition;

		TouchInfoClear();
	}

	/// <summary>
	/// Pivot for the scale clamp: the single finger's position in Translate and the pinch midpoint
	/// in TranslateScale.
	/// </summary>
	Vector2 m_vRewindBasePosition = Vector2.zero;
	void LimitTranslateScale()
	{
		float fCurScale = this.m_transformCache.localScale.x;
		// Clamp the scale to [m_fBaseScale, m_fMaxScale]. fZoomRate is the correction factor and
		// is 1 when the scale is already in range.
		float fScale = Mathf.Max(m_fBaseScale, fCurScale);
		fScale = Mathf.Min(fScale, m_fMaxScale);
		float fZoomRate = fScale / fCurScale;

		float fBoardWidth = m_vBoardSize[0] * fScale;
		float fBoardHeight = m_vBoardSize[1] * fScale;

		//원본
		Matrix4x4 matOriginalTransform;
		matOriginalTransform = new Matrix4x4();
		matOriginalTransform.SetTRS(
					this.m_transformCache.localPosition,
					Quaternion.identity,
					this.m_transformCache.localScale
		);
		matOriginalTransform.m03 += -m_vRewindBasePosition.x;
		matOriginalTransform.m13 += -m_vRewindBasePosition.y;

		//스케일
		Matrix4x4 matTrans_Scale;
		matTrans_Scale = new Matrix4x4();
		matTrans_Scale.SetTRS(
				new Vector3(m_vRewindBasePosition.x, m_vRewindBasePosition.y, 0),
				Quaternion.identity,
				new Vector3(fZoomRate, fZoomRate, 1)
		);

		//원본변형
		Matrix4x4 matTransformed;
		matTransformed = new Matrix4x4();
		// The product sets the position to pivot + fZoomRate * (position - pivot), so the clamp
		// scales about the pivot. With position (100, 0), pivot (0, 0), scale 4 and max 3, the
		// rate is 0.75 and the position becomes (75, 0).
		matTransformed = matTrans_Scale * matOriginalTransform;

		Vector2 curPositionZoomed = new Vector2(matTransformed.m03, matTransformed.m13);

		m_vCurPos[0].Set(curPositionZoomed.x - fBoardWidth / 2, curPositionZoomed.y + fBoardHeight / 2);
		m_vCurPos[1].Set(curPositionZoomed.x + fBoardWidth / 2, curPositionZoomed.y + fBoardHeight / 2);
		m_vCurPos[2].Set(curPositionZoomed.x - fBoardWidth / 2, curPositionZoomed.y - fBoardHeight / 2);
		m_vCurPos[3].Set(curPositionZoomed.x + fBoardWidth / 2, curPositionZoomed.y - fBoardHeight / 2);

		Rect currentBoardRect = new Rect(new Vector2(curPositionZoomed.x - fBoardWidth / 2, curPositionZoomed.y - fBoardHeight / 2), new Vector2(fBoardWidth, fBoardHeight));

		bool[] aBoNotOutside = new bool[4];

		int numberOfInsides = 0;
		int insideIndex = -1;
		int outsideIndex1 = -1;
		int outsideIndex2 = -1;
		int outsideIndexSum = 0;
		// Count the view corners the board rect covers. outsideIndexSum adds the indices of the
		// first two uncovered corners, so the case below can tell which edge shows a gap.
		for (int a = 0; a < 4; ++a)
		{
			if (currentBoardRect.Contains(m_vBasePoints[a]))
			{
				if (insideIndex == -1)
					insideIndex = a;

				aBoNotOutside[a] = true;
				++numberOfInsides;
			}
			else
			{
				if (outsideIndex1 == -1)
				{
					outsideIndex1 = a;
					outsideIndexSum += a;
				}
				else if (outsideIndex2 == -1)
				{
					outsideIndex2 = a;
					outsideIndexSum += a;
				}
			}
		}

		Vector3 vResult = curPositionZoomed;
		// With one view corner covered, the board's opposite corner is moved onto the view's
		// opposite corner. If only corner 1 is covered, board corner 2 is moved onto view corner
		// 2.
		if (numberOfInsides == 1)
		{
			Vector2 translation = m_vBasePoints[3 - insideIndex] - m_vCurPos[3 - insideIndex];
			vResult.Set(curPositionZoomed.x + translation.x, curPositionZoomed.y + translation.y, 0);
		}
		else if (numberOfInsides == 2)
		{
			//cur원점의 위치이면 됨
			Vector2 curOrigin = (m_vCurPos[outsideIndex1] + m_vCurPos[outsideIndex2]) / 2;

			Vector2 translation = curOrigin;
			// The uncovered pair names the gap: 0+1 = 1 top, 0+2 = 2 left, 1+3 = 4 right, 2+3 = 5
			// bottom. Only that axis of the uncovered edge's midpoint is moved onto the view edge.
			switch (outsideIndexSum)
			{
				case 1:
					{
						translation.y = m_vBasePoints[0].y;
					}
					break;
				case 2:
					{
						translation.x = m_vBasePoints[0].x;
					}
					break;
				case 4:
					{
						translation.x = m_vBasePoints[1].x;
					}
					break;
				case 5:
					{
						translation.y = m_vBasePoints[2].y;
					}
					break;
			}
			Vector2 v = translation - curOrigin;
			vResult.Set(curPositionZoomed.x + v.x, curPositionZoomed.y + v.y, 0);
		}
		else if (numberOfInsides == 0)
		{
			// No covered corner resets to the base position; three or four covered corners keep
			// the zoomed position.
			vResult = m_vBasePosition;
		}

		m_transformCache.localPosition = vResult;
		m_transformCache.localScale = new Vector3(fScale, fScale, fScale);

	}
	Vector2[] m_vCurPos = {
		new Vector2(),
		new Vector2(),
		new Vector2(),
		new Vector2()
	};
	public class StateReady : IFsmState<CameraWalk>
	{
		public override void HandleMessage(GameMsg msg)
		{
			// Ready ignores touches; only a new game moves it on to WaitUserInput.
			switch (msg.m_id)
			{
				case MsgID.GameMediator_NewGameStarted:
					{
						m_owner.m_fsm.PopAndPushState(m_owner.m_stateWaitUserInput);
					}
					break;
			}
		}
	}

	public class StateWaitUserInput: IFsmState<CameraWalk>
	{
		public override void HandleMessage(GameMsg msg)
		{
			switch (msg.m_id)
			{
				case MsgID.CameraWalk_PointerDown:
					{
						// The finger is stored in its slot before the switch, so Translate's Enter
						// can find it.
						m_owner.m_touchInfos[msg.m_nParam[0]].OnPointerDown((Touch)msg.m_object);

						m_owner.m_fsm.PopAndPushState(m_owner.m_stateTranslate);
					}
					break;
				case MsgID.CameraWalk_PointerDrag:
					break;
				case MsgID.CameraWalk_PointerUp:
					break;
			}
		}
	}
	public class StateTranslate : IFsmState<CameraWalk>
	{
		private Vector2 m_vDragDeltaSum = Vector2.zero;
		private float m_fRemainTwoTouchValidTime;

		private TouchInfo m_curTouchInfo;
		public override void Enter(GameMsg msg)
		{
			m_fRemainTwoTouchValidTime = 1.0f;
			// Takes the first occupied slot as the pivot finger. After a pinch ends, this is the
			// finger still down.
			m_curTouchInfo = m_owner.FindFirstNotEmptyTouchInfo();
			m_owner.m_vRewindBasePosition = m_curTouchInfo.m_curLocalPosition;
		}
		public override void Update(float fDTime)
		{
		}
		public override void HandleMessage(GameMsg msg)
		{
			switch (msg.m_id)
			{
				case MsgID.CameraWalk_PointerDown:
					{
						m_owner.m_touchInfos[msg.m_nParam[0]].OnPointerDown((Touch)msg.m_object);
						// The second finger fills the other slot, so TranslateScale starts with
						// both positions set.
						m_owner.m_fsm.PopAndPushState(m_owner.m_stateTranslateScale, GameMsg.None
							.SetIntParam(msg.m_nParam[0], 0, 0));
					}
					break;
				case MsgID.CameraWalk_PointerDrag:
					{
						m_owner.m_touchInfos[msg.m_nParam[0]].OnDrag((Touch)msg.m_object);
						m_owner.TranslateTargetObject(m_owner.m_touchInfos[msg.m_nParam[0]]);
						m_owner.m_vRewindBasePosition = m_curTouchInfo.m_curLocalPosition;

						// Clamping after every move keeps the board covering the view while
						// dragging.
						m_owner.LimitTranslateScale();
					}
					break;
				case MsgID.CameraWalk_PointerUp:
					{
						m_owner.m_touchInfos[msg.m_nParam[0]].OnPointerUp((Touch)msg.m_object);
						m_owner.m_fsm.PopAndPushState(m_owner.m_stateWaitUserInput);
					}
					break;
			}
		}
	}
	public class StateTranslateScale : IFsmState<CameraWalk>
	{
		private Vector3 m_vPrevMidPosition;
		private Vector3 m_vCurMidPosition;
		private float m_fPrevDistance;
		private float m_fCurDistance;

		Matrix4x4 matTransInv = new Matrix4x4();
		Matrix4x4 matTrans = new Matrix4x4();
		Matrix4x4 matFinal = new Matrix4x4();
		public override void Enter(GameMsg msg)
		{
			m_vPrevMidPosition = (m_owner.m_touchInfos[0].m_curLocalPosition + m_owner.m_touchInfos[1].m_curLocalPosition) / 2;
			m_fPrevDistance = (m_owner.m_touchInfos[0].m_curLocalPosition - m_owner.m_touchInfos[1].m_curLocalPosition).magnitude;

			m_owner.m_vRewindBasePosition = m_vPrevMidPosition;
		}
		public override void HandleMessage(GameMsg msg)
		{
			// There is no PointerDown case: both slots are held here, so OnPointerDown sends
			// nothing.
			switch (msg.m_id)
			{
				case MsgID.CameraWalk_PointerDrag:
					{
						m_owner.m_touchInfos[msg.m_nParam[0]].OnDrag((Touch)msg.m_object);
						m_vCurMidPosition = (m_owner.m_touchInfos[0].m_curLocalPosition + m_owner.m_touchInfos[1].m_curLocalPosition) / 2;
						m_fCurDistance = (m_owner.m_touchInfos[0].m_curLocalPosition - m_owner.m_touchInfos[1].m_curLocalPosition).magnitude;

						MakeTransformMatrix();

						m_vPrevMidPosition = m_vCurMidPosition;
						m_fPrevDistance = m_fCurDistance;

						m_owner.m_vRewindBasePosition = m_vPrevMidPosition;

						m_owner.LimitTranslateScale();

					}
					break;
				case MsgID.CameraWalk_PointerUp:
					{
						m_owner.m_touchInfos[msg.m_nParam[0]].OnPointerUp((Touch)msg.m_object);
						m_owner.m_fsm.PopAndPushState(m_owner.m_stateTranslate, GameMsg.None.SetBooleanParam(true));
					}
					break;

			}
		}
		public void MakeTransformMatrix()
		{

			//두 손 터치 기반 행렬 변환

			float fZoomRate = m_fCurDistance / m_fPrevDistance;
			Vector3 vDiff = m_vCurMidPosition - m_vPrevMidPosition;

			// The combined matrix maps p to fZoomRate * (p - prevMid) + curMid: it scales about
			// the old midpoint, then follows the midpoint's movement. With prevMid (0, 0),
			// distance 100 to 150, curMid (10, 0) and position (20, 0), the result is (40, 0) and
			// the scale grows by 1.5.
			matTransInv.SetTRS(
					new Vector3(-m_vPrevMidPosition.x, -m_vPrevMidPosition.y, -m_vPrevMidPosition.z),
					Quaternion.identity,
					Vector3.one
			);
			matTrans.SetTRS(
					Vector3.zero,
					Quaternion.identity,
					new Vector3(fZoomRate, fZoomRate, fZoomRate)
			);
			matTrans.m03 += m_vPrevMidPosition.x + vDiff.x;
			matTrans.m13 += m_vPrevMidPosition.y + vDiff.y;
			matTrans.m23 += m_vPrevMidPosition.z + vDiff.z;

			matFinal = matTrans * matTransInv;

			m_owner.m_transformCache.localPosition = matFinal.MultiplyPoint(m_owner.m_transformCache.localPosition);
			float fScale = fZoomRate * m_owner.m_transformCache.localScale.x;
			m_owner.m_transformCache.localScale = new Vector3(fScale, fScale, fScale);
		}
	}
	public class StateEndingWalk : IFsmState<CameraWalk>
	{
		private float m_fStartScale;
		private Vector3 m_vStartPosition;

		private const float AnimationTime = 0.5f;
		private float m_fElapsedTime;

		public override void Enter(GameMsg msg)
		{
			m_fElapsedTime = 0;

			m_fStartScale = m_owner.m_transformCache.localScale.x;
			m_vStartPosition = m_owner.m_transformCache.localPosition;
		}
		public override void Update(float fDTime)
		{
			{
				m_fElapsedTime += fDTime;
				// Linear blend capped at 1 over AnimationTime. At 0.25 s the ratio is 0.5, so a
				// start scale of 2 heading to a base of 0.5 gives 1.25.
				float fPointRatio = m_fElapsedTime / AnimationTime;
				fPointRatio = Mathf.Min(fPointRatio, 1);
				{
					float fResultScale = m_fStartScale + (m_owner.m_fBaseScale - m_fStartScale) * fPointRatio;
					Vector3 vResultPosition = m_vStartPosition + (m_owner.m_vBasePosition - m_vStartPosition) * fPointRatio;
					m_owner.m_transformCache.localScale = new Vector3(fResultScale, fResultScale, fResultScale);
					m_owner.m_transformCache.localPosition = vResultPosition;
				}

				// Back to Ready once the blend completes, so input waits for the next new game.
				if (fPointRatio >= 1)
				{
					m_owner.m_fsm.PopAndPushState(m_owner.m_stateReady);
				}
			}
		}
		public override void HandleMessage(GameMsg msg)
		{
		}
	}
}
