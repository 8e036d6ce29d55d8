/*
 * Switches three sky-tree light renderers between their own lit materials and one shared off
 * material.
 */
using UnityEngine;

public class Control_Skytree : MonoBehaviour
{
    public MeshRenderer[] Render_Light;
    public Material[] Mat_SkyTree_Light;
    public Material Mat_SkyTree_Off;

    public bool IsOn = false;

    public void OnOff_Light(bool isOn)
    {
        // Repeated calls with the current state do nothing; since IsOn starts false, an early
        // OnOff_Light(false) leaves the scene materials untouched.
        if (IsOn == isOn) return;

        IsOn = isOn;
        if (IsOn)
        {
            // Needs at least three entries in both Render_Light and Mat_SkyTree_Light, paired by
            // position.
            Render_Light[0].sharedMaterial = Mat_SkyTree_Light[0];
            Render_Light[1].sharedMaterial = Mat_SkyTree_Light[1];
            Render_Light[2].sharedMaterial = Mat_SkyTree_Light[2];
        }
        else
        {
            Render_Light[0].sharedMaterial = Mat_SkyTree_Off;
            Render_Light[1].sharedMaterial = Mat_SkyTree_Off;
            Render_Light[2].sharedMaterial = Mat_SkyTree_Off;
        }
    }
}
