/*
 * Activates the listed objects in Awake, then destroys its own GameObject in Start, so it acts
 * once per instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class Control_FirstActive : MonoBehaviour
{
    public List<GameObject> List_ActiveObjects;

    void Awake()
    {
        foreach (var item in List_ActiveObjects)
            item.SetActive(true);    
    }

    private void Start()
    {
        Destroy(gameObject);
    }
}
