// Stand-in for the Unity engine (UnityEngine): the host's part. Loads a scene that a builder makes
// in code, runs its frames in simulated time (Awake, Start, Update, coroutines, animators), hands
// clicks, touches and keys to it, and lists what is shown.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        internal static List<Transform> roots = new List<Transform>();
        internal static List<GameObject> destroyed = new List<GameObject>();
        internal static List<(MonoBehaviour owner, Coroutine stack)> routines = new List<(MonoBehaviour, Coroutine)>();
        static bool loading;

        // The scene that SceneManager.LoadScene asked for, Application.Quit, and the exceptions
        // thrown by the scripts (printed and counted).
        public static string left;
        public static bool quit;
        public static int errors;
        public static bool running => left == null && !quit;

        // Builds a scene, wakes its active scripts once it is whole, then runs its first frame.
        public static void Load(Action build)
        {
            roots.Clear();
            routines.Clear();
            (Time.time, left, quit, errors) = (0, null, false, 0);
            loading = true;
            build();
            loading = false;
            roots.ToList().ForEach(t => Activated(t.gameObject));
            Frame();
        }

        // A prefab asset is not in the scene; only its clones are.
        public static void Prefab(GameObject go) => roots.Remove(go.transform);

        public static void Frame()
        {
            Time.time += Time.deltaTime;
            Starts();
            foreach (var script in All<MonoBehaviour>())
                if (script.started && script.isActiveAndEnabled)
                    Call(script, "Update");
            foreach (var r in routines.ToList())
                if (!r.owner.gameObject.activeInHierarchy || !Step(r.stack))
                    routines.Remove(r);
            All<Animator>().ForEach(a => a.Tick());
            foreach (var go in destroyed)
            {
                go.transform.SetParent(null);
                roots.Remove(go.transform);
            }
            destroyed.Clear();
            Input.touches.Clear();
            Input.keys.Clear();
            Starts();
        }

        // Start, before its first Update, for each script that has become active.
        static void Starts()
        {
            for (bool more = true; more;)
            {
                more = false;
                foreach (var script in All<MonoBehaviour>().Where(s => !s.started && s.isActiveAndEnabled))
                {
                    script.started = more = true;
                    Call(script, "Start");
                }
            }
        }

        public static void Wait(float seconds)
        {
            for (float t = Time.deltaTime / 2; t < seconds; t += Time.deltaTime)
                Frame();
        }

        // A mouse click at a screen point goes to the collider under it and to the UI.
        public static void Click(float x, float y)
        {
            var hit = Press(x, y);
            foreach (var script in hit.collider?.gameObject.components.OfType<MonoBehaviour>() ?? new MonoBehaviour[0])
            {
                Call(script, "OnMouseDown");
                Call(script, "OnMouseUpAsButton");
            }
            Frame();
        }

        // A tap goes to the UI and is a touch that ends in the next frame.
        public static void Touch(float x, float y)
        {
            Press(x, y);
            Input.touches.Add(new Touch { phase = TouchPhase.Ended, position = new Vector2(x, y) });
            Frame();
        }

        public static void Key(KeyCode key)
        {
            Input.keys.Add(key);
            Frame();
        }

        // One line for each active sprite, image or text: name, sprite or text, screen position and
        // the animator's state.
        public static List<string> Look()
        {
            var lines = new List<string>();
            var camera = Camera.main;
            foreach (var go in Objects(false))
                foreach (var c in go.components)
                {
                    var shown = c is SpriteRenderer sr && sr.sprite != null ? Name(sr.sprite)
                        : c is Image image ? Name(image.sprite) + (image.fillAmount < 1 ? FormattableString.Invariant($" fill {image.fillAmount:0.###}") : "")
                        : c is Text text ? "\"" + text.text + "\"" : null;
                    var p = c is SpriteRenderer ? camera.WorldToScreenPoint(go.transform.position) : go.transform.position;
                    if (shown != null)
                        lines.Add(FormattableString.Invariant($"{go.name} {shown} {p.x:0},{p.y:0} {go.GetComponent<Animator>()?.current}").TrimEnd());
                }
            return lines;
        }

        static string Name(Sprite s) => string.IsNullOrEmpty(s?.name) ? "-" : s.name;

        static RaycastHit2D Press(float x, float y)
        {
            var p = new Vector2(x, y);
            Input.mousePosition = p;
            var hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(p), default);
            for (var t = GraphicAt(p)?.transform; t != null; t = t.parent)
                if (t.GetComponent<Button>() is Button button)
                {
                    Safe(button.onClick.Invoke);
                    break;
                }
                else if (t.GetComponent<IPointerClickHandler>() is IPointerClickHandler handler)
                {
                    Safe(() => handler.OnPointerClick(new PointerEventData { position = p }));
                    break;
                }
            return hit;
        }

        // The topmost active image or text under a screen point: children over parents, later
        // siblings over earlier.
        internal static GameObject GraphicAt(Vector2 p) =>
            All<Graphic>().LastOrDefault(g => g.enabled && g.rectTransform.Contains(p))?.gameObject;

        internal static IEnumerable<GameObject> Tree(GameObject go, bool all) =>
            !all && !go.activeSelf ? new GameObject[0]
                : go.transform.children.ToList().SelectMany(c => Tree(c.gameObject, all)).Prepend(go);

        // The objects of the scene in hierarchy order; only the active ones unless all.
        internal static List<GameObject> Objects(bool all) => roots.ToList().SelectMany(t => Tree(t.gameObject, all)).ToList();

        internal static List<T> All<T>(bool all = false) => Objects(all).SelectMany(go => go.components.OfType<T>()).ToList();

        // Awake, once, for each script that has just become active in the scene.
        internal static void Activated(GameObject go)
        {
            if (loading)
                return;
            foreach (var script in Tree(go, false).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
                if (!script.awoken && script.gameObject.activeInHierarchy)
                {
                    script.awoken = true;
                    Call(script, "Awake");
                }
        }

        // Calls a script's method by name, as Unity sends its messages.
        internal static void Call(Component script, string method) =>
            Safe(() => script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                Type.EmptyTypes)?.Invoke(script, null));

        static void Safe(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                errors++;
                Console.Error.WriteLine(e is TargetInvocationException t ? t.InnerException : e);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var stack = new Coroutine();
            stack.Push(routine);
            if (Step(stack))
                routines.Add((owner, stack));
            return stack;
        }

        // Runs a coroutine to its next wait; false once it has ended.
        static bool Step(Stack<IEnumerator> stack)
        {
            bool waiting = false;
            Safe(() =>
            {
                while (stack.Count > 0 && !waiting)
                    if (!stack.Peek().MoveNext())
                        stack.Pop();
                    else if (stack.Peek().Current is IEnumerator nested)
                        stack.Push(nested);
                    else
                        waiting = true;
            });
            return waiting;
        }
    }
}
