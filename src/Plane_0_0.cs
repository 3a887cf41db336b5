using UnityEngine;
using UnityEngine.UI;

public class Plane_0_0 : MonoBehaviour
{

    Global gl;

    float speed = 60;
    float takeOffSpeed = 110;
    float forwardSpeed = 15;
    float backSpeed = 8;
    float waitingTime = 180;

    int currentStep = 0;
    float delayTime = 0;

    float baseHeight;

    float offsetPosX;
    float offsetPosZ;

    Material[] partMaterial = new Material[8];
    Material modelLogo;

    Quaternion change_angle;

    void Awake()
    {
        gl = GameObject.FindWithTag("Global").GetComponent<Global>();
    }

    /// <summary>
    /// Places the plane at the start of one segment of the loop and sets the matching step, so it
    /// can appear mid-cycle. Values not handled here leave step and position as they are.
    /// </summary>
    void SetAnimationCut(int set)
    {
        delayTime = 0;
        if (set == 0)
        {
            currentStep = 0;
            speed = 60;
            transform.position = new Vector3(3000, 204, 246);
            transform.localEulerAngles = new Vector3(0, 270, 0);
        }
        else if (set == 1)
        {
            currentStep = 2;
            speed = forwardSpeed;
            transform.position = new Vector3(-1016, baseHeight, 246);
            transform.localEulerAngles = new Vector3(0, 270, 0);
        }
        else if (set == 2)
        {
            currentStep = 5;
            speed = forwardSpeed;
            transform.position = new Vector3(-600, baseHeight, 102);
            transform.localEulerAngles = new Vector3(0, 90, 0);
        }
        else if (set == 3)
        {
            currentStep = 8;
            // The plane is parked, so speed stays 0 until case 8's wait ends and seeds push-back
            // at 0.5.
            speed = 0;
            transform.localEulerAngles = new Vector3(0, 180, 0);
            // Each gate position here must match the stop points in Update. X is the case 5 turn
            // point plus 58 (347.5 + 58 = 405.5 for level 0), and Z equals the case 7 target.
            // Levels 3 and 6 subtract offsetPosX in both places. A level outside 0 to 7 leaves the
            // position unchanged.
            if (gl.AirportInfo[gl.SelectedCityforAirport].level == 0)
            {
                transform.position = new Vector3(405.5f + offsetPosX, baseHeight, -280.5f - offsetPosZ);
            }
            else if (gl.AirportInfo[gl.SelectedCityforAirport].level == 1)
            {
                transform.position = new Vector3(305.5f + offsetPosX, baseHeight, -262.5f - offsetPosZ);
            }
            else if (gl.AirportInfo[gl.SelectedCityforAirport].level == 2)
            {
                transform.position = new Vector3(697.5f + offsetPosX, baseHeight, -290.5f - offsetPosZ);
            }
            else if (gl.AirportInfo[gl.SelectedCityforAirport].level == 3)
            {
                transform.position = new Vector3(654 - offsetPosX, baseHeight, -155.5f - offsetPosZ);
            }
            else if (gl.AirportInfo[gl.SelectedCityforAirport].level == 4)
            {
                transform.position = new Vector3(626 + offsetPosX, baseHeight, -64.5f - offsetPosZ);
            }
            else if (gl.AirportInfo[gl.SelectedCityforAirport].level == 5)
            {
                transform.position = new Vector3(683 + offsetPosX, baseHeight, -95.5f - offsetPosZ);
            }
            else if (gl.AirportInfo[gl.SelectedCityforAirport].level == 6)
            {
                transform.position = new Vector3(752 - offsetPosX, baseHeight, -61.5f - offsetPosZ);
            }
            else if (gl.AirportInfo[gl.SelectedCityforAirport].level == 7)
            {
                transform.position = new Vector3(808 + offsetPosX, baseHeight, -134.5f - offsetPosZ);
            }
        }
        else if (set == 4)
        {
            currentStep = 11;
            speed = forwardSpeed;
            transform.position = new Vector3(750, baseHeight, 102);
            transform.localEulerAngles = new Vector3(0, 90, 0);
        }
        else if (set == 5)
        {
            transform.position = new Vector3(800, baseHeight, 246);
            transform.localEulerAngles = new Vector3(0, 270, 0);
            speed = forwardSpeed;
            currentStep = 15;
        }
    }

