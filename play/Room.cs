// The host's part: builds the room in code the way the Unity scene would, wires the scripts' fields,
// runs frames of game time and takes the player's commands. Art is a blank placeholder: plain
// materials, clips and sign objects named after what they stand for.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Holds the player, the game manager and the UI built by Build, plus the named spots that the walk
/// command moves the player to.
/// </summary>
public class Room
{
    /// <summary>
    /// Command returns false for any word not listed here, and Program then prints this text again.
    /// </summary>
    public const string Help = "commands: walk <room centre|passage door|passage centre|room door|start>, look <name>, click, key <Escape|Q>, wait <seconds>";
    /// <summary>
    /// ButtonLayer becomes the game manager's ray mask 1 &lt;&lt; 8 = 256, so only the button
    /// colliders answer it. ScreenLayer 10 holds the intro screen's colliders.
    /// </summary>
    const int ButtonLayer = 8, ScreenLayer = 10;

    public GameManager game;
    public UISystem ui;
    public FirstPersonController player;

    /// <summary>
    /// Walk moves the player straight to one of these points, with no path between them. The three
    /// passage points share x = 3 and z with the trigger boxes of the same names made in Build.
    /// </summary>
    readonly Dictionary<string, Vector3> places = new Dictionary<string, Vector3>
    {
        { "start", new Vector3(0, 0, -3) },
        { "room centre", Vector3.zero },
        { "room door", new Vector3(3, 0, -4.5f) },
        { "passage door", new Vector3(3, 0, -7.5f) },
        { "passage centre", new Vector3(3, 0, -12) },
    };

