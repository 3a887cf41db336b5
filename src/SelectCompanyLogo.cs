/*
 * Shows a scrollable grid of company logos, 15 per row, using a fixed pool of 150 buttons laid out
 * as 10 rows. Start defers setup, which creates the pool, fills each row slot with logo sprites
 * and names, then positions every button by its name. As the view scrolls, scrollViewDidScroll
 * reuses the slot of a row that has scrolled away for the next row further down or up, tracked by
 * start_main_idx. Picking a logo stores its index in gl.CompanyLogoIndex[0], sends UpdateLogo to
 * the parent and destroys the picker.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SelectCompanyLogo : BaseObject
{
	public RectTransform rectTrScrollLayer;
	public GameObject prefabScrollUnit;
	public Text textTitle;

	private Button[] buttonLogo;
	private RectTransform[] rectTrLogo;

	/// <summary>
	/// Number of row slots in the pool. Slot k shows the rows whose number modulo 10 is k.
	/// </summary>
	private const int unit_num = 10;
	private const int column_num = 15;

	private GameObject parent_vc;

	/// <summary>
	/// Total number of logo rows. Rows beyond the 10 slots are loaded by recycling slots while
	/// scrolling.
	/// </summary>
	private int total_item_num;
	private int unit_height;
	/// <summary>
	/// The first row currently held in the pool. Rows start_main_idx through start_main_idx + 9 are
	/// loaded.
	/// </summary>
	private int start_main_idx;
	private float scroll_view_height;// 스크롤 뷰 끝 좌표

	void Start()
	{
		buttonLogo = new Button[150];
		rectTrLogo = new RectTransform[150];
		
		// 전체 불러올 목록의 수를 설정한다. 
		total_item_num = 14;
		// Read before updateScrollList resizes the layer, so it keeps the layer's original height.
		scroll_view_height = rectTrScrollLayer.sizeDelta.y;

		StartCoroutine(DelayInit());
	}

	private IEnumerator DelayInit()
	{
		yield return new WaitForSeconds(0.01f);

		// The order matters. drawScrollList parses each button's name as a number, and only
		// updateScrollListUnit gives the buttons those numeric names.
		initScrollList();
		updateScrollList();
		drawScrollList();
	}

	public void SetParentVC(GameObject parent_vc)
	{
		this.parent_vc = parent_vc;
	}

	public void SetTitle(string title)
	{
		textTitle.text = title;
	}

	public void OnSelectLogo()
	{
		GameObject click_obj = EventSystem.current.currentSelectedGameObject;

		if(gl != null)
		{
			// logo_0 없기 때문에 index 처리
			gl.CompanyLogoIndex[0] = int.Parse(click_obj.name)-1;	// 회사 로고 인덱스 변경
		}
		Close();
	}

	public void OnBack()
	{
		Close();
	}

	private void Close()
	{
		if(parent_vc != null)
			parent_vc.SendMessage("UpdateLogo", SendMessageOptions.DontRequireReceiver);
		gl.PlaySound_BackButton();
		Destroy(gameObject);
	}

	/// <summary>
	/// 스크롤 목록을 구성하는 요소들(스크롤뷰에 들어갈 prefab)을 생성&정렬한다.
	/// </summary>	
	private void initScrollList()
	{
		start_main_idx = 0; 
		// Adds an 8-unit gap to the prefab height. Each cell is a square of this size, so a prefab
		// 92 tall gives cells 100 apart.
		unit_height = (int)prefabScrollUnit.GetComponent<RectTransform>().rect.height+8;

		// 스크롤 뷰에 유닛스를 추가한다.
		for (int i = 0; i < unit_num; i++)
		{
			for (int j = 0; j < column_num; j++)
			{
				GameObject scrollUnit = (GameObject)Instantiate(prefabScrollUnit);
				buttonLogo[i * column_num + j] = scrollUnit.GetComponent<Button>();
				buttonLogo[i * column_num + j].onClick.AddListener(OnSelectLogo);
				rectTrLogo[i * column_num + j] = scrollUnit.GetComponent<RectTransform>();
				scrollUnit.transform.SetParent(rectTrScrollLayer.transform);
				rectTrLogo[i * column_num + j].sizeDelta = new Vector2((float)unit_height, unit_height);
				rectTrLogo[i * column_num + j].localScale = Vector3.one;
			}
		}
	}

    /// <summary>
    /// 스크롤 목록 유닛의 Object를 업데이트한다.
    /// </summary>
    /// <param name="idx">Index.</param>
    /// <param name="main_idx">Index</param>
	private void updateScrollListUnit(int idx, int main_idx)
	{
		if(main_idx < total_item_num)
		{
			for(int i = 0; i < column_num; i++)
			{
				// Only logos numbered below 200 are shown. For row 13 this gives names 196 to 199
				// in columns 0 to 3, and hides columns 4 to 14.
				if(main_idx * column_num + i+1 < 200)
				{
					buttonLogo[idx * column_num + i].gameObject.SetActive(true);
					buttonLogo[idx * column_num + i].transform.FindChild("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprite/Logo/logo_" + (main_idx*column_num+i));
					// The name holds the 1-based logo number, while the sprite path uses the
					// 0-based number.
					buttonLogo[idx * column_num + i].gameObject.name = (main_idx * column_num + i+1).ToString();
				}
				else
				{
					buttonLogo[idx * column_num + i].gameObject.SetActive(false);
				}
			}
		}
		else
		{
			for(int i = 0; i < column_num; i++)
				buttonLogo[idx * column_num + i].gameObject.SetActive(false);
		}
	}

	private void updateScrollList()
	{
		for (int i = 0; (i < unit_num); i++)
		{
			// 현재 스크롤 리스트에서 출력될 유닛스의 메인 인덱스를 구한다.
			int main_idx = i + start_main_idx;
			// Picks the slot for a row. Right after setup, rows 0 to 9 map to slots 0 to 9.
			int temp_start_idx = main_idx % unit_num;
			updateScrollListUnit(temp_start_idx, main_idx);
		}

		Vector2 prev_size = rectTrScrollLayer.sizeDelta;
		// Sizes the layer for every row plus one spare. It then shifts the layer down by half of
		// the added height, which keeps the top edge in place.
		rectTrScrollLayer.sizeDelta = new Vector2(rectTrScrollLayer.sizeDelta.x, (total_item_num+1)*unit_height);
		rectTrScrollLayer.anchoredPosition = new Vector2(0, -(rectTrScrollLayer.sizeDelta.y - prev_size.y) / 2.0f);
	}
	
	private void drawScrollList()
	{
		int cur_idx;
		foreach(RectTransform rt in rectTrLogo)
		{
			cur_idx =  int.Parse(rt.gameObject.name);
			// Position comes from the name and not from the pool slot. For example, the button
			// named 17 goes to column (16 % 15) = 1 and row (16 / 15) = 1.
			rt.anchoredPosition = new Vector2(((cur_idx-1)%column_num)*unit_height, -((cur_idx-1)/column_num) * unit_height);
		}
	}
	
	public void scrollViewDidScroll()
	{	
		// 스크롤 값
		float temp_offset = rectTrScrollLayer.anchoredPosition.y + scroll_view_height/2;
		
		// 하단 체크
		if (start_main_idx + unit_num < (float)total_item_num
			&& (temp_offset + scroll_view_height)/(float)unit_height > (float)(start_main_idx + unit_num) - 0.5f)
		{
			// Number of rows the edge has moved past the trigger point plus one, each of which
			// recycles the top slot for the next row down. The loop stops once the last row is
			// loaded.
			int up_cnt = (int)((temp_offset + scroll_view_height)/(float)unit_height - ((float)(start_main_idx + unit_num) - 0.5f)) + 1;
			
			for(int i = 0; i < up_cnt; i++)
			{
				// 출력 위치 계산 후,
				updateScrollListUnit((start_main_idx % unit_num), (start_main_idx + unit_num));
				start_main_idx++;
				
				if (start_main_idx + unit_num >= total_item_num)
					break;
			}
			drawScrollList();
		}
		// 상단 체크
		else if (start_main_idx > 0 && temp_offset/(float)unit_height < (float)start_main_idx + 0.5f)
		{
			int down_cnt = (int)((float)start_main_idx + 0.5f - temp_offset / unit_height) + 1;
			
			for(int i = 0; i < down_cnt; i++)
			{
				start_main_idx--;
				// 출력 위치 계산 후,
				updateScrollListUnit((start_main_idx % unit_num), start_main_idx);
				if (start_main_idx == 0)
					break;
			}
			drawScrollList();
		}
	}
}
