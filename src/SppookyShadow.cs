using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SppookyShadow : MonoBehaviour
{
    public float spookyDelay = 19f;
    public float spookyDuration = 5f;

    public bool isRegularFlickering;
    private Coroutine flickeringCoroutine;

    Vector3 initPos;
    [SerializeField] float jitter;

    List<Transform> transforms;


    // Start is called before the first frame update
    void Start()
    {
        initPos = transform.position;
        // This includes this transform itself, hence the check below. Children inactive at start
        // are not collected and stay off.
        transforms = new List<Transform>(GetComponentsInChildren<Transform>());
        transforms.ForEach(t => {
            if (t != transform) 
                t.gameObject.SetActive(false); // turn off the child objects until the delay is over
        });
        
        // With the default delay, the shadow appears 19 seconds after Start.
        StartCoroutine(DelayStartForSomeSeconds(spookyDelay));
    }

    // Update is called once per frame
    void Update()
    {
        if (isRegularFlickering && flickeringCoroutine == null)
        {
            flickeringCoroutine = StartCoroutine(DelayedJitter());
        }
        else if (!isRegularFlickering && flickeringCoroutine != null)
        {
            StopCoroutine(flickeringCoroutine);
            flickeringCoroutine = null;
        }
    }

    IEnumerator DelayStartForSomeSeconds (float delay)
    {
        yield return new WaitForSeconds(delay);
        transforms.ForEach(t => { // turn on the child objects of this transform after the delay is finished
            if (t != transform) 
            {
                Debug.Log(t.name);
                t.gameObject.SetActive(true);
            }
        });
        isRegularFlickering = true; // after the delay, start the regular flickering
        
    }

    IEnumerator DelayedJitter() // wiggles the object a few times, then waits before the next round
    {

        // Integer Range excludes the maximum, giving 5 to 9. The loop below uses <=, so each round
        // makes 6 to 10 jitters.
        var jitterMax = Random.Range(5, 10); // pick a random number of times for the light to jitter so it's not predictable

        for (int jitterCount = 0; jitterCount <= jitterMax; jitterCount++) 
        {
            // Offsets are taken from initPos, so the shadow never drifts. Each axis stays within
            // plus or minus jitter.
            transform.position = initPos + new Vector3(Random.Range(-jitter, jitter), Random.Range(-jitter, jitter), Random.Range(-jitter, jitter)); // make the game object wiggle around a bit
            yield return new WaitForSeconds(Random.Range(0.001f, 0.05f)); // delay it a random bit again so it's not predictable jitter
        }

        yield return new WaitForSeconds(Random.Range(2f, 3f)); // wait a bit before restarting the IENum

        // Clearing the handle lets Update start the next round.
        flickeringCoroutine = null;
    }
}
