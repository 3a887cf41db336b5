/*
 * Lets the player pick a main hub city through three linked lists (region, country, city) or by
 * touching the globe, and keeps the lists and the globe highlight in step. OnEnable builds
 * alphabetical rank tables for countries and cities that exist and are selectable. It then fills
 * the three lists and selects the first region that has such a country. List selections write the
 * city into gl.MainCity[0], refresh the labels and turn the camera toward it. Globe touches update
 * the lists and labels without moving the camera. A city-data reply rebuilds everything, and a
 * successful hub reply closes the lists.
 */
using System;
using System.Collections.Generic;
using Etc.Classes.Lang;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SelectMainHub : NetworkObject {
    enum REQUEST {
        GET_CITY_INFO,
        SET_MAIN_CITY,
    };

    /// <summary>
    /// Three content layers indexed by Area, Country and City. Each is resized to fit its rows and
    /// scrolled by setting localPosition.y.
    /// </summary>
    public RectTransform[] rectTrScrollLayer;
    public GameObject prefabScrollUnit;
    public Button[] buttonShowScrollView;
    public Sprite[] spriteShow;

    public Text textTitle;
    public Text textTip;
    public Text textNext;
    public Text textCityInfo;
    public Text textUserNum;

    public PlanetManager planet_mgr;
    public GameObject cam_manager;

    /// <summary>
    /// Holds the row objects currently instantiated for each list; they are destroyed when that
    /// list is rebuilt and on disable.
    /// </summary>
    List<Transform>[] list_units;
    bool[] scroll_view_on;
    /// <summary>
    /// The selected value per list: a region index for Area, but a country index and a city index
    /// (not row numbers) for Country and City.
    /// </summary>
    int[] sel_idx;
    /// <summary>
    /// country_order[c] and city_order[c] hold each entry's alphabetical rank within its region or
    /// country, which is also its row number in the list.
    /// </summary>
    int[] country_order;
    int[] city_order;
    int[] country_num_in_region;
    int[] city_num_in_country;
    int unit_height;

    const int Area = 0;
    const int Country = 1;
    const int City = 2;

    /// <summary>
    /// Maps a region index to its row in the Area list, which skips regions that have no selectable
    /// country.
    /// </summary>
    int[] setArea;
    REQUEST request_idx;

    void OnEnable() {
        Lang lang_mgr = new Lang("language", "select_main_hub_" + gl.Language.ToString());
        textTitle.text = lang_mgr.getString("main_hub");
        textTip.text = lang_mgr.getString("tip");
        textNext.text = lang_mgr.getString("next");

        scroll_view_on = new bool[3];
        sel_idx = new int[3];
        for (int i = 0; i < 3; i++) {
            scroll_view_on[i] = true;
            sel_idx[i] = 0;
        }
        
        // The country, city and region counts size the tables that every loop in this class walks.
        country_order = new int[Global.COUNTRY_NUM];
        city_order = new int[Global.CITY_NUM];
        country_num_in_region = new int[Global.CONTINENT_NUM];
        city_num_in_country = new int[Global.COUNTRY_NUM];

        // The prefab's row height, used for row positions, layer heights and scroll offsets.
        unit_height = (int)prefabScrollUnit.GetComponent<RectTransform>().rect.height;
        setArea = new int[Global.CONTINENT_NUM];

        list_units = new List<Transform>[3];
        for (int i = 0; i < 3; i++) {
            list_units[i] = new List<Transform>();
        }

        // Resets used_slot and owned_slot for each city entry in the first row of gl.UserAirport.
        for (int i = 0; i < Global.CITY_NUM; i++) {
            gl.UserAirport[0, i].used_slot = 0;
            gl.UserAirport[0, i].owned_slot = 0;
        }

		for (int i = 0; i < 3; i++) {
			// Button font shrinks by three points per step of gl.FontSizeOffset; an offset of 2
			// gives 34.
			buttonShowScrollView[i].GetComponentInChildren<Text>().fontSize = 40 - gl.FontSizeOffset * 3;
		}

        getOrder();
        planet_mgr.UpdateNotExistCitySymbol();
    }

    void OnDisable() {
        for (int i = 0; i < 3; i++) {
            foreach (Transform tr in list_units[i]) {
                Destroy(tr.gameObject);
            }
        }
    }

    /// <summary>
    /// Recounts selectable cities per country and populated countries per region, ranks entries by
    /// name, rebuilds all three lists and selects the first populated region.
    /// </summary>
    void getOrder() {
        for (int i = 0; i < Global.CONTINENT_NUM; i++) {
            country_num_in_region[i] = 0;
        }

        for (int i = 0; i < Global.COUNTRY_NUM; i++) {
            city_num_in_country[i] = 0;
        }
        
        // A city counts only when it exists and is marked in gl.CitySelection; the same test is
        // repeated wherever cities are listed or selected.
        for (int i = 0; i < Global.CITY_NUM; i++) {
            city_order[i] = 0;
            if (gl.City[i].exist == 1 && gl.CitySelection[i] == 1) {
                city_num_in_country[gl.City[i].country]++;
            }
        }

        for (int i = 0; i < Global.COUNTRY_NUM; i++) {
            country_order[i] = 0;
            if (city_num_in_country[i] != 0) {
                country_num_in_region[(int)gl.CountryContinent[i]]++;
            }
        }
        
        // Pairwise ranking: for each pair of populated countries in a region, the one whose name
        // sorts later gains a point, so the ranks run 0..n-1. With names B, A, C, A gets 0, B gets
        // 1 and C gets 2. Equal names still get distinct ranks, because the higher index takes the
        // point.
        for (int i = 0; i < Global.CONTINENT_NUM; i++) {
            for (int j = 0; j < 164; j++) {
                if ((int)gl.CountryContinent[j] == i && city_num_in_country[j] != 0) {
                    for (int k = j+1; k < Global.COUNTRY_NUM; k++) {
                        if ((int)gl.CountryContinent[k] == i && city_num_in_country[k] != 0) {
                            if (String.Compare(gl.CountryName[j], gl.CountryName[k]) > 0) {
                                country_order[j]++;
                            } else {
                                country_order[k]++;
                            }
                        }
                    }
                }
            }
        }
        
        // Cities are ranked the same way within their country.
        for (int i = 0; i < Global.COUNTRY_NUM; i++) {
            for (int j = 0; j < 486; j++) {
                if (gl.City[j].country == i && gl.City[j].exist == 1 && gl.CitySelection[j] == 1) {
                    for (int k = j+1; k < Global.CITY_NUM; k++) {
                        if (gl.City[k].country == i && gl.City[k].exist == 1 && gl.CitySelection[k] == 1) {
                            if (String.Compare(gl.City[j].name, gl.City[k].name) > 0) {
                                city_order[j]++;
                            } else {
                                city_order[k]++;
                            }
                        }
                    }
                }
            }
        }

        for (int i = 0; i < 3; i++) {
            scroll_view_on[i] = true;
            setScrollViewUnit(i);
            drawScrollView(i);
        }
        
        // Starts on the lowest-numbered region that has at least one selectable country, or region
        // 0 if none has any.
        int continent = 0;
        for (int i = 0; i < Global.CONTINENT_NUM; i++) {
            if (country_num_in_region[i] > 0) {
                continent = i;
                break;
            }
        }

        // A plain region index is also a valid tag, because Area is type 0; tag 3 means region 3.
        UpdateSelectScroll(continent);
        updateView();
    }

    void updateView() {
        // The chosen city index becomes gl.MainCity[0], which the labels below and
        // setCameraTransform read.
        gl.MainCity[0] = sel_idx[City];
		Debug.Log ("City Name : " + gl.City [gl.MainCity [0]].name + " / sel_idx : " + sel_idx [City] + " / city : " + City);
        textUserNum.text = gl.City[gl.MainCity[0]].user_num.ToString() + " Users";
        textCityInfo.text = string.Format("Business : {0}\nTour : {1}", gl.City[gl.MainCity[0]].busi_level, gl.City[gl.MainCity[0]].tour_level);
        buttonShowScrollView[Area].GetComponentInChildren<Text>().text = gl.ContinentName[sel_idx[Area]];
        buttonShowScrollView[Country].GetComponentInChildren<Text>().text = gl.CountryName[sel_idx[Country]];
        buttonShowScrollView[City].GetComponentInChildren<Text>().text = gl.City[gl.MainCity[0]].name;
        planet_mgr.SelectCityInSelectMainHubScene(sel_idx[City]);
    }

    void setCameraTransform() {
        // Stops any running camera animations before starting a zoom and a rotation toward the
        // main city.
        SceneLoader.Cmgr.StopAllCoroutines();
        SceneLoader.Cmgr.SetFieldOfViewAnimation(6f, 6f);
        SceneLoader.Cmgr.SetRotateAnimation(gl.MainCity[0], 2f);
    }

    void getCityInfo() {
        string send_data = gl.UserID + "` " + gl.Passwd;
        request_idx = REQUEST.GET_CITY_INFO;
        RequestToServer("initial_set/get_city_info.php", send_data);
    }

    void showScrollView() {
        for (int i = 0; i < 3; i++) {
            rectTrScrollLayer[i].parent.gameObject.SetActive(scroll_view_on[i]);
        }
    }

    public void OnShowScrollView(int idx) {
        gl.PlaySound_ClickButton();

        // Toggles one list; spriteShow[1] marks an open list and spriteShow[0] a closed one.
        scroll_view_on[idx] = !scroll_view_on[idx];

        int n = (scroll_view_on[idx]) ? 1 : 0;
        buttonShowScrollView[idx].image.sprite = spriteShow[n];

        showScrollView();
    }

    public void OnNext() {
        GameObject SceneManager = GameObject.Find("SceneChangeManager").gameObject;
        if (SceneManager != null) {
            SceneManager.SendMessage("OnNextBySelectMainHub", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Row names encode the list and value as type * 100 + idx, so the fourth country row is "103",
    /// and OnSelectUnit parses the name back. For Country and City, idx is the rank; for Area, it
    /// is the region index.
    /// </summary>
    void addScrollViewUnit(int type, int idx, int main_idx) {
        GameObject tr = Instantiate(prefabScrollUnit);
        tr.GetComponent<Button>().onClick.AddListener(OnSelectUnit);
        tr.name = (type * 100 + idx).ToString();
        tr.transform.SetParent(rectTrScrollLayer[type].transform);
        tr.transform.localScale = Vector3.one;
        Text tr_text = tr.GetComponentInChildren<Text>();
		// Row text shrinks by two points per offset step, less than the buttons do; an offset of 2
		// gives 36.
		tr_text.fontSize = 40 - gl.FontSizeOffset * 2;
        if (type == Area) {
            tr_text.text = gl.ContinentName[main_idx];
        } else if (type == Country) {
            tr_text.text = gl.CountryName[main_idx];
        } else if (type == City) {
            tr_text.text = gl.City[main_idx].name;
        }
        list_units[type].Add(tr.transform);
    }

    void setScrollViewUnit(int type) {
        if (type == Area) {
            foreach (Transform tr in list_units[type]) {
                Destroy(tr.gameObject);
            }
            list_units[type].Clear();
            
            int idx = 0;
            for (int i = 0; i < Global.CONTINENT_NUM; i++) {
                if (country_num_in_region[i] > 0) {
                    addScrollViewUnit(type, i, i);
                    // Records the row each shown region lands on: if regions 0 and 2 are populated
                    // but 1 is not, region 2 goes on row 1.
                    setArea[i] = idx;
                    ++idx;
                }
            }
            
            // The Area layer is sized for all regions, whether they are shown or not.
            rectTrScrollLayer[type].sizeDelta = new Vector2(rectTrScrollLayer[type].sizeDelta.x, Global.CONTINENT_NUM * unit_height);
        } else if (type == Country) {
            foreach (Transform tr in list_units[type]) {
                Destroy(tr.gameObject);
            }
            list_units[type].Clear();
            
            // The outer loop walks ranks 0..n-1 and the inner search finds the country with each
            // rank, so rows are created in alphabetical order.
            for (int i = 0; i < country_num_in_region[sel_idx[Area]]; i++) {
                for (int j = 0; j < Global.COUNTRY_NUM; j++) {
                    if ((int)gl.CountryContinent[j] == sel_idx[Area] && country_order[j] == i && city_num_in_country[j] > 0) {
                        addScrollViewUnit(type, i, j);
                    }
                }
            }
            
            rectTrScrollLayer[type].sizeDelta = new Vector2(rectTrScrollLayer[type].sizeDelta.x, country_num_in_region[sel_idx[Area]] * unit_height);
        } else if (type == City) {
            foreach (Transform tr in list_units[type]) {
                Destroy(tr.gameObject);
            }
            list_units[type].Clear();
            
            for (int i = 0; i < city_num_in_country[sel_idx[Country]]; i++) {
                for (int j = 0; j < Global.CITY_NUM; j++) {
                    if (gl.City[j].country == sel_idx[Country] && city_order[j] == i && gl.City[j].exist == 1 && gl.CitySelection[j] == 1) {
                        addScrollViewUnit(type, i, j);
                    }
                }
            }
            
            rectTrScrollLayer[type].sizeDelta = new Vector2(rectTrScrollLayer[type].sizeDelta.x, city_num_in_country[sel_idx[Country]] * unit_height);
        }
    }

    void drawScrollView(int type) {
        foreach (Transform tr in list_units[type]) {
            // Recovers the idx part of the row name; for Country and City it is the rank, which is
            // also the row number.
            int idx = int.Parse(tr.name) % 100;

            if (type == Area) {
                // Area rows use setArea's row, because the name holds the region index and hidden
                // regions leave gaps.
                tr.localPosition = new Vector3(0.0f, -setArea[idx] * unit_height, 0.0f);
            } else {
                tr.localPosition = new Vector3(0.0f, -idx * unit_height, 0.0f);
            }
            
            // A row is highlighted when it matches the selection: directly for Area, and through
            // the selected country's or city's rank for the other two lists.
            if ((type == Area && sel_idx[type] == idx) || (type == Country && (int)country_order[sel_idx[type]] == idx) || (type == City && (int)city_order[sel_idx[type]] == idx)) {
                tr.GetComponent<Image>().color = gl.Yellow;
            } else {
                tr.GetComponent<Image>().color = new Color(0, 0, 0, 0);
            }
        }
    }

    public void OnSelectUnit() {
        gl.PlaySound_ClickButton();
        // The clicked row is found through the event system's selected object, whose name is the
        // tag.
        GameObject selected_obj = EventSystem.current.currentSelectedGameObject;
        int tag = int.Parse(selected_obj.name);
        UpdateSelectScroll(tag);
    }

    /// <summary>
    /// The tag is type * 100 + value; for example, 205 selects the city ranked 5 in the current
    /// country.
    /// </summary>
    public void UpdateSelectScroll(int tag) {
        int type = tag / 100;
        int idx = tag % 100;

        if (type == Area) {
            sel_idx[type] = idx;
            // Picks the region's country with rank 0, which is its alphabetically first populated
            // country, and then that country's first city.
            for (int i = 0; i < Global.COUNTRY_NUM; i++) {
                if ((int)gl.CountryContinent[i] == sel_idx[Area] && country_order[i] == 0 && city_num_in_country[i] > 0) {
                    sel_idx[Country] = i;
                }
            }

            for (int i = 0; i < Global.CITY_NUM; i++) {
                if (gl.City[i].country == sel_idx[Country] && city_order[i] == 0 && gl.City[i].exist == 1 && gl.CitySelection[i] == 1) {
                    sel_idx[City] = i;
                }
            }

            drawScrollView(Area);
            updateView();
            setCameraTransform();

            // A region change rebuilds the Country and City lists and scrolls both back to the
            // top.
            for (int i = 1; i < 3; i++) {
                setScrollViewUnit(i);
                drawScrollView(i);
                rectTrScrollLayer[i].localPosition = new Vector3(rectTrScrollLayer[i].localPosition.x, 0f);
            }
        } else if (type == Country) {            
            int prev_country = sel_idx[Country];
            for (int i = 0; i < Global.COUNTRY_NUM; i++) {
                if ((int)gl.CountryContinent[i] == sel_idx[Area] && country_order[i] == idx && city_num_in_country[i] > 0) {
                    sel_idx[Country] = i;
                    break;
                }
            }
            
            // Tapping the country that is already selected changes nothing, not even the camera.
            if (sel_idx[Country] != prev_country) {
                for (int i = 0; i < Global.CITY_NUM; i++) {
                    if (gl.City[i].country == sel_idx[Country] && city_order[i] == 0 && gl.City[i].exist == 1 && gl.CitySelection[i] == 1) {
                        sel_idx[City] = i;
                        break;
                    }
                }
                
                drawScrollView(Country);
                updateView();
                setCameraTransform();
                setScrollViewUnit(City);
                drawScrollView(City);
                rectTrScrollLayer[City].localPosition = new Vector3(rectTrScrollLayer[City].localPosition.x, 0f);
            }    
        } else if (type == City) {
            // Finds the city with the tapped rank in the current country; no list is rebuilt
            // because the country is unchanged.
            for (int i = 0; i < Global.CITY_NUM; i++) {
                if (gl.City[i].country == sel_idx[Country] && city_order[i] == idx && gl.City[i].exist == 1 && gl.CitySelection[i] == 1) {
                    sel_idx[City] = i;
                    break;
                }
            }

            drawScrollView(City);
            updateView();
            setCameraTransform();
        }
    }

    public void touchCity(int city_idx) {
        // Touches on cities that do not exist or are not selectable are ignored, and no sound
        // plays.
        if (gl.City[city_idx].exist == 0 || gl.CitySelection[city_idx] == 0) {
            return;
        }

        gl.PlaySound_SelectCity();

        // Each list is redrawn and scrolled only when its value changes, so touching the selected
        // city again only refreshes the labels.
        if (sel_idx[Area] != gl.CountryContinent[gl.City[city_idx].country]) {
            sel_idx[Area] = (int)gl.CountryContinent[gl.City[city_idx].country];
            drawScrollView(Area);
            // Scrolls to the region's row, which skips hidden regions.
            rectTrScrollLayer[Area].localPosition = new Vector3(rectTrScrollLayer[Area].localPosition.x, unit_height * setArea[sel_idx[Area]]);
        }

        if (sel_idx[Country] != gl.City[city_idx].country) {
            sel_idx[Country] = gl.City[city_idx].country;
            setScrollViewUnit(Country);
            drawScrollView(Country);
            // The offset is rank times row height, which moves the layer up by as many rows as the
            // selected row's rank.
            rectTrScrollLayer[Country].localPosition = new Vector3(rectTrScrollLayer[Country].localPosition.x, unit_height * country_order[sel_idx[Country]]);
        }

        if (sel_idx[City] != city_idx) {
            sel_idx[City] = city_idx;
            setScrollViewUnit(City);
            drawScrollView(City);
            rectTrScrollLayer[City].localPosition = new Vector3(rectTrScrollLayer[City].localPosition.x, unit_height * city_order[sel_idx[City]]);
        }

        updateView();
    }
	protected override void ResponseFromServer(string content) {
        if (request_idx == REQUEST.GET_CITY_INFO) {
            int idx = 0;
            string[] split_data = System.Text.RegularExpressions.Regex.Split(content, "` ");
            // The first field is skipped, then five fields follow per city for every city. A
            // shorter reply throws.
            if (String.Compare(split_data[split_data.Length-1], "load_ok") == 0) {
                idx++;
                for (int i = 0; i < Global.CITY_NUM; i++) {
                    gl.City[i].exist = int.Parse(split_data[idx++]);
                    float busi_growth = float.Parse(split_data[idx++], System.Globalization.CultureInfo.InvariantCulture);
                    float tour_growth = float.Parse(split_data[idx++], System.Globalization.CultureInfo.InvariantCulture);
                    float tr_rate = float.Parse(split_data[idx++], System.Globalization.CultureInfo.InvariantCulture);
                    // Levels are growth times rate, truncated toward zero: growth 2.5 and rate 3
                    // give level 7.
                    gl.City[i].busi_level = (int)(busi_growth * tr_rate);
                    gl.City[i].tour_level = (int)(tour_growth * tr_rate);
                    gl.City[i].user_num = int.Parse(split_data[idx++]);
                }
                // New existence flags change which cities count, so the ranks, the lists and the
                // globe symbols are rebuilt.
                getOrder();
                planet_mgr.UpdateNotExistCitySymbol();
            } else {
                gl.MessageAdd = "[" + content + "]";
                showMessageBox(2, 15);
            }
        } else if (request_idx == REQUEST.SET_MAIN_CITY) {
            if (String.Compare(content, "set_hub_ok") == 0) {
                // On success, all three lists are closed before the delayed message appears.
                for (int i = 0; i < 3; i++) {
                    scroll_view_on[i] = false;
                }
                showScrollView();
				showDelayMessageBox(1, 19, 1);
            } else {
                gl.MessageAdd = "[" + content + "]";
                showMessageBox(2, 15);
            }            
        }
    }
}
