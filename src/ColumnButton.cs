/*
 * A toggle button that belongs to a column. Its on/off state drives the Animator's "State" bool
 * and picks which back object is shown, while a separate selection flag picks which light object
 * is shown. Assigning through State also records the value that Reset returns to. Switch flips the
 * state without recording it and plays the on or off clip. SetSign places a copy of a given sign
 * prefab under the sign anchor.
 */
using UnityEngine;

public class ColumnButton : MonoBehaviour {
    private string _name;
    private bool selected = false;
    private bool state = false;
    private bool stateInit;
    private Color initEmission;
    private Vector3 initScale;

    [SerializeField]
    private Animator animator;

    public string Name {
        get {
            return _name;
        }
        set {
            _name = value;
        }
    }

    /// <summary>
    /// Assigning here makes the value the new reset point, so later Switch calls can be undone by
    /// Reset.
    /// </summary>
    public bool State
    {
        get { return state; }
        set {
            state = value;
            stateInit = value;
            animator.SetBool("State", state);
            if (state)
                On();
            else
                Off();
        }
    }

    [SerializeField]
    private Column column;

    public Column Column {
        get { return column; }
        set { column = value; }
    }

    public void Reset()
    {
        // Reassigning through the setter reapplies the animator bool and the back objects for the
        // restored value.
        state = stateInit;
        State = state;
    }

    private Color initColor;
    public GameObject buttonBackOn;
    public GameObject buttonBackOff;
    public GameObject buttonSignPlace;
    public GameObject buttonLightOn;
    public GameObject buttonLightOff;
    private GameObject buttonSign;
    public AudioSource sound;
    public AudioClip clipOn;
    public AudioClip clipOff;

    /// <summary>
    /// When true, the lit light object is shown; when false, the unlit one is shown.
    /// </summary>
    public void Selected(bool value)
    {
        selected = value;
        if (selected)
        {
            buttonLightOn.SetActive(true);
            buttonLightOff.SetActive(false);
        }
        else
        {
            buttonLightOn.SetActive(false);
            buttonLightOff.SetActive(true);
        }
    }

    private Vector3 selectScale;
    public void SetSign(GameObject _sign)
    {
        buttonSign = Instantiate(_sign);
        // Passing false keeps the sign's local transform values under the new parent, and the next
        // line then centres it on the anchor.
        buttonSign.transform.SetParent(buttonSignPlace.transform, false);
        buttonSign.transform.localPosition = Vector3.zero;
    }

    private int emmisionPower = 1;

    private Renderer lightRenderer;

    public void On()
    {
        buttonBackOn.SetActive(true);
        buttonBackOff.SetActive(false);
    }

    public void Off()
    {
        buttonBackOn.SetActive(false);
        buttonBackOff.SetActive(true);
    }

    public void Switch()
    {
        // Unlike the State setter, this leaves stateInit untouched and plays a sound.
        state = !state;
        animator.SetBool("State", state);
        if (state)
        {
            sound.clip = clipOn;
            sound.Play();
        }else
        {
            sound.clip = clipOff;
            sound.Play();
        }

        if (state)
            On();
        else
            Off();
    }
    public float rotationSpeed = 180.0f;   

    void Awake()
    {

    }

    void Start () {

       
    }

	void Update () {

    }
}
