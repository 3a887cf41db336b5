/*
 * Builds a panel that lists every running company with its logo, its name, the routes it started
 * in the previous turn and its total route count, and it lets the player pick a company or cycle
 * the route drawing mode. Awake counts the running players to size the frame, then tallies new
 * routes into newRouteNum, which is indexed by player. It then starts init, which lays out one
 * unit per running player in a five-column grid. Each unit's name carries its player index, so
 * OnSelectCompany can read the index back into gl.CompanyIndex. Both click handlers end by asking
 * SceneLoader.Pmgr to redraw the curves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Etc.Classes.Lang;

/// <summary>
/// Trun over info.
/// </summary>
public class TrunOverInfoAllRoute : MonoBehaviour {
    /// <summary>
    /// GlobalDataのGameObject
    /// </summary>
    private Global gl;

    /// <summary>
    /// この画面のウインドウサイズ
    /// </summary>
    public RectTransform rectFrame;

    /// <summary>
    /// 路線タイプを変えるボタン
    /// </summary>
    public Button buttonRouteType;

    /// <summary>
    /// 企業ユニット
    /// </summary>
    public GameObject CompanyUnit;

    /// <summary>
    /// Column and row pitch of the company grid; offset_y also sets how much frame height each row
    /// of five takes.
    /// </summary>
    private const int offset_x = 205;
    private const int offset_y = 42;
    /// <summary>
    /// Number of players whose running flag is 1, which decides the grid's row count.
    /// </summary>
    private int companyNum;

    /// <summary>
    /// 路線描画タイプ切り替えボタンの画像
    /// </summary>
    public Sprite[] spriteRouteType = new Sprite[3];

    /// <summary>
    /// 新規路線数
    /// </summary>
    private int[] newRouteNum = new int[30];

    // Use this for initialization
    void Awake () {
        gl = GameObject.FindWithTag("Global").GetComponent<Global>();

        // companyNum drives the frame height below: 7 running companies give ceil(7/5) = 2 rows,
        // so the height is 2 * 42 + 4 = 88.
        companyNum = 0;
        for(int i = 0; i < gl.TotalPlayerNum; i++) {
            if(gl.User[i].running == 1) {
                companyNum++;
            }
        }

        // Counts are accumulated with ++ in getNewRouteNum, so every slot starts from zero.
        for (int i = 0; i < 30; i++ ) {
            newRouteNum[i] = 0;
        }

        // ウインドウサイズをつくる
        rectFrame.sizeDelta = new Vector2(rectFrame.rect.width, Mathf.CeilToInt((float)companyNum / 5) * offset_y + 4);

        // Without a unit prefab the frame is still sized, but no routes are counted and no list is
        // built.
        if(CompanyUnit==null) {
            return;
        }

        // 新規路線数を数える
        getNewRouteNum();

        StartCoroutine(init());
	}

    /// <summary>
    /// 1ターン前に開始した路線数を数えて保存する
    /// </summary>
    private void getNewRouteNum() {
        for(int i=0; i<gl.TotalPlayerNum; i++) {
            if(gl.User[i].running==0) {
                continue;
            }

            // Counts only the routes whose start_turn is exactly TurnNum - 1, meaning routes begun
            // one turn earlier; the result stays at the same player index i.
            for(int r=0; r<gl.RouteNum[i]; r++) {
                // 路線があるプレイヤーだけ
                if(gl.Route[i][r].start_turn==gl.TurnNum-1) {
                    newRouteNum[i]++;
                }
            }
        }
    }

    /// <summary>
    /// 企業のリストを表示させる
    /// </summary>
    /// <returns></returns>
    IEnumerator init() {
        yield return new WaitForSeconds(0.1f);

        // customCount is the slot among displayed companies, separate from player index i, so
        // skipped players leave no gaps in the grid.
        int customCount = 0;
        for(int i=0; i<gl.TotalPlayerNum; i++) {
            if(gl.User[i].running==0) {
                continue;
            }

            // 生成してパラメータをセット
            GameObject unit = Instantiate(CompanyUnit);
            // The player index lives only in this name; OnSelectCompany parses it back, so the
            // "Company_" prefix must match there.
            unit.name = "Company_" + i.ToString();
            unit.transform.SetParent(rectFrame.transform);
            unit.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
            // Slot n goes to column n % 5 and row n / 5. Slot 0 sits at (-410, -23) and slot 6 at
            // (-410 + 205, -23 - 42) = (-205, -65).
            unit.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(-205 - offset_x + (customCount % 5) * offset_x, -23 - (customCount / 5) * offset_y);
            unit.transform.GetComponent<Button>().onClick.AddListener(OnSelectCompany);
            unit.SetActive(true);
            TurnOverInfoCompanyUnit tocu = unit.GetComponent<TurnOverInfoCompanyUnit>();
            tocu.imageLogo.sprite = Resources.Load<Sprite>(string.Format("Sprite/Logo/logo_{0}", gl.CompanyLogoIndex[i]));
            tocu.textCompanyName.text = gl.CompanyName[i];
            tocu.textNewRoute.text = newRouteNum[i].ToString();
            tocu.textTotalRoute.text = gl.RouteNum[i].ToString();

            customCount++;
        }
    }

    /// <summary>
    /// 企業リストの企業が選択された
    /// </summary>
    private void OnSelectCompany() {
        // Every unit shares this one listener with no argument, so the clicked unit is taken from
        // the EventSystem's current selection.
        GameObject g = EventSystem.current.currentSelectedGameObject;
        gl.CompanyIndex = int.Parse(g.transform.name.Replace("Company_", string.Empty));

        Resources.UnloadUnusedAssets();

        SceneLoader.Pmgr.ReDrawCurve();
    }

    /// <summary>
    /// 路線描画タイプ切り替え
    /// </summary>
    public void OnRouteType() {
        if(gl==null) {
            return;
        }

        if(gl.IsZooming) {
            return;
        }

        gl.PlaySound_NextButton();

        // Cycles the mode 0 → 1 → 2 → 0, and the same value indexes spriteRouteType, which needs
        // three sprites.
        gl.ShowCargoRoute++;
        if(gl.ShowCargoRoute >= 3) {
            gl.ShowCargoRoute = 0;
        }

        buttonRouteType.image.sprite = spriteRouteType[gl.ShowCargoRoute];

        Resources.UnloadUnusedAssets();

        SceneLoader.Pmgr.ReDrawCurve();
    }
}
