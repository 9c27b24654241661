/*
 * Drives a two-slot carousel of UICommand cards. Awake registers both cards in order, runs Init on
 * each and gives each a reference to this commander. StartMove slides card 0 out to the left while
 * card 1 moves from 512 to 0. The list is then reversed so index 0 is the visible card. The card
 * now parked at 512 gets the next button from GameManager, and the visible card's switch toggles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UICommander : MonoBehaviour
{
    public UICommand curCommand;
    public UICommand nextCommand;

    private List<UICommand> commands = new List<UICommand>();
    private int curNum;

    string[] commandsNames = { "ACCESSOR", "FUNCTION", "COROUTINE", "METHOD", 
        "ENUMERATOR", "MULTIPLY", "LOOP" };

    /// <summary>
    /// Slide duration in seconds; the offset grows 512 / 0.8 = 640 units per second.
    /// </summary>
    private float speed = 0.8f;
    /// <summary>
    /// Set by HideFirstCommand; the next slide reactivates the card and clears it once.
    /// </summary>
    private bool firstCommandHided;
    private Coroutine moveCor;

    public UINav nav;

    void Awake ()
    {
        commands.Add(curCommand);
        commands.Add(nextCommand);

        curCommand.Init();
        nextCommand.Init();

        curCommand.Commander = this;
        nextCommand.Commander = this;

        curNum = 0;
    }
    
	void Start ()
    {

    }

    /// <summary>
    /// Stops any running slide, hides card 0 and returns both cards to 0 and 512.
    /// </summary>
    public void Reset()
    {
        if (moveCor != null)
            StopCoroutine(moveCor);

        nav.Reset();
        HideFirstCommand();
        commands[0].MoveLeft(0);
        commands[1].MoveLeft(512);
    }

    /// <summary>
    /// commandNum indexes the current order, where 0 is the visible card and 1 the waiting one.
    /// </summary>
    public void UpdateScreen(ColumnButton btn, int commandNum = 0)
    {
        commands[commandNum].AttachBtn(btn);
        
    }

    public void HideFirstCommand()
    {
        firstCommandHided = true;
        commands[0].gameObject.SetActive(false);
    }

    public ColumnButton GetCurCommandButton()
    {
        return commands[0].Button;
    }

    /// <summary>
    /// Each call starts a new slide and keeps only the latest handle.
    /// </summary>
    public void StartMove()
    {
        moveCor = StartCoroutine(MoveLeftCoroutine());
    }

    public void SwitchCommand(int i = 0)
    {
        commands[i].Switch();

    }

    private IEnumerator MoveLeftCoroutine()
    {
        float offset = 0;

        while (offset < 512)
        {
            offset += 512  / speed * Time.deltaTime;
            commands[0].MoveLeft(-offset);
            commands[1].MoveLeft(512 - offset);
            yield return null;
        }
        // Card 0 is parked at 512 off to the right and becomes the waiting card after the reverse.
        commands[0].MoveLeft(512);
        commands[1].MoveLeft(0);

        if (firstCommandHided)
        {
            firstCommandHided = false;
            commands[0].gameObject.SetActive(true);
        }
        
        // Swaps the two entries so index 0 again refers to the card now at position 0.
        commands.Reverse();

        nav.SelectNext();


        var b = GameManager.Instance.GetNextButton();

        commands[1].AttachBtn(b);

        // Toggles the newly visible card, which animates and then raises OnCommandOnPlace.
        commands[0].Switch();

        moveCor = null;
    }

    private void Update()
    {

    }

}
