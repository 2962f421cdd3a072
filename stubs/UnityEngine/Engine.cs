// Stand-in for the Unity engine: the host-side frame loop (not Unity API). Steps frames at a fixed
// delta time, calls the script callbacks, runs invokes, coroutines and deferred destroys, records log
// lines and exceptions, and drives input for the start program and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal int resumeFrame;
        internal double resumeTime;
        internal Coroutine waitFor;
        internal WWW www;
    }

    public static class Engine
    {
        /// <summary>
        /// Each Step advances Engine time by exactly this much, times Time.timeScale, so one
        /// simulated second is 30 frames. Unity's deltaTime instead follows the real time each
        /// frame took.
        /// </summary>
        public const float DeltaTime = 1f / 30f;
        /// <summary>Every Debug.Log / print / logged exception line.</summary>
        public static List<string> Log = new List<string>();
        /// <summary>Every exception thrown inside an engine callback.</summary>
        public static List<Exception> Exceptions = new List<Exception>();
        public static bool QuitRequested;
        /// <summary>Raised at the end of Clear(); service stand-ins reset their static state here.</summary>
        public static event Action Cleared;

        internal static double time, unscaledTime;
        internal static int frame;
        static readonly List<GameObject> all = new List<GameObject>();
        static bool loading;
        static readonly List<Component> loadList = new List<Component>();

        class Invocation { public MonoBehaviour owner; public string method; public double due; public float repeat; public long seq; }
        class Posted { public Action action; public double due; public int frame; }
        static readonly List<Invocation> invokes = new List<Invocation>();
        static long invokeSeq;
        static readonly List<Posted> posts = new List<Posted>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<(Object obj, double due)> delayedDestroy = new List<(Object, double)>();
        static Action pendingInput, pendingUI;

        // ---------------------------------------------------------------- host API

        /// <summary>Live scene objects (not prefabs, not destroyed), in creation order.</summary>
        public static IEnumerable<GameObject> Objects => all.Where(g => !g.destroyed && !g.IsPrefab).ToList();

        /// <summary>While loading, AddComponent does not call Awake/OnEnable; EndLoad does, in order.</summary>
        public static void BeginLoad() { loading = true; }
        public static void EndLoad()
        {
            loading = false;
            var list = loadList.ToList();
            loadList.Clear();
            foreach (var c in list) Refresh(c);
            foreach (var g in all.ToList()) if (!g.destroyed) RefreshTree(g);
        }

        /// <summary>go and its children leave the scene: no callbacks, not found, only a source for Instantiate.</summary>
        public static void MarkPrefab(GameObject go)
        {
            go.prefab = true;
            RefreshTree(go);
        }

        /// <summary>Runs action in a later frame (at the earliest the next Step, after delay unscaled seconds), guarded.</summary>
        public static void Post(Action action, float delay = 0)
        {
            posts.Add(new Posted { action = action, due = unscaledTime + delay, frame = frame });
        }

        public static void Run(float seconds)
        {
            int n = (int)Math.Ceiling(seconds / DeltaTime - 1e-4);
            for (int i = 0; i < n; i++) Step();
        }

        /// <summary>One frame: time, input, Start, UI click, Update, Invokes/posts, coroutines, LateUpdate, OnGUI, destroys.</summary>
        public static void Step()
        {
            frame++;
            time += DeltaTime * Time.timeScale;
            unscaledTime += DeltaTime;
            var input = pendingInput; pendingInput = null;
            input?.Invoke();

            foreach (var mb in Running())
                if (!mb.started && IsRunning(mb)) { mb.started = true; Call(mb, "Start"); }

            var ui = pendingUI; pendingUI = null;
            if (ui != null) Guard(ui);

            foreach (var mb in Running()) if (mb.started && IsRunning(mb)) Call(mb, "Update");
            RunInvokes();
            RunCoroutines();
            foreach (var mb in Running()) if (mb.started && IsRunning(mb)) Call(mb, "LateUpdate");
            GUI.BeginFrame();
            // OnGUI runs once per frame here. Unity calls it several times per frame, once for
            // each GUI event such as layout and repaint.
            foreach (var mb in Running()) if (mb.started && IsRunning(mb)) Call(mb, "OnGUI");
            ProcessDestroys();
            Input.EndFrame();
            GUI.EndFrame();
        }

        /// <summary>Destroys every object (OnDestroy runs), drops prefabs and resets all engine state.</summary>
        public static void Clear()
        {
            loading = false;
            loadList.Clear();
            foreach (var g in all.ToList()) if (!g.destroyed && g.transform.parentT == null) DestroyNow(g);
            foreach (var g in all.ToList()) if (!g.destroyed) DestroyNow(g);
            all.Clear();
            invokes.Clear(); posts.Clear(); coroutines.Clear(); pendingDestroy.Clear(); delayedDestroy.Clear();
            pendingInput = pendingUI = null;
            time = unscaledTime = 0; frame = 0;
            Time.timeScale = 1f;
            Input.Reset(); GUI.Reset(); PlayerPrefs.Reset(); Random.Reset(); Application.Reset(); Screen.Reset();
            SocialPlatforms.Local.ResetState();
            Social.Active = new SocialPlatforms.Local();
            Log.Clear(); Exceptions.Clear(); QuitRequested = false;
            if (Cleared != null) foreach (Action a in Cleared.GetInvocationList()) Guard(a);
        }

        // ---------------------------------------------------------------- input helpers

        static Vector3 ScreenPointOf(GameObject go)
        {
            var cam = Camera.main;
            var p = cam != null ? cam.WorldToScreenPoint(go.transform.position) : new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            p.z = 0;
            return p;
        }

        static tk2dUIItem FindItem(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return null;
            foreach (var c in go.comps)
                if (c is tk2dUIItem it && !it.destroyed && it.enabled)
                {
                    var col = go.GetComponent<Collider>();
                    if (col == null || col.enabled) return it;
                }
            foreach (var ch in go.transform.children.ToList()) { var r = FindItem(ch.go); if (r != null) return r; }
            return null;
        }

        /// <summary>Frame 1: mouse 0 down over go. Frame 2: mouse up and the click of the first usable
        /// tk2dUIItem on go or below (OnClick, then SendMessageOnClickMethodName to sendMessageTarget).</summary>
        public static void Tap(GameObject go, bool shift = false)
        {
            var p = ScreenPointOf(go);
            pendingInput = () => { Input.MouseDown(p); if (shift) Input.KeyDown(KeyCode.LeftShift); };
            Step();
            pendingInput = () => Input.MouseUp(p);
            pendingUI = () => FindItem(go)?.RaiseClick();
            Step();
            if (shift) Input.KeyUp(KeyCode.LeftShift);
        }

        /// <summary>One frame: OnHoverOver / OnHoverOut of the first item on go or below (when its isHoverEnabled).</summary>
        public static void Hover(GameObject go, bool over)
        {
            var p = ScreenPointOf(go);
            pendingInput = () => Input.mousePosition = p;
            pendingUI = () => { var it = FindItem(go); if (it != null && it.isHoverEnabled) { if (over) it.RaiseHoverOver(); else it.RaiseHoverOut(); } };
            Step();
        }

        /// <summary>Mouse down at (x1, H/2), moved to x2 over `frames` frames, then released (one more frame).</summary>
        public static void Drag(float x1, float x2, int frames = 10)
        {
            float y = Screen.height / 2f;
            pendingInput = () => Input.MouseDown(new Vector3(x1, y, 0));
            Step();
            for (int i = 1; i <= frames; i++)
            {
                var p = new Vector3(x1 + (x2 - x1) * i / frames, y, 0);
                pendingInput = () => Input.mousePosition = p;
                Step();
            }
            pendingInput = () => Input.MouseUp(new Vector3(x2, y, 0));
            Step();
        }

        public static void PressKey(KeyCode key)
        {
            pendingInput = () => Input.KeyDown(key);
            Step();
            Input.KeyUp(key);
        }

        /// <summary>One frame where GUI.Button(label) returns true; answers whether any OnGUI drew it.</summary>
        public static bool PressButton(string label)
        {
            GUI.pressLabel = label; GUI.sawPressed = false;
            Step();
            GUI.pressLabel = null;
            return GUI.sawPressed;
        }

        /// <summary>One frame where the Nth GUI.TextArea drawn returns text (cut to its maxLength).</summary>
        public static void SetTextArea(int n, string text)
        {
            GUI.textIndex = n; GUI.textValue = text;
            Step();
            GUI.textIndex = -1; GUI.textValue = null;
        }

        // ---------------------------------------------------------------- guard and log

        internal static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Record(e); }
        }

        internal static void Record(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Exceptions.Add(e);
            Log.Add("Exception: " + e.GetType().Name + ": " + e.Message);
            Log.Add(e.StackTrace ?? "");
        }

        // ---------------------------------------------------------------- reflection

        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
        const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>Most-derived declaration of a method with that name and parameter count (-1: 0 or 1).</summary>
        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            var key = (type, name, args);
            if (methodCache.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (var mi in t.GetMethods(Declared))
                    if (mi.Name == name && !mi.IsGenericMethodDefinition && (args < 0 ? mi.GetParameters().Length <= 1 : mi.GetParameters().Length == args)) { m = mi; break; }
                if (m != null) break;
            }
            return methodCache[key] = m;
        }

        internal static void Call(Component c, string name)
        {
            var m = FindMethod(c.GetType(), name, 0);
            if (m == null) return;
            Guard(() =>
            {
                var r = m.Invoke(c, null);
                if (r is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
            });
        }

        internal static void Send(GameObject go, string name, object value)
        {
            if (Object.IsNull(go) || string.IsNullOrEmpty(name)) return;
            foreach (var c in go.comps.ToList())
            {
                if (!(c is MonoBehaviour) || c.destroyed) continue;
                var one = FindMethod(c.GetType(), name, 1);
                var none = FindMethod(c.GetType(), name, 0);
                MethodInfo m = value != null ? one ?? none : none ?? one;
                if (m == null) continue;
                object[] args = null;
                if (m.GetParameters().Length == 1)
                {
                    var pt = m.GetParameters()[0].ParameterType;
                    if (!TryConvert(value, pt, out var arg))
                    {
                        Debug.LogError("SendMessage " + name + " has a wrong parameter type (" + value.GetType().Name + " for " + pt.Name + ")");
                        continue;
                    }
                    args = new[] { arg };
                }
                Guard(() =>
                {
                    var r = m.Invoke(c, args);
                    if (r is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
                });
            }
        }

        static bool TryConvert(object v, Type t, out object r)
        {
            r = null;
            if (v == null) { r = t.IsValueType ? Activator.CreateInstance(t) : null; return true; }
            if (t.IsInstanceOfType(v)) { r = v; return true; }
            try
            {
                if (v is Color c && t == typeof(Color32)) { r = (Color32)c; return true; }
                if (v is Color32 c32 && t == typeof(Color)) { r = (Color)c32; return true; }
                if (v is Vector3 v3 && t == typeof(Vector2)) { r = (Vector2)v3; return true; }
                if (v is Vector2 v2 && t == typeof(Vector3)) { r = (Vector3)v2; return true; }
                if (t == typeof(string)) { r = Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture); return true; }
                if (v is IConvertible && (t.IsPrimitive || t.IsEnum || t == typeof(decimal)))
                {
                    r = t.IsEnum ? (v is string s ? Enum.Parse(t, s) : Enum.ToObject(t, v)) : Convert.ChangeType(v, t, System.Globalization.CultureInfo.InvariantCulture);
                    return true;
                }
            }
            catch (Exception) { }
            return false;
        }

        // ---------------------------------------------------------------- lifecycle

        internal static void Register(GameObject g) => all.Add(g);

        static List<MonoBehaviour> Running()
        {
            var r = new List<MonoBehaviour>();
            foreach (var g in all.ToList())
                if (!g.destroyed && g.activeInHierarchy && !g.IsPrefab)
                    foreach (var c in g.comps) if (c is MonoBehaviour mb && !mb.destroyed) r.Add(mb);
            return r;
        }

        static bool IsRunning(MonoBehaviour mb) => !mb.destroyed && mb.awoken && mb.isEnabled && mb.go.activeInHierarchy && !mb.go.IsPrefab;

        internal static void Added(Component c)
        {
            if (loading) loadList.Add(c);
            else Refresh(c);
        }

        /// <summary>Brings a component's Awake / OnEnable / OnDisable state in line with its object.</summary>
        internal static void Refresh(Component c)
        {
            if (c.destroyed || c.go == null || (loading && !c.awoken)) return;
            var go = c.go;
            bool Live() => !c.destroyed && go.activeInHierarchy && !go.IsPrefab;
            if (!c.awoken && Live())
            {
                c.awoken = true;
                Call(c, "Awake");
            }
            bool en = Live() && c.awoken && (!(c is Behaviour b) || b.isEnabled);
            if (en != c.enabledState)
            {
                c.enabledState = en;
                Call(c, en ? "OnEnable" : "OnDisable");
            }
            if (c is MonoBehaviour mb && !go.activeInHierarchy) StopCoroutines(mb, null);
        }

        internal static void RefreshTree(GameObject g)
        {
            foreach (var c in g.comps.ToList()) Refresh(c);
            foreach (var ch in g.transform.children.ToList()) RefreshTree(ch.go);
        }

        // ---------------------------------------------------------------- destroy

        internal static void ScheduleDestroy(Object o, float t)
        {
            if (Object.IsNull(o)) return;
            if (t > 0) delayedDestroy.Add((o, time + t));
            else if (!pendingDestroy.Contains(o)) pendingDestroy.Add(o);
        }

        static void ProcessDestroys()
        {
            foreach (var d in delayedDestroy.ToList())
                if (d.due <= time + 1e-6) { delayedDestroy.Remove(d); ScheduleDestroy(d.obj, 0); }
            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToList();
                pendingDestroy.Clear();
                foreach (var o in list) DestroyNow(o);
            }
            all.RemoveAll(g => g.destroyed);
        }

        internal static void DestroyNow(Object o)
        {
            if (Object.IsNull(o)) return;
            if (o is GameObject g)
            {
                foreach (var c in g.comps.ToList()) if (!(c is Transform)) Kill(c);
                foreach (var ch in g.transform.children.ToList()) DestroyNow(ch.go);
                g.transform.SetParentRaw(null);
                g.transform.destroyed = true;
                g.destroyed = true;
            }
            else if (o is Transform) Debug.LogError("Can't destroy Transform component of '" + o.name + "'.");
            else if (o is Component c) { Kill(c); c.go.comps.Remove(c); }
            else o.destroyed = true;
        }

        static void Kill(Component c)
        {
            if (c.destroyed) return;
            if (c.enabledState) { c.enabledState = false; Call(c, "OnDisable"); }
            if (c.awoken) Call(c, "OnDestroy");
            c.destroyed = true;
            if (c is MonoBehaviour mb) { StopCoroutines(mb, null); CancelInvoke(mb, null); }
        }

        // ---------------------------------------------------------------- invokes and posts

        internal static void AddInvoke(MonoBehaviour mb, string method, float t, float repeat)
        {
            invokes.Add(new Invocation { owner = mb, method = method, due = time + t, repeat = repeat, seq = invokeSeq++ });
        }
        internal static void CancelInvoke(MonoBehaviour mb, string method) => invokes.RemoveAll(i => i.owner == (object)mb && (method == null || i.method == method));

        static void RunInvokes()
        {
            invokes.RemoveAll(i => i.owner.destroyed);
            foreach (var inv in invokes.Where(i => i.due <= time + 1e-6).OrderBy(i => i.due).ThenBy(i => i.seq).ToList())
            {
                if (!invokes.Contains(inv) || inv.owner.destroyed) continue;
                if (inv.repeat > 0) inv.due += inv.repeat; else invokes.Remove(inv);
                var m = FindMethod(inv.owner.GetType(), inv.method, 0);
                if (m == null) { Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called."); continue; }
                Guard(() => m.Invoke(inv.owner, null));
            }
            foreach (var p in posts.Where(p => p.frame < frame && p.due <= unscaledTime + 1e-6).ToList())
            {
                posts.Remove(p);
                Guard(p.action);
            }
        }

        // ---------------------------------------------------------------- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) return null;
            if (mb.destroyed || !mb.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = mb, routine = routine };
            Advance(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines) if (c.owner == (object)mb && (which == null || which(c))) c.done = true;
            coroutines.RemoveAll(c => c.done);
        }

        static void Advance(Coroutine co)
        {
            bool more = false;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Record(e); }
            co.waitFor = null; co.www = null; co.resumeTime = 0;
            if (!more) { co.done = true; return; }
            co.resumeFrame = frame + 1;
            // Only WaitForSeconds, WWW, Coroutine and IEnumerator get their own timing. Any other
            // yielded value, null included, resumes in the next frame's coroutine pass. So a yield
            // such as Unity's WaitForEndOfFrame or WaitForFixedUpdate does not wait for that point
            // of the frame here.
            switch (co.routine.Current)
            {
                case WaitForSeconds w: co.resumeTime = time + w.seconds; break;
                case WWW www: co.www = www; co.resumeFrame = 0; break;
                case Coroutine c: co.waitFor = c; co.resumeFrame = 0; break;
                case IEnumerator e: co.waitFor = StartCoroutine(co.owner, e); co.resumeFrame = 0; break;
            }
        }

        static void RunCoroutines()
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.go.activeInHierarchy) { co.done = true; continue; }
                if (frame < co.resumeFrame || time + 1e-6 < co.resumeTime) continue;
                if (co.waitFor != null && !co.waitFor.done) continue;
                co.www?.Wait(10f);
                Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---------------------------------------------------------------- instantiate

        static readonly HashSet<Type> engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcRoot = original as GameObject ?? (original as Component)?.go;
            // An Object outside the scene is cloned as a shallow field copy that keeps its name.
            // Unity's Instantiate copies its serialized data and names the copy with "(Clone)".
            if (srcRoot == null) return (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component src, Component dst)>();
            GameObject CloneGO(GameObject s, Transform parent)
            {
                var d = new GameObject(s.name) { tag = s.tag, layer = s.layer, active = s.active };
                map[s] = d; map[s.transform] = d.transform;
                d.transform.localPosition = s.transform.localPosition;
                d.transform.localScale = s.transform.localScale;
                d.transform.localRotation = s.transform.localRotation;
                if (parent != null) d.transform.SetParentRaw(parent);
                foreach (var c in s.comps)
                {
                    if (c is Transform || c.destroyed) continue;
                    var n = (Component)Activator.CreateInstance(c.GetType(), true);
                    n.go = d; d.comps.Add(n);
                    map[c] = n; pairs.Add((c, n));
                }
                foreach (var ch in s.transform.children) if (!ch.destroyed) CloneGO(ch.go, d.transform);
                return d;
            }
            var root = CloneGO(srcRoot, null);
            root.name = srcRoot.name + "(Clone)";
            root.transform.localPosition = position ?? srcRoot.transform.position;
            // The position uses the source's world position, as Unity does. Without a rotation
            // argument, though, the clone takes the source root's local rotation, while Unity
            // keeps the source's world rotation. The two differ when the source has a rotated
            // parent.
            root.transform.localRotation = rotation ?? srcRoot.transform.localRotation;
            foreach (var (s, d) in pairs)
            {
                if (s is Behaviour sb) ((Behaviour)d).isEnabled = sb.isEnabled;
                for (var t = s.GetType(); t != null && !engineBases.Contains(t); t = t.BaseType)
                    foreach (var f in t.GetFields(Declared))
                        if (Serialized(f)) f.SetValue(d, CopyValue(f.GetValue(s), map, 0));
            }
            foreach (var (_, d) in pairs) Added(d);
            return original is Component oc ? (Object)map[oc] : root;
        }

        /// <summary>Like Unity: public or [SerializeField] instance fields, no delegates, no readonly.</summary>
        static bool Serialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType)
            && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType || depth > 8) return v;
            if (t.IsArray && t.GetArrayRank() == 1)
            {
                var a = (Array)v;
                var r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var r = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) r.Add(CopyValue(e, map, depth + 1));
                return r;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly && t.GetConstructor(Type.EmptyTypes) != null)
            {
                var r = Activator.CreateInstance(t);
                for (var bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                    foreach (var f in bt.GetFields(Declared))
                        if (Serialized(f)) f.SetValue(r, CopyValue(f.GetValue(v), map, depth + 1));
                return r;
            }
            // Any other reference value, such as a Dictionary or a class without [Serializable],
            // is shared between the original and the clone. Unity does not serialize these, so its
            // clone keeps whatever its own field initializer gives.
            return v;
        }
    }
}
