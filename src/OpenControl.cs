/*
 * Opens and closes the columns kept by the GameManager found on the same object, either staggered
 * one by one or all at once. It also switches their frames, shows or hides the wall panels and
 * sets the door animator's "Open" bool. Awake must run before any call, since every column method
 * reads gameManager.columns.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Opens and closes the columns, their frames, the wall screens' panels and the door to the passage.
/// Sits beside GameManager and works on its columns.
/// </summary>
public class OpenControl : MonoBehaviour
{
    public GameObject[] wallScreensPanels;
    public Animator doorAnimator;

    /// <summary>
    /// OpenColumns waits 0.5 s after each column, so three columns open at 0, 0.5 and 1 s.
    /// </summary>
    private float openColumnsDelay = 0.5f;
    private GameManager gameManager;

    private void Awake()
    {
        // The lookup returns null when there is no GameManager on the object, and the column
        // methods then fail.
        gameManager = GetComponent<GameManager>();
    }

    public void OpenColumns()
    {
        StartCoroutine(OpenColumnsCor());
    }

    private IEnumerator OpenColumnsCor()
    {
        foreach (Column column in gameManager.columns)
        {
            column.Open();
            // The wait follows every column, including the last, so the coroutine ends 0.5 s after
            // the final one opens.
            yield return new WaitForSeconds(openColumnsDelay);
        }
    }

    public void SwitchAllColumns(bool open)
    {
        foreach (Column column in gameManager.columns)
        {
            if (open)
                column.Open();
            else
                column.Close();
        }
    }

    public void SwitchAllColumnsFrames(bool open)
    {
        foreach (Column column in gameManager.columns)
        {
            column.SwitchFrame(open);
        }
    }

    public void SwitchWallScreensPanels(bool on)
    {
        foreach (GameObject panel in wallScreensPanels)
        {
            panel.SetActive(on);
        }
    }

    public void OpenDoor()
    {
        // In Room the door's animator maps "Open" true to the Open state and false to Closed.
        doorAnimator.SetBool("Open", true);
    }

    public void CloseDoor()
    {
        doorAnimator.SetBool("Open", false);
    }
}
