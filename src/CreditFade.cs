using UnityEngine;
using UnityEngine.UI;

public class CreditFade : MonoBehaviour
{
    private Color myColor;

    // Start is called before the first frame update
    void Start()
    {
        GetComponent<Text>().color = Color.black;
    }

    // Update is called once per frame
    void Update()
    {
        if (fadeInTime == true)
        {
           // Lerp clamps past 1, so this colour turns grey over the first 4 seconds of play and stays
           // grey while the ping-pong value is above 1. The text takes it for its first 10 frames.
           lerpedColor = Color.Lerp(Color.black, Color.grey, Mathf.PingPong(Time.time / 4, 3));
           GetComponent<Text>().color = lerpedColor;

            counter++;
        }

        
        if (counter == 10)
        {
            fadeInTime = false;
        }
    }

    Color lerpedColor = Color.black;

    bool fadeInTime = true;
    private int counter;
}
