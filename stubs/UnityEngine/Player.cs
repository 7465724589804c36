/*
 * The host's part of the engine stand-in: what the engine's player does around the scripts. A host
 * registers a builder per scene name (SceneManager.LoadScene runs it at the end of the frame, with
 * Awake and OnEnable held until it returns), marks the objects it keeps as prefabs, feeds the input
 * for the next frame, runs frames, and sends the app's pause and quit.
 */
using System;

namespace UnityEngine
{
    public static class Player
    {
        /// <summary>The builder makes, in code, the objects and links a scene file would hold.</summary>
        public static void Register(string sceneName, Action builder)
        {
            Engine.builders[sceneName] = builder;
        }

        /// <summary>
        /// Keeps the object as an asset: out of the loop, of Find and of scene unloads; Instantiate
        /// makes live copies. Mark it before adding its scripts or its children.
        /// </summary>
        public static GameObject Prefab(GameObject go)
        {
            go.prefab = true;
            return go;
        }

        /// <summary>One frame: Start, FixedUpdate, Update, coroutines, LateUpdate, rendering, OnGUI,
        /// then the destroys and the scene load of that frame.</summary>
        public static void Frame(float deltaTime = 1f / 60f)
        {
            Engine.Frame(deltaTime);
        }

        /// <summary>The pointer (mouse or first finger) in screen pixels, and whether it is down.</summary>
        public static void Pointer(Vector2 position, bool pressed)
        {
            Input.pointer = position;
            Input.pressed = pressed;
        }

        /// <summary>The touches held from the next frame on; none to lift them all.</summary>
        public static void Touches(params Touch[] touches)
        {
            Input.fed = touches;
        }

        /// <summary>A scroll of the wheel in the next frame.</summary>
        public static void Wheel(float delta)
        {
            Input.wheel = delta;
        }

        /// <summary>A key pressed in the next frame.</summary>
        public static void Key(KeyCode key)
        {
            Input.keys.Add(key);
        }

        /// <summary>The app goes to the background (true) or comes back (false).</summary>
        public static void Pause(bool paused)
        {
            Engine.Broadcast("OnApplicationPause", paused);
        }

        public static void Quit()
        {
            Engine.Broadcast("OnApplicationQuit");
        }

        /// <summary>
        /// A fresh start of the app: every object is gone, time and input start over, and
        /// PlayerPrefs are read again from their file, billing starts over. Registered scenes stay.
        /// </summary>
        public static void Restart()
        {
            Engine.Reset();
            Time.Reset();
            Input.Reset();
            Application.Reset();
            PlayerPrefs.Forget();
            OnePF.OpenIAB.Reset();
        }
    }
}
