/*
 * Builds the 3D airport scene for the selected city from Global data, swapping named prefab
 * instances loaded from Resources and toggling prebuilt runway, plane, parking-plane and business
 * objects. OnEnable picks one of two modes. In airport view or at end of turn, it refreshes
 * buildings, businesses, the terminal (which also rebuilds the ground and shuffles the plane
 * animation order) and parked planes, then shows the airport camera. Otherwise, when CityInfoOn is
 * set, it only rebuilds the ground and shows the animation camera with the route-open animation.
 * Each instance is named after its prefab so the next refresh can find and remove it.
 */
using UnityEngine;

public class AirportManager : MonoBehaviour {
	Global gl;

	public Camera _AirportCamera;
	[HideInInspector]
	public bool isAirportDesingMode;

	#region 공항360관련
	public Camera _AnimationCamera;
	#endregion

	#region 오브젝트 연결
	public GameObject RouteOpenAnimation;
	public GameObject[] Runaways = new GameObject[3];
	public GameObject[] Planes = new GameObject[6];
	public GameObject[] ParkingPlanes = new GameObject[6];
	public GameObject Airport;
	public GameObject AirportField;
	public GameObject[] Tanks = new GameObject[3];
	public GameObject Warehouse;
	public GameObject WarehouseIcon;
	public GameObject Maintenance;
	public GameObject MaintenanceIcon;

	public GameObject Lounge;
	public GameObject Hotel;
	public GameObject Limousine;
	public GameObject TravelAgent;
	#endregion


	void Awake() {
		gl = GameObject.FindWithTag ("Global").GetComponent<Global> ();
	}

	void OnEnable() {
		// The condition reduces to IsAirportView or IsEndTurn; updateAirportField uses the same
		// test to choose its city.
		if(gl.IsAirportView || (gl.IsEndTurn && !gl.IsAirportView)) {
			updateSubBuiding ();
			updateSubBusiness ();
			updateAirportObject ();
			updateParkingPlanes ();
			_AirportCamera.gameObject.SetActive (true);
			_AnimationCamera.gameObject.SetActive (false);
			RouteOpenAnimation.SetActive (false);
		}
		else if(gl.CityInfoOn) {
			updateAirportField();
			_AirportCamera.gameObject.SetActive (false);
			_AnimationCamera.gameObject.SetActive (true);
			RouteOpenAnimation.SetActive (true);
		}
	}

	public void updateAirportObject() {

		// Removes any terminal child named Airport_Lv1 through Airport_Lv8 before the current
		// level is placed.
		for(int i=0; i<8; i++) {
			if(Airport.transform.FindChild("Airport_Lv"+(i+1).ToString()) != null) {
				// DestroyImmediate takes the old object out of the hierarchy at once, so it never
				// sits beside the new instance or shows up in a later FindChild during the same
				// frame.
				DestroyImmediate(Airport.transform.FindChild("Airport_Lv"+(i+1).ToString()).gameObject);
			}
		}
		
		// The prefab follows level plus one, so stored level 2 loads Airport_Lv3. The instance
		// gets the same name so the loop above can find it next time.
		GameObject go = Instantiate(Resources.Load("Prefabs/AirportObject/Airport/Airport_Lv" + (gl.AirportInfo[gl.SelectedCityforAirport].level+1).ToString()) as GameObject);
		go.name = string.Format("Airport_Lv{0}", (gl.AirportInfo[gl.SelectedCityforAirport].level+1).ToString());
		
		go.transform.parent = Airport.transform;
		// The offset is set after parenting, so it is relative to Airport.
		go.transform.localPosition = new Vector3(0.0f, 1.0f, 0.0f);

		go = null;

		// The ground is rebuilt every time the terminal is rebuilt.
		updateAirportField ();
		
		// 활주로 갯수
		gl.SetPlaneAnimationCut [0] = Random.Range (0, 6);
		
		// Random.Range with integers excludes 6, so the start is 0 to 5. The other entries follow
		// it and wrap at 6: a start of 4 gives 4,5,0,1,2,3, so each value appears once.
		for(int i=1; i<6; i++) {
			gl.SetPlaneAnimationCut [i] = (gl.SetPlaneAnimationCut [0] + i) % 6;
		}
		
		// Each runway owns two planes, indices i*2 and i*2+1; runway_num above 3 shows all three.
		for(int i=0; i<3; i++) {
			// A runway_num of 0 or below hides all three runways and their planes.
			if(i < gl.AirportInfo[gl.SelectedCityforAirport].runway_num) {
				Runaways[i].SetActive(true);
				Planes[i*2].SetActive(true);
				Planes[i*2+1].SetActive(true);
			}
			else {
				Runaways[i].SetActive(false);
				Planes[i*2].SetActive(false);
				Planes[i*2+1].SetActive(false);
			}
		}
	}

