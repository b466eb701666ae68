// Stand-in for the Unity engine: time, log, screen, input, camera, saved preferences, immediate
// GUI, coroutine waits, and placeholder art and UI components.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Imitates engine services with fixed values and host-fed input. Here deltaTime is always 1/60
    /// of a second and the screen is always 800 by 600 pixels, while Unity reports each frame's
    /// real duration and the actual window size.
    /// </summary>
    public static class Time
    {
        public static float deltaTime => 1f / 60;
    }

    public static class Debug
    {
        // The engine's log goes to standard error.
        public static void Log(object message) => Console.Error.WriteLine(message);
        /// <summary>
        /// Does nothing here. Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
    }

    public static class Screen
    {
        public static int width => 800;
        public static int height => 600;
    }

    public static class Input
    {
        // Pixels, origin bottom left.
        public static Vector3 mousePosition => Host.mousePosition;
        /// <summary>
        /// Only button 0 can ever report a press here, while Unity reports any mouse button.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && Host.mouseDown;
    }

    // A perspective camera with a 60 degree vertical field of view.
    public class Camera : Behaviour
    {
        static readonly float tanHalfFov = (float)Math.Tan(Math.PI / 6);

        public static Camera main
        {
            get
            {
                GameObject g = GameObject.FindGameObjectWithTag("MainCamera");
                return g is null ? null : g.GetComponent<Camera>();
            }
        }

        public Ray ScreenPointToRay(Vector3 pixel)
        {
            float aspect = (float)Screen.width / Screen.height;
            float sx = (2 * pixel.x / Screen.width - 1) * tanHalfFov * aspect;
            float sy = (2 * pixel.y / Screen.height - 1) * tanHalfFov;
            return new Ray(transform.position, transform.rotation * new Vector3(sx, sy, 1));
        }

        // x and y in pixels, z the depth in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float aspect = (float)Screen.width / Screen.height;
            return new Vector3((p.x / p.z / (tanHalfFov * aspect) + 1) * Screen.width / 2, (p.y / p.z / tanHalfFov + 1) * Screen.height / 2, p.z);
        }
    }

    // Kept in a plain text file, read on first use and rewritten on each Set.
    public static class PlayerPrefs
    {
        static string filePath = "playerprefs.txt";
        static Dictionary<string, string> values;

        public static string FilePath
        {
            get => filePath;
            set
            {
                filePath = value;
                values = null;
            }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(filePath))
                        foreach (string line in File.ReadAllLines(filePath))
                        {
                            string[] parts = line.Split('\t', 2);
                            if (parts.Length == 2)
                                values[parts[0]] = parts[1];
                        }
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue("int " + key, out string v) ? int.Parse(v) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue("string " + key, out string v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Set("int " + key, value.ToString());
        public static void SetString(string key, string value) => Set("string " + key, value);

        static void Set(string key, string value)
        {
            Values[key] = value;
            var lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in values)
                lines.Add(pair.Key + "\t" + pair.Value);
            File.WriteAllLines(filePath, lines);
        }
    }

    // A button is true in the frame in which the host presses the button with that label.
    public static class GUI
    {
        /// <summary>
        /// The position rect is ignored and the result depends only on the label. Unity instead
        /// draws the button at that rect and tests clicks against it.
        /// </summary>
        public static bool Button(Rect position, string text) => Host.GuiButton(text);
    }

    public static class GUILayout
    {
        public static void Box(string text) => Host.boxes.Add(text);
        public static bool Button(string text) => Host.GuiButton(text);
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    // Art is a blank placeholder.
    public class Mesh : Object { }
    public class Material : Object { }
    public class Sprite : Object { }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class MeshRenderer : Component
    {
        public bool enabled = true;
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
        public Sprite sprite;
    }
}
