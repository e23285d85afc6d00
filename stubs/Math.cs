// Stand-in for Unity's API, written for this project: the vector, rotation, colour and math types
// the scripts use, with only the members they call.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float _x, float _y)
        {
            x = _x;
            y = _y;
        }

        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 left => new Vector2(-1, 0);

        public static Vector2 operator +(Vector2 _a, Vector2 _b) => new Vector2(_a.x + _b.x, _a.y + _b.y);
        public static Vector2 operator -(Vector2 _a, Vector2 _b) => new Vector2(_a.x - _b.x, _a.y - _b.y);
        public static Vector2 operator *(Vector2 _a, float _d) => new Vector2(_a.x * _d, _a.y * _d);

        public static float Distance(Vector2 _a, Vector2 _b) => MathF.Sqrt((_a.x - _b.x) * (_a.x - _b.x) + (_a.y - _b.y) * (_a.y - _b.y));

        /// <summary>
        /// The angle in degrees that turns one direction into the other, counter-clockwise positive.
        /// </summary>
        public static float SignedAngle(Vector2 _from, Vector2 _to)
        {
            return MathF.Atan2(_from.x * _to.y - _from.y * _to.x, _from.x * _to.x + _from.y * _to.y) * 180f / MathF.PI;
        }

        public static Vector2 ClampMagnitude(Vector2 _vector, float _max)
        {
            float _length = Distance(_vector, zero);
            return _length > _max ? _vector * (_max / _length) : _vector;
        }

        /// <summary>
        /// Moves toward the target as a critically damped spring over this frame's Time.deltaTime.
        /// </summary>
        public static Vector2 SmoothDamp(Vector2 _current, Vector2 _target, ref Vector2 _velocity, float _smoothTime)
        {
            // Unity's SmoothDamp raises smoothTime to at least 0.0001 and snaps to the target when
            // a step would pass it; this stub does neither, so a smoothTime of 0 divides by zero
            // and the result is never snapped.
            float _omega = 2f / _smoothTime;
            float _step = _omega * Time.deltaTime;
            float _decay = 1f / (1f + _step + 0.48f * _step * _step + 0.235f * _step * _step * _step);
            Vector2 _change = _current - _target;
            Vector2 _pull = (_velocity + _change * _omega) * Time.deltaTime;
            _velocity = (_velocity - _pull * _omega) * _decay;
            return _target + (_change + _pull) * _decay;
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float _x, float _y, float _z)
        {
            x = _x;
            y = _y;
            z = _z;
        }

        public static Vector3 operator +(Vector3 _a, Vector3 _b) => new Vector3(_a.x + _b.x, _a.y + _b.y, _a.z + _b.z);
        public static Vector3 operator -(Vector3 _a, Vector3 _b) => new Vector3(_a.x - _b.x, _a.y - _b.y, _a.z - _b.z);
        public static Vector3 operator /(Vector3 _a, float _d) => new Vector3(_a.x / _d, _a.y / _d, _a.z / _d);

        public static implicit operator Vector3(Vector2 _v) => new Vector3(_v.x, _v.y, 0);
        public static implicit operator Vector2(Vector3 _v) => new Vector2(_v.x, _v.y);
    }

    public struct Vector2Int
    {
        public int x;
        public int y;

        public Vector2Int(int _x, int _y)
        {
            x = _x;
            y = _y;
        }

        public static implicit operator Vector2(Vector2Int _v) => new Vector2(_v.x, _v.y);
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float _x, float _y, float _z, float _w)
        {
            x = _x;
            y = _y;
            z = _z;
            w = _w;
        }

        /// <summary>
        /// Rotation by angles in degrees, applied about z, then x, then y, as Unity does.
        /// </summary>
        public static Quaternion Euler(float _x, float _y, float _z)
        {
            return Axis(0, 1, 0, _y) * Axis(1, 0, 0, _x) * Axis(0, 0, 1, _z);
        }

        static Quaternion Axis(float _x, float _y, float _z, float _degrees)
        {
            float _sin = MathF.Sin(_degrees * MathF.PI / 360f);
            return new Quaternion(_x * _sin, _y * _sin, _z * _sin, MathF.Cos(_degrees * MathF.PI / 360f));
        }

        internal Quaternion Inverse() => new Quaternion(-x, -y, -z, w);

        /// <summary>
        /// Spherical interpolation along the shorter arc, t clamped to 0..1.
        /// </summary>
        public static Quaternion Slerp(Quaternion _a, Quaternion _b, float _t)
        {
            _t = Mathf.Clamp(_t, 0, 1);
            float _dot = _a.x * _b.x + _a.y * _b.y + _a.z * _b.z + _a.w * _b.w;
            float _sign = _dot < 0 ? -1 : 1;
            float _angle = MathF.Acos(Mathf.Clamp(_dot * _sign, 0, 1));
            float _wa = 1 - _t;
            float _wb = _t * _sign;
            if (_angle > 0.001f)
            {
                _wa = MathF.Sin(_wa * _angle) / MathF.Sin(_angle);
                _wb = MathF.Sin(_t * _angle) / MathF.Sin(_angle) * _sign;
            }
            return new Quaternion(_wa * _a.x + _wb * _b.x, _wa * _a.y + _wb * _b.y, _wa * _a.z + _wb * _b.z, _wa * _a.w + _wb * _b.w);
        }

        public static Quaternion operator *(Quaternion _a, Quaternion _b)
        {
            return new Quaternion(
                _a.w * _b.x + _a.x * _b.w + _a.y * _b.z - _a.z * _b.y,
                _a.w * _b.y - _a.x * _b.z + _a.y * _b.w + _a.z * _b.x,
                _a.w * _b.z + _a.x * _b.y - _a.y * _b.x + _a.z * _b.w,
                _a.w * _b.w - _a.x * _b.x - _a.y * _b.y - _a.z * _b.z);
        }

        public static Vector3 operator *(Quaternion _q, Vector3 _v)
        {
            // v + w·t + u × t, where u is the vector part and t = 2 (u × v).
            float _tx = 2 * (_q.y * _v.z - _q.z * _v.y);
            float _ty = 2 * (_q.z * _v.x - _q.x * _v.z);
            float _tz = 2 * (_q.x * _v.y - _q.y * _v.x);
            return new Vector3(
                _v.x + _q.w * _tx + _q.y * _tz - _q.z * _ty,
                _v.y + _q.w * _ty + _q.z * _tx - _q.x * _tz,
                _v.z + _q.w * _tz + _q.x * _ty - _q.y * _tx);
        }
    }

    public static class Mathf
    {
        public static float Abs(float _f) => MathF.Abs(_f);
        public static float Lerp(float _a, float _b, float _t) => _a + (_b - _a) * Clamp(_t, 0, 1);
        public static int FloorToInt(float _f) => (int)MathF.Floor(_f);
        public static int RoundToInt(float _f) => (int)MathF.Round(_f);
        public static float Clamp(float _value, float _min, float _max) => _value < _min ? _min : _value > _max ? _max : _value;
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;

        /// <summary>
        /// Unlike Unity's Color, this stub has no alpha; Unity's three-argument constructor sets
        /// alpha to 1.
        /// </summary>
        public Color(float _r, float _g, float _b)
        {
            r = _r;
            g = _g;
            b = _b;
        }

        public static Color yellow => new Color(1, 0.92f, 0.016f);
    }
}
