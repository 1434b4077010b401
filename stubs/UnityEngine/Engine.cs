// Stand-in for the Unity player that hosts the scripts (no Unity API): the scenes by build index, the resources,
// the held keys, and one frame at a time. The start drives it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroys = new List<Object>();
        internal static int pendingScene = -1;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static bool changed = true;
        static MonoBehaviour[] behaviours;
        static Collider[] colliders;
        static Rigidbody[] bodies;

        public static int frameCount { get; private set; }
        public static int sceneIndex { get; private set; } = -1;
        /// <summary>Frames run since the running scene was loaded.</summary>
        public static int sceneFrames { get; private set; }
        /// <summary>Set by Application.Quit.</summary>
        public static bool quit { get; internal set; }

        /// <summary>build makes the scene's objects; they join the running scene as they are made.</summary>
        public static void RegisterScene(int buildIndex, Action build) => scenes[buildIndex] = build;

        /// <summary>The asset that Resources.Load gives under that name, kept out of every scene.</summary>
        public static void RegisterResource(string name, GameObject asset) => resources[name] = MakePrefab(asset);

        /// <summary>Takes an object and its children out of the running scene: it gets no Start or updates, and is only copied.</summary>
        public static GameObject MakePrefab(GameObject root)
        {
            Leave(root);
            objects.RemoveAll(o => !o.live);
            return root;
        }

        /// <summary>Starts the player afresh on the scene at that build index.</summary>
        public static void Boot(int buildIndex)
        {
            Time.timeScale = 1;
            quit = false;
            Input.held.Clear();
            Load(buildIndex);
        }

        static void Load(int buildIndex)
        {
            objects.ForEach(o => o.live = false);
            objects.Clear();
            pendingDestroys.Clear();
            pendingScene = -1;
            Physics.Reset();
            Changed();
            sceneIndex = buildIndex;
            sceneFrames = 0;
            scenes[buildIndex]();
        }

        /// <summary>
        /// One frame with these keys held: Start for the behaviours not started yet; while time runs, FixedUpdate and a
        /// physics step; Update, LateUpdate; then the pending destroys and the pending scene load.
        /// </summary>
        public static void Frame(params KeyCode[] keys)
        {
            Input.held = new HashSet<KeyCode>(keys);
            frameCount++;
            sceneFrames++;
            for (bool any = true; any;)
            {
                any = false;
                foreach (MonoBehaviour behaviour in Behaviours())
                {
                    if (!behaviour.started && behaviour.enabled && behaviour.gameObject.live)
                    {
                        behaviour.started = any = true;
                        Call(behaviour, "Start");
                    }
                }
            }
            if (Time.timeScale > 0)
            {
                Each("FixedUpdate");
                Physics.Step();
            }
            Each("Update");
            Each("LateUpdate");
            foreach (Object obj in pendingDestroys.ToArray())
            {
                if (obj is GameObject gameObject && gameObject.live)
                {
                    gameObject.transform.SetParent(null);
                    Leave(gameObject);
                }
                else if (obj is Component component)
                {
                    component.gameObject.components.Remove(component);
                }
            }
            pendingDestroys.Clear();
            objects.RemoveAll(o => !o.live);
            Changed();
            if (pendingScene >= 0)
            {
                Load(pendingScene);
            }
        }

        static void Each(string method)
        {
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (behaviour.started && behaviour.enabled && behaviour.gameObject.live)
                {
                    Call(behaviour, method);
                }
            }
        }

        static void Call(MonoBehaviour behaviour, string method, params object[] args)
        {
            var key = (behaviour.GetType(), method);
            if (!methods.TryGetValue(key, out MethodInfo info))
            {
                methods[key] = info = key.Item1.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            info?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        /// <summary>Calls that method of every script on the object.</summary>
        internal static void Send(GameObject target, string method, params object[] args)
        {
            foreach (MonoBehaviour behaviour in target.components.OfType<MonoBehaviour>().ToArray())
            {
                Call(behaviour, method, args);
            }
        }

        internal static void Join(GameObject gameObject)
        {
            gameObject.live = true;
            objects.Add(gameObject);
            Changed();
        }

        static void Leave(GameObject gameObject)
        {
            gameObject.live = false;
            foreach (Transform child in gameObject.transform.children)
            {
                Leave(child.gameObject);
            }
        }

        internal static void Changed() => changed = true;

        static void Refresh()
        {
            if (changed)
            {
                changed = false;
                Component[] components = objects.SelectMany(o => o.components).ToArray();
                behaviours = components.OfType<MonoBehaviour>().ToArray();
                colliders = components.OfType<Collider>().ToArray();
                bodies = components.OfType<Rigidbody>().ToArray();
            }
        }

        internal static MonoBehaviour[] Behaviours()
        {
            Refresh();
            return behaviours;
        }

        internal static Collider[] Colliders()
        {
            Refresh();
            return colliders;
        }

        internal static Rigidbody[] Bodies()
        {
            Refresh();
            return bodies;
        }
    }
}
