using UnityEngine;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Each frame focuses the camera's depth of field on what the centre of the view hits.
/// </summary>
public class CameraDepthControl : MonoBehaviour
{
    public DepthOfField depthOfField;
    public float maxDistance = 100.0f;

    private Camera cam;

    private void Awake()
    {
        cam = GetComponent<Camera>();
    }

    private void Update()
    {
        Ray ray = cam.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, maxDistance))
        {
            depthOfField.focalLength = hit.distance;
        }
    }

    public void Stop()
    {
        enabled = false;
    }
}