	public void updateAirportField() {
		// Destroy Field
		if(AirportField.transform.FindChild("AirportGround") != null) {
			DestroyImmediate(AirportField.transform.FindChild("AirportGround").gameObject);
		}
		
		int city = 0;
		
		// Outside airport view the city comes from the first entry of CityForRoute, which matches
		// the CityInfoOn path in OnEnable.
		if (gl.IsAirportView || (gl.IsEndTurn && !gl.IsAirportView)) {
			city = gl.SelectedCityforAirport;
		} else {
			city = gl.CityForRoute[0];
		}
		
		int background_img = gl.AirportInfo [city].background_img;
		string prefabname = "";
		// Values 1 to 4 pick the four named grounds; 0 or any other value falls back to Ground_A.
		if (background_img == 1) {
			prefabname = "Sand_A";
		} else if (background_img == 2) {
			prefabname = "Sea_A";
		} else if (background_img == 3) {
			prefabname = "Sea_B";
		} else if (background_img == 4) {
			prefabname = "Snow_A";
		} else {
			prefabname = "Ground_A";
		}
		
		GameObject go = Instantiate(Resources.Load("Prefabs/AirportObject/AirportField/" + prefabname) as GameObject);
		go.name = "AirportGround";
		
		go.transform.parent = AirportField.transform;
		// The ground sits at y -2, below the terminal at y 1.
		go.transform.localPosition = new Vector3(0.0f, -2.0f, 0.0f);

		go = null;
	}
	
