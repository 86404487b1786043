using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Trigger tags Channel0 to Channel7 map to channelSources indices 0 to 7, so that array needs at
/// least eight entries.
/// </summary>
public class ChannelController : MonoBehaviour
{
    public AudioSource[] channelSources;
    public AudioSource[] spookySources;
    public AudioClip[] spookyClips;
    public AudioSource[] presentDaySources;

    public AudioSource introAudio;
    public AudioSource radioStatic;
    public GameObject LEDon;
    public GameObject LEDspooky;
    public GameObject radioLight;
    public GameObject triggers;

    int currentChannel; // the channel we're currently on

    public AudioSource radioSound;
    public bool playerCanMove;
    bool timeToRerollSpooky;
    public UnityEvent onFinalSpookyPlayed, onFinalPresentDayPlayed;

    // Start is called before the first frame update
    void Start()
    {
        // Overrides the inspector value, so the first recording played is always index 0.
        whichSpookWeOn = 0;
        currentChannel = 0;

        for (int i = 0; i < channelSources.Length; i++)
        {                               // goes through all of our stations to make sure they are blank
            channelSources[i].volume = 0;
        }
        playerCanMove = false;      // player's movement is locked
        StartCoroutine(PlayIntro());
    }

    IEnumerator PlayIntro()
    {
        yield return new WaitForSeconds(2);             // wait 2 seconds before playing intro
        introAudio.Play();                              // play our recording that makes sure you know you're supposed to tune the radio
        yield return new WaitUntil(() => !introAudio.isPlaying); // wait until the recording is done playing
        // currentChannel is 0 here, set in Start.
        channelSources[currentChannel].volume = 1;      // turn on the first auddio source (0, or we can set it to be a random channel)
        playerCanMove = true;                           // unlock the player's movement
        radioStatic.Play();
        LEDon.SetActive(true);                          // turn on the LEDs
        radioLight.SetActive(true);
        triggers.SetActive(true);
    }

