/*
 * Keeps a camera pivot following the character and turns touch input into pivot yaw and pinch
 * zoom, where zoom changes the camera's field of view. getInstance creates the singleton on its
 * own GameObject and registers it with ActivityManager. Awake finds the camera, character and fade
 * image by hierarchy path, and Start resets the pivot. LateUpdate eases the pivot toward the
 * character every frame, but reads rotation and zoom input only while the activity is OPENED. Fade
 * and FadeOut animate a full-screen black image with LeanTween.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class Visor3DActivity : Activity {

	protected static Visor3DActivity _instance;

    public bool b_active_zoom = true;
    public bool b_zoom_enable = true;
	public bool b_active_rot;

	public GameObject cam = null;
	public Transform target;

	/// <summary>
	/// Accumulated yaw in degrees; desiredRotation is built from it alone.
	/// </summary>
	float xDeg;
	
	float currentDistance;	// unused
	
	Quaternion currentRotation;	
	Quaternion desiredRotation;
	Quaternion rotation;
	
	Vector3 position;

	float ini_touch_x;
	float ini_touch_y;

	float this_touch_x;	//	touch horizontal player
	float this_touch_y;

	/// <summary>
	/// desiredDistance is applied as the field of view, so these limits bound the FOV to 20–50
	/// degrees.
	/// </summary>
	float maxDistance = 50;		// maximo zoom
	float minDistance = 20;		// minimo zoom

	/// <summary>
	/// Finger spacing on the previous two-touch frame; 0 means there is no previous frame, so no
	/// zoom is applied.
	/// </summary>
	float distance_prev = 0;

	float zoom_value = 0;

	float dampening = 10;

	public float desiredDistance = 40;

	/// <summary>
	/// Replaced by 1.5 each time rotation is applied.
	/// </summary>
	float peso = 80000;
	/// <summary>
	/// Gives a zoom factor of 1.2 / Screen.width; for example, 0.001 at a width of 1200.
	/// </summary>
	float p_screen = 2000;

	public GameObject character;
	public GameObject FadeGUI;

	public Camera main_camera;

	bool b_mouse_down = false;
	float ini_mouse_down;

	public bool b_first_touch = true;
	int touch_id;

	float time_button_down;

    public static Visor3DActivity getInstance() {

        if(_instance == null) {

            _instance = new GameObject("Visor3DActivity").AddComponent<Visor3DActivity>();

            ActivityManager.getInstance().register(_instance);
            moveToActivitiesGroup(_instance);
            ActivityManager.getInstance().addActivityToExceptionList(_instance);
		}

		return _instance;
	}

    /// <summary>
    /// Returns false if already open.
    /// </summary>
    public override bool init() {

        if(this._state == State.OPENED) {

            return false;
        }

        setState = State.OPENED;

        return true;
    }

    /// <summary>
    /// Returns false if already closed or closing.
    /// </summary>
    public override bool finish() {

        if(this._state == State.CLOSED || this._state == State.CLOSING) {

            return false;
        }

        setState = State.CLOSED;

        return true;
    }

    public void enableZoom(bool is_active) {

        b_active_zoom = is_active;
    }

    public void enableRot(bool is_active) {

        b_active_rot = is_active;
    }

    public void disableAllInteractions()
    {
        this.enableZoom(false);
        this.enableRot(false);
    }

    public void enableAllInteractions()
    {
        this.enableZoom(true);
        this.enableRot(true);
    }

    /// <summary>
    /// Finds /CameraPivot if unset, puts it on the character with zero rotation and a FOV target of
    /// 40, then Init captures those values.
    /// </summary>
    public void resetCamera(){

        if(!target) {

			target = GameObject.Find("/CameraPivot").transform;
		}

		target.transform.localPosition = character.transform.position;
		target.transform.localEulerAngles = new Vector3(0, 0, 0);

		desiredDistance = 40;

        Init();
	}

	/// <summary>
	/// Wraps only once; for example, -400 becomes -40 but -800 becomes -440.
	/// </summary>
	private static float limitAngle(float angle) {

		if(angle < -360) angle += 360;
		
		if(angle > 360) angle -= 360;
		
		return angle;
	}

	void Init(){

		position = cam.transform.position;

		rotation = target.transform.rotation;
		currentRotation = target.transform.rotation;
		desiredRotation = target.transform.rotation;

     	// Vector3.Angle is unsigned (0–180), so after resetCamera zeroes the rotation this is 0.
     	xDeg = Vector3.Angle(Vector3.right, target.transform.right);
	}

	/// <summary>
	/// Absolute paths, so these must be root-level objects with exactly these names.
	/// </summary>
	void Awake(){

        cam 	 = GameObject.Find("/CameraPivot/Camera");
        character = GameObject.Find("/Character");
		FadeGUI  = GameObject.Find("/Canvas/Fade");

		main_camera = cam.GetComponent<Camera>();

 	}

    void Start()
    {
        resetCamera();
    }

    /// <summary>
    /// Fades to opaque black over 0.5 s, then back over 0.5 s starting after 1 s, leaving the
    /// screen fully dark from 0.5 s to 1 s.
    /// </summary>
    public void Fade() {

		FadeGUI.GetComponent<Image>().color = new Color(0, 0, 0, 0f);

		LeanTween.value(FadeGUI, alphaAnim, 0, 1, 0.5f);
		LeanTween.value(FadeGUI, alphaAnim, 1, 0, 0.5f).setDelay(1f);
	}

	public void FadeOut() {

		FadeGUI.GetComponent<Image>().color = new Color(0, 0, 0, 0f);

		LeanTween.value(FadeGUI, alphaAnim, 0, 1, 0.5f);
	}

	void alphaAnim(float value){

		FadeGUI.GetComponent<Image>().color = new Color(0, 0, 0, value);
	}

	/// <summary>
	/// True only when a touch exists and the first touch is not over a UI element.
	/// </summary>
	bool checkTouchConditions(){

		if (Input.touchCount > 0){
			if(!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId)){
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Does nothing if zoom and rotation are both off; otherwise it turns both back on afterward,
	/// even one that was off before.
	/// </summary>
	public void blockInteractions(float _time)
    {
		if(this.b_active_zoom || b_active_rot) {
            StartCoroutine(this.blockInteractionsWait(_time));
        }
    }

	IEnumerator blockInteractionsWait(float _time) {

        this.disableAllInteractions();
        yield return new WaitForSeconds(_time);
        this.enableAllInteractions();
    }

	void LateUpdate() {

        Vector3 olPos = target.transform.position;

        target.transform.position = character.transform.position;

		// The pivot covers deltaTime*5 of the gap to the character each frame.
		target.transform.position = Vector3.Lerp(olPos, target.transform.position, Time.deltaTime * 5f);

		if(!checkTouchConditions()) {
			b_first_touch = true;
		}

        // A press on free screen enables rotation and stamps the time; rotation starts only after
        // a 0.15 s hold.
        if(Input.GetMouseButtonDown(0)) {

            if(checkTouchConditions()) {

                ini_touch_x = 0;

                this.enableRot(true);

                time_button_down = Time.time;

            } else {

                this.enableRot(false);
            }
        }

        // With no touches and zoom active, rotation is switched off.
        if(Input.touchCount == 0 && b_active_zoom) {

            this.enableRot(false);
        }

        if(state == State.OPENED) { 

			if (Input.touchCount == 0 || Input.touchCount == 2) {

				b_first_touch = true;
				ini_touch_x = 0; // previene movimiento erroneo
			}

            // Clearing the pinch state stops zoom as soon as fewer than two fingers remain.
            if (Input.touchCount <= 1) {

                zoom_value = 0;
                distance_prev = 0;
            }

            //Rotacion
            if ((Input.touchCount == 1 || Input.GetMouseButton(0)))
            { // Only check for rotation if there is one touch
                if (condition == logic.idle && b_active_rot && (Time.time - time_button_down) > 0.15f)
                {
                    Touch currentTouch = Input.GetTouch(0);

                    this_touch_x = currentTouch.deltaPosition.x;

                    if (b_first_touch)
                    {
                        this_touch_x = 0;
                        b_first_touch = false;
                    }
                        
                    peso = 1.5f;
                    // For example, a 10 px drag on a 1024 px wide screen adds 15 degrees of yaw.
                    var TouchPower = ((this_touch_x * peso) * 1024.0f) / (float)Screen.width;
                    xDeg += TouchPower;
                    desiredRotation = Quaternion.Euler(0, xDeg, 0);
                }
            }

            //Zoom
            if (b_zoom_enable && Input.touchCount == 2 && condition == logic.idle && b_active_zoom)
            {
                Touch touch1 = Input.GetTouch(0);
                Touch touch2 = Input.GetTouch(1);

                float esp_factor = 0.0006f * p_screen / Screen.width;

                // Zoom is the change in finger spacing times the factor, with either sign; it is 0
                // when unchanged or on the first pinch frame.
                if (distance_prev != 0)
                {
                    if (Vector2.Distance(new Vector2(touch1.position.x, touch1.position.y), new Vector2(touch2.position.x, touch2.position.y)) - distance_prev > 0)
                        zoom_value = (Vector2.Distance(new Vector2(touch1.position.x, touch1.position.y), new Vector2(touch2.position.x, touch2.position.y)) - distance_prev) * esp_factor;
                    else if (Vector2.Distance(new Vector2(touch1.position.x, touch1.position.y), new Vector2(touch2.position.x, touch2.position.y)) - distance_prev < 0)
                        zoom_value = (Vector2.Distance(new Vector2(touch1.position.x, touch1.position.y), new Vector2(touch2.position.x, touch2.position.y)) - distance_prev) * esp_factor;
                    else zoom_value = 0;
                }
                else { zoom_value = 0; }
                
                distance_prev = Vector2.Distance(new Vector2(touch1.position.x, touch1.position.y), new Vector2(touch2.position.x, touch2.position.y));
            }

            if (b_zoom_enable)
            {
                // Spreading the fingers lowers the FOV, which zooms in; for example, 10 px at
                // width 1200 at 60 fps takes 40 to 39.6.
                desiredDistance -= zoom_value * Time.deltaTime * 60.0f * Mathf.Abs(desiredDistance);
                desiredDistance = Mathf.Clamp(desiredDistance, minDistance, maxDistance);
            }

            // The FOV eases toward the target by deltaTime*10 each frame.
            cam.GetComponent<Camera>().fieldOfView = Mathf.Lerp(cam.GetComponent<Camera>().fieldOfView, desiredDistance, Time.deltaTime * dampening); 

            currentRotation = target.transform.localRotation;
            // The pivot eases toward the desired yaw by deltaTime*15 each frame.
            rotation = Quaternion.Lerp(currentRotation, desiredRotation, Time.deltaTime * 15.0f);

            target.transform.localRotation = rotation;
        }
	}
}
