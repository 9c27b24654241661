// Stands in for Unity's Standard Assets, which no registry serves: the first-person player body and
// the image effects that the game switches on and off.
using UnityEngine;

namespace UnityStandardAssets.Characters.FirstPerson
{
    // Keeps the look that the player's input gives it and puts it back each frame, as its mouse look
    // does; a turn made by code holds only after UpdateRotationAfterCodeRotate.
    public class FirstPersonController : MonoBehaviour
    {
        Quaternion bodyLook = Quaternion.identity, headLook = Quaternion.identity;
        Camera head;

        void Awake() { head = Camera.main; }

        void Update()
        {
            transform.localRotation = bodyLook;
            head.transform.localRotation = headLook;
        }

        public void UpdateRotationAfterCodeRotate()
        {
            bodyLook = transform.localRotation;
            headLook = head.transform.localRotation;
        }

        // The player's input: turns the body and the head so that the view centre is on the point.
        public void LookAt(Vector3 point)
        {
            if (!enabled) return;
            Vector3 d = point - head.transform.position;
            bodyLook = Quaternion.Euler(0, Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg, 0);
            headLook = Quaternion.Euler(-Mathf.Atan2(d.y, Mathf.Sqrt(d.x * d.x + d.z * d.z)) * Mathf.Rad2Deg, 0, 0);
            Update();
        }
    }
}

namespace UnityStandardAssets.ImageEffects
{
    public class BlurOptimized : MonoBehaviour { }
    public class Grayscale : MonoBehaviour { }

    public class DepthOfField : MonoBehaviour
    {
        public float focalLength = 10;
    }
}