	public void updateSubBuiding() {
		// Clears Tank_Lv1 to Tank_Lv3 from all three tank slots before rebuilding.
		for(int i=0; i<3; i++) {
			for(int j=0; j<3; j++) {
				if(Tanks[i].transform.FindChild("Tank_Lv" + (j+1).ToString()) != null) {
					DestroyImmediate(Tanks[i].transform.FindChild("Tank_Lv" + (j+1).ToString()).gameObject);
				}
			}
		}
		// Slots are filled from index 0 up to fuel_tank. The tier uses integer division,
		// level/3+1: levels 0–2 give Lv1, 3–5 give Lv2 and 6–8 give Lv3.
		for(int i=0; i<gl.UserAirport[0, gl.SelectedCityforAirport].fuel_tank; i++) {
			GameObject go = Instantiate(Resources.Load("Prefabs/AirportObject/Tanks/Tank_Lv" + (gl.AirportInfo[gl.SelectedCityforAirport].level/3+1).ToString()) as GameObject);
			go.name = "Tank_Lv" + (gl.AirportInfo[gl.SelectedCityforAirport].level/3+1).ToString();
			
			go.transform.parent = Tanks[i].transform;
			go.transform.localPosition = new Vector3(0.0f, 1.0f, 0.0f);
			// Only tanks have their local rotation reset after parenting.
			go.transform.localRotation = Quaternion.identity;

			go = null;
		}
		
		// 창고
		for(int i=0; i<3; i++) {
			if(Warehouse.transform.FindChild("Warehouse_Lv" + (i+1).ToString()) != null) {
				DestroyImmediate(Warehouse.transform.FindChild("Warehouse_Lv" + (i+1).ToString()).gameObject);
			}
			// The placeholder icon is shown by default and hidden only after a warehouse instance
			// is placed.
			WarehouseIcon.SetActive(true);
		}
		if(gl.UserAirport[0, gl.SelectedCityforAirport].warehouse > 0) {
			GameObject go = Instantiate(Resources.Load("Prefabs/AirportObject/Warehouse/Warehouse_Lv" + (gl.AirportInfo[gl.SelectedCityforAirport].level/3+1).ToString()) as GameObject);
			go.name = "Warehouse_Lv" + (gl.AirportInfo[gl.SelectedCityforAirport].level/3+1).ToString();
			
			go.transform.parent = Warehouse.transform;
			go.transform.localPosition = new Vector3(0.0f, 1.0f, 0.0f);

			go = null;

			WarehouseIcon.SetActive(false);
		}
		
		// 정비소
		for(int i=0; i<3; i++) {
			if(Maintenance.transform.FindChild("Maintenance_Lv" + (i+1).ToString()) != null) {
				DestroyImmediate(Maintenance.transform.FindChild("Maintenance_Lv" + (i+1).ToString()).gameObject);
			}
			MaintenanceIcon.SetActive(true);
		}
		// Same pattern as the warehouse: the depot uses the same level tier, and the icon is
		// hidden only when a depot exists.
		if(gl.UserAirport[0, gl.SelectedCityforAirport].mnt_depot > 0) {
			GameObject go = Instantiate(Resources.Load("Prefabs/AirportObject/Maintenance/Maintenance_Lv" + (gl.AirportInfo[gl.SelectedCityforAirport].level/3+1).ToString()) as GameObject);
			go.name = "Maintenance_Lv" + (gl.AirportInfo[gl.SelectedCityforAirport].level/3+1).ToString();
			
			go.transform.parent = Maintenance.transform;
			go.transform.localPosition = new Vector3(0.0f, 1.0f, 0.0f);

			go = null;
			
			MaintenanceIcon.SetActive(false);
		}
	}
	
	public void updateSubBusiness() {
		if(gl.UserAirport[0, gl.SelectedCityforAirport].hotel > 0) {
			Hotel.SetActive(true);
		}
		else {
			Hotel.SetActive(false);
		}
		if(gl.UserAirport[0, gl.SelectedCityforAirport].limousine > 0) {
			Limousine.SetActive(true);
		}
		else {
			Limousine.SetActive(false);
		}
		if(gl.UserAirport[0, gl.SelectedCityforAirport].travel_agency > 0) {
			TravelAgent.SetActive(true);
		}
		else {
			TravelAgent.SetActive(false);
		}
	}

	public void updateParkingPlanes() {
		int i = 0;

		// Parked plane count by level: 0,1,2,2,4 then 6 from level 5; the rest are turned off.
		if(gl.AirportInfo [gl.SelectedCityforAirport].level <= 0) {
			i = 0;
		}
		else if(gl.AirportInfo [gl.SelectedCityforAirport].level == 1) {
			i = 1;
		}
		else if(gl.AirportInfo [gl.SelectedCityforAirport].level == 2) {
			i = 2;
		}
		else if(gl.AirportInfo [gl.SelectedCityforAirport].level == 3) {
			i = 2;
		}
		else if(gl.AirportInfo [gl.SelectedCityforAirport].level == 4) {
			i = 4;
		}
		else if(gl.AirportInfo [gl.SelectedCityforAirport].level >= 5) {
			i = 6;
		}

		// Covers every entry in ParkingPlanes; for example, level 4 sets i to 4, so indices 0–3
		// turn on and the rest turn off.
		for(int j=0; j<ParkingPlanes.Length; j++) {
			ParkingPlanes[j].SetActive(j < i);
		}
	}
}
