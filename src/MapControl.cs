/*
 * Pans and zooms a 2D map with the mouse while keeping the camera's visible area inside what it
 * showed at start. Start records the world-space corners of the first view as fixed bounds. Each
 * Update applies drag panning and scroll-wheel zoom on myCamera's orthographic size. It then
 * recomputes the view corners and shifts this object back by however far an edge goes past those
 * bounds.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MapControl : MonoBehaviour
{
    public float maxZoom;
    public float minZoom;
    public Camera myCamera;
    /// <summary>
    /// The default -1 moves the object opposite to the mouse, e.g. a Mouse X reading of +2
    /// translates x by -2.
    /// </summary>
    public float panSpeed = -1f;
    private Vector3 bottomLeft;
    private float cameraMaxY;
    private float cameraMinX;
    private float cameraMaxX;
    private float cameraMinY;
    private Vector3 topRight;

    // Use this for initialization
    void Start()
    {
        // Start runs once, so these corners fix the bounds at the starting zoom and position for
        // the rest of the object's life.
        topRight = myCamera.ScreenToWorldPoint(new Vector3(myCamera.pixelWidth, myCamera.pixelHeight, -transform.position.z));
        bottomLeft = myCamera.ScreenToWorldPoint(new Vector3(0, 0, -transform.position.z));

        cameraMaxX = topRight.x;
        cameraMaxY = topRight.y;

        cameraMinX = bottomLeft.x;
        cameraMinY = bottomLeft.y;
    }

    void Update()
    {
        if (Input.GetMouseButton(0))
        {
            var translationX = Input.GetAxis("Mouse X") * panSpeed;
            var translationY = Input.GetAxis("Mouse Y") * panSpeed;

            transform.Translate(translationX, translationY, 0);
        }

        if (Input.GetAxis("Mouse ScrollWheel") > 0.0f)
        {
            // The limit is checked before the 0.5 step, so the size can end past it: with minZoom
            // 2 and size 2.3 it becomes 1.8.
            if (myCamera.orthographicSize > minZoom)
            {
                myCamera.orthographicSize -= 0.5f;
            }
        }

        if (Input.GetAxis("Mouse ScrollWheel") < 0.0f)
        {
            if (myCamera.orthographicSize < maxZoom)
            {
                myCamera.orthographicSize += 0.5f;
            }
        }

        topRight = myCamera.ScreenToWorldPoint(new Vector3(myCamera.pixelWidth, myCamera.pixelHeight, -transform.position.z));
        bottomLeft = myCamera.ScreenToWorldPoint(new Vector3(0, 0, -transform.position.z));

        // Each overshoot is undone by its exact amount: with cameraMaxX 10 and topRight.x 10.4, x
        // drops by 0.4. The corners are not recomputed between checks, so when the view is wider
        // than the bounds both x corrections apply and, for equal overshoots, cancel.
        if (topRight.x > cameraMaxX)
        {
            transform.position = new Vector3(transform.position.x - (topRight.x - cameraMaxX), transform.position.y,
                transform.position.z);
        }

        if (topRight.y > cameraMaxY)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y - (topRight.y - cameraMaxY),
                transform.position.z);
        }

        if (bottomLeft.x < cameraMinX)
        {
            transform.position = new Vector3(transform.position.x + (cameraMinX - bottomLeft.x), transform.position.y,
                transform.position.z);
        }

        if (bottomLeft.y < cameraMinY)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y + (cameraMinY - bottomLeft.y),
                transform.position.z);
        }
    }
}
