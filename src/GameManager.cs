/*
 * Runs a timed button-order puzzle in a first-person room whose columns each hold nine buttons
 * that must be pressed in a shuffled order. Start shuffles the button names, the per-column press
 * orders and the signs, and hands each column its slice. Trigger volumes then run a loop: the room
 * centre starts a round, UISystem and UICommand events hand control back and forth between the
 * screen's commands and player input, and Update raycasts from the screen centre to select a
 * button that a click checks against the current command. A per-step timer and a global countdown
 * run only while input is open. When the global countdown reaches zero, the alarm plays if any
 * button was clicked that round, and the final ending plays otherwise. The round state is shared
 * between these steps in curColumnCN, curColumnStepNum, globalTime and the TOUCHED, ALARMSTARTED
 * and CANPAUSE flags.
 */
using Assets.Scripts.Helpers;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;
using UnityStandardAssets.ImageEffects;
using UnityEngine.Audio;

public class GameManager : MonoBehaviour {
    /// <summary>
    /// A 3 by 3 grid gives MAXSTEPS = 9, which is both the number of buttons handed to each column
    /// and the number of correct presses that finish a column.
    /// </summary>
    private const int sizeRow = 3;
    private const int sizeColumn = 3;

    private const int MAXSTEPS = sizeRow * sizeColumn;

    /// <summary>
    /// Singleton backing field, set in Awake and cleared in OnDestroy.
    /// </summary>
    private static GameManager instance;

    public UISystem uiSystem;
    public List<GameObject> buttonSigns;

    private static List<ColumnButton> buttons;

    public List<Column> columns;

    /// <summary>
    /// The enum value is cast to int to index columns, so CN values must match the order of the
    /// columns list; each round resets it to C2.
    /// </summary>
    private CN curColumnCN = CN.C2;
    private Column curColumn;

    public Transform passageCenter;

    public MainScreen mainScreen;

    public FirstPersonController controller;

    private ScreenEffectManager screenEffect;

    public LayerMask maskButtons;

    private OpenControl openControl;

    private bool canInput;

    private ColumnButton selectedBtn;

    private float paddingButtons = 0.6f;

    /// <summary>
    /// Twenty-seven names are shuffled and cut into blocks of MAXSTEPS, one block per column, so
    /// the columns list may hold at most three entries or GetRange throws; buttonSigns needs nine
    /// entries per column for the same reason.
    /// </summary>
    private List<string> btnNames = new List<string>(new string[]{ "ACCESSOR", "PARAMETER", "COROUTINE",
                                                                                            "METHOD", "ENUMERATOR", "CONSTRUCTOR",
                                                                                            "LOOP", "MODIFIER", "REFLECTION",
                                                                                            "PROPERTY", "EXPRESSION", "INTERFACE",
                                                                                            "EVENT", "STATEMENT", "CONSTANT",
                                                                                            "VARIABLE", "KEYWORD", "SIGNATURE",
                                                                                            "FUNCTION", "POINTER", "DESTRUCTOR",
                                                                                            "NAMESPACE", "REFERENCE", "OPERATOR",
                                                                                            "DELEGATE", "ITERATOR", "ARGUMENT"});

    /// <summary>
    /// Seconds allowed for each single press before CurColumnStepTime reports a lost sync.
    /// </summary>
    private int curColumnStepTime = 10;

