/*
 * Runs one plane's looping airport animation. It spawns a randomly chosen model and paints it in
 * one company's colors and logo. Update then steps through a numbered sequence: approach and
 * touchdown, taxi to a stand, wait, push back, taxi out, take off, pause, and restart.
 * SetPlaneModel must run before SetAnimationCut, because it sets baseHeight and the X/Z offsets
 * that the start positions and stand targets use. The stand depends on the selected airport's
 * level (0–7), which is read from the shared Global component.
 */
using UnityEngine;

public class Plane_0_1 : MonoBehaviour {

	/// <summary>
	/// Found by tag in Awake, so a Global-tagged object must exist before this component wakes; all
	/// game data is read through it.
	/// </summary>
	Global gl;
	/// <summary>
	/// Current movement rate in units per second. Each step grows or shrinks it by a fixed factor
	/// per frame, so ramp lengths depend on frame count.
	/// </summary>
	float speed = 60.0f;
	float takeOffSpeed = 110f;
	float forwardSpeed = 15.0f;
	float backSpeed = 8.0f;
	/// <summary>
	/// Index into the switch in Update (0–17); each case moves the plane and decides when to
	/// advance.
	/// </summary>
	int currentStep = 0;
	/// <summary>
	/// Eight colorable part slots whose index matches the second index of gl.CompanyPlaneColor;
	/// SetPlaneModel fills them by material name.
	/// </summary>
	Material[] partMaterial = new Material[8];

	Material modelLogo = null;

	Quaternion change_angle;

	/// <summary>
	/// delayTime grows by 0.1 per frame in steps 8 and 17, so each wait lasts about 1800 frames
	/// rather than a fixed time.
	/// </summary>
	float waitingTime = 180;
	float delayTime = 0;
	/// <summary>
	/// Ground height for the current model, computed in SetPlaneModel and used as the taxi y
	/// coordinate.
	/// </summary>
	float baseHeight = 0;
	/// <summary>
	/// offsetPosX and offsetPosZ shift the stand stop point by how much the current model differs
	/// in size from the PlaneInfo entry at index 72.
	/// </summary>
	float offsetPosX = 0;
	float offsetPosZ = 0;


	void Awake() {
		gl = GameObject.FindWithTag("Global").GetComponent<Global>();
	}


	/// <summary>
	/// Jumps straight to the start of a segment. 0 starts the approach, 1 the first turn (step 2),
	/// 2 the taxi toward the stand (step 5), 3 parks at the stand (step 8), 4 starts the taxi out
	/// (step 11), and 5 starts the takeoff run (step 15). Any other value only clears delayTime.
	/// </summary>
	void SetAnimationCut(int set) {
		
		delayTime = 0;
		if (set == 0) {
			currentStep = 0;
			speed = 60.0f;
			transform.position = new Vector3 (3000f, 204f, 246);	// 초기 위치 
			transform.localEulerAngles = new Vector3 (0f, 270f, 0f);
		} else 	if (set == 1) {
			currentStep = 2;
			speed = forwardSpeed;
			transform.position = new Vector3 (-1016, baseHeight, 246);
			transform.localEulerAngles = new Vector3 (0f, 270f, 0f);
		} else if(set == 2) {
			currentStep = 5;
			speed = forwardSpeed;
			transform.position = new Vector3 (-600f, baseHeight, 102);
			transform.localEulerAngles = new Vector3 (0f, 90f, 0f);
		} else if(set == 3) {		// 비행기가 잠시 멈추는 거 까지

			currentStep = 8;
			speed = 0;

			transform.localEulerAngles = new Vector3 (0f, 180f, 0f);


			// The x here is the step 5 limit plus 58 for every level, and z equals the step 7
			// limit. This cut therefore parks the plane where the step sequence would stop it. For
			// a level outside 0–7 the position is left unchanged.
			if ( gl.AirportInfo[gl.SelectedCityforAirport].level == 0) {
				transform.position = new Vector3 (589f + offsetPosX, baseHeight, -289 - offsetPosZ);
			} else if (gl.AirportInfo [gl.SelectedCityforAirport].level == 1) {
				transform.position = new Vector3 (482f + offsetPosX, baseHeight, -272 - offsetPosZ);
			} else if (gl.AirportInfo [gl.SelectedCityforAirport].level == 2) {
				transform.position = new Vector3 (521 + offsetPosX, baseHeight, -298 - offsetPosZ);
			} else if (gl.AirportInfo [gl.SelectedCityforAirport].level == 3) {
				transform.position = new Vector3 (567.5f - offsetPosX, baseHeight, -95 - offsetPosZ);
			} else if (gl.AirportInfo [gl.SelectedCityforAirport].level == 4) {
				transform.position = new Vector3 (442 - offsetPosX, baseHeight, -141 - offsetPosZ);
			} else if (gl.AirportInfo [gl.SelectedCityforAirport].level == 5) {
				transform.position = new Vector3 (595 + offsetPosX, baseHeight, -178 - offsetPosZ);
			} else if (gl.AirportInfo [gl.SelectedCityforAirport].level == 6) {
				transform.position = new Vector3 (633 - offsetPosX, baseHeight, -12.5f - offsetPosZ);
			} else if (gl.AirportInfo [gl.SelectedCityforAirport].level == 7) {
				transform.position = new Vector3 (722 + offsetPosX, baseHeight, -229.5f - offsetPosZ);
			}

		}  else	if (set == 4) {
			currentStep = 11;
			speed = forwardSpeed;
			transform.position = new Vector3 (750f, baseHeight, 102);
			transform.localEulerAngles = new Vector3 (0f, 90f, 0f);
		}  else	if (set == 5) {
			transform.position = new Vector3 (800f, baseHeight, 246);
			transform.localEulerAngles = new Vector3 (0f, 270f, 0f);

			speed = forwardSpeed;
			currentStep = 15;	
		}
	}

