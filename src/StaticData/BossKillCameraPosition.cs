/*
 * Serializable settings for a boss-kill camera sequence: a time scale, a transition interval, and
 * a list of camera positions, each with angle, distance, height, field of view and X/Y.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace StaticData
{
    [Serializable]
    public class BossKillCameraPosition
    {
        [Serializable]
        public class CameraPosition
        {
            public int Angle;
            public float Distance;
            public float Height;
            public float Fov;
            public float X;
            public float Y;
        }

        public float TimeScale;
        public float TransitionInterval;
        public List<CameraPosition> CameraPositionList = new List<CameraPosition>();
    }
}
