// Stand-in for the Unity player loop: scenes, frames, lifecycle calls, coroutines, destruction and the host's input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace UnityStub
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float time)> destroys = new List<(Object, float)>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        static List<string> guiDrawing = new List<string>(), guiLast = new List<string>();
        static string guiClick;
        static bool building;
        internal static int cloning;
        static AsyncOperation sceneLoad;
        static string sceneLoadName;
        static int sceneLoadFrames;

        public static float FrameDelta = 1f / 60f;
        public static NetworkReachability InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static event Action Frame;
        public static event Action Resetting;

        public static string ActiveSceneName { get; private set; }
        public static IReadOnlyList<string> GuiTexts => guiLast;

        public static IEnumerable<GameObject> Roots
        {
            get
            {
                foreach (GameObject go in objects.ToArray())
                {
                    if (!go.destroyed && go.transform.parent is null && !go.asset)
                        yield return go;
                }
            }
        }

        public static void Reset(string dataPath = null)
        {
            Resetting?.Invoke();
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components)
                    c.destroyed = true;
            }
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            destroys.Clear();
            pendingKeys.Clear();
            keysUp.Clear();
            guiDrawing = new List<string>();
            guiLast = new List<string>();
            guiClick = null;
            building = false;
            cloning = 0;
            sceneLoad = null;
            ActiveSceneName = null;
            InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Time.Reset();
            UnityEngine.Random.Reset();
            Debug.Entries.Clear();
            Debug.ErrorCount = 0;
            Application.OpenedUrls.Clear();
            Application.QuitRequested = false;
            Resources.Clear();
            Application.persistentDataPath = Path.GetFullPath(dataPath ?? Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? Path.Combine(Directory.GetCurrentDirectory(), "data"));
            Directory.CreateDirectory(Application.persistentDataPath);
            PlayerPrefs.Load();
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        public static void LoadScene(string name)
        {
            // An unregistered name throws ArgumentException here; Unity's SceneManager.LoadScene
            // logs an error instead.
            if (!scenes.TryGetValue(name, out Action build))
                throw new ArgumentException("Scene '" + name + "' is not registered");
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parent is null && !go.asset && !go.keep)
                    DestroyNow(go);
            }
            Compact();
            ActiveSceneName = name;
            int first = behaviours.Count;
            building = true;
            try
            {
                build();
            }
            finally
            {
                building = false;
            }
            for (int i = first; i < behaviours.Count; i++)
                Serial.FillNulls(behaviours[i]);
            for (int i = 0; i < behaviours.Count; i++)
                Sync(behaviours[i]);
        }

        internal static AsyncOperation LoadSceneAsync(string name)
        {
            sceneLoad = new AsyncOperation();
            sceneLoadName = name;
            sceneLoadFrames = 0;
            return sceneLoad;
        }

        public static GameObject NewPrefab(string name)
        {
            GameObject go = new GameObject(name);
            go.asset = true;
            return go;
        }

        public static void PressKey(KeyCode key) => pendingKeys.Add(key);
        public static void ClickGui(string label) => guiClick = label;

        /// <summary>
        /// Only activity, asset state, a zero x or y scale and CanvasGroup.blocksRaycasts are
        /// checked; Unity's EventSystem raycast also needs a raycast-target Graphic under the
        /// pointer and lets other UI on top take the hit.
        /// </summary>
        public static bool Raycastable(GameObject go)
        {
            if (go == null || !go.activeInHierarchy || go.IsAsset)
                return false;
            for (Transform t = go.transform; !(t is null); t = t.parent)
            {
                if (t.localScale.x == 0 || t.localScale.y == 0)
                    return false;
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g != null && !g.blocksRaycasts)
                    return false;
            }
            return true;
        }

        public static bool Tap(GameObject go)
        {
            if (!Raycastable(go))
                return false;
            Button b = go.GetComponent<Button>();
            // Only the Button's own interactable flag is tested; Unity also treats a Button as
            // non-interactable under a CanvasGroup whose interactable is false.
            if (b == null || !b.enabled || !b.interactable)
                return false;
            try
            {
                b.onClick.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return true;
        }

        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.live)
                    Call(b, b.hooks.OnApplicationPause, paused);
            }
        }

        public static void Quit()
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.live)
                    Call(b, b.hooks.OnApplicationQuit);
            }
            PlayerPrefs.Save();
        }

        public static void RunFor(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameDelta);
            for (int i = 0; i < frames; i++)
                Step();
        }

        public static bool Settle(float maxSeconds = 60f)
        {
            float end = Time.unscaledTime + maxSeconds;
            for (int idle = 0; idle < 2; idle = Busy() ? 0 : idle + 1)
            {
                if (Time.unscaledTime >= end - FrameDelta / 2)
                    return false;
                Step();
            }
            return true;
        }

        static bool Busy()
        {
            if (LeanTween.RunningFiniteCount > 0 || destroys.Count > 0 || sceneLoad != null || pendingKeys.Count > 0 || guiClick != null)
                return true;
            foreach (MonoBehaviour b in behaviours)
            {
                if (b.live && !b.started && !b.destroyed)
                    return true;
            }
            foreach (Coroutine c in coroutines)
            {
                if (c.done || c.wait is Coroutine)
                    continue;
                if (!(c.wait is WaitForSeconds) || c.resumeAt - Time.time <= 10f)
                    return true;
            }
            return false;
        }

        public static void Step()
        {
            // Every frame advances by exactly FrameDelta, unlike Unity's measured frame times.
            Time.Advance(FrameDelta);
            keysUp.Clear();
            keysUp.UnionWith(pendingKeys);
            pendingKeys.Clear();
            // The queued scene loads on the fourth Step after LoadSceneAsync, with progress
            // reading 0.3, 0.6 and 0.9 on the three Steps before it; in Unity, timing and progress
            // follow the actual load.
            if (sceneLoad != null && ++sceneLoadFrames > 3)
            {
                AsyncOperation op = sceneLoad;
                sceneLoad = null;
                LoadScene(sceneLoadName);
                op.progress = 1f;
                op.done = true;
            }
            else if (sceneLoad != null)
                sceneLoad.progress = 0.3f * sceneLoadFrames;

            // Step calls no FixedUpdate or LateUpdate, which Unity runs around Update.
            for (int i = 0; i < behaviours.Count; i++)
            {
                MonoBehaviour b = behaviours[i];
                if (b.live && !b.started && !b.destroyed)
                {
                    b.started = true;
                    if (Call(b, b.hooks.Start) is IEnumerator routine)
                        StartCoroutine(b, routine);
                }
            }
            int count = behaviours.Count;
            for (int i = 0; i < count; i++)
            {
                MonoBehaviour b = behaviours[i];
                if (b.live && b.started && !b.destroyed)
                    Call(b, b.hooks.Update);
            }
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && Ready(c))
                    Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
            if (Frame != null)
            {
                foreach (Action a in Frame.GetInvocationList())
                {
                    try
                    {
                        a();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
            guiDrawing = new List<string>();
            count = behaviours.Count;
            // OnGUI runs once per Step; Unity calls it several times a frame, once per GUI event
            // such as Layout and Repaint.
            for (int i = 0; i < count; i++)
            {
                MonoBehaviour b = behaviours[i];
                if (b.live && !b.destroyed && b.hooks.OnGUI != null)
                    Call(b, b.hooks.OnGUI);
            }
            guiLast = guiDrawing;
            guiClick = null;
            foreach (var d in destroys.ToArray())
            {
                if (d.time <= Time.time + 1e-5f)
                {
                    destroys.Remove(d);
                    DestroyNow(d.obj);
                }
            }
            Compact();
            keysUp.Clear();
        }

        internal static void GuiText(string text) => guiDrawing.Add(text);

        internal static bool GuiButton(string text)
        {
            guiDrawing.Add(text);
            if (guiClick != text)
                return false;
            guiClick = null;
            return true;
        }

        internal static void HierarchyChanged(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour b)
                    Sync(b);
            }
            foreach (Transform child in go.transform.children.ToArray())
                HierarchyChanged(child.gameObject);
        }

        internal static void Sync(MonoBehaviour b)
        {
            if (b.destroyed)
                return;
            if (!b.gameObject.activeInHierarchy)
                StopCoroutines(b);
            if (building || cloning > 0)
                return;
            bool live = b.gameObject.activeInHierarchy && !b.gameObject.IsAsset;
            if (live && !b.awoken)
            {
                b.awoken = true;
                Call(b, b.hooks.Awake);
                if (b.destroyed)
                    return;
                live = b.gameObject.activeInHierarchy && !b.gameObject.IsAsset;
            }
            bool on = live && b.enabled;
            if (on == b.live)
                return;
            b.live = on;
            Call(b, on ? b.hooks.OnEnable : b.hooks.OnDisable);
        }

        static object Call(MonoBehaviour b, System.Reflection.MethodInfo m, params object[] args)
        {
            if (m == null)
                return null;
            try
            {
                return m.Invoke(b, System.Reflection.BindingFlags.DoNotWrapExceptions, null, args.Length == 0 ? null : args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
                throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines)
            {
                if (ReferenceEquals(c.owner, owner))
                    c.done = true;
            }
        }

        static bool Ready(Coroutine c)
        {
            if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
            {
                c.done = true;
                return false;
            }
            switch (c.wait)
            {
                case Coroutine child:
                    return child.done;
                case WaitForSeconds _:
                    return Time.frameCount > c.yieldFrame && Time.time >= c.resumeAt - 1e-5f;
                case IPending p:
                    return Time.frameCount > c.yieldFrame && p.isDone;
                default:
                    return Time.frameCount > c.yieldFrame;
            }
        }

        static void Advance(Coroutine c)
        {
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (c.done)
                return;
            if (!more)
            {
                c.done = true;
                Coroutine w = c.waiter;
                if (w != null && !w.done && ReferenceEquals(w.wait, c) && Ready(w))
                    Advance(w);
                return;
            }
            object y = c.routine.Current;
            c.wait = y;
            c.yieldFrame = Time.frameCount;
            switch (y)
            {
                case WaitForSeconds s:
                    c.resumeAt = Time.time + s.seconds;
                    break;
                case Coroutine child when child.done:
                    c.wait = null;
                    break;
                case Coroutine child:
                    child.waiter = c;
                    break;
                case IPending p:
                    p.Block();
                    break;
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (!(obj is null) && !obj.destroyed)
                destroys.Add((obj, Time.time + delay));
        }

        /// <summary>
        /// Destroying a Transform is silently ignored here; Unity refuses it and logs an error.
        /// </summary>
        static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed)
                return;
            if (obj is GameObject go)
            {
                go.transform.parent?.children.Remove(go.transform);
                DestroyTree(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else if (!(obj is Component))
                obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                DestroyComponent(c);
            foreach (Transform child in go.transform.children.ToArray())
                DestroyTree(child.gameObject);
            go.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour b)
            {
                StopCoroutines(b);
                if (b.live)
                {
                    b.live = false;
                    Call(b, b.hooks.OnDisable);
                }
                if (b.awoken)
                    Call(b, b.hooks.OnDestroy);
            }
            c.destroyed = true;
        }

        static void Compact()
        {
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
        }
    }
}
