// Stand-in of the UnityEngine engine: objects, components, the scene and the player loop, with only
// what the scripts in src/ call and what the host (example/) needs to load a scene and run frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public string name;

        /// <summary>
        /// A destroyed object reads as null, as the engine's objects do.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }
        public static implicit operator bool(Object o)
        {
            return o != null;
        }
        public override bool Equals(object other)
        {
            // Equals compares references only, so a destroyed object does not equal null here,
            // unlike Unity, whose Equals makes the same null check as ==.
            return ReferenceEquals(this, other);
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static void Destroy(Object obj)
        {
            PlayerLoop.Destroy(obj);
        }

        /// <summary>
        /// Clones the original's objects and components with their public fields; references into
        /// the original point at the clone's own parts. The clone enters the scene and wakes.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = Clone(source, null, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                // Only public instance fields without NonSerialized are copied, unlike Unity,
                // which also copies private fields marked SerializeField.
                foreach (FieldInfo field in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (!field.IsDefined(typeof(NonSerializedAttribute)))
                    {
                        object value = field.GetValue(pair.Key);
                        field.SetValue(pair.Value, value is Object o && map.ContainsKey(o) ? map[o] : value);
                    }
                }
            }
            clone.transform.localPosition = position;
            clone.transform.localRotation = rotation;
            PlayerLoop.Enter(clone);
            PlayerLoop.Awaken(clone);
            return (T)map[original];
        }

        private static GameObject Clone(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            // The copy keeps the original's name, unlike Unity, which appends "(Clone)" to the
            // name of an instantiated object.
            GameObject copy = new GameObject(original.name, original.components.Select(c => c.GetType()).ToArray());
            copy.SetActive(original.activeSelf);
            copy.transform.parent = parent;
            map[original] = copy;
            for (int i = 0; i < copy.components.Count; i++)
            {
                map[original.components[i]] = copy.components[i];
            }
            foreach (Transform child in original.transform.children)
            {
                Clone(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        /// <summary>
        /// Components of the type on active scene objects.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return PlayerLoop.scene.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        public bool activeSelf { get; private set; } = true;
        internal List<Component> components = new List<Component>();
        internal bool inScene;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            AddComponent(typeof(Transform));
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Activation only sends Awake, to scripts not yet awoken; Unity would also send OnEnable
        /// here, and OnDisable when the object is deactivated.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value && inScene)
            {
                PlayerLoop.Awaken(this);
            }
        }

        /// <summary>
        /// A Transform given here replaces the object's one, as a RectTransform does.
        /// </summary>
        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            if (component is Transform t)
            {
                components.Remove(transform);
                components.Insert(0, t);
                transform = t;
            }
            else
            {
                components.Add(component);
            }
            if (inScene)
            {
                PlayerLoop.Awaken(this);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Calls the named method on every script of the object, as the engine's messages do.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            // A script that has no method of that name is skipped silently, unlike Unity, which by
            // default logs an error when a message finds no receiver.
            foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().ToList())
            {
                PlayerLoop.Send(script, methodName, value);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
        public bool CompareTag(string tag)
        {
            return gameObject.tag == tag;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return PlayerLoop.StartCoroutine(this, routine);
        }
        public void StopCoroutine(Coroutine routine)
        {
            PlayerLoop.coroutines.Remove(routine);
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int resumeFrame;
        internal float resumeTime;
        internal bool endOfFrame;
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForEndOfFrame
    {
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        internal List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Transform parent
        {
            get
            {
                return parentTransform;
            }
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        /// <summary>
        /// World position: children follow their parent's position, rotation and scale.
        /// </summary>
        public Vector3 position
        {
            get
            {
                return parent == null ? localPosition : parent.TransformPoint(localPosition);
            }
            set
            {
                localPosition = parent == null ? value : parent.InverseTransformPoint(value);
            }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            point = localRotation * Vector3.Scale(localScale, point) + localPosition;
            return parent == null ? point : parent.TransformPoint(point);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            if (parent != null)
            {
                point = parent.InverseTransformPoint(point);
            }
            point = Quaternion.Inverse(localRotation) * (point - localPosition);
            return new Vector3(point.x / localScale.x, point.y / localScale.y, point.z / localScale.z);
        }
    }

    public class RectTransform : Transform
    {
        public Rect rect;
        public Vector2 anchoredPosition;
    }

    /// <summary>
    /// The host's side of the engine: loads a scene and runs frames. Each frame moves the bodies,
    /// then calls Start, Update, the waiting coroutines, LateUpdate and the end-of-frame coroutines,
    /// and last destroys what was destroyed during it.
    /// </summary>
    public static class PlayerLoop
    {
        internal static List<GameObject> scene = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        private static List<Object> doomed = new List<Object>();
        private static bool inFrame;
        private static int frame;
        private static double clock;

        /// <summary>
        /// Replaces the scene with the given objects and their children, then wakes them.
        /// </summary>
        public static void Load(params GameObject[] roots)
        {
            scene.Clear();
            coroutines.Clear();
            Input.held = false;
            foreach (GameObject root in roots)
            {
                Enter(root);
            }
            foreach (GameObject root in roots)
            {
                Awaken(root);
            }
        }

        public static void Frame(float deltaTime)
        {
            inFrame = true;
            frame++;
            Time.deltaTime = deltaTime;
            clock += deltaTime;
            Time.time = (float)clock;
            Time.unscaledTime = (float)clock;
            // Bodies move once per rendered frame by that frame's delta, unlike Unity, which steps
            // physics on a fixed timestep that is independent of the frame rate.
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                body.Move(deltaTime);
            }
            List<MonoBehaviour> scripts = Object.FindObjectsOfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour script in scripts.Where(s => !s.started))
            {
                if (Runs(script))
                {
                    script.started = true;
                    Send(script, "Start", null);
                }
            }
            Call(scripts, "Update");
            RunCoroutines(false);
            Call(scripts, "LateUpdate");
            RunCoroutines(true);
            inFrame = false;
            foreach (Object obj in doomed)
            {
                DestroyNow(obj);
            }
            doomed.Clear();
        }

        private static bool Runs(MonoBehaviour script)
        {
            return !script.destroyed && script.isActiveAndEnabled;
        }

        private static void Call(List<MonoBehaviour> scripts, string message)
        {
            foreach (MonoBehaviour script in scripts)
            {
                if (Runs(script))
                {
                    Send(script, message, null);
                }
            }
        }

        internal static void Send(MonoBehaviour script, string message, object value)
        {
            MethodInfo method = script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null)
            {
                object[] args = method.GetParameters().Length == 1 ? new[] { value } : null;
                method.Invoke(script, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
        }

        internal static void Enter(GameObject obj)
        {
            obj.inScene = true;
            scene.Add(obj);
            foreach (Transform child in obj.transform.children)
            {
                Enter(child.gameObject);
            }
        }

        /// <summary>
        /// Awake runs once, when a script's object is first active in the scene.
        /// </summary>
        internal static void Awaken(GameObject obj)
        {
            if (!obj.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour script in obj.components.OfType<MonoBehaviour>().ToList())
            {
                if (!script.awoken)
                {
                    script.awoken = true;
                    Send(script, "Awake", null);
                }
            }
            foreach (Transform child in obj.transform.children.ToList())
            {
                Awaken(child.gameObject);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        private static void Step(Coroutine coroutine)
        {
            if (!coroutine.routine.MoveNext())
            {
                coroutines.Remove(coroutine);
                return;
            }
            object wait = coroutine.routine.Current;
            coroutine.resumeFrame = frame + 1;
            coroutine.resumeTime = wait is WaitForSeconds seconds ? Time.time + seconds.seconds : 0;
            coroutine.endOfFrame = wait is WaitForEndOfFrame;
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine coroutine in coroutines.ToList())
            {
                // Only a destroyed owner ends a coroutine here; the coroutines of a deactivated
                // object keep running, unlike Unity, which stops them when the object is
                // deactivated.
                if (coroutine.owner.destroyed)
                {
                    coroutines.Remove(coroutine);
                }
                else if (coroutines.Contains(coroutine) && coroutine.endOfFrame == endOfFrame
                    && (endOfFrame || frame >= coroutine.resumeFrame && Time.time >= coroutine.resumeTime))
                {
                    Step(coroutine);
                }
            }
        }

        /// <summary>
        /// Destruction waits for the end of the frame; between frames it is done at once.
        /// </summary>
        internal static void Destroy(Object obj)
        {
            if (inFrame)
            {
                doomed.Add(obj);
            }
            else
            {
                DestroyNow(obj);
            }
        }

        private static void DestroyNow(Object obj)
        {
            // No OnDisable or OnDestroy message reaches the scripts, unlike Unity, which sends
            // both when it destroys an object.
            if (obj is GameObject gameObject)
            {
                foreach (Transform child in gameObject.transform.children.ToList())
                {
                    DestroyNow(child.gameObject);
                }
                gameObject.transform.parent = null;
                foreach (Component component in gameObject.components)
                {
                    component.destroyed = true;
                }
                scene.Remove(gameObject);
            }
            else if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
            }
            obj.destroyed = true;
        }
    }
}
