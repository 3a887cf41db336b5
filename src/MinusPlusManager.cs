/*
 * Drives a minus/plus stepper. Pressing Fire1 while one of its buttons is selected starts a
 * coroutine that steps _changeValue by _changeUnit between the minimum and maximum. Releasing
 * Fire1 clears isButtonClick, which ends that coroutine's loop. Each step refreshes the buttons
 * and fires OnEvent.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System;
using System.Collections;

public class MinusPlusManager : MonoBehaviour {
    public Button buttonMinus, buttonPlus;
    public Text textValue;

    [SerializeField]
    [Tooltip("Set Enable Repeat")]
    private bool _setRepeat;
    private float _repeatSpeed = 0.1f;
    private float _repeatDelay;
    private bool isButtonClick;

	[SerializeField]
	private int _changeValue;
	[SerializeField]
	[Tooltip("Set Maximum value")]
	private int _maximumValue = 10;
	[SerializeField]
	[Tooltip("Set minimum value")]
	private int _minimumValue = 0;
	[Tooltip("Set Change unit")]
	[SerializeField]
	private int _changeUnit = 1;

	[Serializable]
	public class MyEventType : UnityEvent { }
	public MyEventType OnEvent;

	public int MinimumValue {
		get { return _minimumValue; }
		set { _minimumValue = value; }
	}

    public int MaximumValue
    {
        get { return _maximumValue; }
        set { _maximumValue = value; }
    }

    public int ChangeUnit
    {
        get { return _changeUnit; }
        set { _changeUnit = value; }
    }

	// Use this for initialization
	void Awake () {
		updateUI ();
	}
	
	// Update is called once per frame
	void Update () {
		// isButtonClick keeps a second coroutine from starting while the button is held.
		// _repeatDelay restarts at 0 so the first tick always steps.
		if (Input.GetButtonDown ("Fire1") && !isButtonClick) {
			isButtonClick = true;
            _repeatDelay = 0.0f;

			if (EventSystem.current.currentSelectedGameObject != null) {
				if (buttonMinus.gameObject == EventSystem.current.currentSelectedGameObject) {
					StartCoroutine (OnMinus ());
				}
				else if (buttonPlus.gameObject == EventSystem.current.currentSelectedGameObject) {
					StartCoroutine (OnPlus ());
				}
				else
					return;
			}
		}
	}
	
	void LateUpdate() {
		if (Input.GetButtonUp ("Fire1") && isButtonClick ) {
			StopRepeat();
		}
	}

	public void StopRepeat() {
		// Clearing this flag is what ends the loops in OnMinus and OnPlus, at their next check
		// after the current wait.
		isButtonClick = false;
		
		StopCoroutine ("OnMinus");
		StopCoroutine ("OnPlus");
	}

	public void setChangeValue(int _value) {
		// Neither clamps nor refreshes the buttons, so call updateUI afterwards. Its equality
		// checks only disable a button when the value sits exactly on a bound.
		_changeValue = _value;
	}

	public int getChangeValue() {
		return _changeValue;
	}

	IEnumerator OnMinus() {
		while (isButtonClick) {
			yield return new WaitForSeconds(_repeatSpeed);

			// With repeat on, the first step comes after 0.1 s while _repeatDelay is 0. The delay
			// then climbs by 0.1 per tick, and stepping resumes every tick once it reaches about
			// 0.5. With repeat off there is one step, then StopRepeat.
			if (!_setRepeat || (_setRepeat && _repeatDelay >= 0.5f || _repeatDelay == 0.0f)) {
				Minus ();
				if (! _setRepeat)
					StopRepeat();
			}

			if (_repeatDelay < 0.5f)
				_repeatDelay += 0.1f;
		}
	}

	IEnumerator OnPlus() {
		while (isButtonClick) {
			yield return new WaitForSeconds(_repeatSpeed);

			if (!_setRepeat || (_setRepeat && _repeatDelay >= 0.5f || _repeatDelay == 0.0f)) {
				Plus ();
				if (! _setRepeat)
					StopRepeat();
			}
			
			if (_repeatDelay < 0.5f)
				_repeatDelay += 0.1f;
		}
	}

	void Minus () {
		if (_changeValue > _minimumValue) {
			// Steps down but clamps at the minimum: value 3, unit 2, minimum 0 gives 1, then 0
			// instead of -1.
			_changeValue -= _changeUnit;
			if (_changeValue < _minimumValue)
				_changeValue = _minimumValue;

			updateUI();

			OnEvent.Invoke();		// delegate 함수 호출
		}
	}

	void Plus() {
		if (_changeValue < _maximumValue) {
			_changeValue += _changeUnit;
			if (_changeValue > _maximumValue)
				_changeValue = _maximumValue;

			updateUI();

			OnEvent.Invoke();		// delegate 함수 호출
		}
	}

	public void updateUI () {
		if (_changeValue == _minimumValue) {
			buttonMinus.interactable = false;
			buttonMinus.image.color = Color.gray;
		} else {
			buttonMinus.interactable = true;
			buttonMinus.image.color = Color.white;
		}
		if (_changeValue == _maximumValue) {
			buttonPlus.interactable = false;
			buttonPlus.image.color = Color.gray;
		} else {
			buttonPlus.interactable = true;
			buttonPlus.image.color = Color.white;
		}
	}
}
