/*
 * Shows this turn's news and alarm messages in a scrolling list that reuses a fixed pool of ten
 * item objects. Start gathers the messages whose turn equals gl.TurnNum, news first and then
 * alarms, into texts. It then creates the pool, stacks it under scrolling_layer and fills it. Each
 * pooled item's name ends with the index of the message it shows: UpdateScrollView parses that
 * index to choose the text or hide the item, and scrollViewDidScroll renames items as it moves
 * them from one end of the pool to the other. Scrolling relies on begin_drag_position and
 * scroll_item_distance, which are captured in Start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Etc.Classes.Lang;

/// <summary>
/// Turn over info message.
/// </summary>
public class TurnOverInfoMessage : MonoBehaviour {
    /// <summary>
    /// Pool size. Only this many item objects exist, whatever the message count, and it is also the
    /// index jump applied when an item is recycled.
    /// </summary>
    private const int max_display_scroll_num = 10;	//同時に表示する（生成する）個数
	private const int ofs = 6;	//スクロールアイテム間の隙間
    private Global gl;

    /// <summary>
    /// メッセージタイトル
    /// </summary>
    public Text textTitle;

	/// <summary>
	/// Item names are this prefix plus a message index; several methods parse the index back out by
	/// removing the prefix.
	/// </summary>
	private string prefab_name = "scroll_content_";	//プレハブ名
	public GameObject prefab_scroll_list;		//スクロールさせるアイテムのプレハブ
	public GameObject scrolling_layer;		//アイテムを配置するオブジェクト
	public GameObject scroll_bar;		//スクロールバー
	
	[HideInInspector]
    private int total_item_num = 0;	//アイテム数（メッセージの数）
	private List<GameObject> unit_list;	//アイテムのリスト
	private List<string> texts;	// the messages shown
	private Vector3 begin_drag_position;	//スクロールバーの初期配置場所
	/// <summary>
	/// Message index of the item at the front of unit_list, the lowest index currently held by the
	/// pool.
	/// </summary>
	private int start_main_idx;	//先頭に表示されているitem_idxの値
	/// <summary>
	/// Set only after the pool is created, so UpdateScrollView does nothing when the prefab is
	/// missing.
	/// </summary>
	private bool is_init_complete;	//初期化完了判定
	/// <summary>
	/// Vertical pitch between items, equal to the prefab height plus the ofs gap; for example, a
	/// height of 60 gives 66.
	/// </summary>
	private int scroll_item_distance;	//スクロールバーの移動量
	private GameObject selected_button;	//選択中のボタンを保持する
    private bool isInit;  // メッセージリストはまだ未設定

	// Use this for initialization
	void Start () {
        gl = GameObject.FindWithTag("Global").GetComponent<Global>();

        unit_list = new List<GameObject>();
		// The layer's starting local position is the reference from which scroll distance is
		// measured in scrollViewDidScroll.
		begin_drag_position = scrolling_layer.GetComponent<RectTransform>().localPosition;
		scroll_item_distance = (int)prefab_scroll_list.GetComponent<RectTransform>().rect.height + ofs; //スクロールバーの大きさ＋オフセット

        // This turn's news, then its alarms.
        texts = new List<string>();
        for (int i = 0; i < gl.NewsNum; i++)
            if (gl.News[i].turn == gl.TurnNum) texts.Add(Info.Text(false, gl.News[i].msg_index, gl.News[i].arg));
        foreach (Global.alarm alarm in gl.Alarm)
            if (alarm.turn == gl.TurnNum) texts.Add(Info.Text(true, alarm.msg_index, alarm.arg));
        // total_item_num can be zero, in which case every pooled item is hidden.
        total_item_num = texts.Count;

        //スクロールリストの初期化を実行
        InitScrollList();

        //初期リストの配置
        ResetScrollList();

        //表示用に配置しなおす
        UpdateScrollView();

        udpateView();
	}

    /// <summary>
    /// このシーンの字を更新します
    /// </summary>
    private void udpateView() {
        Lang lang = new Lang("language", "turnoverinfo_" + gl.Language);
        textTitle.text = lang.getString("title");
    }
	
	/// <summary>
    /// スクロールのアイテムを生成
    /// 初回のみ。以降は生成したブロックを再利用する
    /// </summary>
    private void InitScrollList()
    {
        // With no prefab the pool stays empty, so ResetScrollList positions nothing and
        // UpdateScrollView returns early.
        if (prefab_scroll_list == null)
        {
            return;
        }
        //オブジェクトを規定数生成し、リストに突っ込む
        for (int i = 0; i < max_display_scroll_num; i++) {
            GameObject go = Instantiate(prefab_scroll_list);
            //アクティブにしておく＊非表示にすると位置おかしくなるのでアクティブにしておく
            go.SetActive(true);
            //リストへ突っ込む
            unit_list.Add(go);
        }
        //初期化情報
        start_main_idx = 0;
        is_init_complete = true;
    }
	
	//初期設定
	private void ResetScrollList()
    {
        //アイテム配置部分の大きさを調整＊この値で伸び具合が変わる
        RectTransform rect = scrolling_layer.gameObject.GetComponent<RectTransform>();
        // The layer is sized for every message, not just the pool: 25 messages at a 66 pitch give
        // a height of 1650, which sets how far it can scroll.
        rect.sizeDelta = new Vector2(rect.rect.width, total_item_num * scroll_item_distance);  //調整
        // Resets the scroll to its starting position, so pool slot i lines up with message i.
        rect.GetComponent<RectTransform>().localPosition = new Vector3(begin_drag_position.x, begin_drag_position.y, 0);

        //scrolling_layerの基準場所
        Vector3 pos = scrolling_layer.GetComponent<RectTransform>().position;

        int i = 0;
        foreach(GameObject item in unit_list){
            // Item i is first assigned message i; later recycling changes these names but not the
            // order of unit_list.
            item.transform.name = this.prefab_name + i.ToString();
            item.transform.SetParent(scrolling_layer.transform);
            RectTransform rt = item.GetComponent<RectTransform>();

            rt.localScale = Vector3.one;
            // Each item is first placed at the layer's origin and then shifted down by i pitches
            // below.
            rt.position = pos;

            rt.localPosition = new Vector3(rt.localPosition.x, rt.localPosition.y - i * scroll_item_distance, 0);
            i++;
        }
    }
	
	/// <summary>
    /// 見た目を更新する
    /// スクロールのアイテムの表示/非表示。OnDragで常時通る
    /// </summary>
    public void UpdateScrollView()
    {
        if (!is_init_complete)
        {
            return;
        }

        //非表示のアイテムを表示したり、表示しているものを非表示にしてスクロールしているように見せる
        foreach (GameObject item in unit_list)
        {
            TurnOverInfoUnit item_script = item.GetComponent<TurnOverInfoUnit>();

            if (gl != null)
            {
                // The shown message is chosen from the name alone, so a name and its position must
                // be changed together.
                int idx = int.Parse(item.transform.name.Replace(prefab_name, string.Empty));

                //表示・非表示
                if (idx < total_item_num)
                {
                    // Indices past the last message are hidden; with 4 messages, items 4 to 9 are
                    // inactive.
                    item.SetActive(true);
                    item_script.textMessage.text = texts[idx];
                }
                else
                {
                    item.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// スクロールのリスト（位置）を更新するよ
    /// </summary>
    /// <param name="first_idx"></param>
    /// <param name="last_idx"></param>
    private void UpdateScrollList(int first_idx, int last_idx)
    {
        // first_idx < last_idx moves the front item to the back (direction 1), while the reverse
        // moves the back item to the front (-1).
        int direction;
        if (first_idx < last_idx)
        {
            direction = 1;
        }
        else if (first_idx > last_idx)
        {
            direction = -1;
        }
        else
        {
            return;
        }


        // The moving item is placed one pitch beyond the item at the other end, below it when
        // direction is 1 and above it when direction is -1.
        Vector3 pos = unit_list[last_idx].GetComponent<RectTransform>().localPosition;
        //下から出てくる時
        unit_list[first_idx].GetComponent<RectTransform>().localPosition = new Vector3(pos.x, pos.y - direction*scroll_item_distance, 0);

        string name = unit_list[first_idx].transform.name;
        int index = int.Parse(name.Replace(this.prefab_name, string.Empty));
        // For example, moving "scroll_content_0" to the bottom renames it to message 0 + 10 = 10.
        int next_index = index + direction * max_display_scroll_num;

        unit_list[first_idx].transform.name = this.prefab_name + next_index.ToString();

        GameObject go = unit_list[first_idx];

        // Re-inserting at the matching end keeps unit_list ordered by message index, so
        // unit_list[0] always holds start_main_idx.
        unit_list.RemoveAt(first_idx);

        if (first_idx < last_idx)
        {
            unit_list.Add(go);
        }
        else
        {
            unit_list.Insert(0, go);
        }

        UpdateScrollView();
    }

    /// <summary>
    /// 見た目のリストを表示するように配置する
    /// </summary>
    public void scrollViewDidScroll()
    {
        // Guards the division below when the prefab height plus gap is zero.
        if (scroll_item_distance == 0)
        {
            return;
        }

        Vector3 scrolling_pos = scrolling_layer.GetComponent<RectTransform>().localPosition;
        // i is how many item pitches the layer has moved up from its start; a move of 200 at a
        // pitch of 66 gives 3.03.
        float i = (scrolling_pos.y - begin_drag_position.y) / scroll_item_distance;

        //下へドラッグし、下部にあるアイテムを移動する
        if (start_main_idx + max_display_scroll_num < total_item_num && i > start_main_idx + 1)
        {
            // For example, with start_main_idx at 0 and i at 3.03, n is 3, so three front items
            // are recycled to the bottom and start_main_idx becomes 3.
            int n = (int)i - start_main_idx;
            for (int j = 0; j < n; j++)
            {
                UpdateScrollList(0, max_display_scroll_num - 1);  //移動させる

                start_main_idx = int.Parse(unit_list[0].transform.name.Replace(this.prefab_name, string.Empty));
                // Stops recycling once the pool already reaches the last message, so no items are
                // named beyond the end of the list.
                if (start_main_idx + max_display_scroll_num >= total_item_num)
                {
                    break;
                }
            }
        }
        //上へドラッグし、上部にあるアイテムを移動する
        else if (start_main_idx > 0 && i < start_main_idx)
        {
            // When scrolling back, back items are recycled to the top until the front index
            // reaches i, or reaches 0.
            int n = start_main_idx - (int)i;
            for (int j = 0; j < n; j++)
            {
                UpdateScrollList(max_display_scroll_num - 1, 0);  //移動させる
                start_main_idx = int.Parse(unit_list[0].transform.name.Replace(this.prefab_name, string.Empty));

                if (start_main_idx <= 0)
                {
                    break;
                }
            }
        }
    }
}