	void SetPlaneModel() {
		// Reading .materials creates per-renderer copies, so the old model's copies are destroyed
		// along with the old child before a new one is built.
		if (transform.FindChild ("Plane") != null) {
			foreach (Material material in transform.FindChild ("Plane").GetComponent<Renderer> ().materials) Destroy (material);
			Destroy (transform.FindChild ("Plane").gameObject);
		}

		// The int overload excludes the upper bound, so this picks one of the first
		// CurrentRunningPlaneModelNum entries of CurrentRunningPlaneModelIdx.
		int rand = UnityEngine.Random.Range(0, gl.CurrentRunningPlaneModelNum);
		GameObject tempPlane = Instantiate(Resources.Load<GameObject>("Airplane/Modelling/" + gl.PlaneInfo[gl.CurrentRunningPlaneModelIdx[rand]].name));
		tempPlane.name = "Plane";
		tempPlane.transform.SetParent(transform);
		tempPlane.transform.localPosition = Vector3.zero;
		tempPlane.transform.localEulerAngles = Vector3.zero;
		tempPlane.transform.localScale = new Vector3 (1.2f, 1.2f, 1.2f);
		tempPlane.layer = 8;

		// The instanced copies carry the " (Instance)" suffix, which is why the name checks below
		// include it.
		Material[] tempMaterial = tempPlane.GetComponent<Renderer> ().materials;

		for (int i = 0; i < tempMaterial.Length; i++) {
			if (tempMaterial [i].name.Equals ("body_1 (Instance)")) {
				partMaterial [0] = tempMaterial [i];
			} else if (tempMaterial [i].name.Equals ("body_2 (Instance)")) {
				partMaterial [1] = tempMaterial [i];
			} else if (tempMaterial [i].name.Equals ("body_3 (Instance)")) {
				partMaterial [2] = tempMaterial [i];
			} else if (tempMaterial [i].name.Equals ("wingTop (Instance)")) {
				partMaterial [3] = tempMaterial [i];
			} else if (tempMaterial [i].name.Equals ("enginebody (Instance)")) {
				partMaterial [4] = tempMaterial [i];
			} else if (tempMaterial [i].name.Equals ("backwing_1 (Instance)")) {
				partMaterial [5] = tempMaterial [i];
			} else if (tempMaterial [i].name.Equals ("backwing_2 (Instance)")) {
				partMaterial [6] = tempMaterial [i];
			}else if (tempMaterial [i].name.Equals ("body_4 (Instance)")) {
				partMaterial [7] = tempMaterial [i];
			}  else if (tempMaterial [i].name.Equals ("logo (Instance)")) {
				modelLogo = tempMaterial [i];
			}
		}



		// Company 0 is only eligible when it has a used slot at the selected airport; otherwise
		// the pick starts at company 1.
		int randCompany = 0;
		if (gl.UserAirport [0, gl.SelectedCityforAirport].used_slot > 0) {
			randCompany = 0;
		} else {
			randCompany = 1;
		}
		int rand2 = UnityEngine.Random.Range(randCompany, gl.TotalPlayerNum);

		for (int i = 0; i < 8; i++) {
			if (partMaterial [i] != null) {
				// A negative value in any channel leaves that part with the model's own color.
				if (gl.CompanyPlaneColor [rand2, i, 0] >= 0 && gl.CompanyPlaneColor [rand2, i, 1] >= 0 && gl.CompanyPlaneColor [rand2, i, 2] >= 0) {
					// Channels are stored as 0–255; for example 255, 128, 0 becomes (1, 0.502, 0).
					partMaterial [i].color = new Color (gl.CompanyPlaneColor [rand2, i, 0] / 255f, gl.CompanyPlaneColor [rand2, i, 1] / 255f, gl.CompanyPlaneColor [rand2, i, 2] / 255f);
				}
			}
		}

		// A negative logo index shows the no_logo texture in fully transparent white. Otherwise
		// logo_N is loaded and alpha is set to 1, keeping the current RGB. Both branches use rand2
		// as the index.
		if (modelLogo != null) {

			if (rand2 == 0) {
				if (gl.CompanyLogoIndex [0] < 0) {
					modelLogo.SetTexture("_MainTex", Resources.Load<Sprite>("Sprite/Logo/no_logo").texture);
					Color tempColor = Color.white;
					tempColor.a = 0;
					modelLogo.color = tempColor;
				} else if (gl.CompanyLogoIndex [0] >= 0) {
					modelLogo.SetTexture("_MainTex", Resources.Load<Sprite>("Sprite/Logo/" + "logo_" + gl.CompanyLogoIndex[0].ToString()).texture);

					Color tempColor = modelLogo.color;
					tempColor.a = 1f;
					modelLogo.color = tempColor;
				}
			} else {
				if (gl.CompanyLogoIndex [ rand2 ] < 0) {
					modelLogo.SetTexture("_MainTex", Resources.Load<Sprite>("Sprite/Logo/no_logo").texture);
					Color tempColor = Color.white;
					tempColor.a = 0;
					modelLogo.color = tempColor;
				} else if (gl.CompanyLogoIndex [ rand2 ] >= 0) {
					modelLogo.SetTexture("_MainTex", Resources.Load<Sprite>("Sprite/Logo/" + "logo_" + gl.CompanyLogoIndex[rand2].ToString()).texture);

					Color tempColor = modelLogo.color;
					tempColor.a = 1f;
					modelLogo.color = tempColor;
				}
			}
		}


		// 모델별 기준이 되는 높이 설정
		baseHeight = 6.5f - (gl.PlaneInfo [72].height - gl.PlaneInfo [gl.CurrentRunningPlaneModelIdx[rand]].height) / 1.765f;
		// Worked example: a model 3.53 shorter than the reference gives 6.5 − 2 = 4.5. Any result
		// at or below 2.5 is clamped to 2.5.
		if (baseHeight <= 2.5f) {
			// 0일 때는 땅에 붙도록
			baseHeight = 2.5f;
		} 

		// For example, a wingspan 31.48 smaller than the reference gives offsetPosX = 1. A length
		// 6 smaller gives offsetPosZ = 2, moving the stop point 2 units further toward −Z.
		offsetPosX = (gl.PlaneInfo [72].wing_span - gl.PlaneInfo [gl.CurrentRunningPlaneModelIdx[rand]].wing_span) / 31.480f;
		offsetPosZ = (gl.PlaneInfo [72].length - gl.PlaneInfo [gl.CurrentRunningPlaneModelIdx[rand]].length) / 3f;

	}

