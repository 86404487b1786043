/*
 * Drives a fresh Game through the same Run commands a player types and checks the scripts' fields,
 * objects and sounds after each step: the start menu, the intro, dial and ball movement, channel
 * triggers, the hidden-channel sequence, the evidence board, the shadow and the credits fade. Run
 * turns seconds into whole 1/60 s frames, so timed checks sit a little before and after the
 * expected moment instead of on it. One private field is read by reflection, where a test needs
 * the hidden channel's number.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Runs the scripts as example/Play joins them. The engine's state is static, so these tests sit in
/// one class, which xunit runs one at a time, and each starts the engine afresh.
/// </summary>
public class JobTests
{
    /// <summary>
    /// xunit builds the class anew for each test, so each test gets its own Game and thereby a
    /// reset Engine.
    /// </summary>
    readonly Game game = new Game();

    ChannelController Channels => game.channels;
    Vector3 Ball => game.radio.tuner.transform.position;
    /// <summary>
    /// Indices of the stations whose volume is above 0.
    /// </summary>
    int[] Audible => Enumerable.Range(0, 8).Where(i => Channels.channelSources[i].volume > 0).ToArray();

    // Clicks Start and waits out the intro.
    void Start()
    {
        game.Run("start");
        // The intro starts 2 s after the click and its clip lasts 3 s, so 5.1 s clears its end.
        game.Run("wait 5.1");
    }

    [Fact]
    public void StartMenuHoldsTheGameFrozenUntilStartIsClicked()
    {
        var fired = false;
        game.menu.onStartGame.AddListener(() => fired = true);
        // With timeScale at 0, Engine frames add no time, so timed waits inside the scripts never
        // come due.
        game.Run("wait 10");
        Assert.True(game.menu.startMenuUI.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.False(StartMenu.GameStarted || Channels.introAudio.isPlaying);

        game.Run("start");
        Assert.False(game.menu.startMenuUI.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Assert.True(StartMenu.GameStarted && fired);
    }

    [Fact]
    public void QuitAsksTheApplicationToQuit()
    {
        game.Run("quit");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void ScenesSwapAndEndTheOldScenesObjects()
    {
        var radio = game.radio;
        game.Run("credits");
        Assert.Equal("Credits", Engine.scene);
        // The old scene's objects test false once ended, through Object's bool conversion.
        Assert.False(radio);

        var text = game.creditsText;
        game.Run("game");
        Assert.Equal("GameScene", Engine.scene);
        Assert.False(text);
        Assert.True(game.radio);
    }

    [Fact]
    public void IntroPlaysTwoSecondsAfterStartThenOpensStationZero()
    {
        game.Run("start");
        // 1.9 s and then 2.1 s bracket the intro's 2-second delay.
        game.Run("wait 1.9");
        Assert.False(Channels.introAudio.isPlaying);
        game.Run("wait 0.2");
        Assert.True(Channels.introAudio.isPlaying);
        Assert.Empty(Audible);
        Assert.False(Channels.playerCanMove);

        game.Run("wait 3");
        Assert.Equal(new[] { 0 }, Audible);
        Assert.True(Channels.playerCanMove && Channels.radioStatic.isPlaying);
        Assert.True(Channels.LEDon.activeSelf && Channels.radioLight.activeSelf && Channels.triggers.activeSelf);
    }

    [Fact]
    public void HoldingDOrATurnsTheDialAndMovesTheBall()
    {
        Start();
        game.Run("D 1");
        // Holding D moves the ball 1 unit and the dial 100 degrees a second: from -1.75 to -0.75
        // after 1 s, then A for 0.5 s brings it back to -1.25 and 50 degrees.
        Assert.Equal(-0.75f, Ball.x, 3);
        Assert.Equal(100, game.radio.dial.transform.eulerAngles.z, 1);
        game.Run("A 0.5");
        Assert.Equal(-1.25f, Ball.x, 3);
        Assert.Equal(50, game.radio.dial.transform.eulerAngles.z, 1);
    }

    [Fact]
    public void TunerBallStaysOnItsPathAndStillWhileLocked()
    {
        game.Run("start");
        game.Run("D 1");
        // Before the intro ends the ball stays put, and afterwards A at the left end cannot push
        // it past -1.75.
        Assert.Equal(-1.75f, Ball.x);
        game.Run("wait 5");
        game.Run("A 1");
        Assert.Equal(-1.75f, Ball.x);
    }

    [Fact]
    public void EnteringAChannelLeavesThatStationAloneAudible()
    {
        Start();
        // 1.5 s of D gives x -0.25, inside channel 3's trigger, which spans -0.4375 to 0.
        game.Run("D 1.5");
        Assert.Equal(new[] { 3 }, Audible);
    }

    [Fact]
    public void HiddenChannelPlaysTheGhostThenThePresentDayRecording()
    {
        Start();
        // 2.8 s of D gives x 1.05, inside channel 6's trigger (0.875 to 1.3125), the hidden
        // channel these tests expect in a new game.
        game.Run("D 2.8");
        Assert.False(Channels.playerCanMove);
        Assert.Equal(Color.red, Channels.radioLight.GetComponent<Light>().color);
        Assert.True(Channels.radioSound.isPlaying);

        game.Run("wait 3");
        Assert.True(Channels.spookySources[0].isPlaying);
        Assert.Empty(Audible);
        game.Run("wait 2");
        Assert.True(Channels.radioSound.isPlaying);
        game.Run("wait 2");
        Assert.False(Channels.radioStatic.isPlaying || Channels.radioLight.activeSelf || Channels.LEDon.activeSelf);
        Assert.True(Channels.presentDaySources[0].isPlaying);

        game.Run("wait 1.5");
        Assert.Equal(new[] { 6 }, Audible);
        Assert.True(Channels.playerCanMove);
        Assert.Equal(1, Channels.whichSpookWeOn);
    }

    [Fact]
    public void NewHiddenChannelIsAlwaysWithinZeroToSix()
    {
        Start();
        var hidden = typeof(ChannelController).GetField("spookyChannel", BindingFlags.Instance | BindingFlags.NonPublic);
        var ball = game.radio.tuner.transform;
        for (var i = 0; i < 40; i++)
        {
            var channel = (int)hidden.GetValue(Channels);
            Assert.InRange(channel, 0, 6);
            // Reset to 0 so each pass plays the first recording and ends with the count at 1.
            Channels.whichSpookWeOn = 0;
            ball.position = new Vector3(0, 5, 0); // off the dial, so that the channel is entered anew
            game.Run("wait 0.1");
            // Goes to the center of whatever channel is now hidden; 9 s covers the whole sequence.
            ball.position = new Vector3(Game.ChannelCenter(channel), 0, 0);
            game.Run("wait 9");
            Assert.Equal(1, Channels.whichSpookWeOn);
        }
    }

    [Fact]
    public void SeventhRecordingFiresBothFinalEventsAndLeadsToTheCredits()
    {
        Start();
        var fired = 0;
        Channels.onFinalPresentDayPlayed.AddListener(() => fired++);
        // A value of 6 makes this the seventh recording, the last of the seven ghost and
        // present-day sources.
        Channels.whichSpookWeOn = 6;
        game.Run("D 2.8");
        game.Run("wait 7");
        Assert.True(Channels.LEDspooky.activeSelf);
        // After 7 s the ghost's final event has fired but the present-day one has not; 3.5 s more
        // lets that recording end.
        Assert.Equal(0, fired);

        game.Run("wait 3.5");
        Assert.Equal(1, fired);
        Assert.Equal("Credits", Engine.scene);
    }

    [Fact]
    public void BoardRevealsStickiesOneByOneThenStringsOnceItsRecordingHasEnded()
    {
        var stickies = game.board.GetComponentsInChildren<SpriteRenderer>();
        var strings = game.board.GetComponentsInChildren<LineRenderer>();
        // Already hidden after the constructor's first frame, before any command.
        Assert.All(stickies.Concat<Renderer>(strings), r => Assert.False(r.enabled || r.material.color.a > 0));

        Start();
        game.Run("D 2.8");
        game.Run("wait 8.5");
        Assert.InRange(stickies[0].material.color.a, 0.1f, 0.9f);
        Assert.False(stickies[1].enabled);
        game.Run("wait 1");
        Assert.Equal(1, stickies[0].material.color.a);
        Assert.True(stickies[1].enabled);
        Assert.False(strings[0].enabled);
        game.Run("wait 4");
        Assert.All(stickies.Concat<Renderer>(strings), r => Assert.True(r.enabled && r.material.color.a == 1));

        game.board.FadeOutChildren();
        game.Run("wait 5.5");
        Assert.All(stickies.Concat<Renderer>(strings), r => Assert.False(r.enabled || r.material.color.a > 0));
    }

    [Fact]
    public void ShadowShowsAfterItsDelayAndJittersAroundItsStart()
    {
        int ShownChildren() => game.shadow.GetComponentsInChildren<Transform>().Length - 1;
        // Thirty seconds under the frozen menu add no time, so the shadow's delay counts from the
        // click: hidden at 18.9 s, shown by 19.1 s.
        game.Run("wait 30");
        game.Run("start");
        game.Run("wait 18.9");
        Assert.Equal(0, ShownChildren());
        game.Run("wait 0.2");
        Assert.Equal(1, ShownChildren());

        var moved = false;
        for (var i = 0; i < 100; i++)
        {
            game.Run("wait 0.05");
            var p = game.shadow.transform.position;
            Assert.True(new[] { p.x, p.y, p.z }.All(d => System.Math.Abs(d) <= 0.05f)); // the scene's jitter
            moved |= p.x != 0;
        }
        Assert.True(moved);
    }

    [Fact]
    public void CreditsTextStartsBlackFadesWithTheTimeOfPlayThenHolds()
    {
        game.Run("start");
        game.Run("credits");
        // 0.02 s rounds to one frame, so the text is read just after the credits scene has
        // started.
        game.Run("wait 0.02");
        Assert.Equal(0, game.creditsText.color.r, 1);
        game.Run("wait 0.2");
        var faded = game.creditsText.color;
        Assert.True(faded.r > 0);
        game.Run("wait 4");
        Assert.Equal(faded, game.creditsText.color);
    }
}
