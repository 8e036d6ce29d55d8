/*
 * Plays a particle burst with two sounds, repeated at random short intervals. Restart sets 15
 * plays and starts PlayProcess, which adds up frame time and calls Play each time the total passes
 * fGap, then draws a new gap of 0.03 to 0.4 seconds. Play gives newly emitted particles a lifetime
 * equal to a random 0.6 to 1.2 second delay and starts the second clip after that same delay. Each
 * added AudioSource is destroyed about 0.1 seconds after its clip ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParticleSound : MonoBehaviour
{
    [SerializeField] public AudioClip AudioSource;
    [SerializeField] public AudioClip AudioSource2;
    [SerializeField] public ParticleSystem Particle;
    public List<AudioSource> List_Audio = new List<AudioSource>();
    public float fPlayTime = 0.0f;
    public int LeftPlayCount = 3;

    public float fGap = 0.25f;

    bool isFirst = true;
    /// <summary>
    /// Calling this while a loop is running starts a second loop that shares the same counter and
    /// timer.
    /// </summary>
    public void Restart()
    {
        LeftPlayCount = 15;
        Debug.Log("Audio!");
        StartCoroutine(PlayProcess());
    }
    IEnumerator PlayProcess()
    {
        while (LeftPlayCount > 0)
        {
            fPlayTime += Time.deltaTime;
            if (fPlayTime > fGap)
            {
                // Subtracting keeps the overshoot: with a gap of 0.25 and 0.27 collected, 0.02
                // carries into the next wait.
                fPlayTime -= fGap;
                fGap = UnityEngine.Random.Range(0.03f, 0.4f);
                var fDelay = UnityEngine.Random.Range(0.6f, 1.2f);
                Play(fDelay);
                LeftPlayCount--;
            }
            yield return 0;
        }
    }
    public void Play(float fDelay)
    {
        Particle.Play();
        var main = Particle.main;
        main.startLifetime = fDelay;


        AudioSource source = gameObject.AddComponent<AudioSource>();
        source.clip = AudioSource;
        source.Play();
        Destroy(source, source.clip.length + 0.1f);
        List_Audio.Add(source);

        source = gameObject.AddComponent<AudioSource>();
        source.clip = AudioSource2;
        source.PlayDelayed(fDelay);
        Destroy(source, source.clip.length + fDelay + 0.1f);
        List_Audio.Add(source);
    }
}
