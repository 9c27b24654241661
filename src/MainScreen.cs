using UnityEngine;
using System.Collections;

/// <summary>
/// The screen that shows the commands; it travels to the place in front of the column being played.
/// </summary>
public class MainScreen : MonoBehaviour
{
    public delegate void ArrivedToColumnDelegate(CN column);
    public static event ArrivedToColumnDelegate OnArrivedToColumn;

    public delegate void StartMoveDelegate(CN column);
    public static event StartMoveDelegate OnStartMove;

    public Animator animator;
    public Renderer screenRenderer;
    public Material endMaterial;
    // One place in front of each column, in CN order.
    public Transform[] places;

    private float moveTime = 2.0f;
    private Coroutine moveCor;

    public void Open()
    {
        animator.SetBool("Open", true);
    }

    public void Close()
    {
        animator.SetBool("Open", false);
    }

    public void Move(CN column)
    {
        if (moveCor != null)
        {
            StopCoroutine(moveCor);
        }
        moveCor = StartCoroutine(MoveCor(column));
    }

    /// <summary>
    /// Travels even when it already stands there, so the arrival always comes after the caller has
    /// taken the new column.
    /// </summary>
    private IEnumerator MoveCor(CN column)
    {
        if (OnStartMove != null)
            OnStartMove(column);
        Transform place = places[(int)column];
        Vector3 start = transform.position;
        float t = 0f;
        while (t < 1)
        {
            t += Time.deltaTime / moveTime;
            transform.position = start + (place.position - start) * Mathf.Min(t, 1f);
            yield return null;
        }
        transform.rotation = place.rotation;
        moveCor = null;
        if (OnArrivedToColumn != null)
            OnArrivedToColumn(column);
    }

    public void ChangeMaterial()
    {
        screenRenderer.material = endMaterial;
    }
}
