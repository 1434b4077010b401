// Stand-in for Unity's runtime services (Time, Input, KeyCode, Debug, Application, Resources, Animator, Canvas,
// UnityEngine.UI's Text and Button, UnityEngine.SceneManagement's SceneManager): only the members that the game's
// scripts and its start call, written from those calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;

        /// <summary>Every frame is 0.02 seconds of game time.</summary>
        public static float deltaTime => 0.02f * timeScale;
    }

    public enum KeyCode
    {
        A,
        D,
        S,
        Space,
        CapsLock,
        LeftShift,
        Escape,
        Mouse0,
        Mouse1
    }

    public static class Input
    {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>();

        /// <summary>True while the key is held this frame.</summary>
        public static bool GetKey(KeyCode key) => held.Contains(key);

        /// <summary>"Horizontal" is 1 for D, -1 for A, else 0.</summary>
        public static float GetAxis(string axisName) =>
            axisName != "Horizontal" ? 0 : GetKey(KeyCode.D) ? 1 : GetKey(KeyCode.A) ? -1 : 0;
    }

    public static class Debug
    {
        /// <summary>Drawing needs a renderer, and the stand-in has none.</summary>
        public static void DrawRay(Vector3 start, Vector3 dir)
        {
        }
    }

    public static class Application
    {
        public static void Quit() => Engine.quit = true;
    }

    public static class Resources
    {
        /// <summary>The asset that the start registered under that name.</summary>
        public static Object Load(string path) => Engine.resources.TryGetValue(path, out Object asset) ? asset : null;
    }

    /// <summary>Keeps its parameters. The missing animation clips are placeholders whose curves follow a bool.</summary>
    public class Animator : Behaviour
    {
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        Dictionary<string, float> floats = new Dictionary<string, float>();
        Dictionary<string, string> curves = new Dictionary<string, string>();

        public void SetBool(string name, bool value) => bools[name] = value;

        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;

        public void SetTrigger(string name) => bools[name] = true;

        public void SetFloat(string name, float value) => floats[name] = value;

        public float GetFloat(string name) => curves.TryGetValue(name, out string whileSet)
            ? (GetBool(whileSet) ? 1 : 0)
            : floats.TryGetValue(name, out float value) ? value : 0;

        /// <summary>The start's placeholder clip: the curve is 1 while the bool whileSet is set, else 0.</summary>
        public void SetCurve(string curve, string whileSet) => curves[curve] = whileSet;
    }

    public class Canvas : Behaviour
    {
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = new Color(0, 0, 0, 1);
    }

    public class Button : Behaviour
    {
        /// <summary>What a click runs; the start wires it.</summary>
        public Action onClick;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Replaces the scene with the one registered at that build index, after the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.pendingScene = sceneBuildIndex;
    }
}
