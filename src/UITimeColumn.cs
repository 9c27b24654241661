/*
 * Shows a bar that shrinks from 450 units wide to zero over the current column's step time; Begin
 * restarts it from full width, Stop freezes it and Reset refills it without stopping.
 */
using UnityEngine;
using System.Collections;

public class UITimeColumn : MonoBehaviour {
    
    public UnityEngine.UI.Image img;
    Coroutine timerCor;
    float lenght = 450f;
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void Begin()
    {
        // Stops any earlier run so two coroutines never shrink the bar at once.
        if (timerCor != null)
            StopCoroutine(timerCor);
        timerCor = StartCoroutine(ChangeSize());
    }
    public void Stop()
    {
        if (timerCor != null)
            StopCoroutine(timerCor);
    }
    public void Reset()
    {
        img.rectTransform.sizeDelta = new Vector2(lenght, 6);
    }

    IEnumerator ChangeSize()
    {
        img.rectTransform.sizeDelta = new Vector2(lenght, 6);
        float sizeX = img.rectTransform.sizeDelta.x;
        // Width lost per second; with a step time of 15 s the bar loses 450 / 15 = 30 units each
        // second.
        float sizeIncX = sizeX / GameManager.Instance.GetCurColumnStepTime();
        while (sizeX > 0)
        {
            sizeX -= sizeIncX * Time.deltaTime;
            img.rectTransform.sizeDelta = new Vector2(sizeX, img.rectTransform.sizeDelta.y);
            yield return null;
        }
    }
}
