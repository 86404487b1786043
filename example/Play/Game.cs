/*
 * Builds the game's two scenes in code on the Engine class, setting the scripts' fields and
 * events, then drives them frame by frame from text commands and reports what they show. The
 * constructor resets Engine's static state, registers both scene builders, loads GameScene and
 * runs one frame, so a new Game ends every object of the one before it. Each builder refills the
 * public fields when Engine loads its scene. After a swap, the fields left from the other scene
 * point at ended objects, which test false.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Does the host's part for the scripts: builds the scenes in code, wires what the inspector would,
/// runs the frames and takes the player's commands.
/// </summary>
public class Game
{
    public StartMenu menu;
    public SceneController sceneController;
    public RadioTuner radio;
    public ChannelController channels;
    public BoardStickiesController board;
    public SppookyShadow shadow;
    public Text creditsText;
    public readonly List<AudioSource> sounds = new List<AudioSource>();

    public Game()
    {
        Engine.Reset();
        Engine.sceneBuilders["GameScene"] = BuildGameScene;
        Engine.sceneBuilders["Credits"] = BuildCredits;
        Engine.Load("GameScene");
        // One frame at once, so each behaviour's Start has run before the first command or status
        // line.
        Engine.Frame();
    }

    void BuildGameScene()
    {
        sounds.Clear();
        var menuObject = new GameObject("Menu");
        menu = menuObject.AddComponent<StartMenu>();
        menu.startMenuUI = Child(new GameObject("StartMenuUI"), menuObject);
        menu.onStartGame = new UnityEvent();
        sceneController = menuObject.AddComponent<SceneController>();

        var ball = new GameObject("TunerBall");
        // The ball starts at -1.75, the left edge of channel 0's trigger, which Collider.Contains
        // counts as inside.
        ball.transform.position = new Vector3(-1.75f, 0, 0);
        channels = ball.AddComponent<ChannelController>();
        radio = new GameObject("Radio").AddComponent<RadioTuner>();
        radio.dial = new GameObject("Dial");
        radio.tuner = ball;
        radio.channelScript = channels;

        // The second argument is the clip length in seconds: stations last 3, ghost and
        // present-day recordings 2, and the static an hour.
        channels.channelSources = Enumerable.Range(0, 8).Select(i => Sound("Station" + i, 3)).ToArray();
        channels.spookySources = Enumerable.Range(0, 7).Select(i => Sound("Ghost" + i, 2)).ToArray();
        channels.presentDaySources = Enumerable.Range(0, 7).Select(i => Sound("PresentDay" + i, 2)).ToArray();
        channels.introAudio = Sound("Intro", 3);
        channels.radioStatic = Sound("Static", 3600);
        channels.radioSound = Sound("Glitch", 2);
        channels.LEDon = Inactive("LEDon");
        channels.LEDspooky = Inactive("LEDspooky");
        channels.radioLight = Inactive("RadioLight");
        channels.radioLight.AddComponent<Light>();
        // The triggers' parent starts inactive, so its channel colliders are not active in
        // hierarchy and Engine enters none of them until it is switched on.
        channels.triggers = Inactive("Triggers");
        for (var i = 0; i < 8; i++)
        {
            var trigger = Child(new GameObject("Channel" + i) { tag = "Channel" + i }, channels.triggers);
            trigger.transform.position = new Vector3(ChannelCenter(i), 0, 0);
            // Each box is 0.4375 wide: channel 3 spans -0.4375 to 0, so a ball at x -0.25, y 0 is
            // inside, while one at y 5 touches no channel. Neighbours share an edge, and a ball
            // exactly on it is inside both.
            trigger.AddComponent<Collider>().size = new Vector3(ChannelWidth, 1, 1);
        }
        channels.onFinalSpookyPlayed = new UnityEvent();
        channels.onFinalSpookyPlayed.AddListener(() => channels.LEDspooky.SetActive(true));
        channels.onFinalPresentDayPlayed = new UnityEvent();
        channels.onFinalPresentDayPlayed.AddListener(sceneController.GoToCredits);

        var boardObject = new GameObject("EvidenceBoard");
        board = boardObject.AddComponent<BoardStickiesController>();
        // Points the board's private field at the first present-day recording.
        SetSerialized(board, "targetAudioSource", channels.presentDaySources[0]);
        for (var i = 0; i < 3; i++)
            Child(new GameObject("Sticky" + i), boardObject).AddComponent<SpriteRenderer>();
        for (var i = 0; i < 2; i++)
            Child(new GameObject("String" + i), boardObject).AddComponent<LineRenderer>();

        var shadowObject = new GameObject("Shadow");
        shadow = shadowObject.AddComponent<SppookyShadow>();
        SetSerialized(shadow, "jitter", 0.05f);
        Child(new GameObject("ShadowShape"), shadowObject);
    }

    void BuildCredits()
    {
        // The credits scene holds only the text, its CreditFade and a SceneController; menu, radio
        // and the other game fields stay on ended objects.
        creditsText = new GameObject("CreditsText").AddComponent<Text>();
        creditsText.gameObject.AddComponent<CreditFade>();
        sceneController = new GameObject("SceneController").AddComponent<SceneController>();
    }

    // The eight channel triggers lie side by side across the tuner ball's path, -1.75 to 1.75.
    public const float ChannelWidth = 3.5f / 8;
    /// <summary>
    /// Channel 0's center is -1.75 + 0.4375 × 0.5 = -1.53125, and channel 7's is 1.53125.
    /// </summary>
    public static float ChannelCenter(int channel) => -1.75f + ChannelWidth * (channel + 0.5f);

    AudioSource Sound(string name, float seconds)
    {
        var source = new GameObject(name).AddComponent<AudioSource>();
        source.clip = new AudioClip { length = seconds };
        sounds.Add(source);
        return source;
    }

    static GameObject Inactive(string name)
    {
        var o = new GameObject(name);
        o.SetActive(false);
        return o;
    }

    static GameObject Child(GameObject child, GameObject parent)
    {
        child.transform.SetParent(parent.transform);
        return child;
    }

    // Sets a private [SerializeField] field, as the inspector does.
    static void SetSerialized(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>
    /// start, quit, credits and game click those buttons; "A S" and "D S" hold that key for S seconds;
    /// "wait S" runs S seconds with no key.
    /// </summary>
    public void Run(string command)
    {
        // Repeated spaces are dropped; an empty line gives no words and ends at the
        // unknown-command message.
        var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        Action click = words.Length != 1 ? null : words[0] switch
        {
            "start" => menu.StartGame,
            "quit" => menu.QuitGame,
            "credits" => sceneController.GoToCredits,
            "game" => sceneController.GoToGame,
            _ => null,
        };
        if (click != null)
        {
            click();
            // One frame after a click lets Update and coroutines react before Status reads them.
            Frames(Engine.FrameTime);
        }
        else if (words.Length == 2 && words[0] is ("wait" or "A" or "D")
                 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds))
        {
            if (words[0] != "wait")
                Input.held.Add(Enum.Parse<KeyCode>(words[0]));
            Frames(seconds);
            // The key stays held for every frame of the span and is released after it.
            Input.held.Clear();
        }
        else
            Console.WriteLine($"unknown command: {command}");
    }

    static void Frames(float seconds)
    {
        // Runs Math.Round(seconds × 60) frames: "wait 1.9" gives 114 and "wait 0.1" gives 6, while
        // anything under half a frame, zero or negative gives none.
        for (var i = 0; i < Math.Round(seconds / Engine.FrameTime); i++)
            Engine.Frame();
    }

    /// <summary>What a player would see and hear now.</summary>
    public string Status()
    {
        // Writes any pending repeated-log count first, so it lands above this status line.
        Debug.Flush();
        var line = $"[{Engine.scene} t={Time.time:0.00}]";
        // Only the credits scene's live text tests true here; an ended or unset one tests false,
        // so the game branch runs.
        if (creditsText)
            return line + $" credits text {creditsText.color}";
        // Index of the first station with volume above 0, or -1, which is shown as none.
        var station = Array.FindIndex(channels.channelSources, s => s.volume > 0);
        var light = channels.radioLight.activeSelf ? channels.radioLight.GetComponent<Light>().color.ToString() : "off";
        // One entry per renderer under an active part of the board: its alpha if enabled, a dash
        // if not.
        var alphas = string.Join(" ", board.GetComponentsInChildren<Renderer>().Select(r => r.enabled ? r.material.color.a.ToString("0.##") : "-"));
        // The shadow counts as shown when GetComponentsInChildren finds more than its own
        // Transform, that is, some child active in hierarchy.
        return line + $" menu {(menu.startMenuUI.activeSelf ? "shown" : "hidden")}"
            + $", tuner x {radio.tuner.transform.position.x:0.00} dial {radio.dial.transform.eulerAngles.z:0}"
            + $", station {(station < 0 ? "none" : station)}, {(channels.playerCanMove ? "may move" : "locked")}"
            + $", playing [{string.Join(" ", sounds.Where(s => s.isPlaying).Select(s => s.name))}]"
            + $", LEDs {(channels.LEDon.activeSelf ? "on" : "off")}{(channels.LEDspooky.activeSelf ? " spooky" : "")}, light {light}"
            + $", board [{alphas}], shadow {(shadow.transform.GetComponentsInChildren<Transform>().Length > 1 ? "shown" : "hidden")}";
    }
}