    void SetPlaneModel()
    {
        // The previous model is replaced, so only one child named "Plane" is kept at a time.
        if (transform.FindChild("Plane") != null)
        {
            foreach (Material material in transform.FindChild("Plane").GetComponent<Renderer>().materials) Destroy(material);
            Destroy(transform.FindChild("Plane").gameObject);
        }

        // The int Random.Range excludes its maximum, so any of the CurrentRunningPlaneModelNum
        // entries in CurrentRunningPlaneModelIdx can be picked.
        int randomValue = Random.Range(0, gl.CurrentRunningPlaneModelNum);
        GameObject plane = Instantiate(Resources.Load("Airplane/Modelling/" + gl.PlaneInfo[gl.CurrentRunningPlaneModelIdx[randomValue]].name)) as GameObject;
        plane.name = "Plane";
        plane.transform.SetParent(transform);
        plane.transform.localPosition = Vector3.zero;
        plane.transform.localEulerAngles = Vector3.zero;
        plane.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        plane.layer = 8;

        // Renderer.materials returns per-object instances whose names end in " (Instance)". The
        // matches below rely on that suffix.
        Material[] materials = plane.GetComponent<Renderer>().materials;
        for (int i = 0; i < materials.Length; i++)
        {
            if (materials[i].name.Equals("body_1 (Instance)"))
            {
                partMaterial[0] = materials[i];
            }
            else if (materials[i].name.Equals("body_2 (Instance)"))
            {
                partMaterial[1] = materials[i];
            }
            else if (materials[i].name.Equals("body_3 (Instance)"))
            {
                partMaterial[2] = materials[i];
            }
            else if (materials[i].name.Equals("wingTop (Instance)"))
            {
                partMaterial[3] = materials[i];
            }
            else if (materials[i].name.Equals("enginebody (Instance)"))
            {
                partMaterial[4] = materials[i];
            }
            else if (materials[i].name.Equals("backwing_1 (Instance)"))
            {
                partMaterial[5] = materials[i];
            }
            else if (materials[i].name.Equals("backwing_2 (Instance)"))
            {
                partMaterial[6] = materials[i];
            }
            else if (materials[i].name.Equals("body_4 (Instance)"))
            {
                partMaterial[7] = materials[i];
            }
            else if (materials[i].name.Equals("logo (Instance)"))
            {
                modelLogo = materials[i];
            }
        }

        int playerIndex;
        // An airline with no used slot at this airport is skipped. If the player (index 0) has
        // none, only other companies' liveries are drawn.
        if (gl.UserAirport[0, gl.SelectedCityforAirport].used_slot > 0)
        {
            playerIndex = 0;
        }
        else
        {
            playerIndex = 1;
        }

        // The int Random.Range excludes its maximum, so the result is in [playerIndex,
        // TotalPlayerNum - 1].
        int otherRandomValue = Random.Range(playerIndex, gl.TotalPlayerNum);

        for (int i = 0; i < 8; i++)
        {
            if (partMaterial[i] != null)
            {
                // A negative channel means no colour is set for this part, and the prefab's
                // material colour is kept.
                if (gl.CompanyPlaneColor[otherRandomValue, i, 0] >= 0 && gl.CompanyPlaneColor[otherRandomValue, i, 1] >= 0 && gl.CompanyPlaneColor[otherRandomValue, i, 2] >= 0)
                {
                    partMaterial[i].color = new Color(gl.CompanyPlaneColor[otherRandomValue, i, 0] / 255f, gl.CompanyPlaneColor[otherRandomValue, i, 1] / 255f, gl.CompanyPlaneColor[otherRandomValue, i, 2] / 255f);
                }
            }
        }

        if (modelLogo != null)
        {
            if (otherRandomValue == 0)
            {
                // With no logo the texture is set and alpha is 0, which hides the logo. A valid
                // logo sets alpha back to 1, since an earlier loop may have left it at 0.
                if (gl.CompanyLogoIndex[0] < 0)
                {
                    modelLogo.SetTexture("_MainTex", Resources.Load<Sprite>("Sprite/Logo/no_logo").texture);
                    Color tmp = Color.white;
                    tmp.a = 0;
                    modelLogo.color = tmp;

                }
                else if (gl.CompanyLogoIndex[0] >= 0)
                {
                    modelLogo.SetTexture("_MainTex", Resources.Load<Sprite>("Sprite/Logo/logo_" + gl.CompanyLogoIndex[0]).texture);
                    Color tmp = modelLogo.color;
                    tmp.a = 1;
                    modelLogo.color = tmp;
                }
            }
            else
            {
                if (gl.CompanyLogoIndex[otherRandomValue] < 0)
                {
                    modelLogo.SetTexture("_MainTex", Resources.Load<Sprite>("Sprite/Logo/no_logo").texture);
                    Color tmp = Color.white;
                    tmp.a = 0;
                    modelLogo.color = tmp;

                }
                else if (gl.CompanyLogoIndex[otherRandomValue] >= 0)
                {
                    modelLogo.SetTexture("_MainTex", Resources.Load<Sprite>("Sprite/Logo/logo_" + gl.CompanyLogoIndex[otherRandomValue]).texture);
                    Color tmp = modelLogo.color;
                    tmp.a = 1;
                    modelLogo.color = tmp;
                }
            }
        }

        // Rests the model on the ground by height, relative to PlaneInfo[28]. A model 1.765 lower
        // than entry 28 gives 8.5 - 1 = 7.5. A taller model gives more than 8.5. The result is
        // floored at 2.5 below.
        baseHeight = 8.5f - (((gl.PlaneInfo[28].height - gl.PlaneInfo[gl.CurrentRunningPlaneModelIdx[randomValue]].height) / 1.765f));
        if (baseHeight <= 2.5f)
        {
            baseHeight = 2.5f;
        }

        // Gate offsets scale with how much smaller the model is than entry 28. A wingspan 31.48
        // smaller gives offsetPosX = 1, and a length 3 shorter gives offsetPosZ = 1. Larger models
        // give negative offsets.
        offsetPosX = (gl.PlaneInfo[28].wing_span - gl.PlaneInfo[gl.CurrentRunningPlaneModelIdx[randomValue]].wing_span) / 31.48f;
        offsetPosZ = (gl.PlaneInfo[28].length - gl.PlaneInfo[gl.CurrentRunningPlaneModelIdx[randomValue]].length) / 3.0f;
    }

