// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.AI,
// UnityEngine.SceneManagement): only the members that src/ calls, plus Engine, which lets the start
// program register scenes, let frames pass and reset for a test. No rendering or physics: what a
// player would notice is printed as one line.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class HideInInspector : Attribute
    {
    }

    public class Object
    {
        public virtual string name { get; set; }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = original.copy(null, map);

            // As in Unity, references inside the copied hierarchy point at the copies.
            foreach (Component component in map.Values.OfType<Component>())
            {
                for (Type type = component.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.GetValue(component) is Object value && map.ContainsKey(value))
                        {
                            field.SetValue(component, map[value]);
                        }
                        else if (field.GetValue(component) is Object[] values)
                        {
                            Object[] copies = (Object[])values.Clone();
                            for (int i = 0; i < copies.Length; i++)
                            {
                                copies[i] = copies[i] != null && map.ContainsKey(copies[i]) ? map[copies[i]] : copies[i];
                            }
                            field.SetValue(component, copies);
                        }
                    }
                }
            }

            copy.name += "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            if (copy.activeSelf)
            {
                Engine.say(copy.name + " shown at " + position);
                Engine.wake(copy);
            }
            return copy;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // Only a GameObject is accepted here, and a Component throws on the cast; Unity also
            // accepts a component and keeps its whole GameObject.
            Engine.kept.Add((GameObject)target);
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        public List<Component> components = new List<Component>();
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (value == activeSelf)
            {
                return;
            }
            // Hiding sends nothing in this stub, unlike Unity, which calls OnDisable on the
            // object's components.
            activeSelf = value;
            Engine.say(name + (value ? " shown" : " hidden"));
            if (value && activeInHierarchy && !Engine.building)
            {
                Engine.wake(this);
            }
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>
        /// A component added here gets no Awake or OnEnable unless its object is woken later. Unity
        /// calls both at once when the object is active.
        /// </summary>
        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        internal GameObject copy(Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(name) { tag = tag, activeSelf = activeSelf };
            copy.transform.parent = parent;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.rotation = transform.rotation;
            map[this] = copy;
            map[transform] = copy.transform;
            foreach (Component component in components.Skip(1))
            {
                Component clone = component.copy(copy);
                copy.components.Add(clone);
                map[component] = clone;
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.copy(copy.transform, map);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        internal bool awoken;
        internal bool started;

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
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

        internal Component copy(GameObject owner)
        {
            // Copies every field shallowly, private and unserialized fields too, so lists and
            // non-Object arrays stay shared with the original. Unity's Instantiate copies only
            // serialized fields and gives each copy its own lists.
            Component clone = (Component)MemberwiseClone();
            clone.gameObject = owner;
            clone.awoken = clone.started = false;
            return clone;
        }

        // Calls the named message if this component has it, public or not.
        internal void send(string message)
        {
            MethodInfo method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            if (method != null)
            {
                call(method, null);
            }
        }

        // As in Unity, an exception in a script is logged and the game goes on.
        public object call(MethodInfo method, object[] arguments)
        {
            try
            {
                return method.Invoke(this, arguments);
            }
            catch (TargetInvocationException exception)
            {
                Debug.LogError(exception.InnerException.Message);
                return null;
            }
        }
    }

    public class Transform : Component
    {
        Transform parenttransform;
        public List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;

        public Transform parent
        {
            get { return parenttransform; }
            set
            {
                parenttransform?.children.Remove(this);
                parenttransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 position
        {
            // The world position here is the parent's position plus localPosition, ignoring the
            // parent's rotation and scale, which Unity applies.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }
    }

    public class Behaviour : Component
    {
        bool isenabled = true;

        public bool enabled
        {
            get { return isenabled; }
            set
            {
                // Switching enabled only prints here, whereas Unity sends OnEnable or OnDisable.
                // Engine.step also still sends Update to a disabled component, which Unity skips.
                if (value && !isenabled)
                {
                    Engine.say(name + " on");
                }
                isenabled = value;
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time)
        {
            InvokeRepeating(methodName, time, 0f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.timers.Add(new Engine.Timer { owner = this, method = methodName, due = Engine.now + time, repeat = repeatRate });
        }

        public void CancelInvoke()
        {
            Engine.timers.RemoveAll(timer => timer.owner == this && timer.method != null);
        }

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Timer timer = new Engine.Timer { owner = this, routine = routine };
            Engine.timers.Add(timer);
            Engine.resume(timer);
        }
    }

    public class Collider : Component
    {
    }

    public class Animator : Behaviour
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        float level = 1f;

        public float volume
        {
            get { return level; }
            set
            {
                if (value != level)
                {
                    Engine.say(name + " volume " + value);
                }
                level = value;
            }
        }

        public void PlayOneShot(AudioClip clip)
        {
            Engine.say(name + " plays " + clip.name);
        }
    }

    /// <summary>
    /// As a record struct, == compares the floats exactly, whereas Unity's Vector3 == treats
    /// vectors closer than about 1e-5 as equal.
    /// </summary>
    public record struct Vector3(float x, float y, float z)
    {
        public float magnitude
        {
            get { return MathF.Sqrt(x * x + y * y + z * z); }
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static float Distance(Vector3 a, Vector3 b)
        {
            return (a - b).magnitude;
        }

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 way = target - current;
            float length = way.magnitude;
            if (length <= maxDistanceDelta)
            {
                return target;
            }
            float part = maxDistanceDelta / length;
            return new Vector3(current.x + way.x * part, current.y + way.y * part, current.z + way.z * part);
        }

        public override string ToString()
        {
            return "(" + x + ", " + y + ", " + z + ")";
        }
    }

    public record struct Quaternion(float x, float y, float z, float w)
    {
        public static Quaternion identity
        {
            get { return new Quaternion(0, 0, 0, 1); }
        }
    }

    public static class Time
    {
        /// <summary>
        /// Engine.step sets deltaTime to 0.02 times timeScale on every frame, whereas Unity
        /// measures the real frame time.
        /// </summary>
        public static float deltaTime;
        public static float timeScale = 1f;
    }

    public static class Random
    {
        static System.Random generator = new System.Random();

        public static int Range(int min, int max)
        {
            return generator.Next(min, max);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.say(message.ToString());
        }

        public static void LogError(object message)
        {
            Engine.say("error: " + message);
        }
    }

    public static class Application
    {
        public static void OpenURL(string url)
        {
            Engine.say("opened " + url);
        }

        public static void Quit()
        {
            Engine.say("quit");
            Engine.quit = true;
        }
    }

    public class WWW
    {
        public static string EscapeURL(string s)
        {
            return System.Net.WebUtility.UrlEncode(s);
        }
    }

    // Kept in a file, so that what is saved survives a restart of the program.
    public static class PlayerPrefs
    {
        public static string path = "playerprefs.txt";
        static Dictionary<string, int> saved;

        static Dictionary<string, int> values
        {
            get
            {
                saved ??= File.Exists(path) ? File.ReadAllLines(path).Select(line => line.Split('=')).ToDictionary(pair => pair[0], pair => int.Parse(pair[1])) : new Dictionary<string, int>();
                return saved;
            }
        }

        public static int GetInt(string key)
        {
            return values.GetValueOrDefault(key);
        }

        public static bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
            File.WriteAllLines(path, values.Select(pair => pair.Key + "=" + pair.Value));
        }

        internal static void reload()
        {
            saved = null;
        }
    }

    public class AsyncOperation
    {
        public bool allowSceneActivation = true;
        internal int scene;
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    // The engine's own loop: scenes, frames, timers and coroutines, all on scaled time.
    public static class Engine
    {
        public const double frame = 0.02;
        public static Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        public static List<GameObject> objects = new List<GameObject>();
        internal static List<GameObject> kept = new List<GameObject>();
        internal static List<Timer> timers = new List<Timer>();
        internal static double now;
        internal static bool building;
        internal static int loaded;
        internal static AsyncOperation pending;
        public static bool quit;

        internal class Timer
        {
            public MonoBehaviour owner;
            public double due;
            public float repeat;
            public string method;
            public IEnumerator routine;
        }

        public static void say(string line)
        {
            if (!building)
            {
                Console.WriteLine(line);
            }
        }

        public static void reset()
        {
            objects.Clear();
            kept.Clear();
            timers.Clear();
            scenes.Clear();
            now = 0;
            pending = null;
            quit = false;
            Time.timeScale = 1f;
            PlayerPrefs.reload();
        }

        // Keeps an object out of the scene: it gets no message until it is copied.
        public static GameObject prefab(GameObject original)
        {
            objects.Remove(original);
            foreach (Transform child in original.transform.children)
            {
                prefab(child.gameObject);
            }
            return original;
        }

        public static void load(int index)
        {
            objects.RemoveAll(item => !kept.Contains(item));
            timers.RemoveAll(timer => !objects.Contains(timer.owner.gameObject));
            loaded = index;
            building = true;
            scenes[index]();
            building = false;
            say("scene " + index + " loaded");
            foreach (GameObject item in objects.Where(item => item.transform.parent == null && item.activeSelf && !kept.Contains(item)).ToList())
            {
                wake(item);
            }
        }

        internal static void wake(GameObject item)
        {
            foreach (Component component in item.components.ToList())
            {
                if (!component.awoken)
                {
                    component.awoken = true;
                    component.send("Awake");
                }
                component.send("OnEnable");
            }
            foreach (Transform child in item.transform.children.ToList().Where(child => child.gameObject.activeSelf))
            {
                wake(child.gameObject);
            }
        }

        internal static void resume(Timer timer)
        {
            if (timer.routine.MoveNext())
            {
                timer.due = now + ((timer.routine.Current as WaitForSeconds)?.seconds ?? 0f);
            }
            else
            {
                timers.Remove(timer);
            }
        }

        public static void run(double seconds)
        {
            for (int i = 0; i < Math.Round(seconds / frame) && !quit; i++)
            {
                step();
            }
        }

        static void step()
        {
            Time.deltaTime = (float)frame * Time.timeScale;
            now += frame * Time.timeScale;

            List<Component> live = objects.Where(item => item.activeInHierarchy).SelectMany(item => item.components).ToList();
            foreach (Component component in live.Where(component => !component.started))
            {
                component.started = true;
                component.send("Start");
            }
            foreach (Component component in live)
            {
                component.send("Update");
            }

            foreach (Timer timer in timers.ToList().Where(timer => timer.due <= now + 1e-6))
            {
                if (!timers.Contains(timer))
                {
                    continue;
                }
                if (timer.routine != null)
                {
                    resume(timer);
                    continue;
                }
                timer.due += timer.repeat;
                if (timer.repeat <= 0f)
                {
                    timers.Remove(timer);
                }
                timer.owner.send(timer.method);
            }

            // A scene replaces the loaded one at the end of the frame, once it may activate.
            if (pending != null && pending.allowSceneActivation)
            {
                int index = pending.scene;
                pending = null;
                load(index);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex)
        {
            LoadSceneAsync(sceneBuildIndex);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            Engine.pending = new AsyncOperation { scene = sceneBuildIndex };
            return Engine.pending;
        }

        public static Scene GetActiveScene()
        {
            return new Scene { buildIndex = Engine.loaded };
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        string shown;

        public string text
        {
            get { return shown; }
            set
            {
                if (value != shown)
                {
                    Engine.say(name + " shows " + value);
                }
                shown = value;
            }
        }
    }

    public class Image : Component
    {
        public float fillAmount;
    }
}

namespace UnityEngine.AI
{
    // Moves its object straight toward destination at speed, each frame.
    public class NavMeshAgent : Behaviour
    {
        public float speed;
        public Vector3 destination;

        /// <summary>
        /// Moves straight at the destination with no navmesh path, acceleration or stopping
        /// distance, and keeps moving even while disabled, unlike Unity's agent.
        /// </summary>
        void Update()
        {
            transform.position = Vector3.MoveTowards(transform.position, destination, speed * Time.deltaTime);
        }
    }
}
