/*
 * Shows message panels as copies of a template and keeps each copy so that Reset can destroy them
 * all. StartShowMessages turns on the camera wiggle and shows five messages at random intervals.
 * ShowEndMessages shows three red ones a second apart, and SayRejection adds a red panel with a
 * spoken clip. Reset stops all running message coroutines, clears the panels and turns the wiggle
 * off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Message panels on the screens and the wiggle of the player's view that comes with them.
/// </summary>
public class ScreenEffectManager : MonoBehaviour
{
    public UIMessage messagePrefab;
    public Transform messagePlace;
    public CC_Wiggle wiggle;
    public AudioSource voice;
    public AudioClip clipRejection;

    private string[] messages = { "> signal noise detected", "> operator response delayed", "> is anyone there?",
                                  "> the loop goes on", "> input source unknown" };
    private string[] endMessages = { "> no input received", "> operator inactive", "> sync impossible" };
    private string rejection = "> OPERATOR REJECTED";

    /// <summary>
    /// Every panel made by ShowMessage goes into this list, so Reset can remove it.
    /// </summary>
    private List<UIMessage> shown = new List<UIMessage>();

    public void StartShowMessages()
    {
        wiggle.enabled = true;
        StartCoroutine(ShowMessages());
    }

    /// <summary>
    /// Each message once, at a random moment two to six seconds after the one before; colour 0 is
    /// blue and 1 red.
    /// </summary>
    private IEnumerator ShowMessages()
    {
        foreach (string message in messages)
        {
            // The wait comes before each message, so the first one appears 2 to 6 s after the
            // start and all five within 10 to 30 s.
            yield return new WaitForSeconds(Random.Range(2.0f, 6.0f));
            // The integer Random.Range excludes its maximum, so the colour is 0 or 1.
            ShowMessage(Random.Range(0, 2), message);
        }
    }

    private void ShowMessage(int color, string text)
    {
        UIMessage message = Instantiate(messagePrefab);
        message.Init(color, text, messagePlace);
        shown.Add(message);
    }

    public void Reset()
    {
        // Stops both message coroutines before their remaining messages appear.
        StopAllCoroutines();
        foreach (UIMessage message in shown)
        {
            Destroy(message.gameObject);
        }
        shown.Clear();
        wiggle.enabled = false;
    }

    public void ShowEndMessages()
    {
        StartCoroutine(ShowEndMessagesCor());
    }

    private IEnumerator ShowEndMessagesCor()
    {
        foreach (string message in endMessages)
        {
            // End messages are always red, one per second.
            ShowMessage(1, message);
            yield return new WaitForSeconds(1.0f);
        }
    }

    public void SayRejection()
    {
        ShowMessage(1, rejection);
        voice.clip = clipRejection;
        voice.Play();
    }
}
