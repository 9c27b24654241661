/*
 * Shows one coloured text message bubble. Init fills the text, picks blue or red and parents it
 * under a given transform. It stays invisible until a coroutine started in Start has sized its
 * background to the text and dropped it at a random spot inside a fixed area.
 */
using UnityEngine;
using System.Collections;

public class UIMessage : MonoBehaviour
{
    public UnityEngine.UI.Text text;
    public RectTransform bg; // размер фона
    UnityEngine.UI.Image img;
    RectTransform textRect;  // размер текста
    UnityEngine.UI.ContentSizeFitter fitter;
    RectTransform selfRect;  // размер текущей панели сообщения
    public Color colorBlue;
    public Color colorRed;
    CanvasGroup canvasGroup;

    void Awake()
    {
        selfRect = GetComponent<RectTransform>();
        textRect = text.GetComponent<RectTransform>();
        img = bg.GetComponent<UnityEngine.UI.Image>();
        canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.alpha = 0;
    }
    public void Init(int color, string textMsg, Transform place)
    {     
        text.text = textMsg;
        // Colour 0 selects blue; any other value selects red.
        if (color == 0) img.color = colorBlue;
        else img.color = colorRed;
        selfRect.position = new Vector3(0, 0, 0);
        transform.SetParent(place, false);
    }

    // Use this for initialization
    void Start () {
        StartCoroutine(UpdateWidthCor());

    }
    IEnumerator UpdateWidthCor()
    {
        // Waits about one frame so that layout has given the text its final size before it is
        // measured.
        yield return new WaitForSeconds(Time.deltaTime);
        Vector2 sizeText = textRect.sizeDelta;      
        // Pads the background by 24 horizontally and 20 vertically, and keeps the message inside a
        // 430 by 300 area. Example: a 130 by 40 text gives a 154 by 60 background, with x random
        // in 0..300 and y random in -260..0.
        bg.sizeDelta = new Vector2(sizeText.x + 24, sizeText.y + 20);
        float posX = 430 - sizeText.x;
        float posY = -1 * (300 - sizeText.y);
        selfRect.localPosition = new Vector3(UnityEngine.Random.Range(0, posX), UnityEngine.Random.Range(0, posY), 0);
        canvasGroup.alpha = 1;
    }
    // Update is called once per frame
    void Update () {
	
	}
}
