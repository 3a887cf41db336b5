using UnityEngine;
using UnityEngine.UI;

/// <summary>One row of the route list (the row prefab's parts).</summary>
public class RouteListUnit : MonoBehaviour
{
	/// <summary>
	/// Holds references only. The code that fills a row reads and writes these parts directly.
	/// </summary>
	public Text textCity0;
	public Text textCity1;
	public Text textDistance;
	public Text textPlane;
	public Text textSchedule;
	public Text textFare;
	public Text textSatisfaction;
	public Text textPassenger;
	public Text textOccupancy;
	public Text textProfit;
	public Image imagePromotion0;
	public Image imagePromotion1;
	public Image imageCodeshare;
	public Image imagePassengerVariation;
	public Image imageOccupancyVariation;
	public Image imageProfitVariation;
	public Image imageButtonFavorite;
	public Button buttonFavorite;
}
