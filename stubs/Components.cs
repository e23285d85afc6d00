// Stand-in for Unity's API, written for this project: the physics, rendering, animation and UI
// components and the inspector attributes the scripts use. Nothing is drawn or played.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyConstraints2D
    {
        None,
        FreezeAll
    }

    public enum ForceMode2D
    {
        Impulse
    }

    /// <summary>
    /// A body of mass 1 without gravity. The engine's physics step moves it by its velocity while it
    /// is simulated and not frozen.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool simulated = true;
        public RigidbodyConstraints2D constraints;

        internal bool free => simulated && constraints == RigidbodyConstraints2D.None;

        public void AddForce(Vector2 _force, ForceMode2D _mode)
        {
            velocity += _force;
        }

        public void MovePosition(Vector2 _position)
        {
            if (free)
                transform.position = _position;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 offset;
        public Vector2 size;
    }

    public class Sprite
    {
        public string name;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color;
    }

    /// <summary>
    /// Keeps the parameters it is given; no animation plays.
    /// </summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();

        public void SetBool(string _name, bool _value)
        {
            parameters[_name] = _value;
        }

        public void SetTrigger(string _name)
        {
            parameters[_name] = true;
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
    }

    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float _height)
        {
        }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float _min, float _max)
        {
        }
    }

    public class HideInInspector : Attribute
    {
    }
}

namespace UnityEngine.UI
{
    public class Slider : Behaviour
    {
        public float value;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text;
    }
}
