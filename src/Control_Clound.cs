using System;


using UnityEngine;
using DG.Tweening;

public class Control_Clound : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        for(int i = 0; i < transform.childCount; i++)
        {
            // Integer Random.Range excludes 200, so targets run 60 to 199; each child drifts there
            // over 30 s and back, forever.
            transform.GetChild(i).DOMoveX(UnityEngine.Random.Range(60, 200), 30 ).SetLoops(-1, LoopType.Yoyo);
        }
    }
}
