/*
 * A UI card that shows a command name and a two-position switcher knob. AttachBtn copies a
 * ColumnButton's name and state. Setting State snaps the knob to y -22 when true or +22 when
 * false. Switch animates the knob between these positions in a coroutine, flips the state when it
 * arrives and then raises the static OnCommandOnPlace event. Init must run before MoveLeft, which
 * sets the card's horizontal position for UICommander's slide.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UICommand : MonoBehaviour
{
    public delegate void CommandOnPlace();
    public static event CommandOnPlace OnCommandOnPlace;

    private ColumnButton btn;
    public bool State
    {
        get { return state; }
        set
        {
            state = value;
            UpdatePositionState();
        }
    }
    public ColumnButton Button
    {
        get { return btn; }
        set
        {
            btn = value;
        }
    }
    public UICommander Commander
    {
        set { commander = value; }
    }

    private string commandName;
    public string CommandName
    {
        get { return commandName; }
        set
        {
            commandName = value;
            // The setter also writes the serialized Text label, so textName must be assigned
            // before a name is set.
            textName.text = commandName;
        }
    }

    private UICommander commander;
    [SerializeField]
    private Text textName;
    private RectTransform rect;
    [SerializeField]
    private RectTransform switcher;
    /// <summary>
    /// Non-null while an animation runs; Switch uses it to ignore calls until the animation
    /// finishes.
    /// </summary>
    private Coroutine switchCor = null;

    /// <summary>
    /// Knob speed in local units per second, so the 44-unit travel takes about 0.28 seconds.
    /// </summary>
    private float switchSpeed = 160f;
    private bool state = true;

    private void Start ()
    {

    }

    public void Init()
    {
        rect = GetComponent<RectTransform>();
    }

    public void AttachBtn(ColumnButton b)
    {
        btn = b;
        CommandName = b.Name;
        State = b.State;
    }

    private void UpdatePositionState()
    {
        if (state)
            switcher.localPosition = new Vector3(0f, -22f, 0f);
        else
            switcher.localPosition = new Vector3(0f, 22f, 0f);
    }

    /// <summary>
    /// x is the knob's start and y its target: true goes from -22 up to 22, false from 22 down to
    /// -22.
    /// </summary>
    private Vector2 GetOffsetParams()
    {
        if (state) return new Vector2(-22, 22);
        else return new Vector2(22, -22);
    }

    public void Switch()
    {
        if (switchCor == null)
            switchCor = StartCoroutine(SwitchCoroutine());
    }

    private IEnumerator SwitchCoroutine()
    {
        var direction = GetOffsetParams();
        // Passes the state the switch is about to take.
        GameManager.Instance.PlaySoundButton(!state);

        if (state)
        {
            while (direction.x < direction.y)
            {
                direction.x += switchSpeed * Time.deltaTime;
                switcher.localPosition = new Vector3(0f, direction.x, 0f);
                yield return null;
            }
        }
        else
        {
            while (direction.x > direction.y)
            {
                direction.x -= switchSpeed * Time.deltaTime;
                switcher.localPosition = new Vector3(0f, direction.x, 0f);
                yield return null;
            }
        }
        // Snaps to the exact target, because the last frame's step usually overshoots it.
        switcher.localPosition = new Vector3(0f, direction.y, 0f);
        // Written to the field rather than through State, since the knob is already at its target.
        state = !state;
        switchCor = null;
        if (OnCommandOnPlace != null) OnCommandOnPlace();
    }

    public void MoveLeft(float offset)
    {
        // Replaces the whole local position, so y and z are reset to zero.
        rect.localPosition = new Vector3(offset, 0f, 0f);
    }

    private void Update()
    {

    }

}