    void OnEnable()
    {
        SetPlaneModel();
        // The model must be set first, because the cuts use baseHeight and the offsets it
        // computes.
        SetAnimationCut(gl.SetPlaneAnimationCut[0]);

        if (SceneLoader.gl.SoundOn == 0)
        {
            GetComponent<AudioSource>().enabled = false;
        }
        else
        {
            GetComponent<AudioSource>().enabled = true;
        }

        Debug.Log("Plane 0 : " + gl.SetPlaneAnimationCut[0]);
    }
    void OnDisable()
    {

        gameObject.SetActive(false);
    }

    void ForwardLocal(float _speed)
    {
        transform.Translate(Vector3.forward * _speed * Time.deltaTime, Space.Self);
    }
    void ForwardWorld(float _speed)
    {
        transform.Translate(Vector3.left * _speed * Time.deltaTime, Space.World);
    }

    void Back(float _speed)
    {
        transform.Translate(Vector3.back * _speed * Time.deltaTime, Space.Self);
    }

    void Down(float _speed)
    {
        transform.Translate(Vector3.down * _speed * Time.deltaTime, Space.World);
    }

    void Up(float _speed)
    {
        transform.Translate(Vector3.up * _speed * Time.deltaTime, Space.World);
    }

    void Stop()
    {
        // This moves by a zero vector, so the transform never changes.
        transform.Translate(Vector3.zero * Time.deltaTime, Space.World);
    }

