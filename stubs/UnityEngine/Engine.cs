// Stand-in for the Unity engine: the host calls (not Unity API) and the frame loop behind them. The
// host registers scene builders, makes prefabs, sets input and steps frames; each frame runs the
// messages by name in Unity's order, moves bodies, sends contacts and visibility changes, resumes
// coroutines and then destroys what was marked.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>Host calls: not Unity API. The start and the tests drive the stand-in through these.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static int prefabDepth;
        internal static int buildDepth;
        internal static string activeScene = "";
        internal static bool quit;
        private static string requestedScene;
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        private const int blankArrayLength = 24;

        /// <summary>Registers the builder that fills the scene of that name when it loads.</summary>
        public static void RegisterScene(string name, Action build) => builders[name] = build;

        /// <summary>
        /// Makes a prefab: an asset outside the scene that is never found and gets no messages.
        /// Objects made with new GameObject inside build belong to it; its unset engine fields get blanks.
        /// </summary>
        public static GameObject MakePrefab(string name, Action<GameObject> build)
        {
            prefabDepth++;
            buildDepth++;
            try
            {
                GameObject root = new GameObject(name);
                build(root);
                FillBlanks(Tree(root).ToList());
                return root;
            }
            finally
            {
                prefabDepth--;
                buildDepth--;
            }
        }

        /// <summary>Marks a collider as a trigger.</summary>
        public static void SetTrigger(Collider2D collider) => collider.isTrigger = true;

        public static void SetAxis(string axisName, float value) => Input.axes[axisName] = value;

        public static void SetButton(string buttonName, bool held) => Hold("button " + buttonName, held);

        public static void SetKey(KeyCode key, bool held) => Hold("key " + key, held);

        public static void SetMouseButton(int button, bool held) => Hold("mouse " + button, held);

        private static void Hold(string control, bool held)
        {
            if (!held)
                Input.pressedAt.Remove(control);
            else if (!Input.pressedAt.ContainsKey(control))
                Input.pressedAt[control] = Time.frameCount + 1;
        }

        public static void Seed(int seed) => Random.generator = new System.Random(seed);

        /// <summary>True once the game called Application.Quit.</summary>
        public static bool HasQuit => quit;

        /// <summary>The object the event system has selected.</summary>
        public static GameObject Selected => EventSystem.current?.selected;

        /// <summary>Runs frames for that many seconds of unscaled time, or until the game quits.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / Time.frameLength);
            for (int i = 0; i < frames && !quit; i++)
                Step();
        }

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            if (quit)
                return;
            Time.frameCount++;
            if (requestedScene != null)
                LoadRequestedScene();
            Time.time += Time.deltaTime;
            // One list serves the frame: what joins it later is not started, so gets no updates yet.
            List<MonoBehaviour> behaviours = Behaviours();
            foreach (MonoBehaviour mb in behaviours)
            {
                if (mb.awoken && !mb.started && Live(mb))
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            }
            if (Time.timeScale > 0f)
            {
                // Unlike Unity, which runs FixedUpdate and the physics step on a fixed timestep,
                // zero or several times in a frame, this stub runs each exactly once per frame and
                // skips both while the time scale is zero.
                foreach (MonoBehaviour mb in behaviours)
                    if (mb.started && Live(mb))
                        Send(mb, "FixedUpdate");
                StepPhysics();
            }
            foreach (MonoBehaviour mb in behaviours)
                if (mb.started && Live(mb))
                    Send(mb, "Update");
            StepCoroutines();
            CheckVisibility();
            FlushDestroy();
        }

        /// <summary>Clears the scene, prefabs, builders, input, preferences, time and screen.</summary>
        public static void Reset()
        {
            ClearScene();
            builders.Clear();
            requestedScene = null;
            activeScene = "";
            quit = false;
            prefabDepth = buildDepth = 0;
            Time.frameCount = 0;
            Time.time = 0f;
            Time.timeScale = 1f;
            Input.axes.Clear();
            Input.pressedAt.Clear();
            PlayerPrefs.values.Clear();
            Screen.SetResolution(1920, 1080, true);
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            Seed(0);
        }

        /// <summary>Every scene object is destroyed, with its coroutines and contacts.</summary>
        private static void ClearScene()
        {
            foreach (GameObject go in sceneObjects)
                DestroyTree(go);
            sceneObjects.Clear();
            pendingDestroy.Clear();
            coroutines.Clear();
            contacts.Clear();
        }

        internal static void RequestScene(string name)
        {
            if (!builders.ContainsKey(name))
                throw new ArgumentException("No scene builder is registered for " + name);
            requestedScene = name;
        }

        private static void LoadRequestedScene()
        {
            string name = requestedScene;
            requestedScene = null;
            ClearScene();
            activeScene = name;
            buildDepth++;
            try
            {
                builders[name]();
            }
            finally
            {
                buildDepth--;
            }
            List<GameObject> built = sceneObjects.ToList();
            FillBlanks(built);
            foreach (GameObject go in built)
                if (go.activeInHierarchy)
                    WakeObject(go);
        }

        private static IEnumerable<GameObject> Tree(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform.children.ToArray())
                foreach (GameObject go in Tree(child.gameObject))
                    yield return go;
        }

        private static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in sceneObjects)
                if (!go.destroyed)
                    foreach (Component c in go.components)
                        if (c is MonoBehaviour mb)
                            list.Add(mb);
            return list;
        }

        private static bool Live(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.go.activeInHierarchy;

        // ---- messages ----

        /// <summary>Awake once, then OnEnable while enabled, as a component joins an active scene object.</summary>
        internal static void Wake(MonoBehaviour mb)
        {
            if (mb.destroyed)
                return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabled && mb.go.activeInHierarchy)
                Send(mb, "OnEnable");
        }

        /// <summary>An object became active in the scene: its behaviours and its active children's wake.</summary>
        internal static void Activate(GameObject go)
        {
            if (buildDepth > 0 || go.isPrefab)
                return;
            foreach (GameObject member in Tree(go).ToList())
                if (member.activeInHierarchy)
                    WakeObject(member);
        }

        /// <summary>An object wakes in the scene: its behaviours wake, and a particle system set to play on awake plays.</summary>
        private static void WakeObject(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb)
                    Wake(mb);
                else if (c is ParticleSystem ps && ps.playOnAwake)
                    ps.Play();
            }
        }

        internal static void Send(MonoBehaviour mb, string message, object argument = null)
        {
            MethodInfo method = Find(mb.GetType(), message, argument == null ? 0 : 1);
            if (method != null)
                Call(method, mb, argument == null ? null : new[] { argument });
        }

        internal static object Invoke(MonoBehaviour mb, string methodName, object[] arguments)
        {
            MethodInfo method = Find(mb.GetType(), methodName, arguments?.Length ?? 0)
                ?? throw new MissingMethodException(mb.GetType().Name, methodName);
            return Call(method, mb, arguments);
        }

        private static object Call(MethodInfo method, object target, object[] arguments)
        {
            try
            {
                return method.Invoke(target, arguments);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        private static MethodInfo Find(Type type, string name, int parameters)
        {
            if (methods.TryGetValue((type, name, parameters), out MethodInfo found))
                return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
                if (found != null)
                    break;
            }
            methods[(type, name, parameters)] = found;
            return found;
        }

        private static void SendToObject(GameObject go, string message, object argument)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed)
                    Send(mb, message, argument);
        }

        // ---- physics and visibility ----

        /// <summary>The box of a unit square scaled and turned by the transform.</summary>
        internal static void Bounds(Transform t, out float minX, out float minY, out float maxX, out float maxY)
        {
            // The box comes from the transform alone, as a unit square under its scale and
            // rotation; unlike Unity, a collider's own size, offset and shape are ignored, so a
            // circle and a box on the same transform collide alike.
            Vector3 p = t.position;
            Vector3 s = t.lossyScale;
            Vector3 right = t.right, up = t.up;
            float hx = Math.Abs(s.x) * 0.5f, hy = Math.Abs(s.y) * 0.5f;
            float ex = Math.Abs(right.x) * hx + Math.Abs(up.x) * hy;
            float ey = Math.Abs(right.y) * hx + Math.Abs(up.y) * hy;
            minX = p.x - ex;
            maxX = p.x + ex;
            minY = p.y - ey;
            maxY = p.y + ey;
        }

        private static void StepPhysics()
        {
            List<Collider2D> colliders = new List<Collider2D>();
            foreach (GameObject go in sceneObjects)
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is Collider2D col && col.enabled && !col.destroyed)
                            colliders.Add(col);
            List<(float, float, float, float)> walls = new List<(float, float, float, float)>();
            foreach (Collider2D col in colliders.Where(col => !col.isTrigger && col.attachedBody is null))
            {
                Bounds(col.transform, out float wMinX, out float wMinY, out float wMaxX, out float wMaxY);
                walls.Add((wMinX, wMinY, wMaxX, wMaxY));
            }
            // Each body moves by its own velocity in the world, not carried along by a parent's body.
            List<(Transform, Vector3)> moves = new List<(Transform, Vector3)>();
            foreach (GameObject go in sceneObjects)
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is Rigidbody2D body && !body.destroyed)
                            moves.Add((go.transform, StopAtWalls(body, go.transform.position + (Vector3)body.velocity * Time.deltaTime, walls)));
            foreach ((Transform t, Vector3 target) in moves.OrderBy(m => Depth(m.Item1)))
                t.position = target;

            int n = colliders.Count;
            float[] minX = new float[n], minY = new float[n], maxX = new float[n], maxY = new float[n];
            Rigidbody2D[] bodies = new Rigidbody2D[n];
            for (int i = 0; i < n; i++)
            {
                Bounds(colliders[i].transform, out minX[i], out minY[i], out maxX[i], out maxY[i]);
                bodies[i] = colliders[i].attachedBody;
            }
            int[] order = Enumerable.Range(0, n).OrderBy(i => minX[i]).ToArray();
            List<(Collider2D, Collider2D)> touching = new List<(Collider2D, Collider2D)>();
            for (int oi = 0; oi < n; oi++)
            {
                int i = order[oi];
                for (int oj = oi + 1; oj < n && minX[order[oj]] <= maxX[i]; oj++)
                {
                    int j = order[oj];
                    if (minY[j] > maxY[i] || maxY[j] < minY[i])
                        continue;
                    if ((bodies[i] is null && bodies[j] is null) || ReferenceEquals(bodies[i], bodies[j]))
                        continue;
                    touching.Add(colliders[i].id < colliders[j].id ? (colliders[i], colliders[j]) : (colliders[j], colliders[i]));
                }
            }
            HashSet<(Collider2D, Collider2D)> previous = contacts;
            contacts = new HashSet<(Collider2D, Collider2D)>(touching);
            // Only enter and stay messages come from here: unlike Unity, no OnTriggerExit2D,
            // OnCollisionStay2D or OnCollisionExit2D is ever sent when a contact goes on or ends.
            foreach ((Collider2D a, Collider2D b) in touching)
            {
                if (a.isTrigger || b.isTrigger)
                {
                    string message = previous.Contains((a, b)) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                    SendContact(a, message, b);
                    SendContact(b, message, a);
                }
                else if (!previous.Contains((a, b)))
                {
                    SendContact(a, "OnCollisionEnter2D", new Collision2D { other = b });
                    SendContact(b, "OnCollisionEnter2D", new Collision2D { other = a });
                }
            }
        }

        /// <summary>
        /// Where a body's move ends: a body whose own collider is enabled and solid stops, on each axis,
        /// at the walls (enabled solid colliders with no body) that it is not already inside.
        /// </summary>
        private static Vector3 StopAtWalls(Rigidbody2D body, Vector3 target, List<(float, float, float, float)> walls)
        {
            Collider2D own = body.GetComponent<Collider2D>();
            if (own is null || !own.enabled || own.isTrigger)
                return target;
            Vector3 from = body.transform.position;
            Bounds(body.transform, out float minX, out float minY, out float maxX, out float maxY);
            float ex = (maxX - minX) * 0.5f, ey = (maxY - minY) * 0.5f;
            foreach ((float wMinX, float wMinY, float wMaxX, float wMaxY) in walls)
                if (from.y + ey > wMinY && from.y - ey < wMaxY)
                    target.x = StopAt(from.x, target.x, ex, wMinX, wMaxX);
            foreach ((float wMinX, float wMinY, float wMaxX, float wMaxY) in walls)
                if (target.x + ex > wMinX && target.x - ex < wMaxX)
                    target.y = StopAt(from.y, target.y, ey, wMinY, wMaxY);
            return target;
        }

        /// <summary>On one axis: a move from outside a wall's span (min to max) into it ends at its face.</summary>
        private static float StopAt(float from, float to, float extent, float min, float max)
        {
            const float skin = 0.01f;
            if (from + extent <= min + skin && to + extent > min)
                return Math.Max(from, min - extent);
            if (from - extent >= max - skin && to - extent < max)
                return Math.Min(from, max + extent);
            return to;
        }

        private static int Depth(Transform t)
        {
            int depth = 0;
            for (; t.parentTransform != null; t = t.parentTransform)
                depth++;
            return depth;
        }

        /// <summary>To the collider's object, and to its body's object where that is a parent.</summary>
        private static void SendContact(Collider2D self, string message, object argument)
        {
            SendToObject(self.gameObject, message, argument);
            Rigidbody2D body = self.attachedBody;
            if (!(body is null) && body.gameObject != self.gameObject)
                SendToObject(body.gameObject, message, argument);
        }

        private static void CheckVisibility()
        {
            foreach (GameObject go in sceneObjects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy)
                    continue;
                foreach (Component c in go.components.ToArray())
                {
                    if (c is Renderer r && !r.destroyed)
                    {
                        bool visible = r.isVisible;
                        if (visible != r.wasVisible)
                        {
                            r.wasVisible = visible;
                            SendToObject(go, visible ? "OnBecameVisible" : "OnBecameInvisible", null);
                        }
                    }
                }
            }
        }

        // ---- coroutines ----

        internal static void Advance(Coroutine coroutine)
        {
            coroutine.lastFrame = Time.frameCount;
            if (!coroutine.routine.MoveNext())
            {
                coroutine.done = true;
                return;
            }
            // Unlike Unity, only WaitForSeconds delays a coroutine; any other yielded value, such
            // as a nested coroutine, WaitForEndOfFrame or WaitForFixedUpdate, just resumes on the
            // next frame without waiting for it.
            coroutine.resumeAt = coroutine.routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
        }

        private static void StepCoroutines()
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutine.done)
                    continue;
                if (coroutine.owner.destroyed || !coroutine.owner.go.activeInHierarchy)
                    coroutine.done = true;
                else if (coroutine.lastFrame != Time.frameCount && Time.time >= coroutine.resumeAt)
                    Advance(coroutine);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---- destruction ----

        private static void FlushDestroy()
        {
            Object[] marked = pendingDestroy.ToArray();
            pendingDestroy.Clear();
            foreach (Object obj in marked)
            {
                if (obj is GameObject go)
                {
                    if (go.isPrefab)
                        continue;
                    go.transform.parentTransform?.children.Remove(go.transform);
                    DestroyTree(go);
                }
                else if (obj is Component c && !(c is Transform))
                {
                    c.destroyed = true;
                    c.go.components.Remove(c);
                }
                else if (!(obj is Component))
                {
                    obj.destroyed = true;
                }
            }
            if (marked.Length > 0)
                sceneObjects.RemoveAll(go => go.destroyed);
        }

        private static void DestroyTree(GameObject go)
        {
            // Unlike Unity, destruction here sends no OnDisable or OnDestroy to the behaviours,
            // both for Destroy at the end of a frame and when a scene load clears the old scene.
            go.destroyed = true;
            foreach (Component c in go.components)
                c.destroyed = true;
            foreach (Transform child in go.transform.children)
                DestroyTree(child.gameObject);
        }

        // ---- copies and blanks ----

        private static bool IsEngineType(Type type)
        {
            if (type.IsArray)
                return IsEngineType(type.GetElementType());
            return typeof(Object).IsAssignableFrom(type) && type.Assembly == typeof(Object).Assembly;
        }

        /// <summary>The fields Unity serializes: public or [SerializeField], neither static nor [NonSerialized].</summary>
        private static IEnumerable<FieldInfo> SerializedFields(Type type, bool engineFieldsToo)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                if (engine && !engineFieldsToo)
                    yield break;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)))
                        continue;
                    if (engine || f.IsPublic || f.IsDefined(typeof(SerializeField)))
                        yield return f;
                }
            }
        }

        /// <summary>
        /// Fills every unset serialized engine field of the game's behaviours with a blank; an array gets
        /// 24, enough for every index the scripts use.
        /// </summary>
        private static void FillBlanks(List<GameObject> objects)
        {
            foreach (GameObject go in objects)
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (!(c is MonoBehaviour) || c.GetType().Assembly == typeof(Object).Assembly)
                        continue;
                    // Unlike Unity, which leaves an unassigned object reference null and an
                    // unassigned serialized array empty, this stub fills both with made-up
                    // objects, so a missing scene reference never throws here.
                    foreach (FieldInfo f in SerializedFields(c.GetType(), false))
                        if (f.GetValue(c) == null && IsEngineType(f.FieldType))
                            f.SetValue(c, Blank(f.FieldType, f.Name, go));
                }
            }
        }

        private static object Blank(Type type, string name, GameObject owner)
        {
            if (type.IsArray)
            {
                Array array = Array.CreateInstance(type.GetElementType(), blankArrayLength);
                for (int i = 0; i < blankArrayLength; i++)
                    array.SetValue(Blank(type.GetElementType(), name + i, owner), i);
                return array;
            }
            if (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
            {
                Object asset = (Object)Activator.CreateInstance(type, true);
                asset.name = name;
                return asset;
            }
            GameObject child = new GameObject(name);
            child.transform.parentTransform = owner.transform;
            owner.transform.children.Add(child.transform);
            if (type == typeof(GameObject))
                return child;
            if (typeof(Transform).IsAssignableFrom(type))
                return type == typeof(Transform) ? child.transform : child.AddComponent<RectTransform>();
            Component component = (Component)Activator.CreateInstance(type, true);
            child.Attach(component);
            return component;
        }

        /// <summary>
        /// Copies an object and its children into the active scene: each component a fresh instance with
        /// its serialized fields copied, references into the copied hierarchy pointing at the copies.
        /// </summary>
        internal static Dictionary<Object, Object> CopyHierarchy(GameObject source, Vector3 position, Quaternion rotation, Transform parent)
        {
            List<GameObject> originals = Tree(source).Where(go => !go.destroyed).ToList();
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            foreach (GameObject original in originals)
            {
                GameObject copy = new GameObject(original == source ? original.name + "(Clone)" : original.name, false)
                {
                    tag = original.tag,
                    layer = original.layer
                };
                copy.SetActiveQuietly(original.activeSelf);
                copies[original] = copy;
                foreach (Component c in original.components)
                {
                    if (c.destroyed)
                        continue;
                    Component fresh = (Component)Activator.CreateInstance(c.GetType(), true);
                    copy.Attach(fresh);
                    copies[c] = fresh;
                }
            }
            foreach (GameObject original in originals)
            {
                Transform copy = ((GameObject)copies[original]).transform;
                foreach (Transform child in original.transform.children)
                {
                    if (!copies.TryGetValue(child, out Object childCopy))
                        continue;
                    ((Transform)childCopy).parentTransform = copy;
                    copy.children.Add((Transform)childCopy);
                }
            }
            foreach (KeyValuePair<Object, Object> pair in copies.ToList())
                if (pair.Key is Component c)
                    foreach (FieldInfo f in SerializedFields(c.GetType(), true))
                        f.SetValue(pair.Value, CopyValue(f.GetValue(c), copies));
            GameObject root = (GameObject)copies[source];
            if (parent != null)
            {
                root.transform.parentTransform = parent;
                parent.children.Add(root.transform);
            }
            root.transform.position = position;
            root.transform.rotation = rotation;
            foreach (GameObject original in originals)
            {
                GameObject copy = (GameObject)copies[original];
                if (copy.activeInHierarchy && !copy.destroyed)
                    WakeObject(copy);
            }
            return copies;
        }

        private static object CopyValue(object value, Dictionary<Object, Object> copies)
        {
            if (value is Object obj)
                return copies.TryGetValue(obj, out Object copy) ? copy : obj;
            if (value is Array array)
            {
                Array fresh = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    fresh.SetValue(CopyValue(array.GetValue(i), copies), i);
                return fresh;
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList fresh = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                    fresh.Add(CopyValue(item, copies));
                return fresh;
            }
            return value;
        }
    }
}
