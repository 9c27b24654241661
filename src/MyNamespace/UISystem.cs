/*
 * Drives the screen overlays, timers and gaze-driven button selection from one scene instance
 * reached through Instance. When MainScreen reports arrival at a column, it labels the column and
 * runs a sync fade that ends by raising OnSync. ProgressNext then shows the button's ON/OFF line
 * and, after a delay, a success or failure panel. That panel resets the commander and column
 * timer, then either resumes movement or shows a complete or sync-lost status, raising OnComplete
 * or OnSyncLost and later OnStatusShowed. Until a language is picked, a coroutine forwards pointer
 * events to the GUI button under the view centre; picking one chains the animator-driven intro
 * screens.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MyNamespace {
    /// <summary>
    /// Base MonoBehaviour whose static Print writes a string to the Unity console log.
    /// </summary>
    public class P : MonoBehaviour
    {
        public static void Print(string str)
        {
            Debug.Log(str);
        }
    }
}

public class UISystem : MyNamespace.P
{
    public delegate void SyncDelegate();
    /// <summary>
    /// Raised once the sync fade started by StartSync has fully faded out and its panels are
    /// hidden.
    /// </summary>
    public static event SyncDelegate OnSync;

    public delegate void SyncLostDelegate();
    /// <summary>
    /// Raised after a failure panel has faded out, or at once when the column time runs out; in
    /// both cases the sync-lost status has already started fading in.
    /// </summary>
    public static event SyncLostDelegate OnSyncLost;

    public delegate void CompleteDelegate();
    /// <summary>
    /// Raised when the last step succeeds, right after the complete status begins fading in.
    /// </summary>
    public static event CompleteDelegate OnComplete;

    public delegate void StatusShowedDelegate();
    /// <summary>
    /// Raised by ShowStatus at the end of any status panel's show-and-fade, about two seconds after
    /// it starts at a steady frame rate.
    /// </summary>
    public static event StatusShowedDelegate OnStatusShowed;

    string obj = "obj";
    public bool hide = false;    //заблокировать любые действия (все кроме ESC)
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null before the component wakes and after it
    /// is destroyed.
    /// </summary>
    static UISystem instance;
    public Camera guiCamera;     // камера gui 
    public Camera playerCamera;  // основная камера игрока
    public Animator guiWelcome;
    public Animator guiConnect;
    public Animator uiSynch;
    public Animator guiBg;
    public UICommander commander;
    public UITimeColumn timerColumn;
    public UITimer timerGlobal;
    public Animator objectBg;
    public static UISystem Instance
    {
        get { return instance; }
        private set { instance = value; }
    }
    /// <summary>
    /// Clearing the static reference keeps later callers from reaching a destroyed component
    /// through Instance.
    /// </summary>
    void OnDestroy() { Instance = null; }
    public void UpdateScreen(ColumnButton btn, int commandNum = 0)
    {
        commander.UpdateScreen(btn, commandNum);
    }
    public UICommander GetCommander()
    {
        return commander;
    }
    /// <summary>
    /// Unity runs Awake before Start, so other scripts can read Instance from their Start methods.
    /// </summary>
    void Awake()
    {
        Instance = this;
    }


    // Use this for initialization
    void Start () {
        // The gaze polling loop runs every frame until a language button is clicked.
        StartCoroutine(MyButtonCheck());
    }

    /// <summary>
    /// Alpha is reset to 1 in both cases so that the next activation shows the overlay fully
    /// opaque.
    /// </summary>
    public void ToBlack(bool val)
    {
        groupOverlay.gameObject.SetActive(val);
        groupOverlay.alpha = 1;
    }
    public void ReturnFromBlack()
    {
        StartCoroutine(ReturnFromBlackCor());
    }
    /// <summary>
    /// Lowers alpha by one unit per second, clamping to exactly 0 so the loop ends; at 60 fps each
    /// step is about 0.0167 and the fade takes about 60 frames. Afterwards the overlay is hidden
    /// with alpha back at 1, ready for ToBlack.
    /// </summary>
    IEnumerator ReturnFromBlackCor()
    {
        float inc = 1;
        while (groupOverlay.alpha > 0)
        {
            inc = 1 * Time.deltaTime;
            if ((groupOverlay.alpha - inc) > 0)
                groupOverlay.alpha -= inc;
            else groupOverlay.alpha = 0;
            yield return null;
        }
        groupOverlay.gameObject.SetActive(false);
        groupOverlay.alpha = 1;
    }

    public void StartColumnTimer()
    {   
        timerColumn.Begin();
    }
    public void ResetColumnTimer()
    {
        timerColumn.Reset();
    }
    public void StopColumnTimer()
    {
        timerColumn.Stop();
    }
    /// <summary>
    /// Takes the remaining time in seconds and splits it for display: 125 gives m = 2, s = 5, shown
    /// as 02:05. Below 10 seconds the timer turns to its bad colour; only ResetAll turns it back.
    /// </summary>
    public void UpdateGlobTimers(int time)
    {
        if (time < 10)
            timerGlobal.SetBad();
        int m = time / 60;
        int s = time % 60;
        timerGlobal.UpdateTimer(m, s);
    }
    void OnEnable()
    {
        // Handlers run in subscription order, so the column label is set before the sync fade
        // starts.
        MainScreen.OnArrivedToColumn += UpdateTextArrived;
        MainScreen.OnArrivedToColumn += StartSync;
        MainScreen.OnStartMove += UpdateTextStart;
    }
    void OnDisable()
    {
        // Unsubscribing here keeps the static MainScreen events from calling a disabled or
        // destroyed component.
        MainScreen.OnArrivedToColumn -= UpdateTextArrived;
        MainScreen.OnArrivedToColumn -= StartSync;
        MainScreen.OnStartMove -= UpdateTextStart;
    }
    void UpdateTextArrived(CN column)
    {
        // Turns the zero-based enum into a one-based label; CN.C2 (value 1) shows as "C2".
        textCurColumn.text = "C" + ((int)column+1).ToString();
    }
    void UpdateTextStart(CN column)
    {
        textCurColumn.text = string.Empty;
    }
    // -------------------- UI имитация главного экрана
    public UnityEngine.UI.Text textOnMainCameraUI;
    public UnityEngine.UI.Text textCurColumn;
    public void SetText(string _text)
    {
        textOnMainCameraUI.text = _text;
    }
    // -------------------- UI --------------------
    public UnityEngine.UI.Text textStatus;
    [Space]
    public CanvasGroup groupTrue;
    public CanvasGroup groupFalse;
    
    public CanvasGroup groupStatusBg;
    public CanvasGroup groupStatusSynch;
    public CanvasGroup groupStatusSynchLost;
    public CanvasGroup groupStatusComplete;
    public CanvasGroup groupStatusMoving;
    public UnityEngine.UI.Text textStatusMoving;

    public CanvasGroup groupLoading;
    public CanvasGroup groupOverlay;
    public void SetStatusText(string _text)
    {
        textStatus.text = _text;
    }
    /// <summary>
    /// Buttons that have been sent pointer-enter; LeaveAllButtons sends each of them pointer-exit.
    /// </summary>
    List<UnityEngine.UI.Button> buttonsactive = new List<UnityEngine.UI.Button>();
    /// <summary>
    /// The CN parameter only lets this method subscribe to OnArrivedToColumn; its value is ignored.
    /// </summary>
    public void StartSync(CN c = CN.C1)
    {
        StartCoroutine(Sync());
    }
    /// <summary>
    /// Fades the sync panel in at 2 units per second (about 0.5 s), holds it for 1 s, then fades it
    /// out together with the status background. OnSync fires only after both are hidden. The
    /// loading panel is hidden first so it does not show behind the status.
    /// </summary>
    IEnumerator Sync()
    {
        groupStatusBg.alpha = 1;
        groupLoading.gameObject.SetActive(false);
        GameManager.Instance.PlaySoundSynch();
        SetStatusText("> waiting for the command");
        groupStatusBg.gameObject.SetActive(true);
        groupStatusSynch.alpha = 0;
        groupStatusSynch.gameObject.SetActive(true);
        float t = 0f;
        while (t < 1)
        {
            t += 2f * Time.deltaTime;
            groupStatusSynch.alpha = t;
            yield return null;
        }

        // The loop can overshoot past 1 by one frame's step; this pins the final value.
        groupStatusSynch.alpha = 1;
        yield return new WaitForSeconds(1f);
        t = 1f;
        while (t > 0)
        {
            t -= 2f * Time.deltaTime;
            groupStatusSynch.alpha = t;
            groupStatusBg.alpha = t;
            yield return null;
        }
        groupStatusSynch.alpha = 0;
        groupStatusSynch.gameObject.SetActive(false);
        groupStatusBg.alpha = 0;
        groupStatusBg.gameObject.SetActive(false);

        if (OnSync != null)
            OnSync();
    }
    /// <summary>
    /// The status line shows the button name, with OFF in red rich text when the button's State is
    /// false. The success panel follows after 2 s, the failure panel after 4 s. finished picks
    /// between moving on and completing.
    /// </summary>
    public void ProgressNext(ColumnButton btn, bool status, bool finished = false)
    {
        if (!btn.State) SetStatusText("> " + btn.Name + " <color=#FF3930FF>OFF</color>");
        else SetStatusText("> " + btn.Name + " ON");
        if (status) StartCoroutine(ShowTrueMessage(finished));
        else StartCoroutine(ShowFailMessage());      
    }
    /// <summary>
    /// The commander is reset only on the last step, while the column timer bar is refilled after
    /// every success. Both happen while the panel is fully visible, before it fades out.
    /// </summary>
    IEnumerator ShowTrueMessage(bool finished)
    {
        yield return new WaitForSeconds(2f);
        GameManager.Instance.PlaySoundTrue();
        SetStatusText(string.Empty);
        groupTrue.gameObject.SetActive(true);
        groupTrue.alpha = 0;
        float t = 0f;
        while (t < 1)
        {
            t += 2f * Time.deltaTime;
            groupTrue.alpha = t;
            yield return null;
        }
        groupTrue.alpha = 1;
        yield return new WaitForSeconds(1f);
        if(finished)
            ResetCommander();
        ResetColumnTimer();
        t = 1f;
        while (t > 0)
        {
            t -= 2f * Time.deltaTime;
            groupTrue.alpha = t;
            yield return null;
        }
        groupTrue.alpha = 0;
        groupTrue.gameObject.SetActive(false);
        
        if (!finished)
        {
            SetStatusText("> waiting for the command");
            // Not the last step: the commander moves on to the next column.
            commander.StartMove();
        }
        else
        {
            // StartCoroutine runs ShowStatus up to its first yield before returning, so the
            // complete panel is already active at alpha 0 when OnComplete fires.
            StartCoroutine(ShowStatus(groupStatusComplete));
            if (OnComplete != null)
                OnComplete();
        }
    }
    void ResetCommander()
    {
        commander.Reset();
    }
    public void ResetAll()
    {
        // Stops every coroutine on this component, including pending message panels, fades and, if
        // still running, the gaze polling loop and intro screen chain.
        StopAllCoroutines();
        ResetColumnTimer();
        commander.Reset();
        timerGlobal.SetNormal();
        groupStatusBg.gameObject.SetActive(false);
        groupStatusComplete.gameObject.SetActive(false);
        groupStatusSynchLost.gameObject.SetActive(false);
        groupStatusSynch.gameObject.SetActive(false);
        groupFalse.gameObject.SetActive(false);
        groupTrue.gameObject.SetActive(false);
        // Leaves only the loading panel visible, the state ShowStatus also ends in.
        groupLoading.gameObject.SetActive(true);
    }
    /// <summary>
    /// Unlike success, failure always resets the commander and ends in the sync-lost status instead
    /// of resuming movement.
    /// </summary>
    IEnumerator ShowFailMessage()
    {
        yield return new WaitForSeconds(4f);
        GameManager.Instance.PlaySoundFalse();
        SetStatusText(string.Empty);
        groupFalse.gameObject.SetActive(true);
        groupFalse.alpha = 0;
        float t = 0f;
        while (t < 1)
        {
            t += 2f * Time.deltaTime;
            groupFalse.alpha = t;
            yield return null;
        }
        groupFalse.alpha = 1;
        yield return new WaitForSeconds(1f);
        ResetCommander();
        ResetColumnTimer();
        t = 1f;
        while (t > 0)
        {
            t -= 2f * Time.deltaTime;
            groupFalse.alpha = t;           
            yield return null;
        }
        groupFalse.alpha = 0;
        groupFalse.gameObject.SetActive(false);

        StartCoroutine(ShowStatus(groupStatusSynchLost));
        if (OnSyncLost != null)
            OnSyncLost();
    }
    /// <summary>
    /// Same outcome as a failed step, but with no delay and no failure panel.
    /// </summary>
    public void SyncLostBecauseOfColumnTime()
    {
        ResetCommander();
        ResetColumnTimer();
        StartCoroutine(ShowStatus(groupStatusSynchLost));
        if (OnSyncLost != null)
            OnSyncLost();
    }
    /// <summary>
    /// Fades the given panel and the status background in together, holds for 1 s, then fades out
    /// only the panel. The background stays active at alpha 1 behind the loading panel, which is
    /// switched on before OnStatusShowed fires.
    /// </summary>
    IEnumerator ShowStatus(CanvasGroup group)
    {
        group.alpha = 0;
        groupStatusBg.alpha = 0;
        groupStatusBg.gameObject.SetActive(true);
        group.gameObject.SetActive(true);
        float t = 0f;
        while (t < 1)
        {
            t += 2f * Time.deltaTime;
            group.alpha = t;
            groupStatusBg.alpha = t;
            yield return null;
        }
        group.alpha = 1;
        groupStatusBg.alpha = 1;
        yield return new WaitForSeconds(1f);
        t = 1f;
        while (t > 0)
        {
            t -= 2f * Time.deltaTime;
            group.alpha = t;
            yield return null;
        }
        group.alpha = 0;
        group.gameObject.SetActive(false);
        groupLoading.gameObject.SetActive(true);
        if (OnStatusShowed != null)
            OnStatusShowed();
    }

    /// <summary>
    /// Casts a ray from the centre of the player camera and, on a hit on layer 10, reuses the hit's
    /// texture coordinate as a viewport point on guiCamera. A second ray finds the GUI button drawn
    /// at that spot and pointer events are sent to it by hand. The first click on a button ends the
    /// loop.
    /// </summary>
    IEnumerator MyButtonCheck()
    {
        while (!langSelected)
        {
            Ray ray = playerCamera.ViewportPointToRay(new Vector3(0.5F, 0.5F, 0));
            RaycastHit hit;
            // Layer mask 1<<10 limits both raycasts to layer 10.
            // Nothing is selected or clicked while the game is paused (timeScale 0).
            if (Time.timeScale > 0 && Physics.Raycast(ray, out hit, Mathf.Infinity, 1<<10))
            {
                if (hit.collider.gameObject.GetComponent<UnityEngine.UI.Text>())
                {

                }
                // textureCoord is the mesh UV at the hit point, which Unity fills only for
                // MeshCollider hits. It is taken as a 0..1 viewport point, so the surface's UVs
                // must cover guiCamera's view.
                Vector3 coord = new Vector3(hit.textureCoord.x, hit.textureCoord.y, 0);
                Ray realray = guiCamera.ViewportPointToRay(coord);
                RaycastHit hitbutton;
                // A surface on the GUI layer that is not a button clears the selection too.
                if (Physics.Raycast(realray, out hitbutton, Mathf.Infinity, 1<<10) && hitbutton.collider.gameObject.GetComponent<UnityEngine.UI.Button>())
                {                  
                    // Every frame the hovered button gets exit followed by enter again; the
                    // Contains check keeps it in the list only once.
                    LeaveAllButtons();
                    UnityEngine.UI.Button btn = hitbutton.collider.gameObject.GetComponent<UnityEngine.UI.Button>();
                    curbutton = btn;
                    UnityEngine.EventSystems.PointerEventData pointer = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
                    UnityEngine.EventSystems.ExecuteEvents.Execute(btn.gameObject, pointer, UnityEngine.EventSystems.ExecuteEvents.pointerEnterHandler);
                    if(!buttonsactive.Contains(btn))
                        buttonsactive.Add(btn);
                }
                else
                {
                    LeaveAllButtons();
                    buttonsactive.Clear();
                    curbutton = null;
                }
                // GetMouseButton is true on every frame the button is held, but setting
                // langSelected ends the loop, so only one click is sent. The exit that follows
                // clears the hover state of the clicked button.
                if (Input.GetMouseButton(0))
                {
                    if (curbutton != null)
                    {
                        UnityEngine.EventSystems.PointerEventData pointer = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
                        UnityEngine.EventSystems.ExecuteEvents.Execute(curbutton.gameObject, pointer, UnityEngine.EventSystems.ExecuteEvents.pointerClickHandler);
                        langSelected = true;
                        UnityEngine.EventSystems.ExecuteEvents.Execute(curbutton.gameObject, pointer, UnityEngine.EventSystems.ExecuteEvents.pointerExitHandler);
                    }
                }
            }
            yield return null;
        }
    }
    /// <summary>
    /// Sends pointer-exit to every tracked button, without emptying the list.
    /// </summary>
    void LeaveAllButtons()
    {
        if (buttonsactive.Count != 0)
        {
            foreach (UnityEngine.UI.Button b in buttonsactive)
            {
                UnityEngine.EventSystems.PointerEventData pointer = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
                UnityEngine.EventSystems.ExecuteEvents.Execute(b.gameObject, pointer, UnityEngine.EventSystems.ExecuteEvents.pointerExitHandler);
            }
        }
    }
    /// <summary>
    /// Waits until layer 0 of the given animator is out of any transition and in its "Hide" state,
    /// then disables it and starts the intro chain: welcome, connecting, background.
    /// </summary>
    IEnumerator HideChooseLang(Animator anim)
    {
        bool finished = false;
        while (!finished)
        {
            if (!anim.IsInTransition(0))
            {
                finished = anim.GetCurrentAnimatorStateInfo(0).IsName("Hide");
            }
            yield return null;
        }
        anim.gameObject.SetActive(false);
        StartCoroutine(ShowWelcomeScreen());
    }
    IEnumerator ShowWelcomeScreen()
    {
        bool finished = false;
        guiWelcome.gameObject.SetActive(true);
        guiWelcome.SetBool("Show", true);
        while (!finished)
        {
            if (!guiWelcome.IsInTransition(0))
            {
                var state = guiWelcome.GetCurrentAnimatorStateInfo(0);
                if (state.IsName("ShowAndHide"))
                {
                    // normalizedTime reaches 1 when the state has played through once, so a value
                    // of 0.6 keeps waiting.
                    finished = (state.normalizedTime < 1f) ? false : true;
                }
            }
            yield return null;
        }
        guiWelcome.gameObject.SetActive(false);
        StartCoroutine(Connecting());
    }
    IEnumerator Connecting()
    {
        bool finished = false;
        guiConnect.gameObject.SetActive(true);
        guiConnect.SetBool("Show", true);
        while (!finished)
        {
            if (!guiConnect.IsInTransition(0))
            {
                var state = guiConnect.GetCurrentAnimatorStateInfo(0);
                if (state.IsName("Blink"))
                {
                    finished = (state.normalizedTime < 1f) ? false : true;
                }
            }
            yield return null;
        }
        guiConnect.gameObject.SetActive(false);
        StartCoroutine(HideUIBG());
    }
    IEnumerator Synch()
    {
        bool finished = false;
        uiSynch.gameObject.SetActive(true);
        uiSynch.SetBool("Show", true);
        while (!finished)
        {
            if (!uiSynch.IsInTransition(0))
            {
                var state = uiSynch.GetCurrentAnimatorStateInfo(0);
                if (state.IsName("Blink"))
                {
                    finished = (state.normalizedTime < 1f) ? false : true;
                }
            }
            yield return null;
        }
        uiSynch.gameObject.SetActive(false);
    }
    /// <summary>
    /// Activates objectBg and waits for guiBg's "Hide" state to play through. Only guiBg is
    /// switched off afterwards; objectBg stays active.
    /// </summary>
    IEnumerator HideUIBG()
    {
        bool finished = false;
        objectBg.gameObject.SetActive(true);
        guiBg.gameObject.SetActive(true);
        guiBg.SetBool("Start", true);
        while (!finished)
        {
            if (!guiBg.IsInTransition(0))
            {
                var state = guiBg.GetCurrentAnimatorStateInfo(0);
                if (state.IsName("Hide"))
                {
                    finished = (state.normalizedTime < 1f) ? false : true;
                }
            }
            yield return null;
        }
        guiBg.gameObject.SetActive(false);
    }

    public void OnGUI()
    {
    }


    /// <summary>
    /// Button currently under the gaze, or null when the GUI ray hits no button.
    /// </summary>
    UnityEngine.UI.Button curbutton;
    /// <summary>
    /// Set by the first click in MyButtonCheck and never cleared here, so gaze polling does not
    /// restart.
    /// </summary>
    bool langSelected;
    /// <summary>
    /// Starts the chooser's hide animation; HideChooseLang waits for it before showing the welcome
    /// screen.
    /// </summary>
    public void ChoosenLang(Animator anim)
    {
        anim.SetBool("Show", false);
        StartCoroutine(HideChooseLang(anim));
    }

    // Update is called once per frame
    void Update () {

    }


}
