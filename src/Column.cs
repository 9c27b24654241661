using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One column of nine switch buttons in a 3 x 3 grid, with the frame that is on while the column is
/// in sync and the animator that opens and closes it.
/// </summary>
public class Column : MonoBehaviour
{
    private const int sizeRow = 3;
    private const int sizeColumn = 3;
    private float paddingButtons = 0.6f;
    private float resetDelay = 1.0f;

    public CN cn;
    public GameObject buttonPrefab;
    public GameObject frame;
    public Animator animator;

    private List<ColumnButton> buttons = new List<ColumnButton>();
    private bool finished;

    public CN GetCN()
    {
        return cn;
    }

    public void GenerateButtons(List<string> names, List<GameObject> signs, List<int> spacings)
    {
        for (int i = 0; i < sizeRow * sizeColumn; i++)
        {
            GameObject obj = Instantiate(buttonPrefab);
            obj.name = names[i];
            obj.transform.SetParent(transform, false);
            // Row by row from the top left, the middle button at the column's centre.
            obj.transform.localPosition = new Vector3((i % sizeColumn - 1) * paddingButtons, (1 - i / sizeColumn) * paddingButtons, 0);
            ColumnButton btn = obj.GetComponent<ColumnButton>();
            btn.Name = names[i];
            btn.SetSign(signs[i]);
            btn.Column = this;
            // State also stores the starting value that Reset returns to, so nothing here keeps the
            // list that GameManager reshuffles afterwards.
            btn.State = spacings[i] == 1;
            buttons.Add(btn);
        }
    }

    public ColumnButton GetButton(int i)
    {
        return buttons[i];
    }

    public void SetFinished(bool value)
    {
        finished = value;
    }

    public bool IsFinished()
    {
        return finished;
    }

    public void SwitchFrame(bool open)
    {
        frame.SetActive(open);
    }

    public void ResetButtons()
    {
        foreach (ColumnButton btn in buttons)
        {
            btn.Reset();
        }
    }

    /// <summary>
    /// Waits a moment first, so the player sees what was pressed before the buttons go back.
    /// </summary>
    public void ResetButtonsDelay()
    {
        StartCoroutine(ResetButtonsDelayCor());
    }

    private IEnumerator ResetButtonsDelayCor()
    {
        yield return new WaitForSeconds(resetDelay);
        ResetButtons();
    }

    public void Open()
    {
        animator.SetBool("Open", true);
    }

    public void Close()
    {
        animator.SetBool("Open", false);
    }
}
