/*
 * Follows the player vertically and sets the orthographic zoom from the player's speed. Each
 * LateUpdate first moves the camera toward the target. Below zoomOutAtSpeed it then eases the size
 * toward initOrthographicSize * zoomInCoef, and at or above that speed it eases back to the
 * initial size; each branch clears the other's timer. trackObject must be set before Start, which
 * GameController.Awake does.
 */
using UnityEngine;


public class CameraFollow : MonoBehaviour {

    public PlayerController trackObject;

    public float offsetY = 3.5f;
    public float smoothTime = 0.0002f;

    public float totalZoomTime;
    public float zoomOutAtSpeed;
    public float zoomInCoef;

    private float initOrthographicSize;
    private float zoomInTimePassed;
    private float zoomOutTimePassed;
    private float zoomInYOffsetDelta;
    
    private Vector3 velocity = Vector3.zero;
    private Transform target;

    void Start()
    {
        target = trackObject.cameraTrack.transform;
        initOrthographicSize = camera.orthographicSize;
    }

    void LateUpdate()
    {
        MoveCamera();

        if (trackObject.currentSpeed < zoomOutAtSpeed)
        {
            zoomIn();
            zoomOutTimePassed = 0;
        }
        else
        {

            zoomOut();
            zoomInTimePassed = 0;
        }

    }

    private void MoveCamera()
    {
        if (target)
        {
            Vector3 point = transform.position;
            // x and z stay at this object's own position, and half the zoom offset delta shifts
            // the framing.
            point.y = target.position.y - offsetY + zoomInYOffsetDelta * .5f; 
            camera.transform.position = Vector3.SmoothDamp(camera.transform.position, point, ref velocity, smoothTime, float.MaxValue, Time.deltaTime);
        }
    }

    private void zoomIn()
    {

        // The sizes are compared at two decimals, so the float size counts as arrived once it is
        // close enough.
        if (System.Math.Round(camera.orthographicSize, 2) ==  System.Math.Round(initOrthographicSize * zoomInCoef, 2))
        {
            zoomInTimePassed = 0;
            return;
        }

        zoomInTimePassed += Time.deltaTime;
        float t = zoomInTimePassed/totalZoomTime;

        // The timer restarts once it passes totalZoomTime, but SmoothStep clamps t, so this frame
        // still lands on the target. With totalZoomTime 1 and t 0.25, the size moves
        // 3(0.25)²−2(0.25)³ ≈ 0.156 of the way.
        if (t > 1)
        {
            zoomInTimePassed = 0;
        }
        
        zoomInYOffsetDelta = Mathf.SmoothStep(0, offsetY * zoomInCoef, t);
        camera.orthographicSize = Mathf.SmoothStep(initOrthographicSize, initOrthographicSize * zoomInCoef, t);

    }

    private void zoomOut()
    {


        if (camera.orthographicSize == initOrthographicSize)
        {
            zoomOutTimePassed = 0;
            return;
        }

        zoomOutTimePassed += Time.deltaTime;
        float t = zoomOutTimePassed / totalZoomTime;

        if (t > 1)
        {
            zoomOutTimePassed = 0;
        }

        // Easing from the current value each frame moves a growing fraction of the remaining gap,
        // not along one fixed curve.
        zoomInYOffsetDelta = Mathf.SmoothStep(zoomInYOffsetDelta, 0, t);
        camera.orthographicSize = Mathf.SmoothStep(camera.orthographicSize, initOrthographicSize, t);
    }
 }
