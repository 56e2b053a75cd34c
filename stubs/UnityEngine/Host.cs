// Stand-in for the engine: the host that builds scenes, steps frames and plays the console.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UIToggle = UnityEngine.UI.Toggle;

namespace UnityEngine
{
    /// <summary>
    /// Stands in for the engine's player and its event system: instead of an EventSystem
    /// hit-testing real pointer input each frame, scripted commands pick an object by name, or by a
    /// physics raycast from the main camera, call its pointer and drag handlers directly, then step
    /// the engine for a tenth of a second.
    /// </summary>
    public static class Host
    {
        public static string AssetsPath;
        static TextWriter con;
        static TextWriter Out => con ?? Console.Out;

        public static void Reset() { Engine.Reset(); AssetData.ClearCache(); }
        public static void RegisterScene(string name, Action build) => Engine.builders[name] = build;
        public static void Step() => Engine.Step();
        public static void Run(float seconds) { float end = Time.time + seconds; do Step(); while (Time.time < end); }
        public static bool RunUntil(Func<bool> done, float timeoutSeconds = 15f)
        {
            var sw = System.Diagnostics.Stopwatch.StartNew();
            while (!done()) { if (sw.Elapsed.TotalSeconds > timeoutSeconds) return false; Step(); }
            return true;
        }

        public static GameObject Find(string name) => Engine.Live().FirstOrDefault(g => g.name == name);

        public static void MakePrefab(GameObject go)
        {
            foreach (var c in go.GetComponentsInChildren<Component>(true)) c.live = false;
            go.transform.par?.kids.Remove(go.transform);
            go.transform.par = null;
            go.kind = 2;
        }

        public static T LoadAsset<T>(string relativePath) where T : Object => AssetData.Load<T>(relativePath);

        static GameObject Need(string name)
        {
            Engine.Starts();
            var g = Find(name);
            if (!g) Out.WriteLine("no such object: " + name);
            return g;
        }

        // An event goes to the first object from the target up that has a handler; all its handlers get it.
        static void Send(GameObject g, Func<Component, bool> wants, Action<Component> f)
        {
            for (var t = g.transform; t is object && !g.dead; t = t.par)
            {
                var hs = t.go.comps.Where(c => wants(c) && (!(c is Behaviour b) || b.enabled && c.go.activeInHierarchy)).ToArray();
                if (hs.Length == 0) continue;
                foreach (var c in hs) Engine.Safe(() => f(c));
                return;
            }
        }
        static void Send<T>(GameObject g, Action<T> f) where T : class => Send(g, c => c is T, c => f(c as T));

        static void Press(GameObject g, Vector2 at)
        {
            var d = new PointerEventData { position = at, pressPosition = at };
            Send<IPointerDownHandler>(g, h => h.OnPointerDown(d));
            Send<IPointerUpHandler>(g, h => h.OnPointerUp(d));
            Send(g, c => c is IPointerClickHandler || c is Button, c =>
            {
                if (c is IPointerClickHandler h) h.OnPointerClick(d);
                else if (((Button)c).interactable) ((Button)c).onClick.Invoke();
            });
        }

        public static void Click(string name)
        {
            var g = Need(name);
            if (g) Press(g, new Vector2(Screen.width / 2f, Screen.height / 2f));
            Run(0.1f);
        }

        public static void Type(string name, string text)
        {
            var g = Need(name);
            var f = g ? g.GetComponent<InputField>() : null;
            if (f) f.text = text; else if (g) Out.WriteLine(name + ": no input field");
            Run(0.1f);
        }

        public static void Toggle(string name)
        {
            var g = Need(name);
            var t = g ? g.GetComponent<UIToggle>() : null;
            if (t) t.isOn = !t.isOn; else if (g) Out.WriteLine(name + ": no toggle");
            Run(0.1f);
        }

        public static void Drag(string name, float x0, float y0, float x1, float y1, int fingers = 1)
        {
            var g = Need(name);
            if (g)
            {
                Vector2 a = new Vector2(x0, y0), b = new Vector2(x1, y1);
                var d = new PointerEventData { position = a, pressPosition = a };
                Touches(fingers, a, Vector2.zero, a);
                Send<IPointerDownHandler>(g, h => h.OnPointerDown(d));
                Step();
                for (int i = 1; i <= 10; i++)
                {
                    Vector2 p = a + (b - a) * (i / 10f);
                    d.delta = p - d.position;
                    d.position = p;
                    Touches(fingers, p, d.delta, a);
                    // Begin-drag goes out on the first move with no drag threshold, while Unity's
                    // event system waits until the pointer has moved past
                    // EventSystem.pixelDragThreshold.
                    if (i == 1) Send<IBeginDragHandler>(g, h => h.OnBeginDrag(d));
                    Send<IDragHandler>(g, h => h.OnDrag(d));
                    Step();
                }
                Send<IEndDragHandler>(g, h => h.OnEndDrag(d));
                Send<IPointerUpHandler>(g, h => h.OnPointerUp(d));
                Input.touches = new Touch[0];
            }
            Run(0.1f);
        }

