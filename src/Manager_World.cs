/*
 * Keeps a static Instance and turns a building footprint into a fresh copy of the matching fence
 * prefab.
 */
using System.Collections.Generic;
using UnityEngine;

public class Manager_World : MonoBehaviour
{
    public List<Control_SimpleAnimation> List_Prefab_Fences = new List<Control_SimpleAnimation>();

    public static Manager_World Instance = null;

    private void Awake()
    {
        // A second instance logs an error and leaves Instance pointing at the first one.
        if(Instance != null)
        {
            Debug.LogError(name + " : duplicate");
            return;
        }

        Instance = this;
    }

    /// <summary>
    /// Matches exact width and height, so orientation matters: (2,1) gives prefab 1, but (1,2)
    /// returns null. The prefab list must be ordered to match these indices, e.g. 5 by 5 uses
    /// element 13.
    /// </summary>
    public Control_SimpleAnimation GetFence(Point size)
    {
        int index = -1;
        if(size.X == 1 && size.Y == 1)
        {
            index = 0;
        }
        else if (size.X == 2 && size.Y == 1)
        {
            index = 1;
        }
        else if (size.X == 2 && size.Y == 2)
        {
            index = 2;
        }
        else if (size.X == 3 && size.Y == 3)
        {
            index = 3;
        }
        else if (size.X == 4 && size.Y == 5)
        {
            index = 4;
        }
        else if (size.X == 3 && size.Y == 2)
        {
            index = 5;
        }
        else if (size.X == 3 && size.Y == 4)
        {
            index = 6;
        }
        else if (size.X == 4 && size.Y == 2)
        {
            index = 7;
        }
        else if (size.X == 4 && size.Y == 4)
        {
            index = 8;
        }
        else if (size.X == 4 && size.Y == 5)
        {
            index = 9;
        }
        else if (size.X == 7 && size.Y == 5)
        {
            index = 10;
        }
        else if (size.X == 7 && size.Y == 6)
        {
            index = 11;
        }
        else if (size.X == 8 && size.Y == 8)
        {
            index = 12;
        }
        else if (size.X == 5 && size.Y == 5)
        {
            index = 13;
        }

        // Footprints not listed above return null instead of a fence.
        if (index > -1)
        {
            // Instantiate clones the prefab's GameObject and returns the Control_SimpleAnimation
            // on the clone.
            return Instantiate(List_Prefab_Fences[index]);
        }

        return null;
    }
}
