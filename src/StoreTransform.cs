using UnityEngine;

/// <summary>
/// A saved transform pose; Transform.SaveWorld (in Util) fills it with the world position and
/// rotation and the local scale.
/// </summary>
public class StoreTransform
{
    public Vector3 position;
    public Quaternion rotation;
    public Vector3 localScale;
}
