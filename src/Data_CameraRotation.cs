/*
 * Holds paired from and to values for rects, orthographic size, rotation, and a UI z depth and
 * size delta.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Data_CameraRotation
{
  public Rect fromRect;
  public Rect toRect;

  public float fromOrth;
  public float toOrth;

  public Quaternion fromRot;
  public Quaternion toRot;

  public float fromUIz;
  public float toUIz;

  public Vector2 fromUIsizeDelta;
  public Vector2 toUIsizeDelta;
}
