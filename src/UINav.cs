/*
 * Lays out a row of nine navigation dot images and marks them one by one, each enlarged to 12 by
 * 12 and turned 45 degrees; Reset returns every dot to its plain 6 by 6 look and restarts the
 * count.
 */
using UnityEngine;
using System.Collections.Generic;

public class UINav : MonoBehaviour {
    public UnityEngine.UI.Image imagePoint;
    List<UnityEngine.UI.Image> points = new List<UnityEngine.UI.Image>();
    int size = 9;
    // Use this for initialization
    void Start () {
        for (int i = 0; i < size; i++)
        {
            UnityEngine.UI.Image point;
            point = Instantiate(imagePoint);
            // Integer division gives a spacing of 400 / 8 = 50, so the dots sit at x = -200, -150,
            // … 200, all at y = -76.
            point.rectTransform.position = new Vector3(-200 + (i * (400 / (size-1))),-76,0);
            point.transform.SetParent(transform, false);
            points.Add(point);
        }
	}
	void Awake () {
	
	}
    void SelectPoint(int num)
    {
        UnityEngine.UI.Image img = points[num];
        img.rectTransform.sizeDelta = new Vector2(12, 12);
        img.rectTransform.rotation = Quaternion.Euler(0, 0, 45); 
    }
    void DeselectPoint(int num)
    {
        UnityEngine.UI.Image img = points[num];
        img.rectTransform.sizeDelta = new Vector2(6, 6);
        img.rectTransform.rotation = Quaternion.Euler(0, 0, 0);
    }
    int curSelected = -1;
    /// <summary>
    /// Starts from -1, so the first call marks dot 0; after dot 8 it wraps to 0. Needs Start to
    /// have filled the list, otherwise the modulo divides by zero and throws.
    /// </summary>
    public void SelectNext()
    {
        curSelected += 1;
        curSelected = curSelected%points.Count;
        SelectPoint(curSelected);
    }
    public void Reset()
    {
        foreach (UnityEngine.UI.Image img in points)
        {
            img.rectTransform.sizeDelta = new Vector2(6, 6);
            img.rectTransform.rotation = Quaternion.Euler(0, 0, 0);
        }
        curSelected = -1;
    }
    // Update is called once per frame
    void Update () {
	
	}
}
