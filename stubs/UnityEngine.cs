// Stand-in for the Unity engine (UnityEngine): the objects, components and values that src/ uses,
// and Engine, which plays the player loop (Awake, Start, Update, coroutines, tweens) for the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Copies the original's GameObject with its components; a field that pointed at a
        /// component of the original points at the copy's own one.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Component
        {
            // Only this GameObject is copied, without its child objects, and every instance field
            // is copied as it stands, serialized or not; Unity clones the whole hierarchy and
            // copies serialized fields only.
            var from = original.gameObject;
            var copy = new GameObject(from.name + "(Clone)");
            var map = new Dictionary<object, object> { [from] = copy, [from.transform] = copy.transform };
            foreach (var c in from.components.Where(c => c is not Transform))
            {
                map[c] = copy.Add((Component)Activator.CreateInstance(c.GetType()));
            }
            foreach (var c in from.components)
            {
                for (var t = c.GetType(); t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var v = f.GetValue(c);
                        f.SetValue(map[c], v != null && map.TryGetValue(v, out var m) ? m : v);
                    }
                }
            }
            copy.transform.parent = parent;
            Engine.Wake();
            return (T)map[original];
        }

        public static void Destroy(Object obj)
        {
            // Only a GameObject is destroyed, and at once; Unity waits until the end of the frame
            // and also removes a component passed on its own.
            if (obj is GameObject g)
            {
                g.destroyed = true;
                Engine.objects.Remove(g);
            }
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;
        public readonly Transform transform;
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        /// <summary>
        /// Activating wakes the behaviours that have not had Awake yet.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value)
            {
                Engine.Wake();
            }
        }

        public T AddComponent<T>() where T : Component, new() => (T)Add(new T());

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        internal Component Add(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
    }

    public class Transform : Component
    {
        /// <summary>
        /// position is independent of parent here, while in Unity it is the world position and
        /// follows the parent.
        /// </summary>
        public Vector3 position;
        public Vector3 localScale = Vector3.one;
        public Transform parent;
    }

    public class MonoBehaviour : Component
    {
        private class Routine
        {
            public IEnumerator steps;
            public float wait;
        }

        private readonly List<Routine> routines = new List<Routine>();
        internal bool awake, started;

        /// <summary>
        /// Runs at once up to the first yield.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Step(new Routine { steps = routine });

        public void StopAllCoroutines() => routines.Clear();

        private void Step(Routine routine)
        {
            routines.Remove(routine);
            if (routine.steps.MoveNext())
            {
                routine.wait = (routine.steps.Current as WaitForSeconds)?.seconds ?? 0;
                routines.Add(routine);
            }
        }

        internal void Tick(float deltaTime)
        {
            foreach (var routine in routines.ToArray())
            {
                if (routines.Contains(routine) && (routine.wait -= deltaTime) <= 0)
                {
                    Step(routine);
                }
            }
        }

        internal void Call(string message) =>
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    /// <summary>
    /// Writes what it plays to the console.
    /// </summary>
    public class AudioSource : Component
    {
        public AudioClip clip;

        public void Play() => Console.WriteLine($"[sound] {gameObject.name} plays {clip.name}");

        public void PlayOneShot(AudioClip clip) => Console.WriteLine($"[sound] {gameObject.name} plays once {clip.name}");
    }

    public record struct Vector2(float x, float y)
    {
        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 one => new Vector2(1, 1);

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 one => new Vector3(1, 1, 1);

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            var (dx, dy, dz) = (target.x - current.x, target.y - current.y, target.z - current.z);
            var distance = MathF.Sqrt(dx * dx + dy * dy + dz * dz);
            if (distance <= maxDistanceDelta)
            {
                return target;
            }
            var k = maxDistanceDelta / distance;
            return new Vector3(current.x + dx * k, current.y + dy * k, current.z + dz * k);
        }
    }

    public record struct Color(float r, float g, float b)
    {
        public static Color white => new Color(1, 1, 1);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine("[log] " + message);
    }

    public static class Input
    {
        internal static bool click;

        public static bool GetMouseButtonDown(int button) => button == 0 && click;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class SerializeField : Attribute { }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName, menuName;
    }

    public class TextAreaAttribute : Attribute
    {
        public TextAreaAttribute(int minLines, int maxLines) { }
    }

    public class ContextMenu : Attribute
    {
        public ContextMenu(string itemName) { }
    }

    /// <summary>
    /// The player loop: Load wakes the scene built so far, Frame runs one frame of the given length.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static bool loaded;

        /// <summary>
        /// Drops the objects and tweens of an earlier scene.
        /// </summary>
        public static void Clear()
        {
            objects.Clear();
            DG.Tweening.DOTween.tweens.Clear();
            loaded = false;
        }

        public static void Load()
        {
            loaded = true;
            Wake();
        }

        internal static void Wake()
        {
            if (!loaded)
            {
                return;
            }
            foreach (var behaviour in Behaviours())
            {
                if (!behaviour.awake)
                {
                    behaviour.awake = true;
                    behaviour.Call("Awake");
                }
            }
        }

        public static void Frame(float deltaTime, bool click = false)
        {
            Time.deltaTime = deltaTime;
            Input.click = click;
            // Coroutines resume here before Start and Update; Unity resumes them after Update.
            foreach (var behaviour in Behaviours())
            {
                behaviour.Tick(deltaTime);
            }
            DG.Tweening.DOTween.Update(deltaTime);
            foreach (var behaviour in Behaviours().Where(b => !b.started))
            {
                behaviour.started = true;
                behaviour.Call("Start");
            }
            foreach (var behaviour in Behaviours().Where(b => b.started))
            {
                behaviour.Call("Update");
            }
        }

        private static MonoBehaviour[] Behaviours() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray();
    }
}
