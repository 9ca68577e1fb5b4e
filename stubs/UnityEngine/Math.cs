// Stand-in for the Unity engine, not Unity itself: the vector, rotation and number helpers that
// the scripts in src/ call.
using System;

namespace UnityEngine
{
    public struct Vector3
    {
        public static readonly Vector3 zero = new Vector3(0, 0, 0);
        public static readonly Vector3 forward = new Vector3(0, 0, 1);

        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        // Equal when closer than 0.00001, as in the engine
        public static bool operator ==(Vector3 a, Vector3 b)
        {
            Vector3 difference = a - b;
            return dot(difference, difference) < 1e-10f;
        }

        public static bool operator !=(Vector3 a, Vector3 b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Vector3 vector && this == vector;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(x, y, z);
        }

        public override string ToString()
        {
            return FormattableString.Invariant($"({x:0.00}, {y:0.00}, {z:0.00})");
        }

        // Steps from current towards target by at most maxDistanceDelta, landing on it exactly
        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 difference = target - current;
            float distance = Distance(current, target);

            if (distance == 0 || distance <= maxDistanceDelta)
            {
                return target;
            }

            float scale = maxDistanceDelta / distance;
            return current + new Vector3(difference.x * scale, difference.y * scale, difference.z * scale);
        }

        public static float Distance(Vector3 a, Vector3 b)
        {
            Vector3 difference = a - b;
            return (float)Math.Sqrt(dot(difference, difference));
        }

        // The angle between two directions in degrees, 0 to 180
        public static float Angle(Vector3 from, Vector3 to)
        {
            double lengths = Math.Sqrt((double)dot(from, from) * dot(to, to));

            if (lengths < 1e-15)
            {
                return 0;
            }
            return (float)(Math.Acos(Math.Clamp(dot(from, to) / lengths, -1, 1)) * Mathf.Rad2Deg);
        }

        internal static float dot(Vector3 a, Vector3 b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z;
        }
    }

    public struct Quaternion
    {
        public static readonly Quaternion identity = new Quaternion(0, 0, 0, 1);

        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        // A turn of angle degrees about axis
        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            float length = Vector3.Distance(axis, Vector3.zero);

            if (length == 0)
            {
                return identity;
            }

            double half = angle * Mathf.Deg2Rad / 2;
            float scale = (float)Math.Sin(half) / length;
            return new Quaternion(axis.x * scale, axis.y * scale, axis.z * scale, (float)Math.Cos(half));
        }

        // b's turn followed by a's
        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
                a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        // Turns the vector
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            // v + 2w(u x v) + 2u x (u x v), with u the vector part of q
            Vector3 t = cross(new Vector3(q.x, q.y, q.z), v);
            t = new Vector3(2 * t.x, 2 * t.y, 2 * t.z);
            Vector3 u = cross(new Vector3(q.x, q.y, q.z), t);
            return new Vector3(v.x + q.w * t.x + u.x, v.y + q.w * t.y + u.y, v.z + q.w * t.z + u.z);
        }

        private static Vector3 cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        }
    }

    public static class Mathf
    {
        public const float Rad2Deg = (float)(180 / Math.PI);
        /// <summary>
        /// Internal here, whereas Unity's Mathf.Deg2Rad is public.
        /// </summary>
        internal const float Deg2Rad = (float)(Math.PI / 180);

        public static float Atan2(float y, float x)
        {
            return (float)Math.Atan2(y, x);
        }
    }

    public static class Random
    {
        private static readonly System.Random generator = new System.Random();

        // A whole number from minInclusive up to, not including, maxExclusive
        public static int Range(int minInclusive, int maxExclusive)
        {
            return generator.Next(minInclusive, maxExclusive);
        }
    }
}