    void TurnLeft(float _speed)
    {
        transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y - _speed * Time.deltaTime, transform.localEulerAngles.z);
    }

    void TurnRight(float _speed)
    {
        transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y + _speed * Time.deltaTime, transform.localEulerAngles.z);
    }

    void TurnVertical(float _angle)
    {
        transform.Rotate(Vector3.right * _angle, Space.Self);
    }


    void TurnDown(float _angle)
    {
        transform.Rotate(Vector3.left * _angle, Space.Self);
    }

    void Update()
    {
        switch (currentStep)
        {
            case 0:
                ForwardWorld(speed);
                change_angle = Quaternion.Euler(-8, 270, 0);
                transform.localRotation = Quaternion.Slerp(transform.localRotation, change_angle, Time.deltaTime * 0.1f);
                // The descent uses world-space Down while the nose slerps toward -8 pitch.
                // Snapping to baseHeight keeps the plane from ending under the ground.
                if (transform.position.y > baseHeight)
                {
                    Down(5f);
                }
                else
                {
                    transform.position = new Vector3(transform.position.x, baseHeight, transform.position.z);
                    currentStep++;
                }
                break;
            case 1:
                if (speed > forwardSpeed)
                {
                    // Decays per frame. From 60 to 15 takes about 690 frames (ln 0.25 / ln 0.998).
                    speed *= 0.998f;
                }
                else
                {
                    speed = forwardSpeed;
                }
                ForwardWorld(speed);
                change_angle = Quaternion.Euler(0, 270, 0);
                transform.localRotation = Quaternion.Slerp(transform.localRotation, change_angle, Time.deltaTime * 0.2f);
                if (transform.position.x < -1016)
                {
                    currentStep++;
                }
                break;
            case 2:
                ForwardLocal(speed);
                TurnLeft(forwardSpeed);
                // localEulerAngles.y is always reported in 0 to 360. Turning left from 270 reaches
                // 180 long before any wrap, so a plain <= test is enough here.
                if (transform.localEulerAngles.y <= 180)
                {
                    transform.localEulerAngles = new Vector3(0, 180, 0);
                    currentStep++;
                }
                break;
            case 3:
                ForwardLocal(speed);
                if (transform.position.z < 160)
                {
                    transform.position = new Vector3(transform.position.x, transform.position.y, 160);
                    currentStep++;
                }
                break;
            case 4:
                ForwardLocal(speed);
                TurnLeft(forwardSpeed);
                if (transform.localEulerAngles.y <= 90)
                {
                    transform.localEulerAngles = new Vector3(0, 90, 0);
                    currentStep++;
                }
                break;
            case 5:
                ForwardLocal(speed);
                // Turn-in point for the gate taxiway at this airport level. The case 6 right turn
                // then carries the plane about 58 units further along X before it faces 180. A
                // level outside 0 to 7 leaves 0, so the turn starts at once.
                float cityPosX = 0;
                if (gl.AirportInfo[gl.SelectedCityforAirport].level == 0)
                {
                    cityPosX = 347.5f + offsetPosX;
                }
                else if (gl.AirportInfo[gl.SelectedCityforAirport].level == 1)
                {
                    cityPosX = 247.5f + offsetPosX;
                }
                else if (gl.AirportInfo[gl.SelectedCityforAirport].level == 2)
                {
                    cityPosX = 639.5f + offsetPosX;
                }
                else if (gl.AirportInfo[gl.SelectedCityforAirport].level == 3)
                {
                    cityPosX = 596 - offsetPosX;
                }
                else if (gl.AirportInfo[gl.SelectedCityforAirport].level == 4)
                {
                    cityPosX = 568 + offsetPosX;
                }
                else if (gl.AirportInfo[gl.SelectedCityforAirport].level == 5)
                {
                    cityPosX = 625 + offsetPosX;
                }
                else if (gl.AirportInfo[gl.SelectedCityforAirport].level == 6)
                {
                    cityPosX = 694 - offsetPosX;
                }
                else if (gl.AirportInfo[gl.SelectedCityforAirport].level == 7)
                {
                    cityPosX = 750 + offsetPosX;
                }
                if (transform.position.x >= cityPosX)
                {
                    currentStep++;
                }
                break;
            case 6:
                ForwardLocal(speed);
                TurnRight(forwardSpeed);
                if (transform.localEulerAngles.y >= 180)
                {
                    transform.localEulerAngles = new Vector3(0, 180, 0);
                    currentStep++;
                }
                break;
            case 7:
                if (speed > 1f)
                {
                    speed *= 0.998f;
                }
                else
                {
                    speed = 1;
                }
                ForwardLocal(speed);
                // These Z stops must stay equal to the gate positions used by SetAnimationCut(3).
                // Otherwise a plane started at the gate and one that taxied in park in different
                // places.
                float cityPosZ = 0;
                if (gl.AirportInfo[gl.SelectedCityforAirport].level == 0)
                {
                    cityPosZ = -280.5f - offsetPosZ;
                }
                else if (gl.AirportInfo[gl.SelectedCityforAirport].level == 1)
                {
                    cityPosZ = -262.5f - offsetPosZ;
                }
                else if (gl.AirportInfo[gl.SelectedCityforAirport].level == 2)
                {
                    cityPosZ = -290.5f - offsetPosZ;
                }
                else if (gl.AirportInfo[gl.SelectedCityforAirport].level == 3)
                {
                    cityPosZ = -155.5f - offsetPosZ;
                }
                else if (gl.AirportInfo[gl.SelectedCityforAirport].level == 4)
                {
                    cityPosZ = -64.5f - offsetPosZ;
                }
                else if (gl.AirportInfo[gl.SelectedCityforAirport].level == 5)
                {
                    cityPosZ = -95.5f - offsetPosZ;
                }
                else if (gl.AirportInfo[gl.SelectedCityforAirport].level == 6)
                {
                    cityPosZ = -61.5f - offsetPosZ;
                }
                else if (gl.AirportInfo[gl.SelectedCityforAirport].level == 7)
                {
                    cityPosZ = -134.5f - offsetPosZ;
                }
                if (transform.position.z <= cityPosZ)
                {
                    transform.position = new Vector3(transform.position.x, transform.position.y, cityPosZ);
                    currentStep++;
                    speed = 0;
                }
                break;
            case 8:
                // Counts per frame, not per second. With waitingTime 180 the wait is about 1800
                // frames, so its real length depends on frame rate.
                delayTime += 0.1f;
                if (waitingTime < delayTime)
                {
                    delayTime = 0;
                    currentStep++;
                    // The push-back acceleration multiplies speed, so it needs a nonzero seed.
                    // From 0.5 at 1.01 per frame it reaches backSpeed 8 in about 280 frames.
                    speed = 0.5f;
                }
                break;
            case 9:
                if (speed < backSpeed)
                {
                    speed *= 1.01f;
                }
                else
                {
                    speed = backSpeed;
                }
                Back(speed);
                // Backing onto the taxiway stops at z 60 and is clamped there, so the turn in case
                // 10 always starts on the same line.
                if (transform.position.z >= 60)
                {
                    transform.position = new Vector3(transform.position.x, transform.position.y, 60);
                    currentStep++;
                }
                break;
            case 10:
                if (speed > 0.1f)
                {
                    speed *= 0.994f;
                }
                else
                {
                    speed = 0.1f;
                }
                Back(speed);
                TurnLeft(backSpeed);
                if (transform.localEulerAngles.y <= 90)
                {
                    transform.localEulerAngles = new Vector3(0, 90, 0);
                    currentStep++;
                }
                break;
            case 11:
                if (speed < forwardSpeed)
                {
                    // Multiplicative growth needs speed above 0. Case 10 never lets it drop below
                    // 0.1, and SetAnimationCut(4) starts at forwardSpeed.
                    speed *= 1.02f;
                }
                else
                {
                    speed = forwardSpeed;
                }
                ForwardLocal(speed);
                // The level 7 gate sits at x 808, so its run-out goes further than the usual 790
                // before the turn.
                if (gl.AirportInfo[gl.SelectedCityforAirport].level == 7)
                {
                    if (transform.position.x >= 808)
                    {
                        transform.position = new Vector3(808, transform.position.y, transform.position.z);
                        currentStep++;
                    }
                }
                else
                {
                    if (transform.position.x >= 790)
                    {
                        transform.position = new Vector3(790, transform.position.y, transform.position.z);
                        currentStep++;
                    }
                }
                break;
            case 12:
                if (speed < forwardSpeed)
                {
                    speed *= 1.02f;
                }
                else
                {
                    speed = forwardSpeed;
                }
                ForwardLocal(speed);
                TurnLeft(forwardSpeed);
                // Turning left from 90 runs down toward 0. One more step would wrap
                // localEulerAngles.y to about 359, so the check catches it while it is still below
                // 1.
                if (transform.localEulerAngles.y < 1)
                {
                    transform.localEulerAngles = new Vector3(0, 0, 0);
                    currentStep++;
                }
                break;
            case 13:
                ForwardLocal(speed);
                if (transform.position.z >= 190)
                {
                    transform.position = new Vector3(transform.position.x, transform.position.y, 190);
                    currentStep++;
                }
                break;
            case 14:
                ForwardLocal(speed);
                TurnLeft(forwardSpeed);
                // Heading starts at 0, wraps to about 359 and falls toward 270. The 180 to 270
                // window catches the first frame past 270 without firing at the start of the turn.
                if (transform.localEulerAngles.y > 180 && transform.localEulerAngles.y < 270)
                {
                    transform.localEulerAngles = new Vector3(0, 270, 0);
                    currentStep++;
                }
                break;
            case 15:
                if (speed < takeOffSpeed)
                {
                    // This only grows, with no cap to takeOffSpeed. One frame may overshoot 110 by
                    // at most 1%.
                    speed *= 1.01f;
                }
                ForwardWorld(speed);

                // Rotation and climb start at x -580, but the step advances only at -650. The nose
                // is therefore already pitching up when case 16 takes over.
                if (transform.position.x < -580)
                {
                    change_angle = Quaternion.Euler(-10, 270, 0);
                    transform.localRotation = Quaternion.Slerp(transform.localRotation, change_angle, Time.deltaTime * 1f);
                    Up(3f);
                }
                if (transform.position.x <= -650)
                {
                    transform.position = new Vector3(-650, transform.position.y, transform.position.z);
                    currentStep++;
                }
                break;
            case 16:
                if (speed < takeOffSpeed)
                {
                    speed *= 1.01f;
                }
                ForwardWorld(speed);
                change_angle = Quaternion.Euler(-16, 270, 0);
                transform.localRotation = Quaternion.Slerp(transform.localRotation, change_angle, Time.deltaTime * 1f);
                Up(15f);
                // The plane is held at -5000, off-screen, for the wait in case 17.
                if (transform.position.x <= -5000)
                {
                    transform.position = new Vector3(-5000, transform.position.y, transform.position.z);
                    currentStep++;
                }
                break;
            case 17:
                // Same frame-counted wait as at the gate, about 1800 frames off-screen before the
                // next arrival. The reset here must mirror SetAnimationCut(0).
                delayTime += 0.1f;
                if (waitingTime < delayTime)
                {
                    delayTime = 0;
                    currentStep = 0;
                    speed = 60;
                    transform.position = new Vector3(3000, 204, 246);
                    // A new model and livery are picked for every loop. This also recomputes
                    // baseHeight and the gate offsets before the plane next lands.
                    SetPlaneModel();
                }
                break;
            default:
                break;
        }
    }
}
