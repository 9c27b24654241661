/*
 * Plays the game through a built room and checks what it did through the engine's report log, the
 * UI objects and the game's own state. xUnit makes a new instance for each test, so each test gets
 * its own Room from the field initializer, and the constructor runs one frame before the test
 * body. Commands such as walk, look, click, key and wait go through room.Command and must each
 * return true. Reports are matched by the end of a log line, so a test can check both whether
 * something happened and in what order.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is one static world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One short test for each thing the game does, played in the start's room the way the start drives
// it, then the rules that these rest on.
public class GameTests
{
    /// <summary>
    /// Field initializers run before the constructor body, so the room exists when game and ui are
    /// read from it.
    /// </summary>
    readonly Room room = Room.Build();
    readonly GameManager game;
    readonly UISystem ui;

    public GameTests()
    {
        game = room.game;
        ui = room.ui;
        // One frame runs before any test body, so every test starts from the state after the first
        // frame, not straight after building.
        Engine.Frame();
    }

    void Do(params string[] commands)
    {
        // The command itself is the assertion message, so a failure names the command that was
        // refused.
        foreach (string command in commands) Assert.True(room.Command(command), command);
    }

    void WaitUntil(Func<bool> done, float seconds)
    {
        // The condition is checked before each frame, so a condition already true costs no frames.
        // Time is counted in simulated seconds of Engine.Step each, and the test fails if the
        // condition is still false when the limit runs out.
        for (float t = 0; t < seconds && !done(); t += Engine.Step) Engine.Frame();
        Assert.True(done());
    }

    /// <summary>
    /// Gives the index of the first log line that ends with the report, or -1 if there is none.
    /// Order checks therefore compare first occurrences.
    /// </summary>
    static int At(string report) { return Engine.Log.FindIndex(line => line.EndsWith(report)); }
    static bool Said(string report) { return At(report) >= 0; }
    ColumnButton Current { get { return ui.GetCommander().GetCurCommandButton(); } }
    /// <summary>
    /// Input is ready only when the status text equals this exact string.
    /// </summary>
    void WaitForInput() { WaitUntil(() => ui.textStatus.text == "> waiting for the input", 30); }

    void StartRound()
    {
        Do("walk room centre");
        WaitForInput();
    }

    /// <summary>
    /// A right press means looking at the button the commander currently asks for, by name, and
    /// clicking it.
    /// </summary>
    void PressRight() { Do("look " + Current.Name, "click"); }

    /// <summary>
    /// The tests expect -80 while the game is paused or faded to black and 0 otherwise.
    /// </summary>
    static float Mixer(GameManager game)
    {
        float volume;
        game.audioMixer.GetFloat("MasterVol", out volume);
        return volume;
    }

    [Fact]
    public void StartDealsShuffledButtonsAndFadesIn()
    {
        // Collects the nine buttons of every column in order. Twenty-seven distinct names means no
        // name is repeated across the columns.
        string[] names = game.columns.SelectMany(c => Enumerable.Range(0, 9).Select(i => c.GetButton(i).Name)).ToArray();
        Assert.Equal(27, names.Distinct().Count());
        // The first column must not come out in this fixed order.
        Assert.NotEqual(new[] { "ACCESSOR", "PARAMETER", "COROUTINE", "METHOD", "ENUMERATOR", "CONSTRUCTOR", "LOOP", "MODIFIER", "REFLECTION" }, names.Take(9));
        // Exactly five of the nine buttons start switched on in every column.
        Assert.All(game.columns, c => Assert.Equal(5, Enumerable.Range(0, 9).Count(i => c.GetButton(i).State)));
        Assert.Equal(1, game.columns[0].GetButton(0).buttonSignPlace.transform.childCount);
        Assert.True(game.musicAmbient.isPlaying);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        // By 1.1 s the fade-in is over and the overlay is switched off.
        Do("wait 1.1");
        Assert.False(ui.groupOverlay.gameObject.activeSelf);
    }

    [Fact]
    public void RoomCentreStartsARound()
    {
        StartRound();
        // A round starts with one minute on the global timer.
        Assert.True(Said("Global Timer/Timer Minutes: 01") && Said("Global Timer/Timer Seconds: 00"));
        Assert.True(Said("animator Lights/Room Light Top: Off = False"));
        Assert.True(Said("animator Main Screen: Open = True") && Said("animator C3: Open = True"));
        Assert.True(Said("shown Canvas/Wall Panel 1") && Said("shown Canvas/SYNC notice"));
        // The first command is the current column's button at step 0 of the step order.
        Assert.Equal(game.GetCurColumn().GetButton(game.GetStep(0)), Current);
        Assert.True(Said("switch: " + Current.Name));
        Do("wait 2");
        Assert.True(int.Parse(ui.timerGlobal.textSec.text) < 59);
        // After two seconds both the global seconds and the column timer bar have gone down.
        Assert.True(ui.timerColumn.img.rectTransform.sizeDelta.x < 450);
    }

    [Fact]
    public void GazeWithinReachLightsAButton()
    {
        StartRound();
        ColumnButton button = game.GetCurColumn().GetButton(0);
        Do("look " + button.Name);
        Assert.True(button.buttonLightOn.activeSelf);
        Do("look Intro Screen");
        Assert.False(button.buttonLightOn.activeSelf);
        // From the start position the same gaze lights nothing, so a button lights only when the
        // player is close enough.
        Do("walk start", "look " + button.Name);
        Assert.False(button.buttonLightOn.activeSelf);
    }

    [Fact]
    public void RightPressSwitchesAndBringsTheNextCommand()
    {
        StartRound();
        ColumnButton button = Current;
        bool before = button.State;
        PressRight();
        Assert.Equal(!before, button.State);
        // The status reads "> NAME ON" after switching on, and "> NAME" followed by a red OFF
        // after switching off.
        Assert.Equal("> " + button.Name + (before ? " <color=#FF3930FF>OFF</color>" : " ON"), ui.textStatus.text);
        Assert.True(Said("sound " + button.Name + "/Button Sound: switch " + (before ? "off" : "on")));
        WaitForInput();
        Assert.True(Said("shown Canvas/TRUE notice"));
        Assert.Equal(game.GetCurColumn().GetButton(game.GetStep(1)), Current);
        // After one right press the second element of the navigation row is 12 wide.
        Assert.Equal(12, ui.commander.nav.transform.GetChild(1).GetComponent<Image>().rectTransform.sizeDelta.x);
    }

    [Fact]
    public void NineRightPressesCompleteTheColumn()
    {
        StartRound();
        // Nine right presses, each followed by waiting for input, cover the nine buttons of the
        // round's column, which is columns[1] here.
        for (int i = 0; i < 9; i++)
        {
            PressRight();
            WaitForInput();
        }
        Assert.True(Said("shown Canvas/COMPLETE notice") && Said("animator C2: Open = False"));
        // The core column that belongs to the finished column turns blue, and play moves on to C3
        // at step 0.
        Assert.Equal(game.core.blueMat, game.core.coreColumns[1].material);
        Assert.True(game.columns[1].IsFinished());
        Assert.Equal(CN.C3, game.GetCurColumn().GetCN());
        Assert.Equal("C3", ui.textCurColumn.text);
        Assert.Equal(0, game.GetCurColumnStepNum());
    }

    [Fact]
    public void WrongPressLosesTheSync()
    {
        StartRound();
        // The button at step 1 is wrong while the button at step 0 is the one asked for.
        ColumnButton wrong = game.GetCurColumn().GetButton(game.GetStep(1));
        bool start = wrong.State;
        // The wrong press switches the button at once, but the FALSE notice comes only between 3.9
        // and 4.1 s after the click.
        Do("look " + wrong.Name, "click", "wait 3.9");
        Assert.Equal(!start, wrong.State);
        Assert.False(Said("shown Canvas/FALSE notice"));
        Do("wait 0.2");
        Assert.True(Said("shown Canvas/FALSE notice"));
        WaitUntil(() => Said("shown Canvas/SYNC LOST notice"), 3);
        Assert.False(game.columns[1].frame.activeSelf);
        // Some time after the sync is lost, the wrongly pressed button is set back to its earlier
        // state.
        Do("wait 1.1");
        Assert.Equal(start, wrong.State);
        WaitUntil(() => ui.textCurColumn.text == "C3", 5);
    }

    [Fact]
    public void NoPressInTenSecondsLosesTheSync()
    {
        StartRound();
        // The limit for a press lies between 9.9 and 10.1 s; losing the sync without any press
        // shows no FALSE notice.
        Do("wait 9.9");
        Assert.False(Said("shown Canvas/SYNC LOST notice"));
        Do("wait 0.2");
        Assert.True(Said("shown Canvas/SYNC LOST notice"));
        Assert.False(Said("shown Canvas/FALSE notice"));
        Assert.False(game.columns[1].frame.activeSelf);
        WaitUntil(() => ui.textCurColumn.text == "C3", 5);
    }

    [Fact]
    public void GlobalTimeRunOutAfterAPressSetsOffTheAlarm()
    {
        StartRound();
        PressRight();
        string seconds = ui.timerGlobal.textSec.text;
        // After a right press the global seconds stay the same for the next three seconds.
        Do("wait 3");
        Assert.Equal(seconds, ui.timerGlobal.textSec.text);
        // The seconds turn red only once fewer than ten remain, and the alarm follows.
        WaitUntil(() => ui.timerGlobal.textSec.color.Equals(Color.red), 150);
        Assert.True(int.Parse(ui.timerGlobal.textSec.text) < 10);
        WaitUntil(() => Said("sound Alarm/Alarm Siren: alarm"), 30);
        Assert.True(Said("hidden Canvas/Wall Panel 1") && Said("animator C1: Open = False") && Said("animator Main Screen: Open = False"));
        Assert.True(game.lightManager.roomLightsAnimators[0].GetBool("Alarm"));
        // During the alarm the camera is off its 1.6 height.
        Assert.NotEqual(1.6f, Camera.main.transform.localPosition.y);
        // Escape does not pause in the first part of the alarm, but it does 13.1 s later.
        // Unpausing then lets the game reset, and 2.1 s later the global timer shows one minute
        // again.
        Do("key Escape");
        Assert.Equal(1, Time.timeScale);
        Do("wait 13.1", "key Escape");
        Assert.Equal(0, Time.timeScale);
        Do("key Escape", "wait 2.1");
        Assert.Equal("01", ui.timerGlobal.textMin.text);
    }

    [Fact]
    public void NoPressEverLeadsToTheTrueEnding()
    {
        Do("walk room centre");
        // With no press at all the game ends by quitting within 200 simulated seconds.
        WaitUntil(() => Engine.Quit, 200);
        Assert.True(Said("sound Game Manager/Music: end") && Said("sound Game Manager/Voice: rejection"));
        Assert.Equal(game.mainScreen.endMaterial, game.mainScreen.screenRenderer.material);
        Assert.True(Said("Message(Clone)/Message Text: > no input received"));
        Assert.True(Camera.main.fieldOfView > 60);
        Assert.True(Said("animator Lights/Alarm Light 1: Alarm = True"));
        // The logo must be shown before the camera's TrueEnd animation starts.
        Assert.True(At("shown Canvas/Logo") < At("animator Player/Main Camera: TrueEnd = True"));
    }

    [Fact]
    public void ThreeCompleteColumnsOpenTheDoor()
    {
        StartRound();
        for (int i = 0; i < 27; i++)
        {
            // StartRound has already waited for the first input, so only the later presses wait.
            if (i > 0) WaitForInput();
            PressRight();
        }
        WaitUntil(() => Said("animator Door: Open = True"), 30);
        Assert.True(Said("animator Main Screen: Open = False") && Said("animator Lights/Room Light Top: Off = True"));
        Assert.True(Said("sound Game Manager/Music: done"));
        LightManager lights = game.lightManager;
        // The passage lights come on one at a time: after 4.1 s the first is on and the fifth
        // still off, and after two more seconds all are on.
        Do("wait 4.1");
        Assert.Equal(lights.passageLightOn, lights.passageLights[0].material);
        Assert.Equal(lights.passageLightOff, lights.passageLights[4].material);
        Do("wait 2");
        Assert.All(lights.passageLights, l => Assert.Equal(lights.passageLightOn, l.material));
    }

    [Fact]
    public void ThePassageLeadsBackIntoTheRoom()
    {
        // Marks every column finished and lets the game react, instead of playing the 27 presses.
        foreach (Column column in game.columns) column.SetFinished(true);
        game.CheckWhatToDo();
        WaitUntil(() => game.tOnCloseDoorPassage.activeSelf, 10);
        Animator door = game.GetComponent<OpenControl>().doorAnimator;
        Do("walk passage door");
        Assert.False(door.GetBool("Open"));
        Vector3 forward = room.player.transform.forward;
        Do("walk passage centre", "wait 2.1");
        // Standing in the passage centre for 2.1 s turns the player to face the other way and
        // opens the door again.
        Assert.True(Vector3.Distance(forward * -1, room.player.transform.forward) < 0.01f);
        Assert.True(door.GetBool("Open"));
        Assert.True(Said("sound Game Manager/Music: true"));
        Do("walk room door");
        Assert.False(door.GetBool("Open"));
        // Walking back through the room door closes it and counts one loop; the next round then
        // reports signal noise.
        Assert.Equal(1, game.GetCurLoop());
        Do("walk room centre");
        WaitUntil(() => Said("Message(Clone)/Message Text: > signal noise detected"), 15);
    }

    [Fact]
    public void EscapePausesAndQQuits()
    {
        StartRound();
        string seconds = ui.timerGlobal.textSec.text;
        ColumnButton button = Current, other = game.GetCurColumn().GetButton(game.GetStep(1));
        bool state = button.State;
        // Q does not quit while the game runs. Escape pauses it, and the global seconds stay the
        // same through three seconds of pause.
        Do("look " + button.Name, "key Q", "key Escape", "wait 3");
        Assert.False(Engine.Quit);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(seconds, ui.timerGlobal.textSec.text);
        Assert.True(game.blurMainCamera.enabled && game.grayMainCamera.enabled && game.quitMessage.activeSelf);
        Assert.Equal(-80, Mixer(game));
        // While paused a click switches nothing and a gaze lights nothing.
        Do("click", "look " + other.Name);
        Assert.Equal(state, button.State);
        Assert.False(other.buttonLightOn.activeSelf);
        Do("key Escape");
        Assert.Equal(1, Time.timeScale);
        Assert.False(game.blurMainCamera.enabled);
        Assert.Equal(0, Mixer(game));
        // Q quits only after Escape has paused the game.
        Do("key Escape", "key Q");
        Assert.True(Engine.Quit);
    }

    [Fact]
    public void ToBlackFadesOutAndBack()
    {
        // By the time ToBlack is called, the player has left the room centre.
        Do("walk room centre", "wait 1", "walk start");
        game.ToBlack();
        Assert.True(ui.groupOverlay.gameObject.activeSelf);
        Assert.False(room.player.enabled);
        Assert.Equal(-80, Mixer(game));
        // The player stays disabled for between 2.9 and 3.1 s, then is enabled again, and the
        // overlay is gone 1.1 s later.
        Do("wait 2.9");
        Assert.False(room.player.enabled);
        Do("wait 0.2");
        Assert.True(room.player.enabled && game.tOnRoomCenter.activeSelf);
        Assert.Equal(0, Mixer(game));
        Do("wait 1.1");
        Assert.False(ui.groupOverlay.gameObject.activeSelf);
    }

    [Fact]
    public void LanguageButtonOpensTheIntroScreens()
    {
        Do("look C1", "click", "wait 1", "look Intro Screen", "key Escape", "click", "key Escape");
        // From the button onto the chooser's panel beside it.
        room.player.LookAt(GameObject.Find("Intro Screen").transform.position + new Vector3(0.4f, 0, 0));
        Do("click", "wait 1");
        Assert.False(Said("hidden Intro GUI/Language Chooser"));
        Do("look Intro Screen", "click");
        WaitUntil(() => Said("hidden Intro GUI/GUI Background"), 5);
        string[] order = { "hidden Intro GUI/Language Chooser", "shown Intro GUI/Welcome", "hidden Intro GUI/Welcome",
                           "shown Intro GUI/Connecting", "hidden Intro GUI/Connecting", "shown Intro GUI/GUI Background", "hidden Intro GUI/GUI Background" };
        // Sorting the reports by their first place in the log must give the listed order, so the
        // screens came and went in this sequence.
        Assert.Equal(order.OrderBy(At), order);
    }

    [Fact]
    public void MessagesShowPaddedAndResetRemovesThem()
    {
        ScreenEffectManager effects = game.GetComponent<ScreenEffectManager>();
        effects.StartShowMessages();
        Do("wait 7");
        Transform area = effects.messagePlace;
        UIMessage message = area.GetChild(0).GetComponent<UIMessage>();
        Color color = message.bg.GetComponent<Image>().color;
        Assert.True(color.Equals(message.colorBlue) || color.Equals(message.colorRed));
        Vector2 text = message.text.rectTransform.sizeDelta;
        Assert.True(text.x > 0);
        // The background is the text size padded by 24 across and 20 down.
        Assert.Equal(text.x + 24, message.bg.sizeDelta.x);
        Assert.Equal(text.y + 20, message.bg.sizeDelta.y);
        // The message is placed so that all of its text lies inside a 430 by 300 area below and to
        // the right of the origin.
        Assert.InRange(message.transform.localPosition.x, 0, 430 - text.x);
        Assert.InRange(message.transform.localPosition.y, text.y - 300, 0);
        effects.Reset();
        Assert.Equal(0, area.childCount);
        Assert.False(effects.wiggle.enabled);
    }

    [Fact]
    public void LabelsFollowTheirTargets()
    {
        UIScreenTextPlacer labels = GameObject.Find("Labels").GetComponent<UIScreenTextPlacer>();
        Do("wait 0.1");
        for (int i = 0; i < 3; i++)
        {
            // Each label text sits at the screen point of its text target, and each line starts at
            // the screen point of its target. The line's height is the distance from its start to
            // its end point. The positions are compared to three decimal places.
            Vector3 text = labels.cameraRender.WorldToScreenPoint(labels.targetsText[i].position);
            Vector3 line = labels.cameraRender.WorldToScreenPoint(labels.targets[i].position);
            Assert.Equal(text.x, labels.texts[i].anchoredPosition.x, 3);
            Assert.Equal(text.y, labels.texts[i].anchoredPosition.y, 3);
            Assert.Equal(line.x, labels.linesPos[i].anchoredPosition.x, 3);
            Assert.Equal((labels.destsPos[i].anchoredPosition - labels.linesPos[i].anchoredPosition).magnitude, labels.linesPos[i].sizeDelta.y, 3);
        }
    }

    static RenderTexture Render(MonoBehaviour effect)
    {
        RenderTexture source = new RenderTexture(), destination = new RenderTexture();
        // OnRenderImage is non-public, so it is called through reflection with a new source and
        // destination.
        effect.GetType().GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(effect, new object[] { source, destination });
        Assert.Same(source, destination.source);
        return destination;
    }

    [Fact]
    public void ImageEffectsSetTheirShaderValues()
    {
        CC_Sharpen sharpen = Camera.main.GetComponent<CC_Sharpen>();
        sharpen.strength = 0;
        // At strength 0 the sharpen effect sets no material.
        Assert.Null(Render(sharpen).material);
        sharpen.strength = 0.6f;
        Material material = Render(sharpen).material;
        // The pixel size is one over the screen size, for example 1/1920 for a screen 1920 wide.
        Assert.Equal(1.0f / Screen.width, material.GetFloat("_PX"));
        Assert.Equal(1.0f / Screen.height, material.GetFloat("_PY"));
        Assert.Equal(0.6f, material.GetFloat("_Strength"));
        Assert.Equal(sharpen.clamp, material.GetFloat("_Clamp"));

        CC_Wiggle wiggle = Camera.main.GetComponent<CC_Wiggle>();
        wiggle.enabled = true;
        Do("wait 1");
        // With autoTimer on, the wiggle timer grows by the time that passed; with autoTimer off it
        // stays at 1 through another second.
        Assert.Equal(1.0f, wiggle.timer, 2);
        material = Render(wiggle).material;
        Assert.Equal(wiggle.timer, material.GetFloat("_Timer"));
        Assert.Equal(wiggle.scale, material.GetFloat("_Scale"));
        wiggle.autoTimer = false;
        Do("wait 1");
        Assert.Equal(1.0f, wiggle.timer, 2);
    }

    [Fact]
    public void LightsFollowTheRoundAndTheAlarm()
    {
        LightManager lights = game.lightManager;
        // Ambient light is 0.08 before a round and 0.7 during one.
        Assert.Equal(0.08f, RenderSettings.ambientIntensity, 3);
        Assert.True(lights.roomLightTopAnimator.GetCurrentAnimatorStateInfo(0).IsName("Off"));
        StartRound();
        Assert.Equal(0.7f, RenderSettings.ambientIntensity, 3);
        lights.StartAlarm();
        game.alarmControl.StartAlarm();
        // The alarm lasts between 9.9 and 10.1 s and then sets the ambient light back to 0.08.
        Do("wait 9.9");
        Assert.True(lights.roomLightsAnimators[0].GetBool("Alarm"));
        Do("wait 0.2");
        Assert.False(lights.roomLightsAnimators[0].GetBool("Alarm"));
        Assert.Equal(0.08f, RenderSettings.ambientIntensity, 3);
        lights.PassageLightsOn();
        // Half a second after PassageLightsOn, the second passage light is on and the third is
        // still off.
        Do("wait 0.5");
        Assert.Equal(lights.passageLightOn, lights.passageLights[1].material);
        Assert.Equal(lights.passageLightOff, lights.passageLights[2].material);
    }

    [Fact]
    public void PrintWritesToTheLog()
    {
        MyNamespace.P.Print("hello from the game");
        Assert.EndsWith("log: hello from the game", Engine.Log.Last());
    }

    [Fact]
    public void StepOrderIsAPermutationThatWraps()
    {
        // GetStep maps 0..8 to a permutation of 0..8, and step 9 wraps back to the step of 0.
        Assert.Equal(Enumerable.Range(0, 9), Enumerable.Range(0, 9).Select(game.GetStep).OrderBy(s => s));
        Assert.Equal(game.GetStep(0), game.GetStep(9));
    }

    [Fact]
    public void NextColumnSkipsFinishedOnesAndTakesTheCurrentLast()
    {
        // With C3 finished the next column is C1, and with C2 also finished it is still C1.
        game.columns[2].SetFinished(true);
        game.CheckWhatToDo();
        Assert.Equal(CN.C1, game.GetCurColumn().GetCN());
        game.columns[1].SetFinished(true);
        game.CheckWhatToDo();
        Assert.Equal(CN.C1, game.GetCurColumn().GetCN());
        WaitUntil(() => ui.textCurColumn.text == "C1", 3);
    }

    [Fact]
    public void GlobalTimerShowsMinutesAndSecondsAndTurnsRedUnderTen()
    {
        // 125 seconds is 2 × 60 + 5, shown as "02" and "05".
        ui.UpdateGlobTimers(125);
        Assert.Equal("02:05", ui.timerGlobal.textMin.text + ":" + ui.timerGlobal.textSec.text);
        ui.UpdateGlobTimers(10);
        // At 10 seconds the text is still white; at 9 the timer turns red.
        Assert.Equal(Color.white, ui.timerGlobal.textSec.color);
        ui.UpdateGlobTimers(9);
        Assert.Equal("00:09", ui.timerGlobal.textMin.text + ":" + ui.timerGlobal.textSec.text);
        Assert.Equal(Color.red, ui.timerGlobal.textMin.color);
        // ResetAll sets the colour back to white, divider included.
        ui.ResetAll();
        Assert.Equal(Color.white, ui.timerGlobal.textDiv.color);
    }
}
