// Stand-in for Hessburg's SunLight (Sunlight asset): keeps a time of day, advances it while progressTime is set, and works
// out the sun's real altitude for that time at a fixed latitude on today's date; UpdateLight turns its transform to shine
// from the sun.
using System;
using UnityEngine;

namespace Hessburg
{
    public partial class SunLight : MonoBehaviour
    {
        public bool progressTime = true;
        public float timeProgressFactor = 1f;
        [SerializeField] float latitude = 37.5f;
        // Local solar time of day in hours, 0..24.
        [SerializeField] float timeOfDay = 12f;

        public void SetTime(int hour, int minute, int second)
        {
            timeOfDay = (((hour * 60 + minute) * 60 + second) / 3600f) % 24f;
        }

        void Update()
        {
            if (progressTime)
            {
                timeOfDay = (timeOfDay + Time.deltaTime * timeProgressFactor / 3600f) % 24f;
                UpdateLight();
            }
        }

        // Declination from the day of the year and hour angle from the time of day; degrees above the horizon.
        float Altitude(out float azimuth)
        {
            double rad = Math.PI / 180.0;
            double decl = -23.44 * Math.Cos(2.0 * Math.PI / 365.0 * (DateTime.Now.DayOfYear + 10)) * rad;
            double hourAngle = 15.0 * (timeOfDay - 12.0) * rad;
            double lat = latitude * rad;
            double sinAlt = Math.Sin(lat) * Math.Sin(decl) + Math.Cos(lat) * Math.Cos(decl) * Math.Cos(hourAngle);
            azimuth = (float)(Math.Atan2(-Math.Sin(hourAngle), Math.Tan(decl) * Math.Cos(lat) - Math.Sin(lat) * Math.Cos(hourAngle)) / rad);
            return (float)(Math.Asin(sinAlt) / rad);
        }

        public float GetSunAltitude()
        {
            float azimuth;
            return Altitude(out azimuth);
        }

        public void UpdateLight()
        {
            float azimuth;
            float altitude = Altitude(out azimuth);
            transform.rotation = Quaternion.Euler(altitude, azimuth + 180f, 0f);
        }
    }
}
