/*
 * Camera singleton that each frame eases toward target's x and y while keeping its own z. While
 * zooming in or out, it steps the field of view toward fovValue. Other scripts steer it through
 * setters: ChangeTarget, SetCameraZoom (clamped to the rabbit controller's minCam and maxCam), the
 * speed setters and SetFieldOfViewInstant. Raw RabbitZoom input during play cancels a scripted
 * zoom.
 */
using UnityEngine;

public class CameraControllerScript : MonoBehaviour {

    /// <summary>
    /// Assigned in every Awake, so the last camera to wake wins.
    /// </summary>
    public static CameraControllerScript Instance { get; private set; }


    float speedFactor = 5.0f;
    float speedFactorDefault;

    float zoomSpeedFactor = 10.0f;
    float zoomSpeedFactorDefault;


    public Transform target;


    float fovValue;

    RabbitControllerScript rcs;


    new Camera camera;

    public enum cameraState{
        zoomIn,
        zoomOut,
        idle
    }

    cameraState cState = cameraState.idle;


    // Use this for initialization
    void Awake()
    {
        camera = this.gameObject.GetComponent<Camera>();
        // Defaults are captured before any setter can change the speeds, so later resets return to
        // 5 and 10.
        Instance = this; speedFactorDefault = speedFactor; zoomSpeedFactorDefault = zoomSpeedFactor;
        rcs = FindObjectOfType<RabbitControllerScript>();
    }

    // Update is called once per frame
    void Update () {

        // Player zoom input forces idle, which stops any scripted zoom where it is.
        if (Input.GetAxisRaw("RabbitZoom") != 0 && MainScript.instance.gameStarted && !MainScript.instance.GamePaused && rcs.gameStart)
            cState = cameraState.idle;

        // A custom zoom speed only holds while zooming. Once idle it falls back to the default of
        // 10.
        zoomSpeedFactor = cState == cameraState.idle ? zoomSpeedFactorDefault : zoomSpeedFactor;

        
        // With no target set, the camera follows the rabbit.
        if(target == null)
            target = rcs.gameObject.transform;


        Vector3 wantedPos = new Vector3(target.position.x, target.position.y, this.gameObject.transform.position.z);
        
        //move cam to target
        this.gameObject.transform.position = Vector3.Lerp(this.gameObject.transform.position, wantedPos, Time.deltaTime * speedFactor > 1.0f ? 1.0f : Time.deltaTime * speedFactor);




        CameraZoom();

    }


    void CameraZoom(){
     
        switch (cState){
            case cameraState.zoomIn:
                camera.fieldOfView -= zoomSpeedFactor * Time.deltaTime;
                // Overshooting the target value is snapped back to fovValue and ends the zoom.
                // Zoom out is handled the same way.
                if (camera.fieldOfView < fovValue)
                {
                    camera.fieldOfView = fovValue;
                    cState = cameraState.idle;
                }
                break;
            case cameraState.zoomOut:
                camera.fieldOfView += zoomSpeedFactor * Time.deltaTime;
                if (camera.fieldOfView > fovValue)
                {
                    camera.fieldOfView = fovValue;
                    cState = cameraState.idle;
                }
                break;
            case cameraState.idle:
                break;
            default:
                break;
        }
    
    }




    public void SetCameraZoom(float _zoomValue, cameraState _state)
    {
        // The requested field of view is clamped into the rabbit's camera range before it is
        // stored.
        if (_zoomValue > rcs.maxCam)
        {
            _zoomValue = rcs.maxCam;
        }

        else if (_zoomValue < rcs.minCam)
        {
            _zoomValue = rcs.minCam;
        }

        fovValue = _zoomValue;
        cState = _state;
    }




    public void ChangeTarget(Transform _newTarget)
    {
        target = _newTarget;
    }


    /// <summary>
    /// The move speed set here stays in effect until ResetCameraSpeedToDefault is called.
    /// </summary>
    public void SetCameraMoveSpeed(float _value) {
        speedFactor = _value;
    }
    public void ResetCameraSpeedToDefault() {
        speedFactor = speedFactorDefault;

    }

    /// <summary>
    /// Sets the field of view directly without changing cState, so a zoom already running keeps
    /// moving toward fovValue.
    /// </summary>
    public void SetFieldOfViewInstant(float _value) {
        camera.fieldOfView  = _value;
    }


    public void SetCameraZoomSpeed(float _value) {
        zoomSpeedFactor = _value;
    }


}