    IEnumerator PlaySpookyRadio()
    {
        print("play spooky radio function");             // Turn up the volume for our selected recording from the library
        // whichSpookWeOn indexes both spookySources and presentDaySources, so the two arrays must
        // pair up by index and hold at least seven entries.
        spookySources[whichSpookWeOn].volume = 1;
        spookySources[whichSpookWeOn].Play();            // play our selected recording
        yield return new WaitUntil(() => !spookySources[whichSpookWeOn].isPlaying); // wait until that recording is over to execute us muting it, turning off the lights, turning off the screen and the LEDs
        radioSound.Play();                               // make static noise because the system had an error
        yield return new WaitUntil(() => !radioSound.isPlaying); // wait until the static stops playing to execute us muting it, turning off the lights, turning off the screen and the LEDs
        radioStatic.Stop();
        radioLight.SetActive(false);
        LEDon.SetActive(false);
        print("spook is done playing");
        radioLight.GetComponent<Light>().color = Color.white;
        presentDaySources[whichSpookWeOn].Play();
        // Index 6 is treated as the last recording, so both final events fire only on that pass.
        if (whichSpookWeOn == 6)
            onFinalSpookyPlayed.Invoke();
        yield return new WaitUntil(() => !presentDaySources[whichSpookWeOn].isPlaying); // once the spooky audio is done playing, then we play the present day recording and wait until it's done playing
        if (whichSpookWeOn == 6)
        {
            Debug.Log("no more spooks! we're done!"); // if we're done playing all spooks, you win
            yield return new WaitForSeconds(2);
            onFinalPresentDayPlayed.Invoke();
        }
        
        channelSources[currentChannel].volume = 1; // if we're not done playing all recordings, then turn on the radio channel so you can search around the radio for other radio stations
        playerCanMove = true; // and allow the player to move again
        // Random.Range with ints excludes the upper bound, so the hidden channel lands on 0 to 6,
        // never Channel7. The new pick can repeat the current channel.
        if (spookyChannel == currentChannel)
        {
            spookyChannel = Random.Range(0,7);      // if the new spooky channel is the same as our current channel (where we ended up), then pick a different spooky channel
            print("spooky channel is now" + spookyChannel);
        }
        whichSpookWeOn++;                           // go to the next spook recording in the library
        print("spooky channel is now" + spookyChannel);
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Starts at 6, so the first ghost recording is found on Channel6.
    /// </summary>
    int spookyChannel = 6;                          
    public int whichSpookWeOn = 6;                  // first recording to play in the spook library

    /// <summary>
    /// Any trigger entered mutes every station, even one without a Channel tag.
    /// </summary>
    private void OnTriggerEnter(Collider other) // I think this code is to make sure the channel volume goes to 0 after you walkk away from a specific channel
    {
        print("hit a trigger");
        for (int i = 0; i < channelSources.Length; i++)
        {
            channelSources[i].volume = 0;
        }
        if (other.transform.tag == "Channel0")
        {
            currentChannel = 0;
            print("hit " + currentChannel);
            channelSources[currentChannel].volume = 1;
            checkForSpooky();
        }
        if (other.transform.tag == "Channel1")
        {
            currentChannel = 1;
            print("hit " + currentChannel);
            channelSources[currentChannel].volume = 1;
            checkForSpooky();
        }
        if (other.transform.tag == "Channel2")
        {
            currentChannel = 2;
            print("hit " + currentChannel);
            channelSources[currentChannel].volume = 1;
            checkForSpooky();
        }
        if (other.transform.tag == "Channel3")
        {
            currentChannel = 3;
            print("hit " + currentChannel);
            channelSources[currentChannel].volume = 1;
            checkForSpooky();
        }
        if (other.transform.tag == "Channel4")
        {
            currentChannel = 4;
            print("hit " + currentChannel);
            channelSources[currentChannel].volume = 1;
            checkForSpooky();
        }
        if (other.transform.tag == "Channel5")
        {
            currentChannel = 5;
            print("hit " + currentChannel);
            channelSources[currentChannel].volume = 1;
            checkForSpooky();
        }
        if (other.transform.tag == "Channel6")
        {
            currentChannel = 6;
            print("hit " + currentChannel);
            channelSources[currentChannel].volume = 1;
            checkForSpooky();
        }
        if (other.transform.tag == "Channel7")
        {
            currentChannel = 7;
            print("hit " + currentChannel);
            channelSources[currentChannel].volume = 1;
            checkForSpooky();
        }
    }

    private void checkForSpooky() // function that checks when the current channel equals the spooky channel
    {
        Debug.Log(currentChannel);
        // Called only after entering a trigger, so sitting on the matching channel does nothing
        // until a trigger is entered again.
        if (currentChannel == spookyChannel) // once the channel you're on is equal to the spooky channel
        {
            print("spooky channel matches current channel");
            playerCanMove = false; // lock the player's movement because we're not done talking yet
            radioLight.GetComponent<Light>().color = Color.red; // turn the radio light red so you know when you're tuned to a spooky channel
            StartCoroutine(WaitForSpooky());    // go to the next function that begins the spooky chain

        }
    }

    IEnumerator WaitForSpooky() // function where we play spooky noises because it is time for a spooky scare
    {
        print("waiting for spooky");
        radioSound.Play(); // play static noise because the system is glitching
        yield return new WaitForSeconds(2); // wait 2 seconds before executing the next bit so we don't immediately play the scary noise and we can still hear some static
        // Muted only after 2 seconds, so the station and the static overlap briefly.
        channelSources[currentChannel].volume = 0; // mute the channel that actually wanted to be listened to for studio time purposes
        yield return new WaitUntil(() => !radioSound.isPlaying); // wait until we're done playing the static noise
        StartCoroutine(PlaySpookyRadio()); // move onto the next function where we start playing the spooky voices
    }

}
