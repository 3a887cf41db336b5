/*
 * Shows the current company's routes as a scrollable table that reuses a fixed pool of rows.
 * SetRouteArray filters the company's routes into the route array by passenger or cargo, list type
 * and, when opened from an airport, that airport. GetOrder then gives each filtered item a display
 * rank in gl.ItemOrder. Each pooled row carries a rank in its name, and UpdateScrollView looks up
 * the item holding that rank to fill the row. Scrolling moves rows between the two ends of the
 * pool and renumbers them, while taps open route management, set favorite marks or change sorting.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using System;

public class RouteList : NetworkObject
{
	/// <summary>
	/// Loaded in Awake from a per-language table and used for every label, sort tooltip and
	/// list-type caption.
	/// </summary>
	private Etc.Classes.Lang.Lang lang_mgr;

	public GameObject groupTooltip;
	public GameObject[] imageTooltip = new GameObject[9];
	public Text textTitle, textRouteListType, textRouteType, textRouteNum, textSchedule, textFare;
	public Text[] textTooltip = new Text[7];
	public Button buttonAllRouteSet, buttonPassenger, buttonCargo;
	public Button[] buttonSort = new Button[7];
	public Button buttonFare, buttonSchedule;
	public Sprite[] spriteTab = new Sprite[2];
	public Sprite[] spriteUpDown, spritePassenger, spriteCargo;
	public Sprite[] spriteStopOver = new Sprite[3], spriteBar = new Sprite[2], spriteClassify = new Sprite[2];
	public Sprite[] spriteFavorite = new Sprite[2];
	public GameObject FrameRouteMarking;

	/// <summary>
	/// Pooled row objects, kept in ascending rank order so the first entry is always the top row of
	/// the pool.
	/// </summary>
	List<GameObject> unit_list;
	public GameObject prefab_scroll_list;
	public GameObject scrolling_layer, scrolling_temp_layer;
	bool is_init_complete;
	/// <summary>
	/// The pool holds 16 rows whatever the route count, and ofs is the gap in units added below
	/// each row's own height.
	/// </summary>
	const int max_display_scroll_num = 16, ofs = 6;
	/// <summary>
	/// start_main_idx is the rank shown by the first pooled row, and scroll_item_distance is the
	/// row pitch, which stays 0 until Init measures the prefab.
	/// </summary>
	int total_item_num, start_main_idx, scroll_item_distance;
	Vector3 begin_drag_position;
	int font_size;
	const int ASCII_FONT_SIZE = 25, UNICODE_FONT_SIZE = 22;

	/// <summary>
	/// Every pooled row is named this prefix plus a rank number, and that number is how rows are
	/// tied to data throughout the class.
	/// </summary>
	string prefab_name = "scroll_content_";

	GameObject selected_button;
	bool tooltip = false;
    
    int fare_type, codeshare_slave_num;
	bool is_set_view;
	/// <summary>
	/// selected_route_idx is an index into the route array, kept between TabFavorite and
	/// OnSetFavoriteMarking.
	/// </summary>
	int selected_route_idx, set_favorite;
	
	protected override void Awake()
	{
		base.Awake();

		lang_mgr = new Etc.Classes.Lang.Lang("language", "routelist_" + gl.Language);
		
		font_size = UNICODE_FONT_SIZE;
		// The four languages listed here get the larger ASCII font size for city names, and all
		// other languages keep the Unicode size.
		if (gl.Language == (int)Constant.Language.ALPHABET 
			|| gl.Language == (int)Constant.Language.GERMAN 
			|| gl.Language == (int)Constant.Language.SPANISH 
			|| gl.Language == (int)Constant.Language.FRENCH) {
			font_size = ASCII_FONT_SIZE;
		}

		FrameRouteMarking.SetActive(false);
		textTitle.text = lang_mgr.getString("route_list");
		textSchedule.text = lang_mgr.getString("schedule");
		textFare.text = lang_mgr.getString("fare");

		for (var i = 0; i < 7; i++) {
			textTooltip[i].text = lang_mgr.getString("button_sort_" + i);
		}

		buttonPassenger.transform.FindChild ("Text").GetComponent<Text> ().text = lang_mgr.getString("cargo_type_0");
		buttonCargo.transform.FindChild ("Text").GetComponent<Text> ().text = lang_mgr.getString("cargo_type_1");

		// The order matters here: InitData copies the saved sort settings before GetOrder uses
		// them, and SetRouteArray must fill the route array and count before GetOrder and
		// UpdateView read them.
		InitData();

		SetRouteArray();
		GetOrder(gl.RouteListSortBy);

		UpdateView();

		groupTooltip.gameObject.SetActive(false);
		// A list opened from an airport hides the button that opens the set-all-routes view.
		if (gl.IsRouteListFromAirport)
		{
			buttonAllRouteSet.gameObject.SetActive(false);
		}
		RouteController.FindCompetitorRoute();

		StartCoroutine(Init());
	}

	/// <summary>
	/// Measuring and building the row pool is put off by a short wait. Until it finishes,
	/// scroll_item_distance is 0 (scrollViewDidScroll returns early) and is_init_complete is false
	/// (UpdateScrollView returns early).
	/// </summary>
	IEnumerator Init()
	{
		yield return new WaitForSeconds(0.01f);
		
		begin_drag_position = scrolling_layer.GetComponent<RectTransform>().localPosition;
		
		// Pitch is prefab height plus ofs. For example, a 100-unit prefab gives 106 units per row.
		scroll_item_distance = (int)prefab_scroll_list.GetComponent<RectTransform>().rect.height + ofs;

		InitScrollList();

		// SetView must be called before the wait above ends for the saved scroll position to be
		// restored.
		if (is_set_view)
		{
			SetScrollViewPos();
		}

		UpdateScrollView();
	}

	public void SetView()
	{
		is_set_view = true;
	}

	/// <summary>
	/// Puts the content back at the saved offset and marks the saved rank, so that Update can
	/// highlight that row once it exists.
	/// </summary>
	void SetScrollViewPos()
	{
		scrolling_layer.gameObject.GetComponent<RectTransform>().localPosition = new Vector3(gl.SaveRouteListScrollOffSet.x, gl.SaveRouteListScrollOffSet.y, 0);
		touched_idx = gl.SaveRouteListScrollStartIndex;
	}

	/// <summary>
	/// Polls touch input every frame. It then highlights the row whose name number equals
	/// touched_idx, but only while no row is selected yet.
	/// </summary>
	void Update()
	{
		TouchBegan();
		TouchMoved();
		TouchEnded();

		if (touched_idx > -1 && selected_button==null)
		{
			foreach (GameObject g in unit_list)
			{
				if (int.Parse(g.transform.name.Replace(prefab_name, string.Empty)) == touched_idx)
				{
					selected_button = g.gameObject;
					selected_button.GetComponent<Image>().sprite = spriteBar[1];
					break;
				}
			}
		}
	}

	int touched_idx = -1;
	/// <summary>
	/// Acts only on a single touch in its Began phase that also reads as a Fire1 press this frame.
	/// It swaps the highlight to the tapped row and clears touched_idx so Update will not highlight
	/// the restored row again.
	/// </summary>
	void TouchBegan()
	{
		if (Input.touchCount != 1) return;
		if (Input.GetTouch(0).phase != TouchPhase.Began) return;
		touch_pos = Input.GetTouch(0).position;

		if (Input.GetButtonDown("Fire1"))
		{
			foreach (GameObject g in unit_list)
			{
				if (g.gameObject == EventSystem.current.currentSelectedGameObject)
				{
					if (selected_button != null)
					{
						selected_button.GetComponent<Image>().sprite = spriteBar[0];
					}
					selected_button = EventSystem.current.currentSelectedGameObject;
					selected_button.GetComponent<Image>().sprite = spriteBar[1];
					touched_idx = -1;
				}
			}
		}

		// A new touch starts a new drag measurement from the current point.
		touch_vec = Vector2.zero;
		past_touch_pos = touch_pos;
	}

	Vector2 touch_pos = Vector2.zero;
	Vector2 past_touch_pos = Vector2.zero;
	Vector2 touch_vec = Vector2.zero;
	/// <summary>
	/// Largest drag in units, on either axis, that still counts as a tap when the press ends.
	/// </summary>
	float touch_offset = 12;
	
	/// <summary>
	/// Adds each frame's movement to touch_vec, so TouchEnded can tell a tap from a drag.
	/// </summary>
	void TouchMoved()
	{
		if (Input.touchCount != 1) return;
		if (Input.GetTouch(0).phase != TouchPhase.Moved) return;
		touch_pos = Input.GetTouch(0).position;
		touch_vec += (touch_pos - past_touch_pos);
		if (touch_vec.magnitude == 0) return;

		past_touch_pos = touch_pos;
	}
	
	/// <summary>
	/// On Fire1 release, if the total drag stayed under touch_offset on both axes, it opens the
	/// pressed row. A 5-unit wiggle opens the route, while a 30-unit drag only scrolls.
	/// </summary>
	void TouchEnded()
	{
		if (Input.GetButtonUp("Fire1"))
		{			
			if (Mathf.Abs(touch_vec.x) < touch_offset && Mathf.Abs(touch_vec.y) < touch_offset)
			{
				if (unit_list == null) return;
				if (EventSystem.current.currentSelectedGameObject == null) return;
				{
					foreach (GameObject g in unit_list)
					{
						if (g.gameObject == EventSystem.current.currentSelectedGameObject)
						{
							TabList();
						}							
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Restores the last sort column and direction and the fare display mode saved in PlayerPrefs.
	/// </summary>
	void InitData()
	{
		unit_list = new List<GameObject>();
		gl.RouteListSortBy = gl.SaveRouteListSortBy;
		gl.RouteListSortUp = gl.SaveRouteListSortUp;
		fare_type = PlayerPrefs.GetInt("FARE_TYPE");
	}
	
	/// <summary>
	/// Maps each filtered position to an index in the company's route array, with room for 5000
	/// entries.
	/// </summary>
	int[] route = new int[5000];
	/// <summary>
	/// Only routes whose classify equals gl.IsCargo are considered. company_num is the RouteSum
	/// count for the route's city pair. When that count is at most 1, the other leg of a stop-over
	/// pair is checked as well: the next route for stop_over 1 and the previous route for stop_over
	/// 2. List types are 0 all, 1 either leg's count above 1, 2 both counts at most 1, 3 stop-over
	/// legs and 4 favorites. For example, under type 1 a leg A-B with count 1 and stop_over 1 is
	/// kept when the next leg B-C has count 3.
	/// </summary>
	void SetRouteArray()
	{
		total_item_num = 0;
		codeshare_slave_num = 0;
		
		for (int i = 0; i < gl.RouteNum[gl.CompanyIndex]; i++)
		{
			int start_city = gl.Route[gl.CompanyIndex][i].city[0];
			int end_city = gl.Route[gl.CompanyIndex][i].city[1];
			int start_airport = gl.Route[gl.CompanyIndex][i].airport[0];
			int end_airport = gl.Route[gl.CompanyIndex][i].airport[1];
			int company_num = 0, company_num2 = 0;
			if (gl.Route[gl.CompanyIndex][i].classify == gl.IsCargo)
			{
				company_num = gl.RouteSum[start_city, end_city].company_num[gl.IsCargo];
				if (company_num <= 1)
				{
					if (gl.Route[gl.CompanyIndex][i].stop_over == 1)
					{
						int c_start = gl.Route[gl.CompanyIndex][i + 1].city[0];
						int c_end = gl.Route[gl.CompanyIndex][i + 1].city[1];
						company_num2 = gl.RouteSum[c_start, c_end].company_num[gl.IsCargo];
					}
					else if (gl.Route[gl.CompanyIndex][i].stop_over == 2)
					{
						int c_start = gl.Route[gl.CompanyIndex][i - 1].city[0];
						int c_end = gl.Route[gl.CompanyIndex][i - 1].city[1];
						company_num2 = gl.RouteSum[c_start, c_end].company_num[gl.IsCargo];
					}
				}

				if (!gl.IsRouteListFromAirport)
				{
					if (gl.RouteListType == 0 || (gl.RouteListType == 1 && company_num > 1) || (gl.RouteListType == 1 && company_num <= 1 && company_num2 > 1) || (gl.RouteListType == 2 && company_num <= 1 && company_num2 <= 1) || (gl.RouteListType == 3 && gl.Route[gl.CompanyIndex][i].stop_over > 0) || (gl.RouteListType == 4 && gl.Route[gl.CompanyIndex][i].favorite > 0))
					{
						route[total_item_num] = i;
						total_item_num++;
					}
				}
				else
				{
					// From an airport, a route must start or end at that exact city and airport
					// pair before the list-type test is applied.
					if ((start_city == gl.SelectedCityforAirport && start_airport == gl.SelectedAirportforAirport) || (end_city == gl.SelectedCityforAirport && end_airport == gl.SelectedAirportforAirport))
					{
						if (gl.RouteListType == 0 || (gl.RouteListType == 1 && company_num > 1) || (gl.RouteListType == 1 && company_num <= 1 && company_num2 > 1) || (gl.RouteListType == 2 && company_num <= 1 && company_num2 <= 1) || (gl.RouteListType == 3 && gl.Route[gl.CompanyIndex][i].stop_over > 0) || (gl.RouteListType == 4 && gl.Route[gl.CompanyIndex][i].favorite > 0))
						{
							route[total_item_num] = i;
							total_item_num++;
						}
					}
				}
				
			}
		}
	}

	/// <summary>
	/// Rebuilds everything after a filter change. It re-filters, re-sorts, scrolls back to the top,
	/// refreshes header and rows, and removes the highlight sprite from the selected row.
	/// </summary>
	public void ReInit()
	{
		SetRouteArray();
		GetOrder(gl.RouteListSortBy);
		ResetScrollList();
		UpdateView();

		UpdateScrollView();
		
		if (selected_button != null)
		{
			selected_button.GetComponent<Image>().sprite = spriteBar[0];
		}
	}

	/// <summary>
	/// Creates the row pool once and wires each row's favorite button to TabFavorite. Before this
	/// runs, unit_list is empty.
	/// </summary>
	void InitScrollList()
	{
		if (prefab_scroll_list == null)
		{
			return;
		}
		for (int i = 0; i < max_display_scroll_num; i++)
		{
			GameObject unit = Instantiate(prefab_scroll_list);
			
			unit.transform.FindChild("ButtonFavorite").GetComponent<Button>().onClick.AddListener(TabFavorite);
		
			unit.SetActive(true);
			unit_list.Add(unit);
		}

		ResetScrollList();
	}

	/// <summary>
	/// Sets the content height to hold every filtered item, scrolls back to the start and renames
	/// rows 0 to 15. It stacks the rows downward from the scroll layer's position, one pitch apart.
	/// With a 106 pitch, row 3 sits 318 units below row 0. Setting is_init_complete here is what
	/// lets UpdateScrollView run.
	/// </summary>
	void ResetScrollList()
	{
		RectTransform rt = scrolling_layer.gameObject.GetComponent<RectTransform>();

		rt.sizeDelta = new Vector2(rt.rect.width, total_item_num*scroll_item_distance);

		rt.localPosition = new Vector3(begin_drag_position.x,begin_drag_position.y,0);
		start_main_idx = 0;

		Vector3 pos = scrolling_layer.GetComponent<RectTransform>().position;
		
		int show_idx = 0;
		foreach (GameObject g in unit_list)
		{
			g.transform.name = prefab_name + show_idx;

			g.transform.SetParent(scrolling_temp_layer.transform);

			g.GetComponent<RouteListUnit>().textCity0.fontSize = font_size;
			g.GetComponent<RouteListUnit>().textCity1.fontSize = font_size;

			RectTransform g_rt = g.GetComponent<RectTransform>();
			g_rt.localScale = Vector3.one;
			g_rt.position = pos;
			g_rt.localPosition = new Vector3(g_rt.localPosition.x, g_rt.localPosition.y - show_idx * scroll_item_distance, 0);
			show_idx++;
		}
		is_init_complete = true;
	}
	
	/// <summary>
	/// Recycles one row. The row at first_idx is moved one pitch beyond the row at last_idx and its
	/// rank number is shifted by the pool size. It is then moved to the matching end of unit_list.
	/// For example, scrolling down turns row 0 into rank 16 and places it below rank 15. Equal
	/// indices do nothing.
	/// </summary>
	void UpdateScrollList(int first_idx, int last_idx)
	{
		// This local ofs is the direction of travel (+1 down, -1 up) and hides the row-gap
		// constant of the same name.
		int ofs = 0;
		
		if (first_idx < last_idx)
		{
			ofs = 1;
		}
		else if (first_idx > last_idx)
		{
			ofs = -1;
		}
		else
		{
			return;
		}
		
		Vector3 pos = unit_list[last_idx].GetComponent<RectTransform>().localPosition;

		unit_list[first_idx].GetComponent<RectTransform>().localPosition = new Vector3(pos.x, pos.y - ofs * scroll_item_distance, 0);

		string str_name = unit_list[first_idx].transform.name;

		int cur_idx = int.Parse(str_name.Replace (prefab_name, string.Empty));
		int chg_idx = cur_idx+(ofs*max_display_scroll_num);

		unit_list[first_idx].transform.name = prefab_name + chg_idx;
		unit_list[first_idx].GetComponent<Image>().sprite = spriteBar[0];
		GameObject unit = unit_list[first_idx];
		unit_list.RemoveAt(first_idx);
		if (first_idx < last_idx)
		{
			unit_list.Add(unit);
		}
		else
		{
			unit_list.Insert(0, unit);
		}
		
		UpdateScrollView();
	}

	/// <summary>
	/// Turns the scroll offset into a row count and recycles rows until the pool covers it. With a
	/// pitch of 106 and 350 units scrolled, cur_scroll_idx is 3.3. From start 0 that gives three
	/// moves from top to bottom, leaving start_main_idx at 3. Downward recycling keeps a margin of
	/// one row and stops once the pool reaches the last item. Upward recycling stops at rank 0.
	/// </summary>
	public void scrollViewDidScroll()
	{		
		if (scroll_item_distance == 0) return;

		Vector3 scroll_position = scrolling_layer.GetComponent<RectTransform>().localPosition;

		float cur_scroll_idx = (scroll_position.y - begin_drag_position.y) / scroll_item_distance;

		if (start_main_idx + max_display_scroll_num < total_item_num && cur_scroll_idx > start_main_idx + 1)
		{
			int dif = (int)cur_scroll_idx - start_main_idx;
			for (int i = 0; i < dif; i++)
			{
				UpdateScrollList(0, max_display_scroll_num-1);
				
				// The new top row's name is read again after every move, so start_main_idx always
				// matches the pool.
				start_main_idx = int.Parse(unit_list[0].transform.name.Replace (prefab_name, string.Empty));
				if (start_main_idx + max_display_scroll_num >= total_item_num)
				{
					break;
				}
			}
		}
		else if (start_main_idx > 0 && cur_scroll_idx < start_main_idx)
		{
			int dif = start_main_idx - (int)cur_scroll_idx;
			for (int i = 0; i < dif; i++)
			{
				UpdateScrollList(max_display_scroll_num-1, 0);
				
				start_main_idx = int.Parse(unit_list[0].transform.name.Replace (prefab_name, string.Empty));
				if (start_main_idx <= 0)
				{
					break;
				}
			}
		}
	}
	
	void SaveScrollOffset()
	{
		gl.SaveRouteListScrollOffSet = scrolling_layer.GetComponent<RectTransform>().localPosition;
	}

	/// <summary>
	/// Reads the tapped row's rank from its name and, unless the turn has ended, opens route
	/// management. Beforehand it saves the rank, item count and scroll state so the list can be
	/// rebuilt and scrolled back later. The list view itself, this object's parent, is destroyed.
	/// </summary>
	void TabList()
	{
		gl.PlaySound_OpeningPage();

		GameObject go = EventSystem.current.currentSelectedGameObject;
		int item_order_idx = int.Parse(go.gameObject.name.Replace(prefab_name, string.Empty));

		if (!gl.IsEndTurn)
		{
			// ItemOrderIndex holds a display rank, not a route index.
			gl.ItemOrderIndex = item_order_idx;
			gl.OrderMaxNum = total_item_num;
			gl.IsRouteDetailFromPlaneDetail = false;
			gl.IsRouteDetailFromGameMain = false;
			gl.IsNewRoute = false;
			gl.SaveRouteListScrollStartIndex = item_order_idx;
			gl.SaveRouteListScrollOffSet = scrolling_layer.GetComponent<RectTransform>().localPosition;

			GameObject go2 = (GameObject)Instantiate(Resources.Load("SubView/MakeRoute/RouteManagementVC"));
			go2.transform.SetParent(SceneLoader.GameMainScene.transform);

			go2 = null;

			Destroy(gameObject.transform.parent.gameObject);
		}
	}

	/// <summary>
	/// The favorite button is a child of its row, so the rank comes from the parent's name. The
	/// rank is mapped back to a filtered position, falling back to 0 if no match is found.
	/// </summary>
	void TabFavorite()
	{		
		GameObject go = EventSystem.current.currentSelectedGameObject;
		int item_order_idx = int.Parse(go.transform.parent.name.Replace(prefab_name, string.Empty));

		selected_route_idx = 0;

		for (int i = 0; i < total_item_num; i++)
		{
			if (gl.ItemOrder[i] == item_order_idx)
			{
				selected_route_idx = i;
				break;
			}
		}

		// A marked route is cleared at once. An unmarked one toggles the color picker, placed 165
		// units left of the row.
		if (gl.Route[gl.CompanyIndex][route[selected_route_idx]].favorite > 0)
		{
			gl.Route[gl.CompanyIndex][route[selected_route_idx]].favorite = 0;
		}
		else
		{
			if (FrameRouteMarking.activeSelf)
			{
				FrameRouteMarking.SetActive(false);
			}
			else
			{
				FrameRouteMarking.SetActive(true);
				FrameRouteMarking.GetComponent<RectTransform>().anchoredPosition =
					go.transform.parent.GetComponent<RectTransform>().anchoredPosition + Vector2.left * 165;
			}
		}

		UpdateScrollView();
	}

	/// <summary>
	/// Stores the picked color index as the favorite value of the route last chosen in TabFavorite.
	/// UpdateScrollView gives values 1 to 5 their own colors and shows any other positive value as
	/// white.
	/// </summary>
	public void OnSetFavoriteMarking(int btn_idx)
	{
		gl.Route[gl.CompanyIndex][route[selected_route_idx]].favorite = btn_idx;

		FrameRouteMarking.SetActive(false);

		UpdateScrollView();
	}
	
	/// <summary>
	/// Ranks items by pairwise comparison: for each pair, the item that should come later has its
	/// rank raised by one. Every pair adds exactly one, so the ranks form a permutation of 0 to
	/// n-1, at a cost that grows with n squared. Sort 0 keeps filter order. Sort 1 is ordinal start
	/// city name, then end city name. Sorts 2 to 6 put larger distance, plane model name,
	/// satisfaction, passengers or occupancy first. Sort 7 puts lower profit first.
	/// </summary>
	void GetOrder(int sort_by)
	{
		for (int i = 0; i < total_item_num; i++)
		{
			gl.ItemOrder[i] = 0;
		}

		System.Diagnostics.Stopwatch stopWatch = System.Diagnostics.Stopwatch.StartNew();

		if (sort_by == 0)
		{
			for (int i = 0; i < total_item_num; i++)
			{
				gl.ItemOrder[i] = i;
			}
		}
		else if (sort_by == 1)
		{
			// When both names match, j is placed after i.
			for (int i = 0; i < total_item_num - 1; i++)
			{
				string start = gl.City[gl.Route[gl.CompanyIndex][route[i]].city[0]].name;
				string end = gl.City[gl.Route[gl.CompanyIndex][route[i]].city[1]].name;

				for (int j = i + 1; j < total_item_num; j++)
				{
					string start2 = gl.City[gl.Route[gl.CompanyIndex][route[j]].city[0]].name;
					string end2 = gl.City[gl.Route[gl.CompanyIndex][route[j]].city[1]].name;
					if (string.CompareOrdinal(start, start2) > 0)
					{
						gl.ItemOrder[i]++;
					}
					else if (string.CompareOrdinal(start, start2) < 0)
					{
						gl.ItemOrder[j]++;
					}
					else
					{
						if (string.CompareOrdinal(end, end2) > 0)
						{
							gl.ItemOrder[i]++;
						}
						else
						{
							gl.ItemOrder[j]++;
						}
					}
				}
			}

			// Moves each stop_over 2 leg to sit right after the item before it in the filtered
			// array. If the leg ranks at 2 and that item at 5, ranks 3 and 4 shift down to 2 and
			// 3, the item goes to 4 and the leg goes to 5. If the leg ranks after it, the ranks in
			// between shift up and the leg takes the next rank.
			for (int i = 1; i < total_item_num; i++)
			{
				int tmp_order;

				if (gl.Route[gl.CompanyIndex][route[i]].stop_over == 2)
				{
					tmp_order = gl.ItemOrder[i];
					if (gl.ItemOrder[i] < gl.ItemOrder[i - 1])
					{
						gl.ItemOrder[i] = gl.ItemOrder[i - 1];
						
						for (int j = 0; j < total_item_num; j++)
						{
							if (gl.ItemOrder[j] > tmp_order && gl.ItemOrder[j] < gl.ItemOrder[i])
							{
								gl.ItemOrder[j]--;
							}
						}
						gl.ItemOrder[i - 1]--;
					}
					else
					{
						for (int j = 0; j < total_item_num; j++)
						{
							if (gl.ItemOrder[j] > gl.ItemOrder[i - 1] && gl.ItemOrder[j] < tmp_order)
							{
								gl.ItemOrder[j]++;
							}
						}
						gl.ItemOrder[i] = gl.ItemOrder[i - 1] + 1;
					}
				}
			}
		}
		else if (sort_by == 2)
		{
			int[] distance = new int[5000];
			int tmp = 0;
			for (int i = 0; i < total_item_num - 1; i++)
			{
				int distance1 = gl.GetDistance(gl.Route[gl.CompanyIndex][route[i]].city[0], gl.Route[gl.CompanyIndex][route[i]].city[1]);
				for (int j = i + 1; j < total_item_num; j++)
				{
					// calculate distance 1 time only (save inital value at first turn)
					if (tmp == 0)
					{
						// Item j's distance is computed only on the first outer pass, when i is 0,
						// which covers every j from 1. Later passes reuse the cached values.
						distance[j] = gl.GetDistance(gl.Route[gl.CompanyIndex][route[j]].city[0], gl.Route[gl.CompanyIndex][route[j]].city[1]);
					}

					if (distance1 < distance[j])
					{
						gl.ItemOrder[i]++;
					}
					else
					{
						gl.ItemOrder[j]++;
					}
				}
				tmp = 1;
			}
		}
		else if (sort_by == 3)
		{
			int[] models = new int[7000];
			int tmp = 0;
			for (int i = 0; i < total_item_num - 1; i++)
			{
				// Plane slot 0 is resolved to a plane array index, and a result of -1 is treated
				// as an empty model name.
				int aircraft1 = gl.getPlaneArrayIndex(gl.CompanyIndex, gl.Route[gl.CompanyIndex][route[i]].plane_idx[0]);

				for (int j = i + 1; j < total_item_num; j++)
				{
					if (tmp == 0)
					{
						models[j] = gl.getPlaneArrayIndex(gl.CompanyIndex, gl.Route[gl.CompanyIndex][route[j]].plane_idx[0]);
					}

					string name1 = "";
					string name2 = "";

					if (aircraft1 > -1)
					{
						name1 = gl.PlaneInfo[gl.Plane[gl.CompanyIndex][aircraft1].model].name;
					}

					if (models[j] > -1)
					{
						name2 = gl.PlaneInfo[gl.Plane[gl.CompanyIndex][models[j]].model].name;
					}

					if (string.CompareOrdinal(name1, name2) < 0)
					{
						gl.ItemOrder[i]++;
					}
					else
					{
						gl.ItemOrder[j]++;
					}
				}
				tmp = 1;
			}
		}
		else if (sort_by == 4)
		{
			for (int i = 0; i < total_item_num - 1; i++)
			{
				for (int j = i + 1; j < total_item_num; j++)
				{
					int satisfaction1 = gl.Route[gl.CompanyIndex][route[i]].satisfaction;
					int satisfaction2 = gl.Route[gl.CompanyIndex][route[j]].satisfaction;
					if (satisfaction1 < satisfaction2)
					{
						gl.ItemOrder[i]++;
					}
					else
					{
						gl.ItemOrder[j]++;
					}
				}
			}
		}
		else if (sort_by == 5)
		{
			for (int i = 0; i < total_item_num - 1; i++)
			{
				for (int j = i + 1; j < total_item_num; j++)
				{
					int pax1 = Function.GetRoutePassenger(false, gl.Route[gl.CompanyIndex][route[i]].passenger[0]);
					int pax2 = Function.GetRoutePassenger(false, gl.Route[gl.CompanyIndex][route[j]].passenger[0]);
					if (pax1 < pax2)
					{
						gl.ItemOrder[i]++;
					}
					else
					{
						gl.ItemOrder[j]++;
					}
				}
			}
		}
		else if (sort_by == 6)
		{
			for (int i = 0; i < total_item_num - 1; i++)
			{
				for (int j = i + 1; j < total_item_num; j++)
				{
					int occupancy1 = Function.GetRoutePassenger(true, gl.Route[gl.CompanyIndex][route[i]].passenger[0]);
					int occupancy2 = Function.GetRoutePassenger(true, gl.Route[gl.CompanyIndex][route[j]].passenger[0]);
					if (occupancy1 < occupancy2)
					{
						gl.ItemOrder[i]++;
					}
					else
					{
						gl.ItemOrder[j]++;
					}
				}
			}
		}
		else if (sort_by == 7)
		{
			for (int i = 0; i < total_item_num - 1; i++)
			{
				for (int j = i + 1; j < total_item_num; j++)
				{
					int profit1 = gl.Route[gl.CompanyIndex][route[i]].profit[0];
					int profit2 = gl.Route[gl.CompanyIndex][route[j]].profit[0];
					if (profit1 > profit2)
					{
						gl.ItemOrder[i]++;
					}
					else
					{
						gl.ItemOrder[j]++;
					}
				}
			}
		}
		Debug.Log("Sorting Time : " + stopWatch.Elapsed);

		// Ascending order reverses every rank, for example with 4 items rank 0 becomes 3. For city
		// sorting, stop-over pairs are then nudged back so the first leg stays in front: a pair at
		// 4 and 5 out of 10 reverses to 5 and 4, and becomes 4 and 5 again.
		if (gl.RouteListSortUp)
		{
			int[] prev_order = new int[total_item_num];
			for (int i = 0; i < total_item_num; i++)
			{
				prev_order[i] = gl.ItemOrder[i];
			}

			for (int i = 0; i < total_item_num; i++)
			{
				gl.ItemOrder[i] = total_item_num - prev_order[i] - 1;
			}

			if (sort_by == 1)
			{
				for (int i = 0; i < total_item_num; i++)
				{
					if (gl.Route[gl.CompanyIndex][route[i]].stop_over == 1)
					{
						gl.ItemOrder[i]--;
					}
					else if (gl.Route[gl.CompanyIndex][route[i]].stop_over == 2)
					{
						gl.ItemOrder[i]++;
					}
				}
			}
		}
		// Saves the sort settings that InitData restores the next time the list opens.
		gl.SaveRouteListSortBy = gl.RouteListSortBy;
		gl.SaveRouteListSortUp = gl.RouteListSortUp;
	}

	/// <summary>
	/// Pressing the active column flips the direction. A different column keeps the current
	/// direction.
	/// </summary>
	public void SortItem(int tag)
	{
		gl.PlaySound_SortingButton();

		if (gl.RouteListSortBy == tag)
		{
			gl.RouteListSortUp = !gl.RouteListSortUp;
		}
		gl.RouteListSortBy = tag;
		GetOrder(gl.RouteListSortBy);

		UpdateView();

		UpdateScrollView();
		
		if (selected_button != null)
		{
			selected_button.GetComponent<Image>().sprite = spriteBar[0];
		}
	}
	
	public void Passenger()
	{
		gl.PlaySound_ClickButton();

		gl.IsCargo = 0;
		ReInit();
	}
	
	public void Cargo()
	{
		gl.PlaySound_ClickButton();

		gl.IsCargo = 1;
		ReInit();
	}

	/// <summary>
	/// Steps the list type down, wrapping from 0 to 4. Type 3 is skipped when it matches no routes,
	/// which the trial SetRouteArray call checks.
	/// </summary>
	public void Previous()
	{
		gl.PlaySound_NextButton();

		bool flag = true;
		while (flag)
		{
			gl.RouteListType--;
			if (gl.RouteListType < 0)
			{
				gl.RouteListType = 4;
				flag = false;
			}
			else if (gl.RouteListType == 3)
			{
                SetRouteArray();
				if (total_item_num <= 0)
				{
					flag = true;
				}
				else
				{
					flag = false;
				}
			}
			else
			{
				flag = false;
			}
		}
	
		gl.SaveRouteListType = gl.RouteListType;		
		ReInit();
	}

	/// <summary>
	/// Steps the list type up, wrapping from 4 to 0, and skips type 3 when it matches no routes.
	/// </summary>
	public void Next()
	{
		gl.PlaySound_NextButton();

		bool flag = true;
		while (flag)
		{
			gl.RouteListType++;
			if (gl.RouteListType >4)
			{
				gl.RouteListType = 0;
				flag = false;
			}
			else if (gl.RouteListType == 3)
			{
                SetRouteArray();
				if (total_item_num <= 0)
				{
					flag = true;
				}
				else
				{
					flag = false;
				}
			}
			else
			{
				flag = false;
			}
		}

		gl.SaveRouteListType = gl.RouteListType;

		ReInit();
	}

	public void SetAllRoute()
	{
		gl.PlaySound_OpeningSubMenu();

		GameObject go = (GameObject)Instantiate(Resources.Load("SubView/RouteList/SetAllRouteVC"));
		go.transform.SetParent(SceneLoader.GameMainScene.transform);

		go = null;
		Destroy(gameObject.transform.parent.gameObject);
	}

	

	/// <summary>
	/// Toggles the tooltips and pushes each image right so that it starts at least 20 units past
	/// the previous one's text. If the previous one sits at x 100 with text 80 wide, the next is
	/// moved to 200 or beyond.
	/// </summary>
	public void Help()
	{
		gl.PlaySound_HelpButton();

		tooltip = (tooltip) ? false : true;
		groupTooltip.SetActive(tooltip);

		for (int i = 1; i < 9; i++)
		{
			if (imageTooltip[i].GetComponent<RectTransform>().localPosition.x < imageTooltip[i - 1].GetComponent<RectTransform>().localPosition.x + imageTooltip[i - 1].GetComponent<Text>().preferredWidth + 20)
			{
				imageTooltip[i].GetComponent<RectTransform>().localPosition = new Vector3(imageTooltip[i - 1].GetComponent<RectTransform>().localPosition.x + imageTooltip[i - 1].GetComponent<Text>().preferredWidth + 20, imageTooltip[i].GetComponent<RectTransform>().localPosition.y, imageTooltip[i].GetComponent<RectTransform>().localPosition.z);
			}			
		}
	}

	/// <summary>
	/// Clears the saved scroll offset and the airport mode before closing, so the next list opens
	/// at the top and unfiltered.
	/// </summary>
	public void Back()
	{
		gl.PlaySound_ClosingPage();
		gl.SaveRouteListScrollOffSet = Vector2.zero;
        gl.IsRouteListFromAirport = false;
		Destroy(gameObject.transform.parent.gameObject);
	}
	
	/// <summary>
	/// Switches between raw fares (0) and fares relative to the basic fare (1), stores the choice
	/// in PlayerPrefs and redraws.
	/// </summary>
	public void Fare()
	{
		gl.PlaySound_ClickButton();

		fare_type++;
		fare_type = fare_type % 2;
		PlayerPrefs.SetInt("FARE_TYPE", fare_type);

		GetOrder(gl.RouteListSortBy);
        UpdateView();
		UpdateScrollView();
	}
	
	/// <summary>
	/// Fills each pooled row from the item whose rank matches the row's name, and hides rows whose
	/// rank is out of range. The rank lookup is a linear search that falls back to item 0.
	/// </summary>
	public void UpdateScrollView()
	{
		if (!is_init_complete) return;

		foreach (GameObject go in unit_list)
		{
			RouteListUnit unit = go.GetComponent<RouteListUnit>();

			if (gl != null)
			{
				int show_order = int.Parse(go.transform.name.Replace(prefab_name, string.Empty));
				if (show_order < total_item_num && show_order > -1)
				{
					go.SetActive(true);

					int index = 0;

					for (int i = 0; i < total_item_num; i++)
					{
						if (gl.ItemOrder[i] == show_order)
						{
							index = i;
							break;
						}
					}

					int plane_idx = gl.Route[gl.CompanyIndex][route[index]].plane_idx[0];

					unit.textCity0.text = gl.City[gl.Route[gl.CompanyIndex][route[index]].city[0]].name + " - ";
					unit.textCity1.text = " " + gl.City[gl.Route[gl.CompanyIndex][route[index]].city[1]].name;

					int company_num1 = gl.RouteSum[gl.Route[gl.CompanyIndex][route[index]].city[0], gl.Route[gl.CompanyIndex][route[index]].city[1]].company_num[gl.IsCargo];

					// City names are green when the RouteSum count for the pair is at most 1 and
					// red otherwise.
					if (company_num1 <= 1)
					{
						unit.textCity0.color = new Color(0/255f, 114/255f, 54/255f);
						unit.textCity1.color = new Color(0/255f, 114/255f, 54/255f);	
					}
					else
					{
						unit.textCity0.color = new Color(170/255f, 0, 0);
						unit.textCity1.color = new Color(170/255f, 0, 0);	
					}
					
					RectTransform rt_0 = unit.textCity0.rectTransform;
					RectTransform rt_1 = unit.textCity1.rectTransform;
					
					rt_0.sizeDelta = new Vector2(unit.textCity0.preferredWidth, 50);
					rt_1.sizeDelta = new Vector2(unit.textCity1.preferredWidth, 50);
					// Both city labels are sized to their text and laid out side by side, starting
					// from x -570.
					rt_0.localPosition = new Vector3( -570, rt_0.localPosition.y, rt_0.localPosition.z);
					unit.imagePromotion0.gameObject.SetActive(false);
					rt_1.localPosition = new Vector3(rt_0.localPosition.x + unit.textCity0.preferredWidth, rt_1.localPosition.y, rt_1.localPosition.z);
					unit.imagePromotion1.color = new Color(255, 255, 255, 0);

					if (gl.DistanceUnits == 0)
					{
						unit.textDistance.text = Currency.currency(gl.GetDistance(gl.Route[gl.CompanyIndex][route[index]].city[0], gl.Route[gl.CompanyIndex][route[index]].city[1])) + "km";
					}
					else
					{
						unit.textDistance.text = Currency.currency(gl.Kilometers2Miles(gl.GetDistance(gl.Route[gl.CompanyIndex][route[index]].city[0], gl.Route[gl.CompanyIndex][route[index]].city[1]))) + "mi";
					}
					
					unit.textPlane.color = new Color(65/255f, 65/255f, 65/255f);
					// Slots 1 to 4 holding a plane add "+N" after the first plane's model name.
					// The second leg of a stop-over pair shows no plane text.
					if (plane_idx > 0)
					{
						int extra_planes = 0;
						for (int n = 1; n < 5; n++)
						{
							if (gl.Route[gl.CompanyIndex][route[index]].plane_idx[n] > 0)
							{
								extra_planes++;	
							}
						}
						
						if (gl.Route[gl.CompanyIndex][route[index]].stop_over == 2)
						{
							unit.textPlane.text = "";
						}
						else if (gl.Route[gl.CompanyIndex][route[index]].plane_idx[1] > 0)
						{
							unit.textPlane.text = gl.PlaneInfo[gl.Plane[gl.CompanyIndex][gl.getPlaneArrayIndex(gl.CompanyIndex, plane_idx)].model].name + " +" + extra_planes;
						}
						else
						{
							unit.textPlane.text = gl.PlaneInfo[gl.Plane[gl.CompanyIndex][gl.getPlaneArrayIndex(gl.CompanyIndex, plane_idx)].model].name;
						}
					}
					else
					{
						unit.textPlane.text = "No plane";
						unit.textPlane.color = new Color(170/255f, 0, 0);
					}
					
					unit.textSchedule.text = "" + gl.Route[gl.CompanyIndex][route[index]].schedule;
					
					// Adds up each assigned plane's maximum schedule at its speed. Stop-over legs
					// measure across all three cities: first leg uses the next route's end city,
					// second leg uses the previous route's start city. The count turns green when
					// the route's schedule reaches this maximum and is above 0.
					int max_schedule = 0;
					if (gl.Route[gl.CompanyIndex][route[index]].stop_over == 0)
					{
						for (int i = 0; i < 5; i++)
						{
							if (gl.Route[gl.CompanyIndex][route[index]].plane_idx[i] >= 0)
							{
								max_schedule += gl.GetMaxSchedule(gl.Route[gl.CompanyIndex][route[index]].city[0], gl.Route[gl.CompanyIndex][route[index]].city[1], gl.Plane[gl.CompanyIndex][gl.getPlaneArrayIndex(gl.CompanyIndex, gl.Route[gl.CompanyIndex][route[index]].plane_idx[i])].speed);
							}
						}
					}
					else if (gl.Route[gl.CompanyIndex][route[index]].stop_over == 1)
					{
						for (int i = 0; i < 5; i++)
						{
							if (gl.Route[gl.CompanyIndex][route[index]].plane_idx[i] >= 0)
							{
								max_schedule += gl.GetMaxScheduleStopOver(gl.Route[gl.CompanyIndex][route[index]].city[0], gl.Route[gl.CompanyIndex][route[index]].city[1], gl.Route[gl.CompanyIndex][route[index] + 1].city[1], gl.Plane[gl.CompanyIndex][gl.getPlaneArrayIndex(gl.CompanyIndex, gl.Route[gl.CompanyIndex][route[index]].plane_idx[i])].speed);
							}
						}
					}
					else
					{
						for (int i = 0; i < 5; i++)
						{
							if (gl.Route[gl.CompanyIndex][route[index]].plane_idx[i] >= 0)
							{
								max_schedule += gl.GetMaxScheduleStopOver(gl.Route[gl.CompanyIndex][route[index] - 1].city[0], gl.Route[gl.CompanyIndex][route[index]].city[0], gl.Route[gl.CompanyIndex][route[index]].city[1], gl.Plane[gl.CompanyIndex][gl.getPlaneArrayIndex(gl.CompanyIndex, gl.Route[gl.CompanyIndex][route[index]].plane_idx[i])].speed);
							}
						}
					}
					
					if (gl.Route[gl.CompanyIndex][route[index]].schedule >= max_schedule && gl.Route[gl.CompanyIndex][route[index]].schedule > 0)
					{
						unit.textSchedule.color = new Color(0/255f, 164/255f, 54/255f);	
					}
					else
					{
						unit.textSchedule.color = new Color(65/255f, 65/255f, 65/255f);	
					}
					
					// Fares for a seat class that no assigned plane has seats in are set to 0.
					// This writes to the route data, not just to the display.
					for (int i = 0; i < 3; i++)
					{
						bool seat_num_higher_than_zero = false;
						for (int j = 0; j < 5; j++)
						{	
							if (gl.Route[gl.CompanyIndex][route[index]].plane_idx[j] > 0)
							{
								if (gl.Plane[gl.CompanyIndex][gl.getPlaneArrayIndex(gl.CompanyIndex, gl.Route[gl.CompanyIndex][route[index]].plane_idx[j])].seat_num[i] > 0)
								{
									seat_num_higher_than_zero = true;
									break;
								}
							}
						}
						if (seat_num_higher_than_zero == false)
						{
							gl.Route[gl.CompanyIndex][route[index]].fare[i] = 0;
						}
					}
					
					int basic_fare = gl.GetBasicFare(gl.Route[gl.CompanyIndex][route[index]].city[0], gl.Route[gl.CompanyIndex][route[index]].city[1], gl.IsCargo);
					
					// A Concorde in slot 0 triples the basic fare used for the ratios below.
					if (gl.Route[gl.CompanyIndex][route[index]].plane_idx[0] > 0 && gl.Plane[gl.CompanyIndex][gl.getPlaneArrayIndex(gl.CompanyIndex, gl.Route[gl.CompanyIndex][route[index]].plane_idx[0])].model == GameConstants.Concorde_Idx)
					{
						basic_fare *= 3;
					}
					
					// Ratios compare each class with 1x, 2.5x and 5x the basic fare. With basic
					// 200 and fares 300, 500 and 1000, they read 1.50/1.00/1.00. A ratio of 0 is
					// shown as a dash.
					float fare0 = (float)gl.Route[gl.CompanyIndex][route[index]].fare[0] / (float)basic_fare;
					float fare1 = (float)gl.Route[gl.CompanyIndex][route[index]].fare[1] / ((float)basic_fare * 2.5f);
					float fare2 = (float)gl.Route[gl.CompanyIndex][route[index]].fare[2] / ((float)basic_fare * 5);
					
					if (fare_type == 1)
					{
						if (gl.IsCargo == 1)
						{
							if (fare0 == 0)
							{
								unit.textFare.text = string.Format("-", fare0);
                            }
							else
							{
								unit.textFare.text = string.Format("{0:0.00}", fare0);
                            }
						}
						else
						{
							string fare0_str = fare0 == 0 ? " - " : string.Format("{0:0.00}", fare0);
							string fare1_str = fare1 == 0 ? "/ - " : string.Format("/{0:0.00}", fare1);
							string fare2_str = fare2 == 0 ? "/ - " : string.Format("/{0:0.00}", fare2);
							unit.textFare.text = fare0_str + fare1_str + fare2_str;
						}
					}
					else
					{
						if (gl.IsCargo == 1)
						{
							unit.textFare.text = "" + gl.Route[gl.CompanyIndex][route[index]].fare[0];
						}
						else
						{
							unit.textFare.text = gl.Route[gl.CompanyIndex][route[index]].fare[0] + "/" + gl.Route[gl.CompanyIndex][route[index]].fare[1] + "/" + gl.Route[gl.CompanyIndex][route[index]].fare[2];
						}
					}
					unit.textSatisfaction.text = gl.Route[gl.CompanyIndex][route[index]].satisfaction + "%";
					unit.textPassenger.text = "" + Currency.currency(Function.GetRoutePassenger(false, gl.Route[gl.CompanyIndex][route[index]].passenger[0]));
					unit.textOccupancy.text = Function.GetRoutePassenger(true, gl.Route[gl.CompanyIndex][route[index]].passenger[0]) + "%";
					unit.textProfit.text = "$" + Currency.currency(gl.Route[gl.CompanyIndex][route[index]].profit[0]) + "K";
					
					unit.imageCodeshare.color = new Color(255, 255, 255, 255);
					if (gl.Route[gl.CompanyIndex][route[index]].stop_over == 1)
					{
						unit.imageCodeshare.sprite = spriteStopOver[1];
					}
					else if (gl.Route[gl.CompanyIndex][route[index]].stop_over == 2)
					{
						unit.imageCodeshare.sprite = spriteStopOver[2];
					}
					else
					{
						unit.imageCodeshare.color = new Color(255, 255, 255, 0);
					}
					// History slot 1 or 12 is chosen as the comparison point for the arrows,
					// depending on IncrementRoutes. spriteUpDown index 0 means fell, 1 means rose,
					// 2 means unchanged.
					int idx_array = 0;
					if (SceneLoader.gl.IncrementRoutes == 0)
					{
						idx_array = 1;
					}
					else
					{
						idx_array = 12;
					}

					if (Function.GetRoutePassenger(false, gl.Route[gl.CompanyIndex][route[index]].passenger[0]) - Function.GetRoutePassenger(false, gl.Route[gl.CompanyIndex][route[index]].passenger[idx_array]) < 0)
					{
						unit.imagePassengerVariation.sprite = spriteUpDown[0];
					}
					else if (Function.GetRoutePassenger(false, gl.Route[gl.CompanyIndex][route[index]].passenger[0]) - Function.GetRoutePassenger(false, gl.Route[gl.CompanyIndex][route[index]].passenger[idx_array]) > 0)
					{
						unit.imagePassengerVariation.sprite = spriteUpDown[1];
					}
					else
					{
						unit.imagePassengerVariation.sprite = spriteUpDown[2];
					}

					if (Function.GetRoutePassenger(true, gl.Route[gl.CompanyIndex][route[index]].passenger[0]) - Function.GetRoutePassenger(true, gl.Route[gl.CompanyIndex][route[index]].passenger[idx_array]) < 0)
					{
						unit.imageOccupancyVariation.sprite = spriteUpDown[0];
					}
					else if (Function.GetRoutePassenger(true, gl.Route[gl.CompanyIndex][route[index]].passenger[0]) - Function.GetRoutePassenger(true, gl.Route[gl.CompanyIndex][route[index]].passenger[idx_array]) > 0)
					{
						unit.imageOccupancyVariation.sprite = spriteUpDown[1];
					}
					else
					{
						unit.imageOccupancyVariation.sprite = spriteUpDown[2];
					}

					if (gl.Route[gl.CompanyIndex][route[index]].profit[0] - gl.Route[gl.CompanyIndex][route[index]].profit[idx_array] < 0)
					{
						unit.imageProfitVariation.sprite = spriteUpDown[0];
					}
					else if (gl.Route[gl.CompanyIndex][route[index]].profit[0] - gl.Route[gl.CompanyIndex][route[index]].profit[idx_array] > 0)
					{
						unit.imageProfitVariation.sprite = spriteUpDown[1];
					}
					else
					{
						unit.imageProfitVariation.sprite = spriteUpDown[2];
					}

					// Favorite buttons are shown only for company index 0.
					if (gl.CompanyIndex == 0)
					{
						unit.buttonFavorite.gameObject.SetActive(true);
						if ((gl.Route[gl.CompanyIndex][route[index]].favorite > 0))
						{
							unit.imageButtonFavorite.sprite = spriteFavorite[1];
							if (gl.Route[gl.CompanyIndex][route[index]].favorite == 1)
							{
								unit.imageButtonFavorite.color = new Color(240 / 255.0f, 240 / 255.0f, 0 / 100f);
							}
							else if (gl.Route[gl.CompanyIndex][route[index]].favorite == 2)
							{
								unit.imageButtonFavorite.color = new Color(240 / 255.0f, 60 / 255.0f, 60 / 255.0f);
							}
							else if (gl.Route[gl.CompanyIndex][route[index]].favorite == 3)
							{
								unit.imageButtonFavorite.color = new Color(60 / 255.0f, 60 / 255.0f, 240 / 255.0f);
							}
							else if (gl.Route[gl.CompanyIndex][route[index]].favorite == 4)
							{
								unit.imageButtonFavorite.color = new Color(60 / 255.0f, 240 / 255.0f, 60 / 255.0f);
							}
							else if (gl.Route[gl.CompanyIndex][route[index]].favorite == 5)
							{
								unit.imageButtonFavorite.color = new Color(240 / 255.0f, 60 / 255.0f, 240 / 255.0f);
							}
							else
							{
								unit.imageButtonFavorite.color = Color.white;
							}
						}
						else
						{
							unit.imageButtonFavorite.sprite = spriteFavorite[0];
							unit.imageButtonFavorite.color = Color.white;
						}
					}
					else
					{
						unit.buttonFavorite.gameObject.SetActive(false);
					}
                    
					unit.imagePassengerVariation.color = new Color(255, 255, 255, 255);
					unit.imageOccupancyVariation.color = new Color(255, 255, 255, 255);
					unit.imageProfitVariation.color = new Color(255, 255, 255, 255);
					unit.textSatisfaction.color = new Color(65/255f, 65/255f, 65/255f);
					
					// Routes that started this turn show "New" and hide passenger, occupancy,
					// profit and their arrows.
					if (gl.Route[gl.CompanyIndex][route[index]].start_turn == gl.TurnNum)
					{
						unit.textSatisfaction.color = new Color(0, 114/255f, 54/255f);
						unit.textSatisfaction.text = "New";
						unit.textPassenger.text = "";
						unit.textOccupancy.text = "";
						unit.textProfit.text = "";
						unit.imagePassengerVariation.color = new Color(255, 255, 255, 0);
						unit.imageOccupancyVariation.color = new Color(255, 255, 255, 0);
						unit.imageProfitVariation.color = new Color(255, 255, 255, 0);
					}
				}
				else
				{
					go.SetActive(false);
				}
			}
		}
	}
	
	/// <summary>
	/// Refreshes the header. The set-all-routes button is disabled for an empty list
	/// (codeshare_slave_num is reset to 0 in SetRouteArray), for other companies or after the turn
	/// ends. Sort codes 1 to 7 highlight buttons 0 to 6, and code 0 highlights none.
	/// </summary>
	public void UpdateView()
	{
		textRouteType.text = lang_mgr.getString("route_list_type_" + gl.RouteListType);
		textRouteNum.text = total_item_num + " Routes";

		if (codeshare_slave_num == total_item_num || gl.CompanyIndex != 0 || gl.IsEndTurn)
		{
			SetGui.SetButtonDisable(buttonAllRouteSet);
		}
		else
		{
			SetGui.SetButtonEnable(buttonAllRouteSet);
		}

		for (int i = 0; i < 7; i++)
		{
			buttonSort[i].image.sprite = spriteTab[0];
		}

		if (gl.RouteListSortBy > 0)
		{
			buttonSort[gl.RouteListSortBy - 1].image.sprite = spriteTab[1];
		}
		
		// Sort button 4 and its tooltip follow passenger or cargo mode.
		buttonSort[4].transform.FindChild("Image").GetComponent<Image>().sprite = spriteClassify[gl.IsCargo];
		
		if (gl.IsCargo == 0)
		{
			buttonPassenger.image.sprite = spritePassenger[1];
			buttonCargo.image.sprite = spriteCargo[0];
			textTooltip[4].text = lang_mgr.getString("cargo_type_0");
		}
		else
		{
			buttonPassenger.image.sprite = spritePassenger[0];
			buttonCargo.image.sprite = spriteCargo[1];
			textTooltip[4].text = lang_mgr.getString("cargo_type_1");
		}
	}
}