	/// <summary>
	/// The model is built first so that baseHeight and the offsets are ready when the cut chosen by
	/// gl.SetPlaneAnimationCut[1] places the plane.
	/// </summary>
	void OnEnable() {
		SetPlaneModel ();

		
		SetAnimationCut(gl.SetPlaneAnimationCut[1]);

		// This reads the sound flag through SceneLoader.gl, not this component's gl field.
		if (SceneLoader.gl.SoundOn == 0) {
			GetComponent<AudioSource>().enabled = false;
		} else {
			GetComponent<AudioSource>().enabled = true;
		}

		Debug.Log ("Plane 1 : " + gl.SetPlaneAnimationCut[1]);
	}

	void OnDisable() {
		gameObject.SetActive (false);
	}

	/// <summary>
	/// All movement helpers scale by Time.deltaTime. ForwardLocal follows the nose, while
	/// ForwardWorld always moves along world −X whatever the rotation.
	/// </summary>
	void ForwardLocal(float _speed) {
		transform.Translate (Vector3.forward * _speed * Time.deltaTime, Space.Self);
	}

	void ForwardWorld(float _speed) {
		transform.Translate (Vector3.left * _speed * Time.deltaTime, Space.World);
	}

	void Back(float _speed) {
		transform.Translate (Vector3.back * _speed  * Time.deltaTime, Space.Self);
	}

