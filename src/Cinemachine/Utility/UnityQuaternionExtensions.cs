using UnityEngine;

namespace Cinemachine.Utility
{
    /// <summary>
    /// Functions to fake quaternion algebra.  Be careful that all the quaternions are unit length!
    /// </summary>
    public static class UnityQuaternionExtensions
    {
        /// <summary>
        /// Slerp with stability check and handling, and custom up vector
        /// </summary>
        /// <param name="qA">Start value, as a quaternion</param>
        /// <param name="qB">End value, as a quaternion</param>
        /// <param name="t">Interpolation factor, between 0 and 1</param>
        /// <param name="up">Up direction</param>
        /// <returns>Slerped value</returns>
        public static Quaternion SlerpWithReferenceUp(
            Quaternion qA, Quaternion qB, float t, Vector3 up)
        {
            // Forward directions flattened onto the plane normal to up. If either looks along up,
            // the heading is undefined, so a plain slerp is used instead.
            Vector3 a = (qA * Vector3.forward).ProjectOntoPlane(up);
            Vector3 b = (qB * Vector3.forward).ProjectOntoPlane(up);
            if (a.AlmostZero() || b.AlmostZero())
                return Quaternion.Slerp(qA, qB, t);

            // Both rotations are expressed relative to A's flattened heading, so their Euler
            // angles stay small and LerpAngle takes the shorter way round on each axis.
            Quaternion r = Quaternion.LookRotation(a, up);
            Quaternion rI = Quaternion.Inverse(r);
            Quaternion dA = rI * qA;
            Quaternion dB = rI * qB;
            Vector3 eA = dA.eulerAngles;
            Vector3 eB = dB.eulerAngles;
            // Maps the interpolated local rotation back into world space.
            return r * Quaternion.Euler(
                Mathf.LerpAngle(eA.x, eB.x, t),
                Mathf.LerpAngle(eA.y, eB.y, t),
                Mathf.LerpAngle(eA.z, eB.z, t));
        }

        public static Quaternion Normalized(this Quaternion q)
        {
            // Rescales as a 4-vector so q is unit length again, which the other functions here
            // expect.
            Vector4 v = new Vector4(q.x, q.y, q.z, q.w).normalized;
            return new Quaternion(v.x, v.y, v.z, v.w);
        }

        /// <summary>
        /// Implement transform.LookAt() for a quaternion.  We use it instead of
        /// Quaternion.Euler() because Euler angles are ambiguous.
        /// </summary>
        /// <param name="orient">Current orientation</param>
        /// <param name="lookAtDir">Desired direction in world space</param>
        /// <param name="worldUp">Which way is up</param>
        /// <returns>Heading/pitch that will produce the desired lookat.</returns>
        public static Vector2 GetCameraRotationToTarget(
            this Quaternion orient, Vector3 lookAtDir, Vector3 worldUp)
        {
            // A zero direction has no heading or pitch, so no rotation is returned.
            if (lookAtDir.AlmostZero())
                return Vector2.zero;

            // Work in local space
            Quaternion toLocal = Quaternion.Inverse(orient);
            // Both vectors are moved into orient's local space, so the result is an increment
            // relative to orient.
            Vector3 up = toLocal * worldUp;
            lookAtDir = toLocal * lookAtDir;

            float yaw = 0;
            Vector3 lookDir = lookAtDir.ProjectOntoPlane(up);
            if (!lookDir.AlmostZero())
            {
                // Get the reference axis for heading
                Vector3 reference = Vector3.forward.ProjectOntoPlane(up);
                if (reference.AlmostZero())
                {
                    if(Vector3.Dot(Vector3.forward, up) > 0)
                        reference = Vector3.down.ProjectOntoPlane(up);
                    else
                        reference = Vector3.up.ProjectOntoPlane(up);
                }
                // Yaw is the signed angle about up from local forward to the flattened target. It
                // stays 0 when the target lies straight along up.
                yaw = reference.SignedAngle(
                    lookDir, up);
            }

            // Pitch is measured about the right axis of the already yawed frame, so yaw is found
            // before pitch.
            Quaternion q = Quaternion.AngleAxis(yaw, up);
            Vector3 fw = q * Vector3.forward;
            Vector3 right = q * Vector3.right;
            float pitch = fw.SignedAngle(lookAtDir, right);

            // x is pitch and y is yaw, the order ApplyCameraRotation reads.
            return new Vector2(pitch, yaw);
        }

        /// <summary>
        /// Applies the output of GetCameraRotationToTarget() to an orientation in a gimbal-lock-robust way.
        /// </summary>
        /// <param name="orient">Camera orientation
        ///</param>
        /// <param name="rot">Increment to heading and pitch.</param>
        /// <returns>New rotation based on orient, rotated by euler degrees</returns>
        public static Quaternion ApplyCameraRotation(
            this Quaternion orient, Vector2 rot, Vector3 worldUp)
        {
            Quaternion pitch = Quaternion.AngleAxis(rot.x, Vector3.right);
            // Yaw multiplies on the left, so it turns about worldUp in world space. Pitch
            // multiplies on the right, so it turns about orient's own right axis.
            return Quaternion.AngleAxis(rot.y, worldUp) * orient * pitch;
        }
    }
}
