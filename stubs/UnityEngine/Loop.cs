// Stand-in for the Unity engine (not Unity's code): the frame loop, its game clock, coroutines and scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// The player loop that Unity runs: each frame loads a pending scene, calls Start once and Update on every
    /// enabled script of an active object, resumes coroutines, then removes what was destroyed.
    /// </summary>
    public static class EngineLoop
    {
        /// <summary>Game seconds that one frame lasts (before Time.timeScale).</summary>
        public static float frameTime = 0.1f;
        /// <summary>Exceptions that scripts threw inside the loop; Unity logs them and goes on.</summary>
        public static readonly List<Exception> exceptions = new List<Exception>();
        internal static float time;
        internal static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly List<Routine> routines = new List<Routine>();

        private class Routine
        {
            public MonoBehaviour owner;
            public Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public float resumeAt;
        }

        public static void Frame()
        {
            SceneManagement.SceneManager.LoadPending();
            Input.BeginFrame();
            var scripts = SceneManagement.SceneManager.AllObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (var s in scripts.Where(s => s.enabled && !s.started && !s.destroyed && s.gameObject.activeInHierarchy))
            {
                s.started = true;
                s.Send("Start");
            }
            foreach (var s in scripts.Where(s => s.enabled && s.started && !s.destroyed && s.gameObject.activeInHierarchy))
            {
                s.Send("Update");
            }
            foreach (var r in routines.ToList()) Resume(r);
            DestroyQueued();
            time += frameTime * Time.timeScale;
        }

        /// <summary>Runs frames until the given game time has passed.</summary>
        public static void Run(float seconds)
        {
            var end = time + seconds;
            do { Frame(); } while (time < end && Time.timeScale > 0);
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var r = new Routine { owner = owner, resumeAt = time };
            r.stack.Push(routine);
            routines.Add(r);
            Resume(r);
        }

        private static void Resume(Routine r)
        {
            if (r.owner == null || !r.owner.gameObject.activeInHierarchy)
            {
                routines.Remove(r);
                return;
            }
            if (time < r.resumeAt) return;
            try
            {
                while (r.stack.Count > 0)
                {
                    var top = r.stack.Peek();
                    if (!top.MoveNext())
                    {
                        r.stack.Pop();
                        continue;
                    }
                    if (top.Current is WaitForSeconds w)
                    {
                        r.resumeAt = time + w.seconds;
                        return;
                    }
                    if (top.Current is IEnumerator nested)
                    {
                        r.stack.Push(nested);
                        continue;
                    }
                    r.resumeAt = time + frameTime * Time.timeScale / 2;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            routines.Remove(r);
        }

        private static void DestroyQueued()
        {
            foreach (var o in destroyQueue.ToList())
            {
                if (o is GameObject go) DestroyNow(go);
                else if (o is Component c)
                {
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                }
            }
            destroyQueue.Clear();
        }

        internal static void DestroyNow(GameObject go)
        {
            foreach (var t in go.transform.Descendants().ToList())
            {
                t.gameObject.destroyed = true;
                foreach (var c in t.gameObject.components) c.destroyed = true;
            }
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            SceneManagement.SceneManager.roots.Remove(go);
        }
    }

    public static class Time
    {
        public static float timeScale { get; set; } = 1;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Scenes are built by the builders that the host registers, in build-index order; a load happens at the next frame.</summary>
    public static class SceneManager
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        private static readonly List<KeyValuePair<string, Action>> builders = new List<KeyValuePair<string, Action>>();
        private static string pending;

        public static void Register(string sceneName, Action build)
        {
            builders.RemoveAll(b => b.Key == sceneName);
            builders.Add(new KeyValuePair<string, Action>(sceneName, build));
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            pending = builders[sceneBuildIndex].Key;
        }

        public static void LoadScene(string sceneName)
        {
            pending = sceneName;
        }

        public static void LoadSceneAsync(string sceneName)
        {
            // Returns nothing here, while Unity's LoadSceneAsync returns an AsyncOperation; the
            // load waits for the next frame like LoadScene.
            pending = sceneName;
        }

        internal static void LoadPending()
        {
            if (pending == null) return;
            // A name that was never registered makes First throw InvalidOperationException at the
            // start of the next Frame, outside any try, while Unity only logs that the scene
            // cannot be loaded.
            var build = builders.First(b => b.Key == pending).Value;
            pending = null;
            foreach (var go in roots.ToList()) EngineLoop.DestroyNow(go);
            build();
        }

        internal static IEnumerable<GameObject> AllObjects()
        {
            return roots.ToList().SelectMany(r => r.transform.Descendants()).Select(t => t.gameObject);
        }
    }
}
