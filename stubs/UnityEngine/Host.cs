// Stand-in for the Unity engine: the host-facing side that the engine's player would be. It keeps
// the scene, runs the frame loop, and takes clicks and GUI button presses from the host program.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<string> boxes = new List<string>();
        static readonly List<string> buttons = new List<string>();
        static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static Vector3 mousePosition;
        internal static bool mouseDown;
        static string pressed;
        static double time;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public double resumeAt;
        }

        // The GUI boxes and buttons drawn in the last frame.
        public static IReadOnlyList<string> Boxes => boxes;
        public static IReadOnlyList<string> GuiButtons => buttons;

        // Empties the scene, for a new start in the same process.
        public static void Reset()
        {
            objects.Clear();
            destroyQueue.Clear();
            boxes.Clear();
            buttons.Clear();
            started.Clear();
            routines.Clear();
            mouseDown = false;
            pressed = null;
            time = 0;
        }

        // A left click at a pixel, seen by the scripts in the next frame.
        public static void Click(float x, float y)
        {
            mousePosition = new Vector3(x, y, 0);
            mouseDown = true;
        }

        // Presses the GUI button with this label in the next frame.
        public static void PressGui(string label) => pressed = label;

        internal static bool GuiButton(string label)
        {
            buttons.Add(label);
            return label == pressed;
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps) => Step(new Routine { owner = owner, steps = steps });

        static void Step(Routine routine)
        {
            routines.Remove(routine);
            if (routine.owner.destroyed || !routine.owner.gameObject.activeInHierarchy || !routine.steps.MoveNext())
                return;
            routine.resumeAt = time + (routine.steps.Current is WaitForSeconds wait ? wait.seconds : Time.deltaTime);
            routines.Add(routine);
        }

        public static void Frames(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / Time.deltaTime); i++)
                Frame();
        }

        // One frame: Start where not yet called, Update, OnGUI, coroutines, deferred Destroys, time.
        public static void Frame()
        {
            MonoBehaviour[] behaviours = Array.FindAll(Object.FindObjectsOfType<MonoBehaviour>(), b => b.enabled);
            foreach (MonoBehaviour b in behaviours)
                if (Runs(b) && started.Add(b))
                    Send(b, "Start");
            foreach (MonoBehaviour b in behaviours)
                if (Runs(b))
                    Send(b, "Update");
            boxes.Clear();
            buttons.Clear();
            foreach (MonoBehaviour b in behaviours)
                if (Runs(b))
                    Send(b, "OnGUI");
            mouseDown = false;
            pressed = null;
            foreach (Routine routine in routines.ToArray())
                if (time + 1e-6 >= routine.resumeAt)
                    Step(routine);
            foreach (Object o in destroyQueue.ToArray())
                Object.DestroyImmediate(o);
            destroyQueue.Clear();
            time += Time.deltaTime;
        }

        static bool Runs(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

        // Start, Update and OnGUI are found by name, private or public.
        static void Send(MonoBehaviour b, string message)
        {
            if (!messages.TryGetValue((b.GetType(), message), out MethodInfo method))
                messages[(b.GetType(), message)] = method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            try
            {
                method?.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }
}