	void Down(float _speed) {
		transform.Translate (Vector3.down * _speed * Time.deltaTime, Space.World);
	}

	void Up(float _speed) {
		transform.Translate (Vector3.up * _speed * Time.deltaTime, Space.World);
	}

	void Stop() {
		transform.Translate (Vector3.zero * Time.deltaTime, Space.World);
	}

	/// <summary>
	/// Yaw changes by _speed degrees per second. localEulerAngles reads back in the 0–360 range,
	/// which the wrap checks in steps 12 and 14 rely on.
	/// </summary>
	void TurnLeft(float _speed) {
		transform.localEulerAngles = new Vector3(transform.localEulerAngles.x,
			transform.localEulerAngles.y - _speed * Time.deltaTime,
			transform.localEulerAngles.z);
	}

	void TurnRight(float _speed) {
		transform.localEulerAngles = new Vector3(transform.localEulerAngles.x,
			transform.localEulerAngles.y + _speed * Time.deltaTime,
			transform.localEulerAngles.z);
	}

	void TurnVertical(float _angle) {
		transform.Rotate(Vector3.right * _angle);
	}

	void TurnDown(float _angle) {
		transform.Rotate(Vector3.left * _angle);
	}

	void Update() {
		switch (currentStep) {
			// From 3000
		case 0:
			// Flies toward −X, descending 5 per second and easing pitch toward −8°. Once the plane
			// reaches baseHeight it is snapped there and moves to step 1.
			ForwardWorld (speed);
			change_angle = Quaternion.Euler(-8.0f, 270f, 0f);
			transform.localRotation = Quaternion.Slerp(transform.localRotation, change_angle, Time.deltaTime * 0.1f);
			if (transform.position.y > baseHeight) {
				Down (5f);
			} else {
				transform.position = new Vector3 (transform.position.x, baseHeight, transform.position.z);
				currentStep = 1;
			}
			break;
		case 1:
			// From 3000 ~ -1016
			if (speed > forwardSpeed) {
				// At 0.2% loss per frame, slowing from 60 to 15 takes about 692 frames.
				speed *= 0.998f;
			} else {
				speed = forwardSpeed;
			}
			ForwardWorld (speed);
			change_angle = Quaternion.Euler(0f, 270f, 0f);
			transform.localRotation = Quaternion.Slerp(transform.localRotation, change_angle, Time.deltaTime * 0.2f);
			if (transform.position.x < -1016f) {
				currentStep = 2;
			}
			break;
		case 2:
			ForwardLocal (speed);
			TurnLeft (forwardSpeed);
			// Turning left from 270 lowers the yaw; the plane snaps to 180 (heading −Z) and moves
			// to step 3.
			if (transform.localEulerAngles.y <= 180f) {
				transform.localEulerAngles = new Vector3 (0f, 180f, 0f);
				currentStep = 3;
			}
			break;
		case 3:
			ForwardLocal (speed);
			// Heads −Z until z passes 160, then snaps to 160.
			if (transform.position.z < 160) {
				transform.position = new Vector3 (transform.position.x, transform.position.y, 160f);
				currentStep = 4;
			}
			break;
		case 4:
			ForwardLocal (speed);
			TurnLeft (forwardSpeed);
			if (transform.localEulerAngles.y <= 90f) {
				transform.localEulerAngles = new Vector3 (0f, 90f, 0f);
				currentStep = 5;
			}
			break;
		case 5:
			ForwardLocal (speed);

			// The offset is added for some levels and subtracted for others. A level outside 0–7
			// keeps 0, so the turn starts once x reaches 0.
			float limitXPos = 0;
			if (gl.AirportInfo [gl.SelectedCityforAirport].level == 0) {
				limitXPos = 531 + offsetPosX;
			} else if (gl.AirportInfo [gl.SelectedCityforAirport].level == 1) {
				limitXPos = 424 + offsetPosX;
			} else if (gl.AirportInfo [gl.SelectedCityforAirport].level == 2) {
				limitXPos = 463 + offsetPosX;
			} else if (gl.AirportInfo [gl.SelectedCityforAirport].level == 3) {
				limitXPos = 509.5f - offsetPosX;
			} else if (gl.AirportInfo [gl.SelectedCityforAirport].level == 4) {
				limitXPos = 384 - offsetPosX;
			} else if (gl.AirportInfo [gl.SelectedCityforAirport].level == 5) {
				limitXPos = 537 + offsetPosX;
			} else if (gl.AirportInfo [gl.SelectedCityforAirport].level == 6) {
				limitXPos = 575 - offsetPosX;
			} else if (gl.AirportInfo [gl.SelectedCityforAirport].level == 7) {
				limitXPos = 664 + offsetPosX;
			}

			if (transform.position.x >= limitXPos) {
				currentStep = 6;
			}
			break;
		case 6:
			ForwardLocal (speed);
			TurnRight (forwardSpeed);
			// Turns right from 90 to 180 so the plane faces −Z into the stand.
			if (transform.localEulerAngles.y >= 180f) {
				transform.localEulerAngles = new Vector3 (0f, 180f, 0f);
				currentStep = 7;
			}
			break;
		case 7:
			// Creeps in while decaying toward a floor of 1.
			if (speed > 1f) {
				speed *= 0.998f;
			} else {
				speed = 1f;
			}
			ForwardLocal (speed);

			float limitZPos = 0;
			if (gl.AirportInfo [gl.SelectedCityforAirport].level == 0) {
				limitZPos = -289 - offsetPosZ;
			} else if (gl.AirportInfo [gl.SelectedCityforAirport].level == 1) {
				limitZPos = -272 - offsetPosZ;
			} else if (gl.AirportInfo [gl.SelectedCityforAirport].level == 2) {
				limitZPos = -298 - offsetPosZ;
			} else if (gl.AirportInfo [gl.SelectedCityforAirport].level == 3) {
				limitZPos = -95 - offsetPosZ;
			} else if (gl.AirportInfo [gl.SelectedCityforAirport].level == 4) {
				limitZPos = -141 - offsetPosZ;
			} else if (gl.AirportInfo [gl.SelectedCityforAirport].level == 5) {
				limitZPos = -178 - offsetPosZ;
			} else if (gl.AirportInfo [gl.SelectedCityforAirport].level == 6) {
				limitZPos = -12.5f - offsetPosZ;
			} else if (gl.AirportInfo [gl.SelectedCityforAirport].level == 7) {
				limitZPos = -229.5f - offsetPosZ;
			}

			// Snaps exactly onto the stand z and stops; step 8 then waits.
			if (transform.position.z <= limitZPos) {
				transform.position = new Vector3 (transform.position.x, transform.position.y, limitZPos);
				currentStep = 8;
				speed = 0f;
			}
			break;
		case 8:
			delayTime += 0.1f;
			if (waitingTime < delayTime) {
				delayTime = 0;
				currentStep = 9;
				// Multiplicative growth needs a nonzero seed; starting from 0 the speed would
				// never grow.
				speed = 0.5f;
			}
			break;
		case 9: 
			if (speed < backSpeed) {
				// At 1% per frame, 0.5 reaches 8 after about 279 frames.
				speed *= 1.01f;
			} else {
				speed = backSpeed;
			}
			// Facing 180 (−Z), backing up moves the plane toward +Z, which is why the check is z ≥
			// 60.
			Back (speed);

			if (transform.position.z >= 60f) {
				transform.position = new Vector3 (transform.position.x, transform.position.y, 60f);
				currentStep = 10;
			}
			
			break;
		case 10: 
			if (speed > 0.1f) {
				speed *= 0.994f;
			} else {
				speed = 0.1f;
			}
			Back (speed);
			// Backs up while yawing from 180 down to 90, with speed decaying to a floor of 0.1.
			TurnLeft (backSpeed);
			if (transform.localEulerAngles.y <= 90f) {
				transform.localEulerAngles = new Vector3 (0f, 90f, 0f);
				currentStep = 11;
			}
			break;
		case 11:
			// Grows from 0.1 at 1% per frame up to forwardSpeed.
			if (speed < forwardSpeed) {
				speed *= 1.01f;
			} else {
				speed = forwardSpeed;
			}
			ForwardLocal (speed);
			if (transform.position.x >= 790f) {
				transform.position = new Vector3 (790, transform.position.y, transform.position.z);
				currentStep = 12;
			}
			break;
		case 12:
			ForwardLocal (speed);
			TurnLeft (forwardSpeed);
			// Turns left from 90 toward 0 and stops once the yaw drops under 1°.
			if (transform.localEulerAngles.y < 1f) {
				transform.localEulerAngles = new Vector3 (0f, 0f, 0f);
				currentStep = 13;
			}
			break;
		case 13:
			ForwardLocal (speed);
			if (transform.position.z >= 190f) {
				transform.position = new Vector3 (transform.position.x, transform.position.y, 190f);
				currentStep = 14;
			}
			break;
		case 14:
			ForwardLocal (speed);
			TurnLeft (forwardSpeed);
			// Turning left from 0 wraps the yaw to just under 360, so "above 180 and below 270"
			// detects the turn reaching 270.
			if (transform.localEulerAngles.y > 180) {
				if (transform.localEulerAngles.y < 270f) {
					transform.localEulerAngles = new Vector3 (0f, 270f, 0f);
					currentStep = 15;	
				}
			}

			break;
		case 15:
			// Grows by 1% until it reaches or passes takeOffSpeed (by at most 1%), and holds
			// there.
			if (speed < takeOffSpeed) {
				speed *= 1.01f;
			}
			ForwardWorld (speed);
			// The climb begins past x −580; step 16 then steepens it toward −16° pitch and 15 per
			// second upward.
			if (transform.position.x < - 580) {
				change_angle = Quaternion.Euler(-10f, 270f, 0f);
				transform.localRotation = Quaternion.Slerp(transform.localRotation, change_angle, Time.deltaTime * 1f);
				Up (3f);
			}
			if (transform.position.x <= -650f) {
				transform.position = new Vector3 (- 650, transform.position.y, transform.position.z);
				currentStep = 16;
			}
			break;
		case 16:

			if (speed < takeOffSpeed) {
				speed *= 1.01f;
			}
			ForwardWorld (speed);
			change_angle = Quaternion.Euler(-16f, 270f, 0f);
			transform.localRotation = Quaternion.Slerp(transform.localRotation, change_angle, Time.deltaTime * 1f);
			Up(15f);

			if (transform.position.x <= -5000f) {
				transform.position = new Vector3 (- 5000, transform.position.y, transform.position.z);
				currentStep = 17;
			}
			break;
		case 17:
			delayTime += 0.1f;
			if (waitingTime < delayTime) {
				delayTime = 0;
				// Resets to the approach start and re-rolls the model. SetPlaneModel recomputes
				// baseHeight before step 0 uses it on the next frame. The rotation is not reset;
				// step 0 eases it back.
				currentStep = 0;
				speed = 60.0f;
				transform.position = new Vector3 (3000f, 204f, 246);	// 초기 위치 
				SetPlaneModel();
			}
			break;
		}
	}

}