    // One command line as the player types it; false when it is not known.
    public bool Command(string line)
    {
        // Splitting into at most two parts keeps names with spaces whole: "look Main Screen" gives
        // "look" and "Main Screen". A blank line gives one empty word, which falls to the default
        // case.
        string[] words = line.Trim().Split(new[] { ' ' }, 2);
        // With no argument, arg is empty, so walk finds no such place and fails.
        string arg = words.Length > 1 ? words[1].Trim() : "";
        KeyCode key;
        float seconds;
        // The command words are matched case-sensitively, while key names are parsed ignoring
        // case.
        switch (words[0])
        {
            case "walk":
                if (!places.ContainsKey(arg)) return false;
                // The player is placed directly at the point; the frame run after the switch is
                // what lets the game react to the new position.
                player.transform.position = places[arg];
                break;
            case "look":
                // Looks up the object by its scene name, such as "C2", "Core" or "Main Screen"
                // from Build.
                GameObject target = GameObject.Find(arg);
                if (target == null) return false;
                player.LookAt(target.transform.position);
                break;
            case "click":
                Engine.Click();
                break;
            case "key":
                // The true argument ignores case, so "escape" and "Escape" both give
                // KeyCode.Escape.
                if (!Enum.TryParse(arg, true, out key)) return false;
                Engine.Press(key);
                break;
            case "wait":
                if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) return false;
                // Runs Math.Round(seconds / Engine.Step) frames and stops early once the game
                // quits. Math.Round on a double rounds halves to even, so a quotient of 2.5 runs 2
                // frames. Zero or negative seconds run none and still count as a known command.
                for (int i = 0; i < Math.Round(seconds / Engine.Step) && !Engine.Quit; i++) Engine.Frame();
                return true;
            default:
                return false;
        }
        // Every command except wait ends with one frame, so its effect is processed and reported
        // before the next line is read.
        Engine.Frame();
        return true;
    }

    /// <summary>
    /// Passing false to SetParent keeps the local values, so position is relative to the parent, or
    /// to the world when parent is null.
    /// </summary>
    static GameObject Make(string name, Transform parent, Vector3 position, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = position;
        return go;
    }

    /// <summary>
    /// The object is deactivated right after creation; Build uses this for templates and for parts
    /// that the game shows later.
    /// </summary>
    static GameObject Hidden(string name, Transform parent, params Type[] components)
    {
        GameObject go = Make(name, parent, Vector3.zero, components);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Each UI element gets a RectTransform as well as T. The active flag lets notices start
    /// hidden.
    /// </summary>
    static T UI<T>(string name, Transform parent, bool active = true) where T : Component
    {
        GameObject go = Make(name, parent, Vector3.zero, typeof(RectTransform), typeof(T));
        go.SetActive(active);
        return go.GetComponent<T>();
    }

    // In place of a controller asset: the state that a bool leads to.
    static Animator Anim(GameObject go, string parameter, string whenTrue, string whenFalse = null)
    {
        // Each (parameter, value) pair maps to the state name the bool leads to, e.g. ("Open",
        // true) to "Open".
        Animator animator = go.AddComponent<Animator>();
        animator.transitions[(parameter, true)] = whenTrue;
        // With whenFalse omitted, only setting the parameter true leads anywhere, as with the
        // welcome and connecting screens.
        if (whenFalse != null) animator.transitions[(parameter, false)] = whenFalse;
        return animator;
    }

    static AudioSource Sound(string name, Transform parent)
    {
        return Make(name, parent, Vector3.zero, typeof(AudioSource)).GetComponent<AudioSource>();
    }

    /// <summary>
    /// Each material gets a name of its own, so the screen and the core can be told apart by the
    /// material they show.
    /// </summary>
    static Material Mat(string name) { return new Material(new Shader("Standard")) { name = name }; }

    static Renderer Shape(string name, Transform parent, Vector3 position, Material material)
    {
        Renderer renderer = Make(name, parent, position, typeof(Renderer)).GetComponent<Renderer>();
        renderer.material = material;
        return renderer;
    }

    static BoxCollider Box(GameObject go, Vector3 size, Vector3 center = default(Vector3), int layer = 0)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.center = center;
        // The layer is set on the whole object, so layer 0 is the default for plain colliders.
        go.layer = layer;
        return box;
    }

    // A [SerializeField] private field, wired as the scene would.
    static void Wire(object target, string field, object value)
    {
        // Type.GetField with NonPublic finds private fields declared on the object's own type
        // only. A misspelled name makes it return null, and SetValue then throws.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    static GameObject Trigger(string name, TriggerType type, Vector3 position, bool active)
    {
        // Triggers are root objects, each with a 2 x 2 x 1.5 box marked as a trigger. Only the
        // room centre's trigger starts active.
        GameObject go = Make(name, null, position, typeof(TriggerHelper));
        go.GetComponent<TriggerHelper>().Type = type;
        Box(go, new Vector3(2, 2, 1.5f)).isTrigger = true;
        go.SetActive(active);
        return go;
    }

    public static Room Build()
    {
        // Engine state is reset before anything is made.
        Engine.Reset();
        Room room = new Room();
        // The Prefabs root is hidden; it holds the templates that are copied at run time: the
        // column button, the signs, the nav dot and the message.
        Transform prefabs = Hidden("Prefabs", null).transform;

        // The player: the body with its collider, the camera and its effects as its child.
        GameObject body = Make("Player", null, room.places["start"], typeof(FirstPersonController));
        body.tag = "Player";
        // A 0.6 x 1.8 x 0.6 box whose centre is lifted by 0.9, so it spans from the feet at y 0 to
        // y 1.8.
        Box(body, new Vector3(0.6f, 1.8f, 0.6f), new Vector3(0, 0.9f, 0));
        room.player = body.GetComponent<FirstPersonController>();
        // The camera is a child at eye height 1.6, so it moves and turns with the body. The image
        // effects sit on the same object.
        GameObject eye = Make("Main Camera", body.transform, new Vector3(0, 1.6f, 0), typeof(Camera), typeof(CC_Sharpen), typeof(CC_Wiggle),
            typeof(BlurOptimized), typeof(Grayscale), typeof(DepthOfField), typeof(CameraDepthControl), typeof(ShakeCamera));
        eye.tag = "MainCamera";
        eye.GetComponent<CC_Sharpen>().shader = new Shader("Colorful/Sharpen");
        eye.GetComponent<CC_Wiggle>().shader = new Shader("Colorful/Wiggle");
        // Wiggle, blur and grayscale start off. ScreenEffectManager turns the wiggle on when
        // messages start and off in Reset.
        eye.GetComponent<CC_Wiggle>().enabled = false;
        eye.GetComponent<BlurOptimized>().enabled = false;
        eye.GetComponent<Grayscale>().enabled = false;
        // Each Update, CameraDepthControl sets this DepthOfField's focal length to the distance
        // hit at the centre of the view.
        eye.GetComponent<CameraDepthControl>().depthOfField = eye.GetComponent<DepthOfField>();

        // The column button prefab and the 27 signs.
        GameObject button = Make("Column Button", prefabs, Vector3.zero, typeof(ColumnButton));
        button.tag = "button";
        // The button's collider sits on ButtonLayer so the game manager's mask of 256 hits it.
        Box(button, new Vector3(0.5f, 0.5f, 0.1f), default(Vector3), ButtonLayer);
        ColumnButton columnButton = button.GetComponent<ColumnButton>();
        // The animator is a private field of ColumnButton, so it is set by reflection. "State"
        // true leads to On, false to Off.
        Wire(columnButton, "animator", Anim(button, "State", "On", "Off"));
        columnButton.buttonBackOn = Make("Back On", button.transform, Vector3.zero);
        columnButton.buttonBackOff = Hidden("Back Off", button.transform);
        columnButton.buttonSignPlace = Make("Sign Place", button.transform, Vector3.zero);
        columnButton.buttonLightOn = Hidden("Light On", button.transform);
        columnButton.buttonLightOff = Make("Light Off", button.transform, Vector3.zero);
        columnButton.sound = Sound("Button Sound", button.transform);
        columnButton.clipOn = new AudioClip("switch on");
        columnButton.clipOff = new AudioClip("switch off");
        // 27 signs match three columns of nine buttons, since each Column.GenerateButtons reads
        // nine entries.
        List<GameObject> signs = Enumerable.Range(1, 27).Select(i => Make("Sign " + i, prefabs, Vector3.zero)).ToList();

        // Three columns around the room centre, their buttons within reach of it.
        List<Column> columns = new List<Column>();
        Transform[] screenPlaces = new Transform[3];
        // Columns stand left, ahead and right of the room centre, at height 1.6.
        Vector3[] columnPositions = { new Vector3(-3, 1.6f, 0), new Vector3(0, 1.6f, 3), new Vector3(3, 1.6f, 0) };
        for (int i = 0; i < 3; i++)
        {
            GameObject go = Make("C" + (i + 1), null, columnPositions[i], typeof(Column));
            // The yaw is 90, 180 and 270 degrees for C1, C2 and C3.
            go.transform.rotation = Quaternion.Euler(0, 90 + 90 * i, 0);
            Column column = go.GetComponent<Column>();
            // CN is cast from the loop index, so column i and screenPlaces[i] match. MainScreen
            // looks up its place with (int)column.
            column.cn = (CN)i;
            column.buttonPrefab = button;
            column.frame = Hidden("Frame C" + (i + 1), go.transform);
            column.animator = Anim(go, "Open", "Open", "Closed");
            columns.Add(column);
            // Two thirds of the way from the centre to the column and 1.2 higher. For C1 at (-3,
            // 1.6, 0) this gives (-2, about 2.27, 0).
            screenPlaces[i] = Make("Screen Place C" + (i + 1), null, columnPositions[i] * (2f / 3) + new Vector3(0, 1.2f, 0)).transform;
            // The place takes the column's turn; MainScreen copies it on arrival.
            screenPlaces[i].rotation = go.transform.rotation;
        }

        // The main screen starts at C2's place, index 1.
        GameObject screen = Make("Main Screen", null, screenPlaces[1].position, typeof(MainScreen), typeof(Renderer));
        MainScreen mainScreen = screen.GetComponent<MainScreen>();
        mainScreen.animator = Anim(screen, "Open", "Open", "Closed");
        mainScreen.screenRenderer = screen.GetComponent<Renderer>();
        mainScreen.screenRenderer.material = Mat("screen");
        mainScreen.endMaterial = Mat("screen end");
        mainScreen.places = screenPlaces;

        Core core = Make("Core", null, new Vector3(0, 3, 0), typeof(Core)).GetComponent<Core>();
        core.redMat = Mat("core red");
        core.blueMat = Mat("core blue");
        // Three core pieces at local x -0.5, 0 and 0.5, all with the red material at first.
        core.coreColumns = Enumerable.Range(0, 3).Select(i => Shape("Core C" + (i + 1), core.transform, new Vector3(i * 0.5f - 0.5f, 0, 0), core.redMat)).ToArray();

        LightManager lights = Make("Lights", null, Vector3.zero, typeof(LightManager)).GetComponent<LightManager>();
        lights.passageLightOn = Mat("passage light on");
        lights.passageLightOff = Mat("passage light off");
        // Five passage lights at x 3, height 2.5 and z -7.5, -9, -10.5, -12 and -13.5, all showing
        // the off material.
        lights.passageLights = Enumerable.Range(1, 5).Select(i => Shape("Passage Light " + i, lights.transform, new Vector3(3, 2.5f, -6 - 1.5f * i), lights.passageLightOff)).ToList();
        // Here the parameter is "Off": true leads to the Off state and false back to On.
        lights.roomLightTopAnimator = Anim(Make("Room Light Top", lights.transform, new Vector3(0, 4, 0)), "Off", "Off", "On");
        lights.roomLightsAnimators = Enumerable.Range(1, 3).Select(i => Anim(Make("Alarm Light " + i, lights.transform, Vector3.zero), "Alarm", "Alarm", "Idle")).ToArray();

        AlarmControl alarm = Make("Alarm", null, Vector3.zero, typeof(AlarmControl)).GetComponent<AlarmControl>();
        alarm.alarm = Sound("Alarm Siren", alarm.transform);
        alarm.clipAlarm = new AudioClip("alarm");
        alarm.clipTrueEnd = new AudioClip("true end alarm");

        // The door stands at z -6, between the room door trigger at -4.5 and the passage door
        // trigger at -7.5. OpenControl drives its "Open" bool.
        GameObject door = Make("Door", null, new Vector3(3, 1, -6));
        Anim(door, "Open", "Open", "Closed");

        // The screens' UI.
        Transform canvas = Make("Canvas", null, Vector3.zero, typeof(RectTransform)).transform;
        UISystem ui = Make("UI", canvas, Vector3.zero, typeof(UISystem)).GetComponent<UISystem>();
        room.ui = ui;
        ui.playerCamera = eye.GetComponent<Camera>();
        ui.textOnMainCameraUI = UI<Text>("Main Screen Text", canvas);
        ui.textCurColumn = UI<Text>("Column Label", canvas);
        ui.textStatus = UI<Text>("Status", canvas);
        ui.groupTrue = UI<CanvasGroup>("TRUE notice", canvas, false);
        ui.groupFalse = UI<CanvasGroup>("FALSE notice", canvas, false);
        ui.groupStatusBg = UI<CanvasGroup>("Status Background", canvas, false);
        ui.groupStatusSynch = UI<CanvasGroup>("SYNC notice", canvas, false);
        ui.groupStatusSynchLost = UI<CanvasGroup>("SYNC LOST notice", canvas, false);
        ui.groupStatusComplete = UI<CanvasGroup>("COMPLETE notice", canvas, false);
        ui.groupStatusMoving = UI<CanvasGroup>("Moving notice", canvas, false);
        ui.textStatusMoving = UI<Text>("Moving Text", ui.groupStatusMoving.transform);
        // Only Loading and Black Overlay start visible among the canvas groups.
        ui.groupLoading = UI<CanvasGroup>("Loading", canvas);
        ui.groupOverlay = UI<CanvasGroup>("Black Overlay", canvas);

        UICommander commander = UI<UICommander>("Commander", canvas);
        ui.commander = commander;
        commander.curCommand = Card("Command Card 1", commander.transform, 0);
        // The second card sits 512 to the right of the first.
        commander.nextCommand = Card("Command Card 2", commander.transform, 512);
        commander.nav = UI<UINav>("Nav", commander.transform);
        // The nav dot is a template under Prefabs.
        commander.nav.imagePoint = UI<Image>("Nav Dot", prefabs);
        ui.timerColumn = UI<UITimeColumn>("Step Bar", canvas);
        ui.timerColumn.img = UI<Image>("Step Bar Fill", ui.timerColumn.transform);
        UITimer timer = UI<UITimer>("Global Timer", canvas);
        ui.timerGlobal = timer;
        timer.textMin = UI<Text>("Timer Minutes", timer.transform);
        timer.textDiv = UI<Text>("Timer Colon", timer.transform);
        // Only the colon is fixed; the timer fills in the minutes and seconds.
        timer.textDiv.text = ":";
        timer.textSec = UI<Text>("Timer Seconds", timer.transform);
        timer.normal = Color.white;
        timer.bad = Color.red;

        // The intro screen: a surface in the room, and the GUI that a camera of its own sees on it: the
        // chooser's panel with the language button in front of it.
        Box(Make("Intro Screen", null, new Vector3(-2, 1.6f, -5.9f)), new Vector3(2, 1.2f, 0.05f), default(Vector3), ScreenLayer);
        // The intro GUI sits 100 below the room, seen only through its own camera.
        Transform gui = Make("Intro GUI", null, new Vector3(0, -100, 0)).transform;
        ui.guiCamera = Make("GUI Camera", gui, Vector3.zero, typeof(Camera)).GetComponent<Camera>();
        GameObject chooser = Make("Language Chooser", gui, new Vector3(0, 0, 2));
        Animator chooserAnimator = Anim(chooser, "Show", "Show", "Hide");
        Box(chooser, new Vector3(2, 1.2f, 0.05f), new Vector3(0, 0, 0.1f), ScreenLayer);
        GameObject language = Make("Language Button", chooser.transform, Vector3.zero, typeof(Button));
        Box(language, new Vector3(1, 0.5f, 0.05f), default(Vector3), ScreenLayer);
        // Clicking the language button hands the chooser's animator to UISystem.ChoosenLang.
        language.GetComponent<Button>().onClick.AddListener(() => ui.ChoosenLang(chooserAnimator));
        ui.guiWelcome = Anim(Hidden("Welcome", gui), "Show", "ShowAndHide");
        ui.guiConnect = Anim(Hidden("Connecting", gui), "Show", "Blink");
        ui.uiSynch = Anim(Hidden("Synch", gui), "Show", "Blink");
        ui.guiBg = Anim(Hidden("GUI Background", gui), "Start", "Hide");
        ui.objectBg = Anim(Hidden("Object Background", gui), "Start", "Hide");

        // Messages on the screen.
        UIMessage message = UI<UIMessage>("Message", prefabs);
        // The message template under Prefabs gets a CanvasGroup. ScreenEffectManager copies it and
        // calls Init with colour 0 for blue or 1 for red.
        message.gameObject.AddComponent<CanvasGroup>();
        message.text = UI<Text>("Message Text", message.transform);
        message.text.gameObject.AddComponent<ContentSizeFitter>();
        message.bg = UI<Image>("Message Background", message.transform).rectTransform;
        message.colorBlue = Color.blue;
        message.colorRed = Color.red;

        // Three labels with leader lines to the core's columns, as a camera in front of the core sees them.
        UIScreenTextPlacer labels = UI<UIScreenTextPlacer>("Labels", canvas);
        // The core camera stands 4 in front of the core at the same height of 3.
        labels.cameraRender = Make("Core Camera", null, new Vector3(0, 3, -4), typeof(Camera)).GetComponent<Camera>();
        // These arrays line up by index, one entry for each core piece.
        labels.targets = core.coreColumns.Select(c => c.transform).ToArray();
        labels.targetsText = core.coreColumns.Select(c => Make("Label Point " + c.name, c.transform, new Vector3(0, 1, 0)).transform).ToArray();
        labels.texts = core.coreColumns.Select(c => UI<Text>("Label " + c.name, labels.transform).rectTransform).ToArray();
        labels.linesPos = core.coreColumns.Select(c => UI<Image>("Line " + c.name, labels.transform).rectTransform).ToArray();
        labels.destsPos = core.coreColumns.Select(c => UI<Image>("Line End " + c.name, labels.transform).rectTransform).ToArray();
        // The line ends go to x 400, 960 and 1520, all at y 900.
        for (int i = 0; i < 3; i++) labels.destsPos[i].anchoredPosition = new Vector2(400 + 560 * i, 900);
        labels.startPos = UI<Image>("Lines Start", labels.transform).rectTransform;
        labels.destPos = UI<Image>("Lines End", labels.transform).rectTransform;

        // The game manager beside its open control and screen effects.
        GameObject manager = Make("Game Manager", null, Vector3.zero, typeof(GameManager), typeof(OpenControl), typeof(ScreenEffectManager));
        GameManager game = manager.GetComponent<GameManager>();
        room.game = game;
        OpenControl open = manager.GetComponent<OpenControl>();
        // The three wall panels start hidden; OpenControl switches all of them together.
        open.wallScreensPanels = Enumerable.Range(1, 3).Select(i => Hidden("Wall Panel " + i, canvas)).ToArray();
        open.doorAnimator = door.GetComponent<Animator>();
        ScreenEffectManager effects = manager.GetComponent<ScreenEffectManager>();
        effects.messagePrefab = message;
        effects.messagePlace = UI<RectTransform>("Message Area", canvas);
        effects.wiggle = eye.GetComponent<CC_Wiggle>();
        effects.voice = Sound("Voice", manager.transform);
        effects.clipRejection = new AudioClip("rejection");

        game.uiSystem = ui;
        game.buttonSigns = signs;
        game.columns = columns;
        game.mainScreen = mainScreen;
        game.controller = room.player;
        // 1 << 8 = 256, the mask for ButtonLayer alone.
        game.maskButtons = 1 << ButtonLayer;
        game.blurMainCamera = eye.GetComponent<BlurOptimized>();
        game.grayMainCamera = eye.GetComponent<Grayscale>();
        game.quitMessage = Hidden("Quit Message", canvas);
        game.logoScreen = Hidden("Logo", canvas);
        game.groupCursor = UI<CanvasGroup>("Cursor", canvas);
        game.cursor = game.groupCursor.gameObject;
        game.alarmControl = alarm;
        game.lightManager = lights;
        game.shakeCamera = eye.GetComponent<ShakeCamera>();
        game.core = core;
        // Each column gets a hidden child object named as its guard.
        game.tempColumnColliders = columns.Select(c => Hidden("Column Guard " + c.name, c.transform)).ToArray();
        // The four triggers stand at the walk points of the same names, at height 1.
        game.tOnRoomCenter = Trigger("Room Centre", TriggerType.OnRoomCenter, new Vector3(0, 1, 0), true);
        game.tOnPassageCenter = Trigger("Passage Centre", TriggerType.OnPassageCenter, new Vector3(3, 1, -12), false);
        game.tOnCloseDoorPassage = Trigger("Passage Door", TriggerType.OnCloseDoorPassage, new Vector3(3, 1, -7.5f), false);
        game.tOnCloseDoorRoom = Trigger("Room Door", TriggerType.OnCloseDoorRoom, new Vector3(3, 1, -4.5f), false);
        game.passageCenter = game.tOnPassageCenter.transform;
        // Only a true "TrueEnd" leads anywhere; nothing maps the false value.
        game.playerCameraAnimator = Anim(eye, "TrueEnd", "TrueEnd");
        game.clipEnd = new AudioClip("end");
        game.clipDone = new AudioClip("done");
        game.clipTrue = new AudioClip("true");
        game.music = Sound("Music", manager.transform);
        game.musicThink = Sound("Music Think", manager.transform);
        // Think music starts silent but looping, and plays from the start.
        game.musicThink.volume = 0;
        game.musicThink.loop = true;
        game.musicThink.playOnAwake = true;
        game.musicThink.clip = new AudioClip("think");
        game.musicAmbient = Sound("Music Ambient", manager.transform);
        game.musicAmbient.loop = true;
        game.musicAmbient.clip = new AudioClip("ambient");
        game.soundUI = Sound("UI Sound", manager.transform);
        game.clipStatusLost = new AudioClip("status lost");
        game.clipStatusComplete = new AudioClip("status complete");
        game.clipStatusFalse = new AudioClip("status false");
        game.clipStatusTrue = new AudioClip("status true");
        game.clipStatusSynch = new AudioClip("status sync");
        game.clipStatusOn = new AudioClip("status on");
        game.clipStatusOff = new AudioClip("status off");
        game.audioMixer = new AudioMixer { name = "Master" };
        game.depthControl = eye.GetComponent<CameraDepthControl>();
        return room;
    }

    // A command card: the command's name and the switch that shows the state it asks for.
    static UICommand Card(string name, Transform parent, float x)
    {
        UICommand card = UI<UICommand>(name, parent);
        card.transform.localPosition = new Vector3(x, 0, 0);
        // Both card fields are private, so they are set by reflection. The text object is named
        // "switch".
        Wire(card, "textName", UI<Text>("switch", card.transform));
        Wire(card, "switcher", UI<RectTransform>("Switcher", card.transform));
        return card;
    }
}
