/*
 * Turns single-finger drags on two UI handles into a whole-number range and redraws a fill bar
 * between them. Each frame, Update checks for a touch that began, moved and ended, in that order.
 * A touch that begins while the EventSystem has a handle selected stores that handle in
 * touchedHandle. Drag deltas move selectedHandle, and the real handle snaps from it. setMinValue
 * or setMaxValue then turns the position into a value, updates the fill and fires OnEvent.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System;

public class DoubleHandlesSlider : MonoBehaviour {
	public RectTransform rectFill;
	public RectTransform rectHandleSlideArea;
	public RectTransform rectLeftHandle, rectRightHandle;
	/// <summary>
	/// Proxy that follows the finger without snapping. The visible handles copy a rounded version
	/// of its x, so small drags build up here until they cross a rounding boundary.
	/// </summary>
	public RectTransform selectedHandle;

	Vector2 touch_pos;
	Vector2 past_touch_pos;
	[Tooltip("Set Min Value")]
	[SerializeField]
	private float minValue;
	[Tooltip("Set Max Value")]
	[SerializeField]
	private float maxValue = 7;

	int touchedHandle;				// 0 타치 안입력됨, 1 왼쪽 핸들, 2 오른쪽 핸들
	Vector2 vector_offset;

	[Serializable]
	public class MyEventType : UnityEvent { }
	public MyEventType OnEvent;

	// Use this for initialization
	void Start () {
	
	}
	public float GetMinValue() { return minValue; }
	public float GetMaxValue() { return maxValue; }

	void Update() {
		touchBegan ();
		touchMoved ();
		touchEnded ();
	}

	void touchBegan() {
		Touch touch1;
		
		if (Input.touchCount != 1)			// multi touch
			return;
		
		touch1 = Input.GetTouch (0);
		if (touch1.phase != TouchPhase.Began)
			return;
		
		if (rectLeftHandle.gameObject == EventSystem.current.currentSelectedGameObject) {
			touch_pos = Input.GetTouch (0).position;
			selectedHandle.localPosition = rectLeftHandle.localPosition;

			touchedHandle = 1;
			setMinValue();
		}
		else if (rectRightHandle.gameObject == EventSystem.current.currentSelectedGameObject) {
			touch_pos = Input.GetTouch (0).position;
			selectedHandle.localPosition = rectRightHandle.localPosition;
			
			touchedHandle = 2;
			setMaxValue();
		}
		
		if (touchedHandle > 0) {
			past_touch_pos = touch_pos;			// 초기값 설정
			vector_offset = new Vector2(0, 0);
		}
	}

	void touchMoved() {
		if (touchedHandle <= 0)
			return;
		
		if (Input.touchCount != 1)			// multi touch
			return;
		
		if (Input.GetTouch (0).phase != TouchPhase.Moved)
			return;
		
		if (touchedHandle > 0) {
			touch_pos = Input.GetTouch (0).position;
			Vector2 gap_pos = touch_pos - past_touch_pos;
			
			if (gap_pos.magnitude == 0)
				return;

			if (touchedHandle == 1) {					// Left Handle
				selectedHandle.Translate (new Vector3(gap_pos.x, 0, 0), Space.Self);

				// Rounds the proxy x to the nearest multiple of 100 for non-negative x: 149 gives
				// (199/100)*100 = 100, and 150 gives 200. The left handle is then kept at or above
				// 0 and at least 200 left of the right handle.
				rectLeftHandle.anchoredPosition = new Vector2((int)(selectedHandle.anchoredPosition.x + 50) / 100 * 100, 0);

				if (rectLeftHandle.anchoredPosition.x < 0)
					rectLeftHandle.anchoredPosition = new Vector2(0, 0);
				else if (rectLeftHandle.localPosition.x > rectRightHandle.localPosition.x - 200)
					rectLeftHandle.localPosition = new Vector2(rectRightHandle.localPosition.x - 200, 0);
					
				setMinValue();
			}
			else {										// Right Handle
				selectedHandle.Translate (new Vector3(gap_pos.x, 0, 0), Space.Self);
				// Same snapping minus 700, so the right handle's anchored x is zero or negative. A
				// proxy x of 520 gives 500 - 700 = -200, and anything above 0 is forced back to 0
				// below.
				rectRightHandle.anchoredPosition = new Vector2((int)(selectedHandle.anchoredPosition.x + 50) / 100 * 100 - 700, 0);

				if (rectRightHandle.anchoredPosition.x > 0)
					rectRightHandle.anchoredPosition = new Vector2(0, 0);
				else if (rectRightHandle.localPosition.x < rectLeftHandle.localPosition.x + 200)
					rectRightHandle.localPosition = new Vector2(rectLeftHandle.localPosition.x + 200, 0);
					
				setMaxValue();
			}
			
			past_touch_pos = touch_pos;
		}
	}
	
	void touchEnded() {
		if (Input.touchCount < 1)
			return;
		
		Touch touch1;
		
		touch1 = Input.GetTouch (0);
		if (touch1.phase != TouchPhase.Ended && touch1.phase != TouchPhase.Canceled)
			return;

		touchedHandle = 0;
	}

	public void OnLeftHandle() {
		Debug.Log (EventSystem.current.currentSelectedGameObject.name);
	}

	public void OnRightHandle() {
		Debug.Log (EventSystem.current.currentSelectedGameObject.name);
	}

	void setMinValue() {
		// Splits the slide area width into seven units. With width 700 each unit is 100, so a left
		// handle at x 200 gives minValue 2.
		minValue = Mathf.Round(rectLeftHandle.anchoredPosition.x / (rectHandleSlideArea.rect.width / 7));
		updateFillRect ();
	}

	void setMaxValue() {
		// The right handle x counts back from the right edge, so with width 700 an x of -200 gives
		// 7 - 2 = 5.
		maxValue = Mathf.Round(7 + rectRightHandle.anchoredPosition.x / (rectHandleSlideArea.rect.width / 7));
		updateFillRect ();
	}

	void updateFillRect() {
		rectFill.offsetMin = new Vector2 (rectLeftHandle.anchoredPosition.x, 0);
		rectFill.offsetMax = new Vector2 (rectRightHandle.anchoredPosition.x, 0);
		
		OnEvent.Invoke ();		// delegate 함수 호출
	}
}
