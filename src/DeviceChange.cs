/*
 * Checks the screen every CheckDelay seconds (0.5 by default) and raises static events when the
 * resolution or a landscape-type device orientation changes. Checks only happen while
 * Control_3DWorld.Instance is not in Portrait. Start adds log handlers and
 * Control_3DWorld.OnScreenRotationEvent, then starts the checking coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DeviceChange : MonoBehaviour
{
    public static float CheckDelay = .5f;
    /// <summary>
    /// Last reported values, static and shared by all instances; the coroutine sets them when it
    /// starts.
    /// </summary>
    private static Vector2 resolution;

    private static DeviceOrientation orientation;

    public static event System.Action<Vector2> OnResolutionChange;
    public static event System.Action<DeviceOrientation> OnOrientationChange;
    public bool IsUseDeviceRotation{
        get{
            if (Control_3DWorld.Instance.Orientation == DeviceOrientation.Portrait)
                return false;
             else 
                return true;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // The events are static, so OnDestroy clears the handlers added here.
        OnResolutionChange += (obj) =>
        {
            Debug.Log(obj);
        };

        OnOrientationChange += (obj) =>
        {
            Debug.Log(obj);
        };

        OnOrientationChange += Control_3DWorld.Instance.OnScreenRotationEvent;

        StartCoroutine(CheckForChange());
    }

    void OnDestroy()
    {
        OnResolutionChange = null;
        OnOrientationChange = null;
    }

    IEnumerator CheckForChange()
    {
        resolution = new Vector2(Screen.width, Screen.height);
        orientation = Input.deviceOrientation;

        while (true)
        {
            // Logs any difference from the stored orientation on every check, until the stored
            // value itself changes.
            if(orientation != Input.deviceOrientation)
                Debug.Log("orientation change : " + orientation + " -> "+ Input.deviceOrientation);


            if(IsUseDeviceRotation)
            {
                // Resolution is only tracked while rotation is in use, so a change made in
                // Portrait is reported at the first check after leaving it.
                if (resolution.x != Screen.width || resolution.y != Screen.height)
                {
                    resolution = new Vector2(Screen.width, Screen.height);
                    if (OnResolutionChange != null)
                        OnResolutionChange(resolution);
                }

                // Only landscape readings count. Unknown, both portrait values and face up or down
                // leave the stored orientation as it is, so laying the device flat raises nothing.
                if (Input.deviceOrientation != DeviceOrientation.Unknown &&
                    Input.deviceOrientation != DeviceOrientation.Portrait &&
                    Input.deviceOrientation != DeviceOrientation.PortraitUpsideDown &&
                    Input.deviceOrientation != DeviceOrientation.FaceUp &&
                    Input.deviceOrientation != DeviceOrientation.FaceDown &&
                    orientation != Input.deviceOrientation)
                {
                    orientation = Input.deviceOrientation;
                    if (OnOrientationChange != null)
                        OnOrientationChange(orientation);
                }
            }
            yield return new WaitForSeconds(CheckDelay);
        }
    }
}
