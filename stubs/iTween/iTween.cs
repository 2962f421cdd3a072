// Stand-in for the iTween tween library: each tween is an iTween component on the tweened object, so it
// runs in the engine's frame loop. Linear in time whatever the ease type; start values are taken when the
// tween starts (after "delay"); a new tween of the same kind on the same object replaces the running one.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Each static call adds a component whose Update waits out the delay, takes start values in Begin,
/// then applies the setter each frame. Unlike iTween, which also tweens renderer materials, lights
/// and GUI text, a colour tween here changes only tk2d sprites and text meshes.
/// </summary>
public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeInQuad, easeInOutQuad, easeInOutSine, linear, easeOutBounce, easeInOutBack
    }
    /// <summary>
    /// iTween also has a loop type, loop, which is missing here, so parsing "loop" from a string
    /// throws.
    /// </summary>
    public enum LoopType { none, pingPong }

    public string type = "";
    public string _name;
    public float time, delay;
    public LoopType loopType;
    public bool isRunning;

    Hashtable args = new Hashtable();
    double elapsed;
    bool stopped, forward = true;
    Action<float> apply;

    // ------------------------------------------------------------ public API

    public static Hashtable Hash(params object[] args)
    {
        var h = new Hashtable();
        // An odd trailing argument is dropped in silence here; iTween logs an error and returns
        // null.
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }
    /// <summary>
    /// Does nothing in this stub; iTween prepares the object by running an empty move on it.
    /// </summary>
    public static void Init(GameObject target) { }
    public static void MoveTo(GameObject target, Hashtable args) => Launch(target, "move", args);
    public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, "scale", args);
    public static void RotateTo(GameObject target, Hashtable args) => Launch(target, "rotate", args);
    public static void ColorTo(GameObject target, Hashtable args) => Launch(target, "color", args);
    public static void ValueTo(GameObject target, Hashtable args) => Launch(target, "value", args);
    public static void AudioTo(GameObject target, Hashtable args) => Launch(target, "audio", args);

    public static void Stop(GameObject target)
    {
        if (target == null) return;
        foreach (var t in target.GetComponents<iTween>()) t.Kill();
    }
    public static void Stop(GameObject target, bool includeChildren)
    {
        Stop(target);
        if (includeChildren && target != null) foreach (Transform c in target.transform) Stop(c.gameObject, true);
    }
    public static void StopByName(GameObject target, string name)
    {
        if (target == null) return;
        foreach (var t in target.GetComponents<iTween>()) if (t._name == name) t.Kill();
    }

    // ------------------------------------------------------------ the tween

    static void Launch(GameObject target, string type, Hashtable hash)
    {
        if (target == null) return;
        foreach (var t in target.GetComponents<iTween>()) if (t.type == type) t.Kill();
        var tw = target.AddComponent<iTween>();
        tw.type = type;
        foreach (DictionaryEntry e in hash) tw.args[e.Key.ToString().ToLowerInvariant()] = e.Value;
        tw._name = tw.args["name"] as string;
        tw.time = tw.Has("time") ? F(tw.args["time"]) : 1f;
        tw.delay = tw.Has("delay") ? F(tw.args["delay"]) : 0f;
        var lt = tw.args["looptype"];
        tw.loopType = lt is LoopType l ? l : lt is string s ? (LoopType)Enum.Parse(typeof(LoopType), s, true) : LoopType.none;
    }

    void Kill()
    {
        if (stopped) return;
        stopped = true;
        isRunning = false;
        Destroy(this);
    }

    bool Has(string key) => args.ContainsKey(key) && args[key] != null;
    static float F(object o) => Convert.ToSingle(o, CultureInfo.InvariantCulture);
    static Color C(object o) => o is Color32 c ? (Color)c : (Color)o;

    void Update()
    {
        if (stopped) return;
        elapsed += Time.deltaTime;
        if (elapsed + 1e-6 < delay) return;
        if (!isRunning) { isRunning = true; Begin(); }
        float p = time <= 0 ? 1f : Mathf.Clamp01((float)((elapsed - delay) / time));
        if (p > 1f - 1e-4f) p = 1f;
        apply?.Invoke(forward ? p : 1f - p);
        if (type != "value") Callback("onupdate", args["onupdateparams"]);
        if (p < 1f) return;
        if (loopType == LoopType.none)
        {
            Kill();
            Callback("oncomplete", args["oncompleteparams"]);
        }
        else
        {
            elapsed = delay;
            if (loopType == LoopType.pingPong) forward = !forward;
        }
    }

    void Callback(string key, object param)
    {
        if (!(args[key] is string method) || method.Length == 0) return;
        var target = args[key + "target"] as GameObject ?? gameObject;
        if (target != null) target.SendMessage(method, param);
    }

    Vector3 Axes(Vector3 v)
    {
        if (Has("position") && type == "move") v = (Vector3)args["position"];
        if (Has("scale") && type == "scale") v = (Vector3)args["scale"];
        if (Has("rotation") && type == "rotate") v = (Vector3)args["rotation"];
        if (Has("x")) v.x = F(args["x"]);
        if (Has("y")) v.y = F(args["y"]);
        if (Has("z")) v.z = F(args["z"]);
        return v;
    }

    /// <summary>Takes the start values and builds the per-frame setter.</summary>
    void Begin()
    {
        var tr = transform;
        bool local = Has("islocal") && Convert.ToBoolean(args["islocal"]);
        switch (type)
        {
            case "move":
            {
                var from = local ? tr.localPosition : tr.position;
                var to = Axes(from);
                apply = p => { var v = Vector3.Lerp(from, to, p); if (local) tr.localPosition = v; else tr.position = v; };
                break;
            }
            case "scale":
            {
                var from = tr.localScale;
                var to = Axes(from);
                apply = p => tr.localScale = Vector3.Lerp(from, to, p);
                break;
            }
            case "rotate":
            {
                var from = tr.localRotation.eulerAngles;
                var to = Axes(from);
                apply = p => tr.localRotation = Quaternion.Euler(Mathf.LerpAngle(from.x, to.x, p), Mathf.LerpAngle(from.y, to.y, p), Mathf.LerpAngle(from.z, to.z, p));
                break;
            }
            case "audio":
            {
                var src = args["audiosource"] as AudioSource ?? GetComponent<AudioSource>();
                if (src == null) break;
                float v0 = src.volume, v1 = Has("volume") ? F(args["volume"]) : v0;
                float p0 = src.pitch, p1 = Has("pitch") ? F(args["pitch"]) : p0;
                apply = p => { if (src) { src.volume = Mathf.Lerp(v0, v1, p); src.pitch = Mathf.Lerp(p0, p1, p); } };
                break;
            }
            case "color":
            {
                var setters = new List<Action<float>>();
                bool children = !Has("includechildren") || Convert.ToBoolean(args["includechildren"]);
                void Add(GameObject g)
                {
                    foreach (var c in g.GetComponents<Component>())
                    {
                        Func<Color> get; Action<Color> set;
                        if (c is tk2dBaseSprite s) { get = () => s.color; set = v => s.color = v; }
                        else if (c is tk2dTextMesh m) { get = () => m.color; set = v => m.color = v; }
                        else continue;
                        var from = get();
                        var to = Has("color") ? C(args["color"]) : from;
                        if (Has("r")) to.r = F(args["r"]);
                        if (Has("g")) to.g = F(args["g"]);
                        if (Has("b")) to.b = F(args["b"]);
                        if (Has("a")) to.a = F(args["a"]);
                        setters.Add(p => { if (c) set(Color.Lerp(from, to, p)); });
                    }
                    if (children) foreach (Transform ch in g.transform) Add(ch.gameObject);
                }
                Add(gameObject);
                apply = p => { foreach (var s in setters) s(p); };
                break;
            }
            case "value":
            {
                object from = args["from"], to = args["to"];
                Func<float, object> value;
                if (from is Color || from is Color32) { Color a = C(from), b = C(to); value = p => Color.Lerp(a, b, p); }
                else if (from is Vector3 a3) { var b3 = (Vector3)to; value = p => Vector3.Lerp(a3, b3, p); }
                else if (from is Vector2 a2) { var b2 = (Vector2)to; value = p => Vector2.Lerp(a2, b2, p); }
                else
                {
                    double a = Convert.ToDouble(from, CultureInfo.InvariantCulture), b = Convert.ToDouble(to, CultureInfo.InvariantCulture);
                    bool dbl = from is double;
                    value = p => dbl ? (object)(a + (b - a) * p) : (float)(a + (b - a) * p);
                }
                apply = p => Callback("onupdate", value(p));
                break;
            }
        }
    }
}
