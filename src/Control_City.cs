/*
 * Unity component with empty Start and Update methods, so it adds no behaviour when attached.
 */
using UnityEngine;

public class Control_City : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
