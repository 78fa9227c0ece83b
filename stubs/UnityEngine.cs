// UnityEngine: a plain stand-in for the game engine, with only the members that the plug-ins,
// the example and the tests call. It renders nothing; a scene is a list of spawned objects.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static float Distance(Vector3 a, Vector3 b) =>
            (float)System.Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
    }

    public struct Quaternion
    {
        /// <summary>
        /// Holds no rotation data here, unlike Unity's identity, which is (0, 0, 0, 1).
        /// </summary>
        public static Quaternion identity => default;
    }

    public static class Mathf
    {
        public static float Floor(float f) => (float)System.Math.Floor(f);
    }

    public static class Debug
    {
        public static void Log(object message) => System.Console.WriteLine(message);
    }

    public static class Random
    {
        private static readonly System.Random rng = new System.Random();

        /// <summary>max is excluded; min is returned when max &lt;= min.</summary>
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    var v = new Vector3((float)rng.NextDouble() * 2 - 1, (float)rng.NextDouble() * 2 - 1, (float)rng.NextDouble() * 2 - 1);
                    if (Vector3.Distance(v, default) <= 1f) return v;
                }
            }
        }
    }

    public class Object
    {
        private static readonly List<GameObject> scene = new List<GameObject>();

        public virtual string name { get; set; }

        public override string ToString() => $"{name} ({GetType().Name})";

        /// <summary>Copies the object with its components into the scene as "name(Clone)".</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var clone = original.Copy();
            clone.name = original.name + "(Clone)";
            clone.transform.position = position;
            scene.Add(clone);
            return clone;
        }

        /// <summary>
        /// Finds components only on objects made by Instantiate, since only those join the scene
        /// list; Unity finds every active object, including ones made with new GameObject.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Component =>
            scene.Select(o => o.GetComponent<T>()).Where(c => c != null).ToArray();

        /// <summary>
        /// Removes the object at once, and only a GameObject; Unity defers destruction to the end
        /// of the frame and also destroys a component passed in.
        /// </summary>
        public static void Destroy(Object obj) => scene.Remove(obj as GameObject);
    }

    public class Transform
    {
        public Vector3 position;
    }

    public class GameObject : Object
    {
        private readonly List<Component> components = new List<Component>();

        public readonly Transform transform = new Transform();

        public GameObject(string name) { this.name = name; }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        /// <summary>Runs the new component's Awake, as the engine does.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            typeof(T).GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, System.Type.EmptyTypes)?.Invoke(component, null);
            return component;
        }

        internal GameObject Copy()
        {
            var copy = new GameObject(name);
            copy.transform.position = transform.position;
            foreach (var component in components)
            {
                var componentCopy = component.Copy();
                componentCopy.gameObject = copy;
                copy.components.Add(componentCopy);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        internal virtual Component Copy() => (Component)MemberwiseClone();
    }

    public class MonoBehaviour : Component
    {
    }
}
