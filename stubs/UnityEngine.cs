// Plain stand-in for the Unity engine, which can't run here: only the members that PlayerFootsteps
// calls, and what a host needs to build a scene (GameObject, BoxCollider, the values of Input and
// Time). AudioSource and Debug write to standard output; nothing is rendered.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent)
        {
        }
    }

    public struct Vector3
    {
        public float x;

        public float y;

        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 down
        {
            get { return new Vector3(0, -1, 0); }
        }
    }

    public struct Color
    {
        public float r;

        public float g;

        public float b;

        public float a;

        public static Color green
        {
            get { return new Color { g = 1, a = 1 }; }
        }
    }

    public class Transform
    {
        public Vector3 position;

        // The stand-in has no rotation, so a direction comes back as it was.
        public Vector3 TransformDirection(Vector3 direction)
        {
            return direction;
        }
    }

    public class GameObject
    {
        public string tag = "Untagged";

        public readonly Transform transform = new Transform();

        internal readonly List<Component> Components = new List<Component>();

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            Components.Add(component);
            if (component is BoxCollider box) Physics.Colliders.Add(box);
            return component;
        }
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public string tag
        {
            get { return gameObject.tag; }
        }

        public Component GetComponent(Type type)
        {
            return gameObject.Components.Find(type.IsInstanceOfType);
        }
    }

    public class MonoBehaviour : Component
    {
    }

    public class CharacterController : Component
    {
    }

    public class AudioClip
    {
        public string name;
    }

    public class AudioSource : Component
    {
        public void Stop()
        {
            Console.WriteLine("Stop");
        }

        public void PlayOneShot(AudioClip clip)
        {
            Console.WriteLine("PlayOneShot " + clip?.name);
        }
    }

    public class Collider : Component
    {
    }

    /// <summary>
    /// An axis-aligned box of the given size, centred on its GameObject's position.
    /// </summary>
    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);

        // Slab test: the distance along the unit direction at which the ray enters the box, if
        // that is no further than maxDistance.
        internal bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, out float distance)
        {
            Vector3 centre = transform.position;
            float[] start = { origin.x, origin.y, origin.z };
            float[] step = { direction.x, direction.y, direction.z };
            float[] low = { centre.x - size.x / 2, centre.y - size.y / 2, centre.z - size.z / 2 };
            float[] high = { centre.x + size.x / 2, centre.y + size.y / 2, centre.z + size.z / 2 };
            distance = 0;
            float far = maxDistance;
            for (int axis = 0; axis < 3; axis++)
            {
                if (step[axis] == 0)
                {
                    if (start[axis] < low[axis] || start[axis] > high[axis]) return false;
                    continue;
                }

                float enter = (low[axis] - start[axis]) / step[axis];
                float exit = (high[axis] - start[axis]) / step[axis];
                distance = Math.Max(distance, Math.Min(enter, exit));
                far = Math.Min(far, Math.Max(enter, exit));
                if (distance > far) return false;
            }

            return true;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        internal static readonly List<BoxCollider> Colliders = new List<BoxCollider>();

        /// <summary>
        /// Finds the nearest collider that the ray meets within maxDistance.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float length = MathF.Sqrt(direction.x * direction.x + direction.y * direction.y + direction.z * direction.z);
            if (length == 0) return false;
            Vector3 unit = new Vector3(direction.x / length, direction.y / length, direction.z / length);
            foreach (BoxCollider box in Colliders)
                if (box.Raycast(origin, unit, maxDistance, out float distance))
                {
                    maxDistance = distance;
                    hitInfo.collider = box;
                }

            return hitInfo.collider != null;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }

        // There is no renderer, so the ray is not drawn.
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
        {
        }
    }

    /// <summary>
    /// Holds the axes and buttons that the host sets; an axis not set is 0.
    /// </summary>
    public static class Input
    {
        public static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();

        public static readonly HashSet<string> Buttons = new HashSet<string>();

        public static float GetAxis(string axisName)
        {
            return Axes.TryGetValue(axisName, out float value) ? value : 0;
        }

        public static bool GetButton(string buttonName)
        {
            return Buttons.Contains(buttonName);
        }
    }

    public static class Time
    {
        // Set by the host each frame.
        public static float deltaTime;
    }

    public static class Random
    {
        private static readonly System.Random Generator = new System.Random();

        // From min up to, not including, max.
        public static int Range(int min, int max)
        {
            return Generator.Next(min, max);
        }
    }
}
