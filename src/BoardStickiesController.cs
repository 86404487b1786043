using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hides every child sticky at start and reveals them one at a time once the target audio source
/// reports its clip has run to the end.
/// </summary>
public class BoardStickiesController : MonoBehaviour
{
    [SerializeField] AudioSource targetAudioSource;
    public float fadeDuration = 1f;

    List<SpriteRenderer> sprites;
    List<LineRenderer> lines;

    // Start is called before the first frame update
    void Start()
    {
        // Store all sprite renderers in the hierarchy
        sprites = new List<SpriteRenderer>(GetComponentsInChildren<SpriteRenderer>());

        // Set all sprites to alpha = 0
        sprites.ForEach(sprite => {
            // Reading material gives each renderer its own instance, so fading one sticky leaves
            // shared materials alone.
            var color = sprite.material.color;
            color.a = 0f;
            sprite.material.color = color;
            // Stays hidden until a fade-in, which re-enables it just before fading.
            sprite.enabled = false;
        });

        // Store all line renderers in the hierarchy
        lines = new List<LineRenderer>(GetComponentsInChildren<LineRenderer>());

        // Set all lines to alpha = 0
        lines.ForEach(line => {
            var color = line.material.color;
            color.a = 0f;
            line.material.color = color;
            line.enabled = false;
        });
    }

    // Update is called once per frame
    void Update()
    {
        if (targetAudioSource && targetAudioSource.clip && targetAudioSource.time >= targetAudioSource.clip.length) {
            Debug.LogFormat("{0} is done playing. Revealing sticky!", targetAudioSource.name);
            this.FadeInChildren();
            enabled = false; // reveal once: the clip's time stays at its end
        }
    }

    /**
     * Fade in all sprites and then all lines in a chain
     */
    public void FadeInChildren()
    {
        // Every sprite finishes before the first line starts, and each item fades in turn. For
        // example, 3 sprites and 2 lines at 1 second take about 5 seconds.
        StartCoroutine(ChainCoroutines(
            FadeAllSprites(1f, fadeDuration),
            FadeAllLines(1f, fadeDuration)
        ));
    }
    
    /**
     * Fade out all sprites and then all lines in a chain
     */
    public void FadeOutChildren()
    {
        StartCoroutine(ChainCoroutines(
            FadeAllSprites(0f, fadeDuration),
            FadeAllLines(0f, fadeDuration)
        ));
    }

    /**
     * Fade all the sprites using their material's alpha channel
     */
    IEnumerator FadeAllSprites(float opacity, float duration)
    {
        for (var i = 0; i < sprites.Count; i ++) {
            // The renderer shows while it fades and stays on only for a target above zero.
            sprites[i].enabled = true;
            yield return StartCoroutine(
                this.FadeTo(sprites[i].material, targetOpacity: opacity, duration: duration)
            );
            sprites[i].enabled = opacity > 0f;
        }
    }
    
    /**
     * Fade in the lines in the for-loop fashion of `FadeAllSprites`
     */
    IEnumerator FadeAllLines(float opacity, float duration)
    {
        for (var i = 0; i < lines.Count; i ++) {
            lines[i].enabled = true;
            yield return StartCoroutine(
                this.FadeTo(lines[i].material, targetOpacity: opacity, duration: duration)
            );
            lines[i].enabled = opacity > 0f;
        }
    }

    /**
     * Change the material color over time using Lerp in this coroutine.
     */
    IEnumerator FadeTo(Material material, float targetOpacity, float duration)
    {
        var color = material.color;
        var startOpacity = color.a;
        // A duration of zero or less skips the loop and leaves alpha unchanged.
        float t = 0;
        while(t < duration)
        {
            t += Time.deltaTime;
            // Clamping keeps blend at 1 when the last frame overshoots the duration, so alpha
            // lands on the target.
            var blend = Mathf.Clamp01(t / duration);
            color.a = Mathf.Lerp(startOpacity, targetOpacity, blend);
            material.color = color;
            yield return null;
        }
    }

    /**
     * Run coroutines in succession
     */
    IEnumerator ChainCoroutines(params IEnumerator[] routines)
    {
        // Each routine is stepped here rather than started, so the next begins only after the
        // previous is exhausted. Yielded values, including nested coroutines, pass through to
        // Unity.
        foreach (var routine in routines)
        {
            while (routine.MoveNext())
                yield return routine.Current;
        }
    }
}