        static void Touches(int n, Vector2 p, Vector2 delta, Vector2 start)
        {
            // Unity fills the read-only Input.touches from the device; here it is set by hand, one
            // entry per finger, with extra fingers parked 100 units right of the start, no delta
            // and no phase.
            Input.touches = new Touch[Math.Max(n, 0)];
            for (int i = 0; i < n; i++)
                Input.touches[i] = i == 0 ? new Touch { position = p, deltaPosition = delta }
                    : new Touch { position = new Vector2(start.x + 100 * i, start.y) };
        }

        public static void Tap(float x, float y)
        {
            Engine.Starts();
            var cam = Camera.main;
            var at = new Vector2(x, y);
            // Unity routes UI taps through graphic raycasters, but here a tap reaches only an
            // object whose collider Physics.Raycast hits from Camera.main.
            if (cam && Physics.Raycast(cam.ScreenPointToRay(at), out var hit)) Press(hit.collider.go, at);
            else Out.WriteLine(FormattableString.Invariant($"nothing at {x} {y}"));
            Run(0.1f);
        }

        public static void Track(string name, string status)
        {
            var g = Need(name);
            var tb = g ? g.GetComponent<Vuforia.TrackableBehaviour>() : null;
            if (tb && Enum.TryParse(status, true, out Vuforia.TrackableBehaviour.Status s)) tb.ReportStatus(s);
            else if (g) Out.WriteLine(name + ": cannot report " + status);
            Run(0.1f);
        }

        public static string ScreenText()
        {
            var sb = new StringBuilder();
            foreach (var g in Engine.objects.ToArray()) if (!g.dead && g.transform.par is null && g.kind != 2) Print(g, 0, sb);
            return sb.ToString();
        }

        static void Print(GameObject g, int depth, StringBuilder sb)
        {
            if (!g.activeSelf) return;
            sb.Append(' ', depth * 2).Append(g.name);
            foreach (var c in g.comps)
                sb.Append(c switch
                {
                    Text t => " text=\"" + t.text?.Replace("\n", "\\n") + "\"",
                    InputField f => " input=\"" + f.text + "\"",
                    UIToggle t => " toggle=" + (t.isOn ? "on" : "off"),
                    Button b => b.interactable ? " button" : " button(disabled)",
                    _ => ""
                });
            sb.Append('\n');
            foreach (var k in g.transform.kids) Print(k.go, depth + 1, sb);
        }

        public static void RunConsole(TextReader input, TextWriter output)
        {
            con = output;
            try
            {
                string line;
                while ((line = input.ReadLine()) != null)
                {
                    line = line.Trim();
                    if (line.Length == 0) continue;
                    int sp = line.IndexOf(' ');
                    string cmd = sp < 0 ? line : line.Substring(0, sp), rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
                    string[] w = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    if (cmd == "quit") return;
                    try
                    {
                        switch (cmd)
                        {
                            case "click": Click(rest); break;
                            case "toggle": Toggle(rest); break;
                            case "type": sp = rest.IndexOf(' '); Type(sp < 0 ? rest : rest.Substring(0, sp), sp < 0 ? "" : rest.Substring(sp + 1)); break;
                            case "track": sp = rest.LastIndexOf(' '); Track(rest.Substring(0, sp), rest.Substring(sp + 1)); break;
                            case "tap": Tap(F(w[0]), F(w[1])); break;
                            case "wait": Run(F(w[0])); break;
                            case "screen": output.Write(ScreenText()); break;
                            case "drag":
                                int k = w.Length >= 6 && w.Skip(w.Length - 5).All(x => float.TryParse(x, NumberStyles.Float, CultureInfo.InvariantCulture, out _)) ? 5 : 4, n = w.Length - k;
                                Drag(string.Join(" ", w.Take(n)), F(w[n]), F(w[n + 1]), F(w[n + 2]), F(w[n + 3]), k == 5 ? (int)F(w[n + 4]) : 1);
                                break;
                            default: output.WriteLine("unknown command: " + cmd); break;
                        }
                    }
                    catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
                    {
                        output.WriteLine("bad command: " + line);
                    }
                    output.Flush();
                }
            }
            finally { con = null; }
        }

        static float F(string s) => float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
    }
}
