// Stand-in for the Unity engine (UnityEngine.dll): its object model, with only the members that the
// game's scripts call, behaving as the engine does where they rely on it. Engine is the host side.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's Object, == is not overridden here, so a destroyed object never compares equal
    /// to null; only leaving Engine.objects hides it from lookups.
    /// </summary>
    public class Object
    {
        public string name;

        public static T Instantiate<T>(T original) where T : Object
        {
            return Instantiate(original, null);
        }

        /// <summary>Clones the original's whole hierarchy into the scene; references inside it point at the clones.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var clones = new Dictionary<Object, Object>();
            GameObject copy = source.Clone(clones);
            copy.name = source.name + "(Clone)";
            copy.transform.SetParent(parent);
            foreach (Component component in clones.Values.OfType<Component>())
            {
                component.PointAtClones(clones);
            }
            return (T)clones[original];
        }

        /// <summary>The object goes at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            Engine.destroyed.Add(obj);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return GameObject.InScene().SelectMany(go => go.components).OfType<T>().FirstOrDefault();
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf = true;
        internal bool prefab;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            this.components.Add(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            this.components[0].gameObject = this;
            foreach (Type type in components.Where(type => !typeof(Transform).IsAssignableFrom(type)))
            {
                AddComponent(type);
            }
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only sets the flag; unlike Unity, no OnEnable or OnDisable is called.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public static GameObject Find(string name)
        {
            return InScene().FirstOrDefault(go => go.name == name);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return InScene().Where(go => go.tag == tag).ToArray();
        }

        /// <summary>Active objects of the scene; prefabs are not in it.</summary>
        internal static List<GameObject> InScene()
        {
            return Engine.objects.Where(go => !go.transform.root.gameObject.prefab && go.activeInHierarchy).ToList();
        }

        internal GameObject Clone(Dictionary<Object, Object> clones)
        {
            var copy = new GameObject(name) { tag = tag, activeSelf = activeSelf };
            copy.components.Clear();
            clones[this] = copy;
            foreach (Component component in components)
            {
                Component clone = component.Copy();
                clone.gameObject = copy;
                copy.components.Add(clone);
                clones[component] = clone;
            }
            foreach (Transform child in transform)
            {
                child.gameObject.Clone(clones).transform.SetParent(copy.transform);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal virtual Component Copy()
        {
            return (Component)MemberwiseClone();
        }

        internal void PointAtClones(Dictionary<Object, Object> clones)
        {
            for (Type type = GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.GetValue(this) is Object value && clones.TryGetValue(value, out Object clone))
                    {
                        field.SetValue(this, clone);
                    }
                }
            }
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        /// <summary>Calls the method of that name after the delay, in seconds of game time.</summary>
        public void Invoke(string methodName, float time)
        {
            Engine.Later(time, () =>
            {
                if (Engine.objects.Contains(gameObject) && gameObject.components.Contains(this))
                {
                    // Unity logs an error for a method name it cannot find, but a missing method
                    // here just does nothing.
                    Call(methodName);
                }
            });
        }

        internal void Call(string methodName)
        {
            GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
        }
    }

    public class Transform : Component, IEnumerable
    {
        /// <summary>
        /// A plain field: unlike Unity, where position is in world space and children move with
        /// their parent, setting it moves no child.
        /// </summary>
        public Vector3 position;
        public Quaternion localRotation;
        public Vector3 localScale = new Vector3(1, 1, 1);
        private List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }

        public Transform root => parent == null ? this : parent.root;

        public void SetParent(Transform parent)
        {
            this.parent?.children.Remove(this);
            this.parent = parent;
            parent?.children.Add(this);
        }

        /// <summary>Finds a descendant by a path of names such as "Monitor/Title", active or not.</summary>
        public Transform Find(string path)
        {
            Transform found = this;
            foreach (string name in path.Split('/'))
            {
                found = found?.children.FirstOrDefault(child => child.gameObject.name == name);
            }
            return found;
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }

        internal override Component Copy()
        {
            var copy = (Transform)base.Copy();
            copy.children = new List<Transform>();
            copy.parent = null;
            return copy;
        }
    }

    public class RectTransform : Transform
    {
        public Vector3 anchoredPosition3D;
    }

    /// <summary>
    /// The host side: what the engine does between the scripts' calls. A program in the engine's
    /// place builds its scene and prefabs, registers what Resources.Load returns and advances frames.
    /// </summary>
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Object> destroyed = new List<Object>();
        internal static Dictionary<string, Object> resources = new Dictionary<string, Object>();
        private static List<(float time, Action action)> timers = new List<(float, Action)>();

        /// <summary>Every line that the engine printed (Debug.Log, OpenURL, LoadScene, triggers, sounds).</summary>
        public static List<string> Lines = new List<string>();

        /// <summary>Empties the scene, the saved game and the clock.</summary>
        public static void Reset()
        {
            objects.Clear();
            destroyed.Clear();
            resources.Clear();
            timers.Clear();
            Lines.Clear();
            PlayerPrefs.DeleteAll();
            Time.time = 0;
            Time.timeScale = 1;
        }

        /// <summary>Takes the object and its children out of the scene, as an asset to instantiate.</summary>
        public static GameObject Prefab(GameObject gameObject)
        {
            gameObject.prefab = true;
            return gameObject;
        }

        public static void AddResource(string path, Object asset)
        {
            resources[path] = asset;
        }

        internal static void Print(string line)
        {
            Lines.Add(line);
            Console.WriteLine("  [engine] " + line);
        }

        internal static void Later(float delay, Action action)
        {
            timers.Add((Time.time + delay, action));
        }

        /// <summary>
        /// One frame: Start for enabled behaviours on active objects that have not started, then
        /// FixedUpdate and Update, then the calls that fell due, then the destroyed objects go.
        /// </summary>
        public static void Frame(float deltaTime = 0.02f)
        {
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            var due = timers.Where(timer => timer.time <= Time.time).ToList();
            var behaviours = GameObject.InScene().SelectMany(go => go.components).OfType<MonoBehaviour>().ToList();
            // Unlike Unity, no Awake or OnEnable is ever called, and FixedUpdate runs exactly once
            // per frame with the frame's deltaTime instead of on a fixed step.
            foreach (string method in new[] { "Start", "FixedUpdate", "Update" })
            {
                foreach (MonoBehaviour behaviour in behaviours.Where(b => b.enabled && b.gameObject.activeInHierarchy && b.started == (method != "Start")))
                {
                    behaviour.started = true;
                    behaviour.Call(method);
                }
            }
            foreach (var timer in due)
            {
                timers.Remove(timer);
                timer.action();
            }
            foreach (Object obj in destroyed.ToList())
            {
                if (obj is Component component)
                {
                    component.gameObject.components.Remove(component);
                }
                else if (obj is GameObject gameObject)
                {
                    gameObject.transform.SetParent(null);
                    objects.RemoveAll(go => go.transform.root == gameObject.transform);
                }
            }
            destroyed.Clear();
        }

        public static void Run(float seconds)
        {
            for (int frame = (int)MathF.Round(seconds / 0.02f); frame > 0; frame--)
            {
                Frame();
            }
        }
    }
}
