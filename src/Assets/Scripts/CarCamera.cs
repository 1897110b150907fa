using UnityEngine;


/// <summary>
/// Chase camera that trails the target, with distance and field of view set by speed, and pulls in
/// when something blocks the view.
/// </summary>
public class CarCamera : MonoBehaviour
{

    /// The target we are following
    public Transform target;
    // Used when target is not assigned in inspector
    public string targetTag = "Player";
    /// The distance in the x-z plane to the target
    public float distance = 4f;
    /// the height we want the camera to be above the target
    public float height = 1f;
    /// the camera will only look at the target but not move if target magnitude is below dynamicSpeedMin
    public float dynamicSpeedMin = 1f;
    /// the camera will look at the velocity if target magnitude above dynamicSpeedMax
    public float dynamicSpeedMax = 5f;
    /// how quickly the camera will damp if car is stationary
    public float stationaryRotationDamping = 3.0f;
    /// how quickly the camera will damp if car is dynamic
    public float dynamicRotationDamping = 3.0f;
    /// the layers we will exclude from our azimuth dection ray cast
    public LayerMask ignoreLayers = -1;
    /// our ray cast result
    private RaycastHit hit = new RaycastHit();
    
    // precalculated ray cast mask
    private LayerMask raycastLayers = -1;
    // the last known lookdir useds to slerp if target stops
    private Vector3 filteredLookDir = Vector3.forward;
    // used to prevent spin in the first update
    private bool firstUpdate = true;

    // Use this for initialization
    void Start()
    {
        // The mask is built once, here, so later edits to ignoreLayers have no effect. With the
        // default of -1 it becomes 0, and the raycast below then hits nothing.
        raycastLayers = ~(int)ignoreLayers;
        if (target)
        {
            filteredLookDir = transform.forward;
        }
    }

    void Update()
    {
        // Searches by tag every frame until a target is found. An empty tag turns the lookup off.
        if (target == null && targetTag.Length > 0)
        {
            GameObject targetObj = GameObject.FindGameObjectWithTag(targetTag);
            if (targetObj != null)
            {
                target = targetObj.transform;
            }
        }
    }

    void LateUpdate()
    {
        // Early out if we don't have a target
        if (target != null)
        {
            // this makes the zoom value smoother 
            // it assumes you are only turning in one axis (when you should be)
            // high is fast, low is slow
            float zoomDampRatio = Mathf.Clamp01(target.rigidbody.velocity.magnitude / 60.0f);

            camera.fieldOfView = Mathf.Lerp(55, 90, zoomDampRatio);
            float tempDistance = Mathf.Lerp (7.5f, 6.5f, zoomDampRatio);
            
            float rotationDamping = stationaryRotationDamping;
            Vector3 lookDir = target.forward;
            
            // The first frame snaps to the target's heading, so the slerp does not swing round
            // from Vector3.forward.
            if (!firstUpdate)
            {
                float speed = target.rigidbody.velocity.magnitude;
                if (speed >= dynamicSpeedMin)
                {
                    // when driving normally - look forward of the car so it's not so jarring
                    // dynamicRedock mode targets the velocity
                    float blendLookInAlpha = Mathf.Min(1.0f, (speed - dynamicSpeedMin) / (dynamicSpeedMax - dynamicSpeedMin));
                    lookDir = Vector3.Slerp(lookDir, target.rigidbody.velocity.normalized, blendLookInAlpha);
                    rotationDamping = Mathf.Lerp(rotationDamping, dynamicRotationDamping, blendLookInAlpha);
                }
                // Slerp clamps t to 1. With a damping of 3 at 60 fps, t is 0.05 per frame.
                filteredLookDir = Vector3.Slerp(filteredLookDir, lookDir, rotationDamping * Time.deltaTime);

            }
            else
            {
                filteredLookDir = lookDir;
                firstUpdate = false;
            }

            Vector3 focusPoint = target.position + Vector3.up * height;
            Vector3 cameraPosition = focusPoint - filteredLookDir * tempDistance;
            // The camera is kept level with the focus point, so height raises the camera and the
            // aim point together.
            cameraPosition.y = focusPoint.y;
            Vector3 direction = cameraPosition - focusPoint;

            // See if there is something (like a wall) between the origin of the camera and the car.
            if (Physics.Raycast(focusPoint, direction, out hit, tempDistance, raycastLayers))
            {
                cameraPosition = hit.point;
            }

            // Set the position of the camera on the x-z plane behind the target
            transform.position = cameraPosition;
            // Always look at the target
            transform.LookAt(focusPoint);
        }
    }
}
