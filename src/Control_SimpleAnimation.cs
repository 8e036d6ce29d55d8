/*
 * Plays an attached legacy Animation, and its GameObject is destroyed when the animation-end event
 * arrives.
 */
using UnityEngine;

public class Control_SimpleAnimation : MonoBehaviour
{
    public Animation ani;

    public void Play()
    {
        if(ani != null)
            ani.Play();
        else
            Destroy(gameObject, 3);
    }

    void Awake()
    {
        ani = GetComponent<Animation>();
    }

    /// <summary>
    /// Intended as an animation event at the end of a clip; it destroys the object 0.1 seconds
    /// later.
    /// </summary>
    public void OnEvent_Animation_End()
    {
        Destroy(gameObject, 0.1f);
    }
}
