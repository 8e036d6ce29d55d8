/*
 * Snapshots a camera's position, rotation and orthographic size when constructed, and treats two
 * snapshots as equal only when all three values match.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Data_CameraInfo
{
  public Vector3 Position;
  public Quaternion Rotation;
  public float OrthSize;
  
  public Data_CameraInfo(Camera cam)
  {
    this.Position = cam.transform.position;
    this.Rotation = cam.transform.rotation;
    this.OrthSize = cam.orthographicSize;
  }

  public override bool Equals(object other)
  {
    if (other is Data_CameraInfo) {
      var c = (Data_CameraInfo)other;
      if (this.Position == c.Position
        && this.Rotation == c.Rotation
        && this.OrthSize == c.OrthSize)
      {
        return true;
      }
      return false;
    }
    // Null or any other type falls back to reference equality, so it never matches.
    return base.Equals(other);
  }
}
