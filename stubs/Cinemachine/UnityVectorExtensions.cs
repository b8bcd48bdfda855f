// Stand-in for Cinemachine.Utility.UnityVectorExtensions: the vector helpers UnityQuaternionExtensions calls.
using UnityEngine;

namespace Cinemachine.Utility
{
    public static class UnityVectorExtensions
    {
        /// <summary>True when the vector is shorter than 1e-4.</summary>
        public static bool AlmostZero(this Vector3 v) => v.sqrMagnitude < 1e-8f;

        /// <summary>v less its component along the plane's normal (the normal need not be unit length).</summary>
        public static Vector3 ProjectOntoPlane(this Vector3 v, Vector3 planeNormal)
        {
            float n = planeNormal.sqrMagnitude;
            return n < 1e-12f ? v : v - planeNormal * (Vector3.Dot(v, planeNormal) / n);
        }

        /// <summary>Angle in degrees from `from` to `to`, positive when AngleAxis(angle, refNormal) turns one toward the other.</summary>
        public static float SignedAngle(this Vector3 from, Vector3 to, Vector3 refNormal)
        {
            float a = Vector3.Angle(from, to);
            return Vector3.Dot(Vector3.Cross(from, to), refNormal) < 0 ? -a : a;
        }
    }
}
