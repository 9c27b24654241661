/*
 * Shows minutes and seconds in three text fields and switches all of them between a normal and a
 * bad colour.
 */
using UnityEngine;
using System;

public class UITimer : MonoBehaviour {
    public UnityEngine.UI.Text textMin;
    public UnityEngine.UI.Text textSec;
    public UnityEngine.UI.Text textDiv;
    public Color normal;
    public Color bad;
    void Start()
    {
    }

    // Update is called once per frame
    void Update () {
	}
    public void SetBad()
    {
        textDiv.color = bad;
        textMin.color = bad;
        textSec.color = bad;
    }
    public void SetNormal()
    {
        textDiv.color = normal;
        textMin.color = normal;
        textSec.color = normal;
    }
    void UpdateTime()
    {
        textMin.text = DateTime.Now.ToString("mm");
        textSec.text = DateTime.Now.ToString("ss");
    }

    public void UpdateTimer(int m, int s)
    {
        // Seconds are padded to two digits, so 5 shows as "05" and 42 as "42"; minutes always get
        // a leading "0", so 3 shows as "03".
        textMin.text = "0" + m.ToString();
        if (s < 10)
            textSec.text = "0" + s.ToString();
        else
            textSec.text = s.ToString();
    }
}
