/*
 * Turns the hour and minute hands to the device's local time and re-reads the time every five
 * seconds, starting immediately.
 */
using UnityEngine;

public class Control_Clock : MonoBehaviour
{
    public Transform Obj_Hour;
    public Transform Obj_Minute;


    private void Awake()
    {
        InvokeRepeating("UpdateTime", 0.0f, 5f);
    }
    void UpdateTime()
    {
        // Thirty degrees per hour plus the minute fraction, e.g. 3:30 gives 105; the angle is
        // negated so the hands turn clockwise about Z.
        float fHourAngle = 30 * (System.DateTime.Now.Hour % 12 + System.DateTime.Now.Minute / 60f);
        Obj_Hour.rotation = Quaternion.Euler(0, 0, -fHourAngle);
        // Six degrees per whole minute, so the minute hand moves in steps.
        Obj_Minute.rotation = Quaternion.Euler(0, 0, -6 * System.DateTime.Now.Minute);
    }
}
