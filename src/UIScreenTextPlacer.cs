/*
 * Each frame, pins three text labels and three connector lines to the screen positions of world
 * targets seen by cameraRender. Each line is turned and stretched so it reaches its fixed
 * destination rect.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIScreenTextPlacer : MonoBehaviour {

    public Camera cameraRender;
    public Transform[] targets;
    public Transform[] targetsText;
    public RectTransform[] texts;
    public RectTransform[] linesPos;
    public RectTransform[] destsPos;
    public RectTransform startPos;
    public RectTransform destPos;
    float angle;
    Vector3 coords;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        // Both loops are fixed at 3, so every array needs at least three entries.
        for (int i = 0; i < 3; i++)
        {
            coords = cameraRender.WorldToScreenPoint(targetsText[i].position);
            texts[i].anchoredPosition = new Vector2(coords.x, coords.y);
        }
        for (int i = 0; i < 3; i++)
        {
            coords = cameraRender.WorldToScreenPoint(targets[i].position);
            linesPos[i].anchoredPosition = new Vector2(coords.x, coords.y);
            Vector2 v1 = new Vector2(linesPos[i].anchoredPosition.x, linesPos[i].anchoredPosition.y);
            Vector2 v2 = new Vector2(destsPos[i].anchoredPosition.x, destsPos[i].anchoredPosition.y);
            Vector2 v3 = v2 - v1;
            // Atan2(x, y) gives the angle from the up axis, and the negated rotation points the
            // line's local up at the destination. For v3 = (100, 0) the angle is 90, the line
            // turns -90 to face right, and its height becomes 100 with a width of 4.
            angle = Mathf.Atan2(v3.x, v3.y) * Mathf.Rad2Deg;
            linesPos[i].rotation = Quaternion.Euler(0, 0, -angle);
            linesPos[i].sizeDelta = new Vector2(4, v3.magnitude);

        }

    }
    public void OnGUI()
    {
    }
}
