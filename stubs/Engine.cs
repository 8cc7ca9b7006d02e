// The host's part that the Unity player plays, for the stand-in engine: the build list, scene
// loads, the frame loop (fixed steps with box physics and contact messages, Update, coroutines,
// animation clip events, LateUpdate, destroys, scene loads), held keys, the mouse and prefabs.
// Only example/ and tests/ call the public members.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static class Engine
    {
        public class SceneData
        {
            public string name;
            public int buildIndex;
            public bool loaded;
        }

        internal class BuildEntry
        {
            public string name;
            public Action build;
        }

        internal class ClipEvent
        {
            public string parameter;
            public object value;
            public float delay;
            public string method;
        }

        class Scheduled
        {
            public float at;
            public Animator animator;
            public string method;
        }

        class SceneOp
        {
            public bool unload;
            public int index;
            public LoadSceneMode mode;
            public SceneData scene;
            public AsyncOperation operation;
        }

        internal static readonly List<BuildEntry> buildList = new List<BuildEntry>();
        internal static readonly List<SceneData> loaded = new List<SceneData>();
        internal static SceneData activeScene;
        static SceneData building;
        static int deferDepth;

        static readonly List<GameObject> live = new List<GameObject>();
        static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<(Object obj, float at)> timedDestroys = new List<(Object, float)>();
        static readonly List<SceneOp> sceneOps = new List<SceneOp>();
        static readonly List<Scheduled> scheduled = new List<Scheduled>();
        static Dictionary<(Collider2D, Collider2D), bool> contacts = new Dictionary<(Collider2D, Collider2D), bool>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> heldLast = new HashSet<KeyCode>();
        static HashSet<KeyCode> hostKeys = new HashSet<KeyCode>();
        internal static Vector3 mousePosition;
        internal static Vector2 scrollDelta;
        static Vector2 pendingScroll;
        internal static readonly Dictionary<string, (KeyCode negative, KeyCode positive)> axes = new Dictionary<string, (KeyCode, KeyCode)>();
        internal static readonly List<Gamepad> gamepads = new List<Gamepad>();
        internal static readonly List<string> guiClicks = new List<string>();
        internal static bool quitRequested;
        static int frame;
        static float fixedAccumulator;

        /// <summary>Length of one frame in seconds.</summary>
        public static float FrameTime = 1f / 60f;

        /// <summary>True once the game has quit; frames no longer run.</summary>
        public static bool HasQuit { get; private set; }

        /// <summary>Exceptions the scripts threw, logged as Unity logs them, and the run goes on.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        // ---- the host's calls ----

        /// <summary>Forgets every scene, object, key and setting, for a new run.</summary>
        public static void Reset()
        {
            buildList.Clear(); loaded.Clear(); activeScene = null; building = null; deferDepth = 0;
            live.Clear(); pendingAwake.Clear(); coroutines.Clear(); destroyQueue.Clear(); timedDestroys.Clear(); sceneOps.Clear(); scheduled.Clear();
            contacts.Clear(); held.Clear(); heldLast.Clear(); hostKeys.Clear(); axes.Clear(); gamepads.Clear(); guiClicks.Clear();
            mousePosition = Vector3.zero; scrollDelta = pendingScroll = Vector2.zero;
            quitRequested = false; HasQuit = false; frame = 0; fixedAccumulator = 0f; Errors.Clear();
            Time.time = Time.deltaTime = Time.unscaledTime = Time.unscaledDeltaTime = 0f;
            Time.timeScale = 1f;
            Application.platform = RuntimePlatform.LinuxPlayer;
            Application.targetFrameRate = -1;
            Cursor.visible = true;
            Screen.SetResolution(1920, 1080, FullScreenMode.Windowed);
            UnityEngine.PlayerPrefs.DeleteAll();
            Steamworks.SteamState.Reset();
        }

        /// <summary>Adds a scene to the build list; build makes its objects as the scene file holds them.</summary>
        public static void AddScene(string name, Action build) => buildList.Add(new BuildEntry { name = name, build = build });

        /// <summary>Loads a scene of the build list as the player does at launch.</summary>
        public static void Start(int buildIndex)
        {
            QueueLoad(buildIndex, LoadSceneMode.Single, null);
            ProcessSceneOps();
        }

        public static void SetPlatform(RuntimePlatform platform) => Application.platform = platform;

        public static void SetDataPath(string folder) => Application.persistentDataPath = folder;

        /// <summary>Keys (and Mouse0..2) held from the next frame on.</summary>
        public static void Hold(params KeyCode[] keys) => hostKeys = new HashSet<KeyCode>(keys);

        public static void MouseAt(Vector2 screenPosition) => mousePosition = screenPosition;

        public static void Scroll(Vector2 delta) => pendingScroll += delta;

        public static void DefineAxis(string name, KeyCode negative, KeyCode positive) => axes[name] = (negative, positive);

        public static void PlugGamepad() => gamepads.Add(new Gamepad { name = "Gamepad" });

        public static void ClickGui(string label) => guiClicks.Add(label);

        /// <summary>Types text into the input field the EventSystem has selected.</summary>
        public static void Type(string text)
        {
            GameObject selected = EventSystem.current?.currentSelectedGameObject;
            if (selected == null || !selected.TryGetComponent(out TMPro.TMP_InputField field)) return;
            foreach (char c in text) field.text += c;
        }

        /// <summary>An animation clip's event: when parameter takes value, after delay seconds call method on the animator's object.</summary>
        public static void AddClipEvent(Animator animator, string parameter, object value, float delay, string method) =>
            animator.clipEvents.Add(new ClipEvent { parameter = parameter, value = value, delay = delay, method = method });

        /// <summary>Turns an object and its children into a prefab: kept outside the scenes until instantiated.</summary>
        public static GameObject Prefab(GameObject root)
        {
            foreach (GameObject g in Hierarchy(root))
            {
                live.Remove(g);
                g.isAsset = true;
            }
            root.sceneField = null;
            pendingAwake.RemoveAll(mb => mb.gameObject.isAsset);
            return root;
        }

        public static AudioMixer Mixer(params string[] groupPaths)
        {
            var mixer = new AudioMixer();
            foreach (string path in groupPaths) mixer.groups.Add(new AudioMixerGroup { path = path, name = path });
            return mixer;
        }

        public static void Frame(int count = 1)
        {
            for (int i = 0; i < count && !HasQuit; i++) Step();
        }

        public static void Seconds(float seconds) => Frame(Mathf.RoundToInt(seconds / FrameTime));

        public static void Focus(bool focus)
        {
            foreach (MonoBehaviour mb in Behaviours().Where(m => m.awoken && m.gameObject.activeInHierarchy)) Send(mb, "OnApplicationFocus", focus);
        }

        /// <summary>Quits as the player does: OnApplicationQuit, then no more frames.</summary>
        public static void Quit()
        {
            if (HasQuit) return;
            foreach (MonoBehaviour mb in Behaviours().Where(m => m.awoken)) Send(mb, "OnApplicationQuit");
            HasQuit = true;
        }

        // ---- the frame ----

        static void Step()
        {
            frame++;
            heldLast = held;
            held = new HashSet<KeyCode>(hostKeys);
            scrollDelta = pendingScroll;
            pendingScroll = Vector2.zero;
            Time.unscaledDeltaTime = FrameTime;
            Time.unscaledTime += FrameTime;
            float delta = FrameTime * Time.timeScale;
            Time.deltaTime = delta;
            Time.time += delta;

            RunStarts();
            fixedAccumulator += delta;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Physics(Time.fixedDeltaTime);
                RunStarts();
            }
            Time.deltaTime = delta;

            Broadcast("Update");
            RunCoroutines();
            RunScheduled();
            Broadcast("LateUpdate");
            ProcessDestroys();
            ProcessSceneOps();
            if (quitRequested) Quit();
        }

        static IEnumerable<MonoBehaviour> Behaviours() =>
            live.ToList().SelectMany(g => g.components.OfType<MonoBehaviour>().ToList());

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (!mb.destroyed && mb.started && mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, message);
            }
        }

        static void RunStarts()
        {
            while (true)
            {
                var toStart = Behaviours().Where(mb => mb.awoken && !mb.started && !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy).ToList();
                if (toStart.Count == 0) return;
                foreach (MonoBehaviour mb in toStart)
                {
                    mb.started = true;
                    if (Send(mb, "Start") is IEnumerator routine) StartCoroutine(mb, routine);
                }
            }
        }

        static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == name);
                if (found != null) break;
            }
            return methods[(type, name)] = found;
        }

        /// <summary>Calls a message on a script, whatever its access; an exception is logged and the run goes on.</summary>
        internal static object Send(MonoBehaviour mb, string message, params object[] args)
        {
            MethodInfo method = Method(mb.GetType(), message);
            if (method == null) return null;
            try
            {
                return method.Invoke(mb, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Log(e.InnerException);
                return null;
            }
        }

        static void Log(Exception e)
        {
            Errors.Add(e);
            Console.Error.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        static void SendMessage(GameObject target, string message, params object[] args)
        {
            foreach (MonoBehaviour mb in target.components.OfType<MonoBehaviour>().ToList())
            {
                if (!mb.destroyed && mb.awoken) Send(mb, message, args);
            }
        }

        // ---- objects ----

        internal static void Register(GameObject g)
        {
            g.sceneField = building ?? activeScene;
            live.Add(g);
        }

        internal static void Added(Component component)
        {
            if (!(component is MonoBehaviour mb) || component.gameObject.isAsset) return;
            pendingAwake.Add(mb);
            if (deferDepth == 0) FlushAwake();
        }

        static void FlushAwake()
        {
            var pending = pendingAwake.ToList();
            pendingAwake.Clear();
            foreach (MonoBehaviour mb in pending)
            {
                if (!mb.destroyed && !mb.awoken && !mb.gameObject.isAsset && mb.gameObject.activeInHierarchy) Wake(mb);
            }
        }

        static void Wake(MonoBehaviour mb)
        {
            mb.awoken = true;
            Send(mb, "Awake");
            if (mb.enabled && !mb.destroyed) Send(mb, "OnEnable");
        }

        internal static void ActivationChanged(GameObject g, bool active)
        {
            if (deferDepth > 0 || g.isAsset) return;
            foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
            {
                if (active && !mb.awoken) Wake(mb);
                else if (mb.awoken && mb.enabled) Send(mb, active ? "OnEnable" : "OnDisable");
            }
        }

        internal static List<GameObject> Hierarchy(GameObject g)
        {
            var all = new List<GameObject> { g };
            foreach (Transform child in g.transform.children.ToList()) all.AddRange(Hierarchy(child.gameObject));
            return all;
        }

        internal static IEnumerable<GameObject> LiveObjects() =>
            live.Where(g => !g.destroyed && g.transform.root.gameObject.sceneField?.loaded == true).ToList();

        internal static IEnumerable<T> LiveComponents<T>() =>
            LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.Where(c => !c.destroyed).OfType<T>()).ToList();

        internal static IEnumerable<T> FindAll<T>() where T : Object => LiveComponents<T>();

        internal static object Clone(Object original, Transform parent, bool positioned, Vector3 position, Quaternion rotation)
        {
            GameObject source = original is GameObject g ? g : ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component source, Component copy)>();
            deferDepth++;
            GameObject root = CopyObject(source, null, map, pairs);
            root.objName += "(Clone)";
            foreach (var (from, to) in pairs)
            {
                CopyFields(from, to, map, true);
                if (from is Behaviour b) ((Behaviour)to).enabledField = b.enabledField;
            }
            if (parent != null) root.transform.SetParent(parent, false);
            if (positioned)
            {
                root.transform.position = position;
                root.transform.localRotation = rotation;
            }
            pendingAwake.AddRange(pairs.Select(p => p.copy).OfType<MonoBehaviour>());
            deferDepth--;
            if (deferDepth == 0) FlushAwake();
            return map[original];
        }

        static GameObject CopyObject(GameObject source, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var copy = new GameObject(source.objName) { tag = source.tag, layer = source.layer, activeField = source.activeField };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            if (parent != null)
            {
                copy.transform.parentField = parent;
                parent.children.Add(copy.transform);
            }
            foreach (Component component in source.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                var c = (Component)Activator.CreateInstance(component.GetType(), true);
                c.gameObject = copy;
                copy.components.Add(c);
                map[component] = c;
                pairs.Add((component, c));
            }
            foreach (Transform child in source.transform.children) CopyObject(child.gameObject, copy.transform, map, pairs);
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map, bool component)
        {
            // Unity's Instantiate carries over only serialized fields. A clone here copies every
            // field of the script classes, including private ones, [NonSerialized] ones and
            // dictionaries, so runtime state from the original comes along.
            for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                if (component && (t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour))) break;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        /// <summary>References inside the copied hierarchy point at the copies; lists and serialised classes are copied.</summary>
        static object CopyValue(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var copy) ? copy : o;
                case string _: return value;
                case Delegate _: return value;
                case Array array:
                    var newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) newArray.SetValue(CopyValue(array.GetValue(i), map), i);
                    return newArray;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) newList.Add(CopyValue(item, map));
                    return newList;
                case IDictionary dictionary:
                    var newDictionary = (IDictionary)Activator.CreateInstance(value.GetType());
                    foreach (DictionaryEntry e in dictionary) newDictionary[e.Key] = CopyValue(e.Value, map);
                    return newDictionary;
            }
            Type type = value.GetType();
            if (type.IsClass && (type.Attributes & TypeAttributes.Serializable) != 0)
            {
                if (map.TryGetValue(value, out var done)) return done;
                object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                map[value] = copy;
                CopyFields(value, copy, map, false);
                return copy;
            }
            return value;
        }

        internal static void QueueDestroy(Object obj)
        {
            if (obj != null) destroyQueue.Add(obj);
        }

        /// <summary>Destroys the object at the end of the frame in which t more seconds of scaled time have passed.</summary>
        internal static void QueueDestroy(Object obj, float t) => timedDestroys.Add((obj, Time.time + t));

        static void ProcessDestroys()
        {
            foreach (var due in timedDestroys.Where(d => Time.time >= d.at - 1e-5f).ToList())
            {
                timedDestroys.Remove(due);
                QueueDestroy(due.obj);
            }
            while (destroyQueue.Count > 0)
            {
                var queue = destroyQueue.ToList();
                destroyQueue.Clear();
                foreach (Object obj in queue) DestroyNow(obj);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject g)
            {
                foreach (GameObject part in Hierarchy(g))
                {
                    foreach (Component c in part.components.ToList()) DestroyComponent(c);
                    part.destroyed = true;
                    live.Remove(part);
                }
                g.transform.parentField?.children.Remove(g.transform);
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb && mb.awoken)
            {
                if (mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, "OnDisable");
                Send(mb, "OnDestroy");
            }
            c.destroyed = true;
        }

        // ---- scenes ----

        internal static void QueueLoad(int index, LoadSceneMode mode, AsyncOperation operation) =>
            sceneOps.Add(new SceneOp { index = index, mode = mode, operation = operation });

        internal static AsyncOperation QueueUnload(SceneData scene)
        {
            var operation = new AsyncOperation();
            sceneOps.Add(new SceneOp { unload = true, scene = scene, operation = operation });
            return operation;
        }

        /// <summary>Unloads and loads in order; an async load reaches 0.9 first and then waits for allowSceneActivation.</summary>
        static void ProcessSceneOps()
        {
            var waiting = new List<SceneOp>();
            while (sceneOps.Count > 0)
            {
                SceneOp op = sceneOps[0];
                sceneOps.RemoveAt(0);
                if (op.unload)
                {
                    if (op.scene != null && op.scene.loaded) Unload(op.scene);
                }
                else if (op.operation != null && (op.operation.progress < 0.9f || !op.operation.allowSceneActivation))
                {
                    op.operation.progress = 0.9f;
                    waiting.Add(op);
                    continue;
                }
                else Load(op.index, op.mode);
                if (op.operation != null)
                {
                    op.operation.progress = 1f;
                    op.operation.isDone = true;
                }
                ProcessDestroys();
            }
            sceneOps.AddRange(waiting);
        }

        static void Load(int index, LoadSceneMode mode)
        {
            if (index < 0 || index >= buildList.Count)
            {
                Console.Error.WriteLine($"Scene with build index {index} couldn't be loaded because it is not in the build list.");
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData s in loaded.ToList()) Unload(s);
                ProcessDestroys();
            }
            var scene = new SceneData { name = buildList[index].name, buildIndex = index, loaded = true };
            loaded.Add(scene);
            if (mode == LoadSceneMode.Single || activeScene == null) activeScene = scene;
            building = scene;
            deferDepth++;
            try
            {
                buildList[index].build();
            }
            finally
            {
                building = null;
                deferDepth--;
            }
            FlushAwake();
        }

        static void Unload(SceneData scene)
        {
            foreach (GameObject g in live.Where(g => g.transform.parentField == null && g.sceneField == scene).ToList()) DestroyNow(g);
            scene.loaded = false;
            loaded.Remove(scene);
            if (activeScene == scene) activeScene = loaded.FirstOrDefault();
        }

        // ---- coroutines and clip events ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == (object)owner)) c.done = true;
        }

        static void Advance(Coroutine c)
        {
            while (c.stack.Count > 0)
            {
                IEnumerator top = c.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Log(e);
                    break;
                }
                if (!moved)
                {
                    c.stack.Pop();
                    continue;
                }
                object wait = top.Current;
                if (wait is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.waitingOn = wait;
                // A WaitForEndOfFrame yielded before the coroutine pass resumes in this frame's
                // pass, which comes before LateUpdate. One yielded during that pass waits for the
                // next frame's pass. Unity resumes it at the end of the same frame, after
                // LateUpdate and rendering.
                c.resumeFrame = wait is WaitForEndOfFrame ? frame : frame + 1;
                if (wait is WaitForSeconds seconds) c.resumeAt = Time.time + seconds.seconds;
                return;
            }
            c.done = true;
        }

        static bool Ready(Coroutine c)
        {
            switch (c.waitingOn)
            {
                case WaitForSeconds _: return Time.time >= c.resumeAt - 1e-5f;
                case WaitUntil until:
                    try
                    {
                        return until.predicate();
                    }
                    catch (Exception e)
                    {
                        Log(e);
                        c.done = true;
                        return false;
                    }
                case Coroutine other: return other.done;
                case AsyncOperation operation: return operation.isDone;
                default: return frame >= c.resumeFrame;
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) c.done = true;
                else if (Ready(c) && !c.done) Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        /// <summary>
        /// Animator parameters drive no states here. A changed value only starts the timers of the
        /// matching AddClipEvent entries, with no transitions, clip lengths or looping, unlike a
        /// Unity Animator Controller.
        /// </summary>
        internal static void ParameterSet(Animator animator, string parameter, object value, bool changed)
        {
            if (!changed) return;
            foreach (ClipEvent e in animator.clipEvents.Where(e => e.parameter == parameter && Equals(e.value, value)))
            {
                scheduled.Add(new Scheduled { at = Time.time + e.delay, animator = animator, method = e.method });
            }
        }

        static void RunScheduled()
        {
            foreach (Scheduled s in scheduled.Where(s => Time.time >= s.at - 1e-5f).ToList())
            {
                scheduled.Remove(s);
                if (s.animator && s.animator.enabled && s.animator.gameObject.activeInHierarchy) SendMessage(s.animator.gameObject, s.method);
            }
        }

        // ---- physics ----

        const float Epsilon = 1e-4f;

        static bool Overlap(Bounds a, Bounds b, float margin) =>
            a.min.x < b.max.x + margin && a.max.x > b.min.x - margin && a.min.y < b.max.y + margin && a.max.y > b.min.y - margin;

        static void Physics(float dt)
        {
            var colliders = LiveComponents<Collider2D>().Where(c => c.enabled).ToList();
            var solids = colliders.Where(c => !c.isTrigger).ToList();
            foreach (Rigidbody2D body in LiveComponents<Rigidbody2D>())
            {
                if (body.bodyType == RigidbodyType2D.Static) continue;
                if (body.bodyType == RigidbodyType2D.Dynamic)
                {
                    ConstantForce2D constant = body.GetComponent<ConstantForce2D>();
                    if (constant != null && constant.enabled) body.force += constant.force + constant.relativeForce;
                    body.linearVelocity += Physics2D.gravity * body.gravityScale * dt + body.force / body.mass * dt;
                }
                body.force = Vector2.zero;
                Vector2 move = body.linearVelocity * dt;
                Collider2D own = body.GetComponent<Collider2D>();
                // Unity's 2D physics solves all contacts together, with rotation, drag, friction
                // and bounce. Here each dynamic body moves alone, along x and then y, against the
                // bounding boxes of solid colliders, and stops dead on a blocked axis.
                if (body.bodyType == RigidbodyType2D.Dynamic && own != null && own.enabled && !own.isTrigger)
                {
                    MoveAxis(body, own, move.x, true, solids);
                    MoveAxis(body, own, move.y, false, solids);
                }
                else body.transform.position += (Vector3)move;
            }
            Contacts(colliders);
        }

        /// <summary>Moves a body along one axis, stopping it against solid colliders it did not already overlap.</summary>
        static void MoveAxis(Rigidbody2D body, Collider2D own, float delta, bool xAxis, List<Collider2D> solids)
        {
            if (delta == 0f) return;
            Bounds start = own.bounds;
            Vector3 shift = xAxis ? new Vector3(delta, 0, 0) : new Vector3(0, delta, 0);
            var moved = new Bounds(start.center + shift, start.size);
            float allowed = delta;
            foreach (Collider2D other in solids)
            {
                if (other.gameObject == own.gameObject) continue;
                Bounds b = other.bounds;
                // A solid the body already overlaps is skipped, so overlapping bodies are never
                // pushed apart as Unity's solver pushes them.
                if (Overlap(start, b, -Epsilon) || !Overlap(moved, b, -Epsilon)) continue;
                float gap = xAxis ? (delta > 0 ? b.min.x - start.max.x : b.max.x - start.min.x) : (delta > 0 ? b.min.y - start.max.y : b.max.y - start.min.y);
                allowed = delta > 0 ? Math.Max(0f, Math.Min(allowed, gap)) : Math.Min(0f, Math.Max(allowed, gap));
            }
            body.transform.position += xAxis ? new Vector3(allowed, 0, 0) : new Vector3(0, allowed, 0);
            if (allowed != delta) body.linearVelocity = xAxis ? new Vector2(0, body.linearVelocity.y) : new Vector2(body.linearVelocity.x, 0);
        }

        /// <summary>Trigger and collision messages for pairs that start, keep and stop touching, where one holds a body.</summary>
        static void Contacts(List<Collider2D> colliders)
        {
            var now = new Dictionary<(Collider2D, Collider2D), bool>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    // Any attached body counts, so a kinematic body touching a collider without a
                    // body gets collision messages here; Unity sends none for that pair unless
                    // useFullKinematicContacts is on.
                    if (a.gameObject == b.gameObject || (a.attachedRigidbody == null && b.attachedRigidbody == null)) continue;
                    if (Overlap(a.bounds, b.bounds, Epsilon)) now[(a, b)] = a.isTrigger || b.isTrigger;
                }
            }
            foreach (var pair in now) Notify(pair.Key, pair.Value, contacts.ContainsKey(pair.Key) ? "Stay" : "Enter");
            foreach (var pair in contacts.Where(p => !now.ContainsKey(p.Key)).ToList()) Notify(pair.Key, pair.Value, "Exit");
            contacts = now;
        }

        static void Notify((Collider2D a, Collider2D b) pair, bool trigger, string phase)
        {
            foreach (var (self, other) in new[] { (pair.a, pair.b), (pair.b, pair.a) })
            {
                if (self.destroyed || other.destroyed && phase != "Exit" || self.gameObject.destroyed) continue;
                if (trigger) SendMessage(self.gameObject, "OnTrigger" + phase + "2D", other);
                else SendMessage(self.gameObject, "OnCollision" + phase + "2D", new Collision2D { collider = other });
            }
        }
    }
}
