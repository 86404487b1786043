using UnityEngine;

public class RadioTuner : MonoBehaviour
{
    public GameObject dial;
    public GameObject tuner;
    public float knobSpeed = 10f;
    public float tunerSpeed = 100f;
    public ChannelController channelScript; // for playerCanMove

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // The inspector speeds are overwritten every frame: 0 while locked, otherwise tuner 1 and
        // knob 100.
        if (!channelScript.playerCanMove) // if player is not allowed to move because something scary is happening, don't move knob and ball
        {
            tunerSpeed = 0;
            knobSpeed = 0;
        } else if (channelScript.playerCanMove) // the player can move, so set the speed to whatever it's supposed to be
        {
            tunerSpeed = 1;
            knobSpeed = 100;
        }
        // Holding A and D together cancels both the rotation and the movement.
        if (Input.GetKey(KeyCode.A)) // turn the tuning knob and move the ball to the left
        {
            dial.transform.Rotate(-Vector3.forward * knobSpeed * Time.deltaTime);
            tuner.transform.position = new Vector3(tuner.transform.position.x - (tunerSpeed * Time.deltaTime), tuner.transform.position.y, tuner.transform.position.z);
        }
        if (Input.GetKey(KeyCode.D)) // turn the tuning knob and move the ball to the right
        {
            dial.transform.Rotate(Vector3.forward * knobSpeed * Time.deltaTime);
            tuner.transform.position = new Vector3(tuner.transform.position.x + (tunerSpeed * Time.deltaTime), tuner.transform.position.y, tuner.transform.position.z);
        }
        Vector3 clampedTuner = tuner.transform.position;
        clampedTuner.x = Mathf.Clamp(clampedTuner.x, -1.75f, 1.75f); // prevents the tuning ball from moving further than its intended path
        tuner.transform.position = new Vector3(clampedTuner.x, tuner.transform.position.y, tuner.transform.position.z);
    }
}
