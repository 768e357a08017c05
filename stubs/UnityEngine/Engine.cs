// A stand-in for Unity's player loop and scene loading, written from the scripts' calls: the
// host (the example, the tests) registers scenes, loads one and runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 0.02f;
        public static bool quit;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static string sceneToLoad;

        public static string activeScene { get; private set; }

        public static void AddScene(string name, Action build) { scenes.Add((name, build)); }

        /// <summary>Starts afresh: every object, kept ones too, is removed, then the scene is built.</summary>
        public static void Boot(string scene)
        {
            objects.ToList().ForEach(Remove);
            destroyQueue.Clear();
            coroutines.Clear();
            Physics.overlaps.Clear();
            Time.time = 0f;
            quit = false;
            Cursor.lockState = CursorLockMode.None;
            sceneToLoad = scene;
            Load();
        }

        public static void Frame()
        {
            foreach (MonoBehaviour behaviour in Components<MonoBehaviour>().Where(b => !b.started)) {
                behaviour.started = true;
                GameObject.Call(behaviour, "Start");
            }
            // FixedUpdate runs exactly once per frame and each frame lasts FrameTime, whereas
            // Unity's player loop may run FixedUpdate zero or several times per rendered frame.
            Send("FixedUpdate");
            Physics.Step();
            Send("Update");
            foreach (var (owner, routine) in coroutines.ToList()) {
                // Whatever a routine yields, it resumes on the next frame; Unity honours yield
                // instructions such as WaitForSeconds.
                if (!owner || !owner.gameObject.activeInHierarchy || !routine.MoveNext()) {
                    coroutines.Remove((owner, routine));
                }
            }
            Time.time += FrameTime;
            foreach (Object obj in destroyQueue.ToList()) {
                Remove(obj);
            }
            destroyQueue.Clear();
            if (sceneToLoad != null) {
                Load();
            }
        }

        /// <summary>The components of type T on active objects.</summary>
        internal static List<T> Components<T>()
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();
        }

        static void Send(string message)
        {
            foreach (GameObject obj in objects.ToList()) {
                obj.Send(message);
            }
        }

        static void Remove(Object obj)
        {
            // A lone component is dropped without OnDestroy; Unity sends OnDestroy to a destroyed
            // MonoBehaviour.
            if (obj is Component component) {
                component.gameObject.components.Remove(component);
                component.destroyed = true;
                return;
            }
            GameObject gameObject = (GameObject)obj;
            foreach (Transform child in gameObject.transform) {
                Remove(child.gameObject);
            }
            gameObject.Send("OnDestroy");
            gameObject.transform.SetParent(null);
            gameObject.destroyed = true;
            gameObject.components.ForEach(c => c.destroyed = true);
            objects.Remove(gameObject);
        }

        /// <summary>Removes what is not kept, builds the scene, and tells the kept objects.</summary>
        static void Load()
        {
            int index = scenes.FindIndex(s => s.name == sceneToLoad);
            activeScene = sceneToLoad;
            sceneToLoad = null;
            List<GameObject> kept = objects.Where(o => o.kept).ToList();
            foreach (GameObject obj in objects.Where(o => o.transform.parent == null && !o.kept).ToList()) {
                Remove(obj);
            }
            scenes[index].build();
            foreach (GameObject obj in kept) {
                obj.Send("OnLevelWasLoaded", index);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.sceneToLoad = sceneName; }
    }
}
