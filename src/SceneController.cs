using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneController : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void GoToCredits () 
    {
        // Scene names must match scenes added to the build settings, or loading fails.
        SceneManager.LoadScene("Credits");
    }

    public void GoToGame ()
    {
        SceneManager.LoadScene("GameScene");
    }
}