    /// <summary>
    /// Index of the press now expected in the active column's order, from 0 to 8; it goes back to 0
    /// on each sync and when a column completes.
    /// </summary>
    private int curColumnStepNum;
    /// <summary>
    /// Each list is a permutation of button indices 0..8 giving one column's press order; GetStep
    /// reads the list that belongs to curColumnCN.
    /// </summary>
    private List<int> columnStepsC1 = new List<int>(new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8});
    private List<int> columnStepsC2 = new List<int>(new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8 });
    private List<int> columnStepsC3 = new List<int>(new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8 });

    private Coroutine curColumnStepTimeCor;
    private Coroutine globalTimeCor;

    /// <summary>
    /// Length of the round's countdown in seconds; only StartGameCor copies it into globalTime, so
    /// stopping and restarting GlobalTime resumes from what is left.
    /// </summary>
    private int globalTimeInit = 60;
    private int globalTime;

    private bool paused;

    public BlurOptimized blurMainCamera;
    public Grayscale grayMainCamera;
    public GameObject quitMessage;
    public GameObject logoScreen;

    public CanvasGroup groupCursor;
    public GameObject cursor;
    private Coroutine showCursorCor;

    /// <summary>
    /// CURLOOP counts returns through the room door, ALARMSTARTED blocks ReturnInput and a second
    /// alarm, and CANPAUSE gates the Escape key.
    /// </summary>
    private int CURLOOP;
    private bool ALARMSTARTED;
    private bool CANPAUSE = true;

    /// <summary>
    /// Set by any click on a selected button during a round; at the end of the countdown it chooses
    /// the alarm over the final ending.
    /// </summary>
    private bool TOUCHED;

    public AlarmControl alarmControl;

    public LightManager lightManager;

    public ShakeCamera shakeCamera;

    public Core core;

    /// <summary>
    /// Turned back on at the start of every round.
    /// </summary>
    public GameObject[] tempColumnColliders;

    /// <summary>
    /// Each trigger object turns itself off once fired and Trigger turns on the next one, so only
    /// one step of the room–passage loop is armed at a time.
    /// </summary>
    public GameObject tOnRoomCenter;
    public GameObject tOnPassageCenter;
    public GameObject tOnCloseDoorPassage;
    public GameObject tOnCloseDoorRoom;

    public Animator playerCameraAnimator;

    public AudioClip clipEnd;
    public AudioClip clipDone;
    public AudioClip clipTrue;
    public AudioSource music;

    public AudioSource musicThink;
    public AudioSource musicAmbient;
    private Coroutine musicAmbientCor;
    private Coroutine musicThinkCor;

    public AudioSource soundUI;
    public AudioClip clipStatusLost;
    public AudioClip clipStatusComplete;
    public AudioClip clipStatusFalse;
    public AudioClip clipStatusTrue;
    public AudioClip clipStatusSynch;
    public AudioClip clipStatusOn;
    public AudioClip clipStatusOff;

    public AudioMixer audioMixer;

    public CameraDepthControl depthControl;


    public static GameManager Instance
    {
        get { return instance; }
        private set { instance = value; }
    }

    /// <summary>
    /// Clears the singleton so Instance yields null rather than a destroyed manager.
    /// </summary>
    private void OnDestroy()
    {
        Instance = null;
    }

    public int GetCurLoop()
    {
        return CURLOOP;
    }

    public ColumnButton SelectedBtn
    {
        get
        {
            return selectedBtn;
        }

        set
        {
            selectedBtn = value;
        }
    }

    private void Awake()
    {
        // Set in Awake so it is in place before other scripts' Start methods run; OpenControl and
        // ScreenEffectManager are expected on this same GameObject.
        Instance = this;
        openControl = GetComponent<OpenControl>();
        screenEffect = GetComponent<ScreenEffectManager>();
    }

    private void Start()
    {
        // Must come before any round, because UpdateScreenCommands and GetNextButton read the
        // buttons the columns build here.
        GenerateButtons();

        musicAmbient.Play();
        Init();
    }

    private void Init()
    {
        uiSystem.ReturnFromBlack();
        // Locks and hides the system pointer; the on-screen crosshair is the separate cursor and
        // groupCursor objects.
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    /// <summary>
    /// Keeps at most one fade coroutine per music source, stopping the earlier fade so two fades
    /// never pull the same volume in opposite directions; other sources are ignored.
    /// </summary>
    private void MusicCrossFade(AudioSource audioSource, bool up = true)
    {
        if (audioSource == musicAmbient)
        {
            if (musicAmbientCor != null)
            {
                StopCoroutine(musicAmbientCor);
            }
            musicAmbientCor = StartCoroutine(MusicCrossFadeCor(musicAmbient, up));
        }
        else if (audioSource == musicThink)
        {
            if (musicThinkCor != null)
            {
                StopCoroutine(musicThinkCor);
            }
            musicThinkCor = StartCoroutine(MusicCrossFadeCor(musicThink, up));
        }

    }

    private IEnumerator MusicCrossFadeCor(AudioSource audioSource, bool up = true)
    {
        // Changes volume by 1.0 per second and clamps to exactly 1 or 0, so a full fade takes
        // about one second; it uses Time.deltaTime, so it halts while the game is paused.
        if (up)
        {
            while (audioSource.volume < 1.0f)
            {
                float inc = 1.0f * Time.deltaTime;
                if (audioSource.volume + inc < 1.0f)
                {
                    audioSource.volume += inc;
                }
                else
                {
                    audioSource.volume = 1.0f;
                }
                yield return null;
            }
        }
        else
        {
            while (audioSource.volume > 0.0f)
            {
                float inc = 1.0f * Time.deltaTime;
                if (audioSource.volume - inc > 0.0f)
                {
                    audioSource.volume -= inc;
                }
                else
                {
                    audioSource.volume = 0.0f;
                }
                yield return null;
            }
        }
        // Clears the stored handle so a later MusicCrossFade call does not stop a coroutine that
        // has already finished.
        if (audioSource == musicAmbient)
        {
            musicAmbientCor = null;
        }
        else if (audioSource == musicThink)
        {
            musicThinkCor = null;
        }
    }

    private void StartGame()
    {
        StartCoroutine(StartGameCor());
    }

    private IEnumerator StartGameCor()
    {
        // Resets all round state before anything opens, because CheckInput, GlobalTime and the
        // alarm read these values during the round.
        CANPAUSE = true;

        TOUCHED = false;

        globalTime = globalTimeInit;
        curColumnCN = CN.C2;

        core.Reset();

        uiSystem.GetCommander().HideFirstCommand();

        UpdateScreenCommands();
        uiSystem.UpdateGlobTimers(globalTime);

        foreach (GameObject collider in tempColumnColliders)
        {
            collider.SetActive(true);
        }

        lightManager.Begin();

        // The waits of 1 and 4 seconds let the screen and columns open before the first sync is
        // requested.
        yield return new WaitForSeconds(1);

        mainScreen.Open();

        foreach (Column column in columns)
        {
            column.SetFinished(false);
        }

        openControl.OpenColumns();
        openControl.SwitchWallScreensPanels(true);
        yield return new WaitForSeconds(4);
        uiSystem.StartSync(CN.C1);

        // From the second loop onwards the screen effect also shows its messages.
        if (CURLOOP > 0)
        {
            screenEffect.StartShowMessages();
        }
    }

    /// <summary>
    /// Restarts the per-step countdown from the full curColumnStepTime, stopping any earlier one
    /// first.
    /// </summary>
    private void StartCountColumnTime()
    {
        if (curColumnStepTimeCor != null)
        {
            StopCoroutine(curColumnStepTimeCor);
        }
        curColumnStepTimeCor = StartCoroutine(CurColumnStepTime());
        uiSystem.StartColumnTimer();
    }

    private void StopCountColumnTime()
    {
        if (curColumnStepTimeCor != null)
        {
            StopCoroutine(curColumnStepTimeCor);
        }
        uiSystem.StopColumnTimer();
    }

    private void StartCountGlobalTime()
    {
        if (globalTimeCor != null)
        {
            StopCoroutine(globalTimeCor);
        }
        globalTimeCor = StartCoroutine(GlobalTime());
    }

    private void StopCountGlobalTime()
    {
        if (globalTimeCor != null)
        {
            StopCoroutine(globalTimeCor);
        }
    }

    public int GetCurColumnStepNum()
    {
        return curColumnStepNum;
    }

    public int GetCurColumnStepTime()
    {
        return curColumnStepTime;
    }

    /// <summary>
    /// Wraps i modulo 9 (all three lists have the same length), so for example GetNextButton on the
    /// last step (8 + 1 = 9) gets index 0, the first button of the order; an unexpected CN falls
    /// back to the C1 order.
    /// </summary>
    public int GetStep(int i)
    {
        i %= columnStepsC1.Count;

        switch (curColumnCN)
        {
            case CN.C1:
                return columnStepsC1[i];
            case CN.C2:
                return columnStepsC2[i];
            case CN.C3:
                return columnStepsC3[i];
            default:
                return columnStepsC1[i];
        }
    }

    public ColumnButton GetNextButton()
    {
        int column = (int)curColumnCN;
        int buttonIndex = GetStep(curColumnStepNum + 1);
        return columns[column].GetButton(buttonIndex);
    }

    /// <summary>
    /// Rewinds progress to step 0 and shows the first button of the active column's order, so every
    /// new sync restarts the column from its first press.
    /// </summary>
    private void UpdateScreenCommands()
    {
        curColumnStepNum = 0;
        int column = (int)curColumnCN;
        int buttonIndex = GetStep(curColumnStepNum);
        uiSystem.UpdateScreen(columns[column].GetButton(buttonIndex), 1);
    }

    public List<string> GetBtnNames()
    {
        return btnNames;
    }

    public Column GetCurColumn()
    {
        return columns[(int)curColumnCN];
    }

    private void GenerateButtons()
    {
        // Names, press orders and signs are each shuffled twice before slicing.
        ShuffleClass.Shuffle<string>(btnNames);
        ShuffleClass.Shuffle<string>(btnNames);

        ShuffleClass.Shuffle<int>(columnStepsC1);
        ShuffleClass.Shuffle<int>(columnStepsC2);
        ShuffleClass.Shuffle<int>(columnStepsC3);

        ShuffleClass.Shuffle<int>(columnStepsC1);
        ShuffleClass.Shuffle<int>(columnStepsC2);
        ShuffleClass.Shuffle<int>(columnStepsC3);

        ShuffleClass.Shuffle<GameObject>(buttonSigns);
        // Four zeros and five ones are reshuffled after each column, so every column gets a
        // different arrangement of the same counts.
        List<int> spacings = new List<int> { 0, 0, 0, 0, 1, 1, 1, 1, 1 };
        ShuffleClass.Shuffle<int>(spacings);

        int c = 0;
        foreach (Column column in columns)
        {
            // Column c receives names and signs c*9 to c*9+8; for example the second column gets
            // entries 9 to 17.
            List<string> btns = btnNames.GetRange(c * MAXSTEPS, MAXSTEPS);
            List<GameObject> signs = buttonSigns.GetRange(c * MAXSTEPS, MAXSTEPS);
            column.GenerateButtons(btns, signs, spacings);
            c++;

            ShuffleClass.Shuffle<int>(spacings);
            ShuffleClass.Shuffle<int>(spacings);
        }
    }

    /// <summary>
    /// Fires only if no click stops it in time: music falls back to ambient, the global timer
    /// pauses, input is locked, the crosshair fades and UISystem reports the lost sync.
    /// </summary>
    private IEnumerator CurColumnStepTime()
    {
        yield return new WaitForSeconds(curColumnStepTime);
        MusicCrossFade(musicAmbient, true);
        MusicCrossFade(musicThink, false);
        StopCountGlobalTime();
        CanInput(false);
        ShowCursor(false);
        uiSystem.SyncLostBecauseOfColumnTime();
    }

    private IEnumerator GlobalTime()
    {
        // Decrements before waiting, so the display shows 59 at once for a start of 60 and reaches
        // 0 after about 59 seconds.
        while (globalTime > 0)
        {
            --globalTime;
            uiSystem.UpdateGlobTimers(globalTime);
            yield return new WaitForSeconds(1);
        }
        // With time gone, the step timer is stopped so it cannot fire a lost sync during the
        // ending.
        StopCountColumnTime();
        if (TOUCHED)
        {
            StartAlarm();
        }
        else
        {
            TrueFinishGame();
        }
    }

    private void OnEnable()
    {
        // UISystem and UICommand events are static, so unsubscribing in OnDisable keeps them from
        // calling a disabled or destroyed manager.
        UISystem.OnSyncLost += SyncLost;
        UISystem.OnSync += Synched;
        UISystem.OnComplete += ColumnFinished;
        UISystem.OnStatusShowed += CheckWhatToDo;
        UICommand.OnCommandOnPlace += ReturnInput;
    }

    private void OnDisable()
    {
        UISystem.OnSyncLost -= SyncLost;
        UISystem.OnSync -= Synched;
        UISystem.OnComplete -= ColumnFinished;
        UISystem.OnStatusShowed -= CheckWhatToDo;
        UICommand.OnCommandOnPlace -= ReturnInput;
    }

    private void SwitchColumnFrame(bool open)
    {
        // A finished column keeps its frame state.
        if (!GetCurColumn().IsFinished())
        {
            GetCurColumn().SwitchFrame(open);
        }
    }

    public void OpenColumns()
    {
        openControl.SwitchAllColumns(true);
    }

    public void SyncLost()
    {
        soundUI.clip = clipStatusLost;
        soundUI.Play();
        SwitchColumnFrame(false);
        // After a lost sync the active column's buttons are reset, and the next sync restarts its
        // order from step 0.
        GetCurColumn().ResetButtonsDelay();
    }

    public void Synched()
    {
        UpdateScreenCommands();
        SwitchColumnFrame(true);
        // When the command reaches its place, UICommand.OnCommandOnPlace calls ReturnInput, which
        // opens input and starts both timers.
        uiSystem.GetCommander().StartMove();
    }

    public void SwitchDirectionInPassage()
    {
        // A 180-degree turn about the vertical axis through passageCenter moves the player to the
        // mirrored spot facing the other way; the controller is then told so its stored rotation
        // matches the new transform.
        controller.transform.RotateAround(passageCenter.position, Vector3.up, 180.0f);
        controller.UpdateRotationAfterCodeRotate();
    }

    public void ColumnFinished()
    {
        StartCoroutine(FinishThisColumn());
    }

    private IEnumerator FinishThisColumn()
    {
        // Frame off, a one-second wait, then the core is told the column index before the column
        // is marked finished and closed.
        soundUI.clip = clipStatusComplete;
        soundUI.Play();

        GetCurColumn().SwitchFrame(false);
        yield return new WaitForSeconds(1);
        core.ColumnFinished((int)GetCurColumn().GetCN());
        GetCurColumn().SetFinished(true);
        GetCurColumn().Close();
    }

    public void PlaySoundFalse()
    {
        soundUI.clip = clipStatusFalse;
        soundUI.Play();
    }

    public void PlaySoundTrue()
    {
        soundUI.clip = clipStatusTrue;
        soundUI.Play();
    }

    public void PlaySoundSynch()
    {
        soundUI.clip = clipStatusSynch;
        soundUI.Play();
    }

    public void PlaySoundButton(bool on)
    {
        if (on)
        {
            soundUI.clip = clipStatusOn;
            soundUI.Play();
        }
        else
        {
            soundUI.clip = clipStatusOff;
            soundUI.Play();
        }
    }

    // cast a ray from center of the camera - "mouse simulation"
    private void CastRay()
    {
        // Reaches 4 units from the centre of the view against maskButtons only. At most one button
        // is selected at a time: the old one is deselected before a new one is selected, and
        // hitting anything not tagged "button", or nothing, clears the selection.
        Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 4.0f, maskButtons))
        {
            if (hit.collider.gameObject.tag == "button")
            {
                ColumnButton btn = hit.collider.gameObject.GetComponent<ColumnButton>();
                if (SelectedBtn != btn)
                {
                    if (SelectedBtn != null)
                    {
                        SelectedBtn.Selected(false);
                    }
                    SelectedBtn = btn;
                    btn.Selected(true);
                }
            }
            else if (SelectedBtn != null)
            {
                SelectedBtn.Selected(false);
                SelectedBtn = null;
            }
        }
        else if (SelectedBtn != null)
        {
            SelectedBtn.Selected(false);
            SelectedBtn = null;
        }
    }

    private void CheckInput()
    {
        // A correct press advances the step, and the ninth one (curColumnStepNum reaching 9) marks
        // the column finished and resets the step. For example, on step 8 a match gives 9 and
        // calls ProgressNext with the third argument true. A wrong press reports false without
        // changing the step.
        if (selectedBtn == uiSystem.GetCommander().GetCurCommandButton())
        {
            ++curColumnStepNum;
            if (curColumnStepNum >= MAXSTEPS)
            {
                GetCurColumn().SetFinished(true);
                uiSystem.ProgressNext(selectedBtn, true, true);
                curColumnStepNum = 0;
            }
            else
            {
                uiSystem.ProgressNext(selectedBtn, true);
            }
        }
        else
        {
            uiSystem.ProgressNext(selectedBtn, false);
        }
    }

    public void CanInput(bool val)
    {
        canInput = val;
        // Turning input off also drops the selection, and Update handles no click without a
        // selected button.
        if (!canInput && SelectedBtn != null)
        {
            SelectedBtn.Selected(false);
            SelectedBtn = null;
        }
    }

    private void ReturnInput()
    {
        // During the alarm the command arriving must not reopen input or restart the timers.
        if (ALARMSTARTED)
        {
            return;
        }
        MusicCrossFade(musicAmbient, false);
        MusicCrossFade(musicThink, true);
        ShowCursor(true);
        canInput = true;
        uiSystem.SetStatusText("> waiting for the input");
        // Both timers restart here; the step timer starts from its full length, and the global one
        // resumes from the remaining globalTime.
        StartCountColumnTime();
        StartCountGlobalTime();
    }
    
    public void CheckWhatToDo()
    {
        // Indexes 0, 1 and 2 directly, so exactly three columns are assumed.
        if (columns[0].IsFinished() && columns[1].IsFinished() && columns[2].IsFinished())
        {
            FinishGame();
        }
        else
        {
            CN newColumnCN = FindNextUnfinishedColumn();
            mainScreen.Move(newColumnCN);
            curColumnCN = newColumnCN;
        }
    }

    // find next unfinished column
    private CN FindNextUnfinishedColumn()
    {
        // Scans forward from the column after the current one, wrapping with modulo. If all others
        // are finished, it comes back to the current column. It loops forever when every column is
        // finished, which CheckWhatToDo rules out before calling it.
        bool foundNewColumn = false;
        int columnIndex = (int)curColumnCN;
        CN column = CN.C1;
        while (!foundNewColumn)
        {
            columnIndex++;
            columnIndex %= columns.Count;
            if (!columns[columnIndex].IsFinished())
            {
                column = columns[columnIndex].GetCN();
                foundNewColumn = true;
            }
        }
        return column;
    }

    private IEnumerator PlayMusicInPassage()
    {
        // A two-second delay after the passage turn before the clip plays.
        yield return new WaitForSeconds(2);
        music.clip = clipTrue;
        music.Play();
    }

    public void Trigger(TriggerHelper trigger)
    {
        switch (trigger.Type)
        {
            // Trigger chain: room centre starts a round; the close-door-passage trigger (armed by
            // FinishGameCor) closes the door and arms the passage centre; the passage centre turns
            // the player, opens the door and arms close-door-room; close-door-room closes the
            // door, arms the room centre again and counts a loop.
            case TriggerType.OnRoomCenter:
                StartGame();
                break;
            case TriggerType.OnPassageCenter:
                SwitchDirectionInPassage();
                openControl.OpenDoor();
                tOnCloseDoorRoom.SetActive(true);
                StartCoroutine(PlayMusicInPassage());
                break;
            case TriggerType.OnCloseDoorPassage:
                openControl.CloseDoor();
                tOnPassageCenter.SetActive(true);
                break;
            case TriggerType.OnCloseDoorRoom:
                openControl.CloseDoor();
                tOnRoomCenter.SetActive(true);
                CURLOOP++;
                break;
        }
        // Each trigger fires once until another case turns it back on.
        trigger.gameObject.SetActive(false);
    }

    private void FinishGame()
    {
        StartCoroutine(FinishGameCor());
    }

    private IEnumerator FinishGameCor()
    {
        // Reached when all three columns are finished; screens close, lights change after 4
        // seconds, and 4 seconds later the passage trigger is armed and the door opens.
        mainScreen.Close();
        openControl.SwitchWallScreensPanels(false);
        screenEffect.Reset();
        yield return new WaitForSeconds(4);
        lightManager.Finished();
        lightManager.PassageLightsOff();
        music.clip = clipDone;
        music.Play();
        yield return new WaitForSeconds(4);
        //on passage trigger turn on
        tOnCloseDoorPassage.SetActive(true);
        OpenDoorAndPassageLights();
    }

    private void OpenDoorAndPassageLights()
    {
        StartCoroutine(OpenDoorAndPassageLightsCor());
    }

    private IEnumerator OpenDoorAndPassageLightsCor()
    {
        // Passage lights come on 4 seconds after the door starts opening.
        openControl.OpenDoor();
        yield return new WaitForSeconds(4);
        lightManager.PassageLightsOn();

    }

    private void TrueFinishGame()
    {
        StartCoroutine(TrueFinishGameCor());
    }

    private IEnumerator TrueFinishGameCor()
    {
        // Reached when the countdown ends with no click in the round. Pause is disabled for good,
        // because this sequence ends in Application.Quit about 13.5 seconds later (2 + 5 + 0.5 + 2
        // + 4).
        CANPAUSE = false;

        depthControl.Stop();

        musicThink.Stop();
        musicAmbient.Stop();
        music.clip = clipEnd;
        music.Play();

        // cursor
        cursor.SetActive(false);

        StopCountColumnTime();
        StopCountGlobalTime();
        CanInput(false);

        openControl.SwitchAllColumnsFrames(false);
        uiSystem.ResetAll();
        mainScreen.ChangeMaterial();

        screenEffect.ShowEndMessages();

        yield return new WaitForSeconds(2);

        // Runs alongside the remaining steps and keeps widening the view until the application
        // quits.
        StartCoroutine(ChangeCameraFov());

        lightManager.StartAlarm();
        alarmControl.StartTrueEnd();

        yield return new WaitForSeconds(5);

        screenEffect.SayRejection();

        yield return new WaitForSeconds(0.5f);
        logoScreen.SetActive(true);

        yield return new WaitForSeconds(2);
        playerCameraAnimator.SetBool("TrueEnd", true);
        controller.enabled = false;

        yield return new WaitForSeconds(4);
        Application.Quit();
    }

    private IEnumerator ChangeCameraFov()
    {
        Camera cam = Camera.main;
        while (true)
        {
            // Adds 10 degrees of field of view per second, with no upper limit.
            cam.fieldOfView += 10 * Time.deltaTime;
            yield return null;
        }
    }

    private IEnumerator Alarm()
    {
        // Reached when the countdown ends after at least one click. Pause is off for about 20
        // seconds, and ALARMSTARTED keeps ReturnInput from reopening input.
        ALARMSTARTED = true;
        CANPAUSE = false;
        MusicCrossFade(musicAmbient, true);
        MusicCrossFade(musicThink, false);
        CanInput(false);
        ShowCursor(false);

        uiSystem.ResetAll();
        openControl.SwitchWallScreensPanels(false);
        openControl.SwitchAllColumnsFrames(false);
        yield return new WaitForSeconds(1);
        screenEffect.Reset();
        mainScreen.Close();
        openControl.SwitchAllColumns(false);
        // Buttons are reset on every column so the next round starts from clean columns.
        foreach (Column column in columns)
        {
            column.ResetButtons();
        }

        yield return new WaitForSeconds(6);
        alarmControl.StartAlarm();
        lightManager.StartAlarm();
        shakeCamera.StartShake();
        yield return new WaitForSeconds(13);

        // After the 1 + 6 + 13 seconds of the sequence, pause and input handling return, and two
        // seconds later the room-centre trigger is armed for a new round.
        CANPAUSE = true;
        ALARMSTARTED = false;
        yield return new WaitForSeconds(2);
        tOnRoomCenter.SetActive(true);
    }

    private void StartAlarm()
    {
        // Guards against starting the alarm sequence twice.
        if (!ALARMSTARTED)
        {
            StartCoroutine(Alarm());
        }
    }

    /// <summary>
    /// Fades the crosshair group at 2 alpha per second towards 0.8 when shown or 0.1 when hidden,
    /// so it never fully vanishes; going from 0.1 to 0.8 takes about 0.35 seconds.
    /// </summary>
    private void ShowCursor(bool show = true)
    {
        if (showCursorCor != null)
        {
            StopCoroutine(showCursorCor);
        }
        showCursorCor = StartCoroutine(ShowCursorCor(show, 0.8f));
    }

    private IEnumerator ShowCursorCor(bool show = true, float val = 0.8f)
    {
        if (show)
        {
            while (groupCursor.alpha < val)
            {
                float inc = 2.0f * Time.deltaTime;
                if (groupCursor.alpha + inc < val)
                {
                    groupCursor.alpha += inc;
                }
                else
                {
                    groupCursor.alpha = val;
                }
                yield return null;
            }
        }
        else
        {
            while (groupCursor.alpha > 0.1f)
            {
                float inc = 2.0f * Time.deltaTime;
                if (groupCursor.alpha - inc > 0.1f)
                {
                    groupCursor.alpha -= inc;
                }
                else
                {
                    groupCursor.alpha = 0.1f;
                }
                yield return null;
            }
        }
        showCursorCor = null;
    }

    public void ToBlack()
    {
        StartCoroutine(ToBlackCor());
    }

    private IEnumerator ToBlackCor()
    {
        // Mutes the master mixer group at -80 dB and freezes the controller for 3 seconds, then
        // restores both and re-arms the room-centre trigger with the pause and alarm flags
        // cleared.
        audioMixer.SetFloat("MasterVol", -80);
        uiSystem.ToBlack(true);
        controller.enabled = false;
        yield return new WaitForSeconds(3);
        audioMixer.SetFloat("MasterVol", 0);
        uiSystem.ReturnFromBlack();
        controller.enabled = true;

        CANPAUSE = true;
        ALARMSTARTED = false;
        tOnRoomCenter.SetActive(true);
    }

    private void Update()
    {
        // Raycasting, and so button selection, only happens while input is open and the game is
        // not paused.
        if (canInput && !paused)
        {
            CastRay();
        }

        if (paused)
        {
            // Q quits only while the pause screen is up.
            if (Input.GetKeyDown(KeyCode.Q))
            {
                Application.Quit();
            }
        }

        // Time.timeScale = 0 also halts every WaitForSeconds and deltaTime fade, so both
        // countdowns freeze during a pause. Escape is ignored while CANPAUSE is false, during the
        // alarm and the final ending.
        if (Input.GetKeyDown(KeyCode.Escape) && CANPAUSE)
        {
            if (!paused)
            {
                paused = true;
                Time.timeScale = 0;
                blurMainCamera.enabled = true;
                grayMainCamera.enabled = true;
                quitMessage.SetActive(true);
                audioMixer.SetFloat("MasterVol", -80);
                cursor.SetActive(false);
            }
            else
            {
                paused = false;
                Time.timeScale = 1;
                blurMainCamera.enabled = false;
                grayMainCamera.enabled = false;
                quitMessage.SetActive(false);
                // The controller's rotation is resynced on resume, as after the passage turn.
                controller.UpdateRotationAfterCodeRotate();
                audioMixer.SetFloat("MasterVol", 0);
                cursor.SetActive(true);
            }
        }

        // A click works only while a button is selected and the game is not paused, and CastRay
        // keeps a selection only while canInput is true. One press stops both timers, fades back to
        // ambient music and locks input until the command moves into place again.
        if (Input.GetMouseButtonDown(0) && !paused)
        {
            if (selectedBtn != null)
            {
                MusicCrossFade(musicAmbient, true);
                MusicCrossFade(musicThink, false);
                TOUCHED = true;
                selectedBtn.Switch();
                StopCountColumnTime();
                StopCountGlobalTime();
                ShowCursor(false);
                // CheckInput must run before CanInput(false), because CanInput clears selectedBtn,
                // which CheckInput compares and passes on.
                CheckInput();
                CanInput(false);
            }
        }
    }
}
