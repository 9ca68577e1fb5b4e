// Stand-in for the Unity engine, not Unity itself: the objects, components and behaviours that
// the scripts in src/ use, with only the members that they call.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        // Takes the object out at once
        public static void Destroy(Object obj)
        {
            Engine.destroy(obj);
        }

        // Takes the object out t scaled seconds later
        public static void Destroy(Object obj, float t)
        {
            Engine.schedule(t, obj, null);
        }

        // A destroyed object compares equal to null, as in the engine
        public static bool operator ==(Object a, Object b)
        {
            bool aGone = a is null || a.destroyed;
            bool bGone = b is null || b.destroyed;

            if (aGone || bGone)
            {
                return aGone && bGone;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public Transform transform { get; } = new Transform();
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            Engine.objects.Add(this);
        }

        // Behaviours added here get Awake and Start at the next frame
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);

            if (component is MonoBehaviour behaviour)
            {
                Engine.starting.Add(behaviour);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        // Calls the named method on every behaviour of this object
        public void SendMessage(string methodName)
        {
            Engine.send(this, methodName);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        // Calls the named method after time scaled seconds
        public void Invoke(string methodName, float time)
        {
            Engine.schedule(time, this, methodName);
        }
    }

    public class Transform
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;

        // The object's local x axis, which the scripts turn towards the way it faces
        public Vector3 right
        {
            get { return rotation * new Vector3(1, 0, 0); }
        }

        // Turns about the object's own axes: z first, then x, then y
        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            rotation = rotation * Quaternion.AngleAxis(yAngle, new Vector3(0, 1, 0))
                * Quaternion.AngleAxis(xAngle, new Vector3(1, 0, 0)) * Quaternion.AngleAxis(zAngle, Vector3.forward);
        }
    }

    public class AudioSource : Component
    {
        // No sound output: writes a line naming its object
        public void Play()
        {
            Debug.Log(name + ": sound");
        }
    }

    // A circle trigger around its object's position
    public class Collider2D : Component
    {
        public float radius = 0.5f;
    }

    public class Camera : Component
    {
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }
}
