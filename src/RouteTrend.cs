/*
 * Fills a route trend popup with the selected route's figures and draws three history graphs, all
 * read from the shared game state in SceneLoader.gl. Start first sets the localized labels, then
 * the current values and their change arrows. After a 0.01 second coroutine delay it copies 13
 * entries of profit, occupancy and passenger history into gl.GraphData and draws one graph per
 * row. Every figure comes from gl.Route[CompanyIndex][SelectedRoute], so those two indexes must
 * point at an existing route before the popup opens. Close plays the closing sound and destroys
 * the Vectrosity line canvas together with the popup's parent object.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Vectrosity;

/// <summary>
/// All Inspector references below are dereferenced without checks, so each must be assigned in the
/// scene.
/// </summary>
public class RouteTrend : MonoBehaviour
{
	/// <summary>
	/// Number of history entries read per series, indexes 0 through 12, where index 0 is the figure
	/// shown as current. updateGraph mirrors indexes with the literal 12, so changing this value
	/// means changing that literal too.
	/// </summary>
	private const int HISTORY_NUM = 13;

	// Text
	public Text textTitle;
	public Text textProfitText;
	public Text textProfit;
	/// <summary>
	/// Arrow beside the profit figure: the up sprite when profit rose, the down sprite when it
	/// fell, hidden when unchanged. The occupancy and passenger pairs below follow the same
	/// pattern.
	/// </summary>
	public Image imageProfitVariation;
	public Text textProfitVariation;
	public Text textOccupancyText;
	public Text textOccupancy;
	public Image imageOccupancyVariation;
	public Text textOccupancyVariation;
	public Text textPassengerText;
	public Text textPassenger;
	public Image imagePassengerVariation;
	public Text textPassengerVariation;
	/// <summary>
	/// Class icons for economy, business and first; their final visibility comes from gl.ClassCheck
	/// in updateView.
	/// </summary>
	public Image imageEcoState;
	public Text textEcoPer;
	public Image imageBusState;
	public Text textBusPer;
	public Image imageFirstState;
	public Text textFirstPer;
	// Text Graph

	public Text textProfitGraphText;
	public Text textOccupancyGraphText;
	public Text textPassengerGraphText;
	// Graph

	public Image imageProfitGraph;
	public Image imageOccupancyGraph;
	public Image imagePassengerGraph;
	// Sprite

	public Sprite spriteArrowUp;
	public Sprite spriteArrowDown;
	/// <summary>
	/// Assigned to the economy icon when the route's classify is not 0.
	/// </summary>
	public Sprite spriteCargo;

	/// <summary>
	/// Labels and current values are filled at once, while the graphs are drawn one short delay
	/// later through Init.
	/// </summary>
	void Start()
	{
		updateText ();
		updateView ();
		StartCoroutine (Init ());
	}

	/// <summary>
	/// Waits 0.01 seconds of scaled time, so the graphs are built after Start has returned. If
	/// Time.timeScale is 0 the wait does not finish and no graph is drawn.
	/// </summary>
	IEnumerator Init() {
		yield return new WaitForSeconds (0.01f);
		updateGraph ();
	}
	
	/// <summary>
	/// Sets the labels that do not depend on the route type; the passenger or cargo labels are set
	/// by updateView instead. Returns without changes when gl is null.
	/// </summary>
	void updateText()
	{
		if (SceneLoader.gl == null) {
			return;
		}
		// The table name joins the numeric language id, so language 2 gives "routemanagement_2".
		Etc.Classes.Lang.Lang e = new Etc.Classes.Lang.Lang("language", "routemanagement_"+SceneLoader.gl.Language.ToString());
		textTitle.text = e.getString ("route_trend");
		textProfitText.text = e.getString ("profit");
		textProfitGraphText.text = e.getString ("profit");
		textOccupancyText.text = e.getString ("occupancy");
		textOccupancyGraphText.text = e.getString ("occupancy");

		e = null;

	}

	/// <summary>
	/// Shows the current values and their change against an earlier history entry. Does nothing
	/// when gl is null.
	/// </summary>
	void updateView()
	{	
		if(SceneLoader.gl==null)
			return;

		// classify 0 picks passenger wording and any other value picks cargo wording. Only
		// language ids 0 to 7 are handled; any other id leaves both labels with their previous
		// text.
		if (SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex] [SceneLoader.gl.SelectedRoute].classify == 0) {

			if (SceneLoader.gl.Language == 0) {
				textPassengerText.text = "Passenger:";
				textPassengerGraphText.text = "Passenger";
			}
			else if (SceneLoader.gl.Language == 1) {
				textPassengerText.text = "승객 :";
				textPassengerGraphText.text = "승객";
			} 
			else if (SceneLoader.gl.Language == 2) {
				textPassengerText.text = "Pasajero :";
				textPassengerGraphText.text = "Pasajero";
			} 
			else if (SceneLoader.gl.Language == 3) {
				textPassengerText.text = "Passagier :";
				textPassengerGraphText.text = "Passagier";
			} 
			else if (SceneLoader.gl.Language == 4) {
				textPassengerText.text = "乘客 :";
				textPassengerGraphText.text = "乘客";
			} 
			else if (SceneLoader.gl.Language == 5) {
				textPassengerText.text = "乗客 :";
				textPassengerGraphText.text = "乗客";
			}
			else if (SceneLoader.gl.Language == 6) {
				textPassengerText.text = "乘客 :";
				textPassengerGraphText.text = "乘客";
			}
			else if (SceneLoader.gl.Language == 7) {
				textPassengerText.text = "Пассажиры :";
				textPassengerGraphText.text = "Пассажиры";
			}

			imageEcoState.gameObject.SetActive (true);
			imageBusState.gameObject.SetActive (true);
			imageFirstState.gameObject.SetActive (true);
		}   
		else 
		{	
			if (SceneLoader.gl.Language == 0) {
				textPassengerText.text = "Cargo:";
				textPassengerGraphText.text = "Cargo";
			}
			else if (SceneLoader.gl.Language == 1) {
				textPassengerText.text = "화물:";
				textPassengerGraphText.text = "화물";
			} 
			else if (SceneLoader.gl.Language == 2) {
				textPassengerText.text = "Carga:";
				textPassengerGraphText.text = "Carga";
			} 
			else if (SceneLoader.gl.Language == 3) {
				textPassengerText.text = "Fracht:";
				textPassengerGraphText.text = "Fracht";
			} 
			else if (SceneLoader.gl.Language == 4) {
				textPassengerText.text = "貨物:";
				textPassengerGraphText.text = "貨物";
			} 
			else if (SceneLoader.gl.Language == 5) {
				textPassengerText.text = "貨物:";
				textPassengerGraphText.text = "貨物";
			}
			else if (SceneLoader.gl.Language == 6) {
				textPassengerText.text = "货物:";
				textPassengerGraphText.text = "货物";
			}
			else if (SceneLoader.gl.Language == 7) {
				textPassengerText.text = "Груз:";
				textPassengerGraphText.text = "Груз";
			}

			// Only the eco icon gets the cargo sprite; the business and first icons keep theirs.
			imageEcoState.sprite = spriteCargo;

			imageEcoState.gameObject.SetActive (false);
			imageBusState.gameObject.SetActive (false);
			imageFirstState.gameObject.SetActive (false);
		}

		// These ClassCheck flags run after both branches and set the final visibility of all three
		// class icons, replacing the SetActive calls made in the branches above.
		if (SceneLoader.gl.ClassCheck [0] == 0) {
			imageEcoState.gameObject.SetActive (false);
		} else {
			imageEcoState.gameObject.SetActive (true);
		}
		if (SceneLoader.gl.ClassCheck [1] == 0) {
			imageBusState.gameObject.SetActive (false);
		} else {
			imageBusState.gameObject.SetActive (true);
		}
		if (SceneLoader.gl.ClassCheck [2] == 0) {
			imageFirstState.gameObject.SetActive (false);
		} else {
			imageFirstState.gameObject.SetActive (true);
		}

		int writeMonth = 0;

		// Chooses the comparison entry: IncrementRoutes 0 compares with index 1, the entry just
		// before the current one; any other value compares with index 12, the last of the 13
		// history entries.
		if (SceneLoader.gl.IncrementRoutes == 0) {
			writeMonth = 1;
		} 
		else {
			writeMonth = 12;
		}

		// Profit
		textProfit.text = "$" + Currency.currency (SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex] [SceneLoader.gl.SelectedRoute].profit [0]) + "K";

		// Arrow and amount come from current minus comparison profit. For example profit[0]=50 and
		// profit[writeMonth]=30 give +20, an up arrow and green text of 20 with a K suffix. Values
		// 30 and 50 give -20, so the down branch subtracts the other way and shows 20 in red. A
		// difference of 0 hides the arrow.
		if (SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex] [SceneLoader.gl.SelectedRoute].profit [0] - SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex] [SceneLoader.gl.SelectedRoute].profit [writeMonth] > 0) {
			imageProfitVariation.sprite = spriteArrowUp;
			imageProfitVariation.gameObject.SetActive (true);

			textProfitVariation.text = Currency.currency (SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex] [SceneLoader.gl.SelectedRoute].profit [0] - SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex] [SceneLoader.gl.SelectedRoute].profit [writeMonth]) + "K";
			textProfitVariation.color = SceneLoader.gl.Green;
		} 
		else if(SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex] [SceneLoader.gl.SelectedRoute].profit [0] - SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex] [SceneLoader.gl.SelectedRoute].profit [writeMonth] < 0) {
			imageProfitVariation.sprite = spriteArrowDown;
			imageProfitVariation.gameObject.SetActive (true);

			textProfitVariation.text = Currency.currency (SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex] [SceneLoader.gl.SelectedRoute].profit [writeMonth] - SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex] [SceneLoader.gl.SelectedRoute].profit [0]) + "K";
			textProfitVariation.color = SceneLoader.gl.Red;
		}
		else {
			imageProfitVariation.gameObject.SetActive (false);
		}

		// Occupancy
		textOccupancy.text = Function.GetRoutePassenger (true, SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex] [SceneLoader.gl.SelectedRoute].passenger [0]).ToString () + "%";

		// With true, GetRoutePassenger yields the figure shown as occupancy percent. The same up,
		// down or hidden rule applies, and the shown amount is the size of the change in either
		// direction.
		if (Function.GetRoutePassenger (true, SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex] [SceneLoader.gl.SelectedRoute].passenger [0]) - Function.GetRoutePassenger (true, SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex] [SceneLoader.gl.SelectedRoute].passenger [writeMonth]) > 0) {
			imageOccupancyVariation.sprite = spriteArrowUp;
			imageOccupancyVariation.gameObject.SetActive (true);

			textOccupancyVariation.text = Currency.currency (Function.GetRoutePassenger (true, SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex] [SceneLoader.gl.SelectedRoute].passenger [0]) - Function.GetRoutePassenger (true, SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex] [SceneLoader.gl.SelectedRoute].passenger[writeMonth])) + "%";
			textOccupancyVariation.color = SceneLoader.gl.Green;
		} 
		else if(Function.GetRoutePassenger (true, SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex] [SceneLoader.gl.SelectedRoute].passenger [0]) - Function.GetRoutePassenger (true, SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex] [SceneLoader.gl.SelectedRoute].passenger [writeMonth]) < 0) {
			imageOccupancyVariation.sprite = spriteArrowDown;
			imageOccupancyVariation.gameObject.SetActive (true);

			textOccupancyVariation.text = Currency.currency (Function.GetRoutePassenger (true, SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex] [SceneLoader.gl.SelectedRoute].passenger [writeMonth]) - Function.GetRoutePassenger (true, SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex] [SceneLoader.gl.SelectedRoute].passenger[0])) + "%";
			textOccupancyVariation.color = SceneLoader.gl.Red;
		}
		else {
			imageOccupancyVariation.gameObject.SetActive (false);
		}

		// Passenger
		textPassenger.text = Currency.currency (Function.GetRoutePassenger (false, SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex] [SceneLoader.gl.SelectedRoute].passenger [0]));
		// With false, GetRoutePassenger yields the passenger or cargo count, formatted by
		// Currency.currency without the K suffix.
		if (Function.GetRoutePassenger (false, SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex] [SceneLoader.gl.SelectedRoute].passenger [0]) - Function.GetRoutePassenger (false, SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex] [SceneLoader.gl.SelectedRoute].passenger [writeMonth]) > 0) {
			imagePassengerVariation.sprite = spriteArrowUp;
			imagePassengerVariation.gameObject.SetActive (true);

			textPassengerVariation.text = Currency.currency (Function.GetRoutePassenger (false, SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex] [SceneLoader.gl.SelectedRoute].passenger [0]) - Function.GetRoutePassenger (false, SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex] [SceneLoader.gl.SelectedRoute].passenger[writeMonth]));
			textPassengerVariation.color = SceneLoader.gl.Green;
		} 
		else if(Function.GetRoutePassenger (false, SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex] [SceneLoader.gl.SelectedRoute].passenger [0]) - Function.GetRoutePassenger (false, SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex] [SceneLoader.gl.SelectedRoute].passenger [writeMonth]) < 0) {
			imagePassengerVariation.sprite = spriteArrowDown;
			imagePassengerVariation.gameObject.SetActive (true);

			textPassengerVariation.text = Currency.currency (Function.GetRoutePassenger (false, SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex] [SceneLoader.gl.SelectedRoute].passenger [writeMonth]) - Function.GetRoutePassenger (false, SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex] [SceneLoader.gl.SelectedRoute].passenger[0]));
			textPassengerVariation.color = SceneLoader.gl.Red;
		}
		else {
			imagePassengerVariation.gameObject.SetActive (false);
		}

		// Occupancy Class
		textEcoPer.text = SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex] [SceneLoader.gl.SelectedRoute].occupancy_class [0].ToString() + "%";
		// Per-class entries 0, 1 and 2 of occupancy_class fill the economy, business and first
		// texts, and they are written on cargo routes as well.
		textBusPer.text = SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex] [SceneLoader.gl.SelectedRoute].occupancy_class [1].ToString() + "%";
		textFirstPer.text = SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex] [SceneLoader.gl.SelectedRoute].occupancy_class [2].ToString() + "%";
	}

	/// <summary>
	/// Copies the 13 history entries into gl.GraphData rows 0 (profit), 1 (occupancy) and 2
	/// (passengers), then draws each row. All three rows are filled before any AddGraph call, which
	/// passes gl to the graph views. Returns when gl is null.
	/// </summary>
	void updateGraph() {
		if (SceneLoader.gl == null)
			return;
		for (int i = 0; i < HISTORY_NUM; i++) {	// 12 month
			// Column 12 - i reverses the order: i=0 goes to column 12 and i=12 to column 0, so the
			// current entry lands in the last column. Profit is multiplied by 1000 because it is
			// held in thousands, as the K suffix in updateView shows.
			SceneLoader.gl.GraphData [0, 12 - i] = SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex] [SceneLoader.gl.SelectedRoute].profit [i] * 1000;
			SceneLoader.gl.GraphData [1, 12 - i] = Function.GetRoutePassenger (true, SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex] [SceneLoader.gl.SelectedRoute].passenger [i]);
			SceneLoader.gl.GraphData [2, 12 - i] = Function.GetRoutePassenger (false, SceneLoader.gl.Route [SceneLoader.gl.CompanyIndex] [SceneLoader.gl.SelectedRoute].passenger [i]);
		}
	
		// Each call draws one line from its GraphData row over 13 points with a grid gap of 2 and
		// no axis labels. Occupancy passes 100 as y_max_value, matching its percent scale; the
		// other two pass 0.
		AddGraph (0, 1, SceneLoader.gl.Yellow, 2.5f, Color.white, 2.5f, HISTORY_NUM, 2, "", "", 0, imageProfitGraph);
		AddGraph (1, 1, new Color (0.0f, 1.0f, 1.0f), 2.5f, Color.white, 2.5f, HISTORY_NUM, 2, "", "", 100, imageOccupancyGraph);
		AddGraph (2, 1, SceneLoader.gl.Green, 2.5f, Color.white, 2.5f, HISTORY_NUM, 2, "", "", 0, imagePassengerGraph);
	}

	/// <summary>
	/// Builds a new GraphView for each call, copies the settings into it and draws it inside the
	/// panel's RectTransform. start_array_idx names the GraphData row that updateGraph filled for
	/// this graph.
	/// </summary>
	void AddGraph(int start_array_idx, int lines, Color line_color, float line_width, Color frame_color, float frame_width, int x_points, int x_grid_gap, string x_axis_label, string y_axis_label, long y_max_value, Image _panel) {
		
		GraphView gv = new GraphView ();
		gv.start_array_idx = start_array_idx;
		gv.lines = lines;
		gv.line_color = line_color;
		gv.line_width = line_width;

		gv.frame_color = frame_color;
		gv.frame_width = frame_width;

		gv.x_points = x_points;
		gv.x_grid_gap = x_grid_gap;

		gv.x_axis_label = x_axis_label;
		gv.y_axis_label = y_axis_label;
		gv.y_max_value = y_max_value;

		gv.drawGraph (SceneLoader.gl, _panel.rectTransform);
	}
	
	/// <summary>
	/// Needs gl to be set. Removes the Vectrosity canvas that holds the drawn graph lines, then the
	/// popup's parent object, which also removes this component.
	/// </summary>
	public void Close()
	{	
		SceneLoader.gl.PlaySound_ClosingPage ();

		Destroy (VectorLine.canvas.gameObject);
		Destroy (this.gameObject.transform.parent.gameObject);
	}
}
