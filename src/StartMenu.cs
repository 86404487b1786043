using UnityEngine;
using UnityEngine.Events;

public class StartMenu : MonoBehaviour
{
    /// <summary>
    /// Static, so it keeps its value across scene loads.
    /// </summary>
    public static bool GameStarted; // to unlock the game timer by using time.deltatime instead of time.timescale = 0;
    public GameObject startMenuUI; // the ui that is shown for the start menu
    public UnityEvent onStartGame;

    // Start is called before the first frame update
    void Start()
    {
        Menu();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void StartGame()
    {
        startMenuUI.SetActive(false); // hides the start menu
        Time.timeScale = 1;           // should start the game
        GameStarted = true;         // the game is running
        onStartGame.Invoke();       // a dummy event that we can use to initialize stuff somewhere else when the game starts. not really used for anything yet
    }
    
    private void Menu()             // when the game starts, the timescale is supposed to be 0 and the start menu is showing
    {
        startMenuUI.SetActive(true);
        // A timescale of 0 freezes WaitForSeconds and deltaTime motion until StartGame sets it
        // back to 1. It also carries over into scenes loaded afterwards.
        Time.timeScale = 0;
        GameStarted = false;
    }

    public void QuitGame()              // button to quit your game, not visible in the editor
    {
        // Ignored when running in the editor.
        Application.Quit();
    }
}
