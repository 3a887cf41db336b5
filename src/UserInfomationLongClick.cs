using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Repeats value buttons while held: after delay_time the repeat starts, then it speeds up by 0.01
/// s per step until there is no wait.
/// </summary>
public class UserInfomationLongClick : MonoBehaviour {

	private UserInfomationVC uiv;
	private int btn_index = -1;
	
	public Button[] longClickButton;
	
	private bool[] entered;			// UI의 터치 범위에 들어있나?
	
	[SerializeField]
	private bool long_click;
	
	[SerializeField]
	private bool isRoutine;			// 롱클릭 진행중
	
	[SerializeField]
	private bool first_delay;		// 롱클릭 진행되기 전 딜레이
	
	[SerializeField]
	private bool delaying;			// < 진행 > 상태로 판단
	
	[SerializeField]
	private float now_speed;		// 버튼이 반복되는 속도
	
	private float delay_time = 0.3f;			// 롱클릭 동작 전,후 딜레이 시간 (초기값 0.3f)
	
	private float init_speed = 0.15f;			// 버튼이 반복되는 초기속도 (초기값 0.15f)
	
	private float speed_change = -0.01f;		// 버튼 반복속도 변환값	  (초기값 -0.01f)
	
	private Coroutine delay_routine;			// 첫번째 딜레이 루틴
	private Coroutine longclick_routine;		// 롱클릭 루틴
	private GameObject first_obj;		// 롱클릭 버튼 확인 루틴 
	
	void Start()
	{
		entered = new bool[longClickButton.Length];
		uiv = this.gameObject.GetComponent<UserInfomationVC>();
	}
	
	void Update()
	{
		LongClickChecker();
	}
	
	void LateUpdate()
	{
		
		if(long_click && !isRoutine)
		{
			// LateUpdate starts the repeat so it follows this frame's press checks, and isRoutine
			// keeps a second one from starting.
			longclick_routine = StartCoroutine("LongClick", btn_index);
		}
		
	}
	
	/// <summary>
	/// Toggled by enter and exit events, so each enter has to be matched by one exit.
	/// </summary>
	public void btnEntered(int i)	// 버튼을 영역내에 넣어줌
	{		
		if(!entered[i])
		{
			entered[i] = true;
		}
		else
		{
			entered[i] = false;
		}
	}
	
	public void LongClickChecker()
	{		
		// 멀티터치인 경우 처리
		if(Input.touchCount > 1)
		{
			EventSystem.current.SetSelectedGameObject(first_obj);
			return;
		}
		
		// 터치가 종료된 경우 처리
		if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetMouseButtonUp(0))
		{
			EventSystem.current.SetSelectedGameObject(null);
			first_delay = false;
			delaying = false;
			
			isRoutine = false;
			btn_index = -1;
			
			if(delay_routine != null)
			{
				// Coroutines are stopped by name, which only works because they were started by
				// name.
				StopCoroutine("LongClickDelay");		// 첫 감지후 0.3초 delay 
				delay_routine = null;
			}
			
			if(longclick_routine != null)
			{
				StopCoroutine("LongClick");		// 롱클릭 반복 중지
				longclick_routine = null;
			}
		}
		
		
		// 터치가 감지된 상태인경우 처리
		if ((Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Stationary) || Input.GetMouseButton(0))
		{
			for(int i = 0; i < longClickButton.Length; i++)
			{
				if(longClickButton[i].gameObject == EventSystem.current.currentSelectedGameObject)
				{
					first_obj = longClickButton[i].gameObject;
					
					if(entered[i])
					{			
						// The first frame held starts the delay; while it runs, nothing happens;
						// after it, the repeat is flagged.
						if(!first_delay && !delaying)
						{
							btn_index = i;
							delay_routine = StartCoroutine("LongClickDelay");
							return;
						}
						else if(first_delay)
						{
							long_click = true;
							return;
						}
					}
					else
					{
						long_click = false;
					}
				}
				else
				{
					long_click = false;
				}
			}
		}
		else
		{
			long_click = false;
		}
	}
	
	/// <summary>
	/// 롱클릭 딜레이 0.3초 + (딜레이 + 스피드)= first_delay 변경과 초기 스피드 값 대입 
	/// </summary>
	private IEnumerator LongClickDelay()
	{
		delaying = true;
		yield return new WaitForSeconds(delay_time);
		first_delay = true;
		delaying = false;
		now_speed = init_speed;		
	}
	
	/// <summary>
	/// 롱클릭 반복작업
	/// </summary>
	IEnumerator LongClick(int index)
	{
		isRoutine = true;
		
		while(long_click)
		{
			// The wait goes 0.14, 0.13 s and so on down to 0, after which a value changes every
			// frame.
			now_speed += speed_change;
			if(now_speed <= 0.0f)
			{
				now_speed = 0.0f;
			}
			
			yield return new WaitForSeconds(now_speed);
			
			// --------------------------------------- 쿼리 반복
			int repeat_cnt = 0;
			
			repeat_cnt = 1;
			
			for(int i = 0; i < repeat_cnt; i++)
			{
				switch(index)
				{
				case 0:
					// Buttons come in minus and plus pairs, and index/2 picks the value: 0 and 1
					// change value 0, 2 and 3 value 1.
					uiv.SendMessage("OnValueMinus", index/2);
					break;
				case 1:				
					uiv.SendMessage("OnValuePlus", index/2);
					
					break;
				case 2:			
					uiv.SendMessage("OnValueMinus", index/2);
					
					break;		
				case 3:
					uiv.SendMessage("OnValuePlus", index/2);
					
					break;
				case 4:
					uiv.SendMessage("OnValueMinus", index/2);
					
					break;
				case 5:
					uiv.SendMessage("OnValuePlus", index/2);
					
					break;
				};	
			}
			
			// --------------------------------------- 쿼리 반복
		}
		
		isRoutine = false;
	}
}
