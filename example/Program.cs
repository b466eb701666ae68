// The game's start. It does the engine's part and no more: builds the scene, runs the frame loop,
// feeds clicks and button presses typed on standard input, and prints the screen as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Drives the text front end: Main turns each input line into a click, a button press or a
    /// wait, runs the frames that let the scripts react, and reprints the screen through Describe.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Printed once, before the first screen; its letters match what Symbol returns and the
        /// '.', '#', '~' and 'R' marks that Describe sets itself.
        /// </summary>
        const string Legend = "grid: R robot, . floor, # blocked, ~ valley, E exit, P plant, G generator, B battery, C caller, H chest, X crate box, ? helper, L light door, D heavy door, ^ trap, * nails, m common material, r rare material, + used";

        public static void Main(string[] args)
        {
            // Array.IndexOf returns -1 when the word is absent, so "--debug" anywhere among the
            // arguments turns debugging on.
            var scene = new Scene(Array.IndexOf(args, "--debug") >= 0);
            // One frame runs first, so every enabled behaviour has had Start, Update and OnGUI
            // called before the first screen is printed.
            Host.Frame();
            Console.WriteLine(Legend);
            Console.Write(Describe(scene));
            string line;
            // ReadLine returns null at the end of input, which ends the loop and the program just
            // as "quit" does.
            while ((line = Console.ReadLine()) != null)
            {
                // RemoveEmptyEntries drops runs of spaces, so a blank or all-space line gives no
                // words and is skipped without an echo.
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                    continue;
                Console.WriteLine("> " + line.Trim());
                if (words[0] == "quit")
                    return;
                if (words[0] == "click" && words.Length == 3)
                {
                    // The coordinates are parsed with the invariant culture, so "12.5" reads the
                    // same under any locale.
                    Host.Click(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
                    // Click only records the mouse position and button state; the scripts see it
                    // during the next frame, and Frame clears it after OnGUI, so exactly one frame
                    // is run.
                    Host.Frames(1);
                }
                else if (words[0] == "press" && words.Length == 2)
                {
                    // Buttons wired by Scene are tried first; only when none with this name is
                    // showing is the name looked up among the GUI buttons drawn in the last frame.
                    if (scene.Press(words[1]))
                        Host.Frames(1);
                    else if (Host.GuiButtons.Contains(words[1]))
                    {
                        // The stored label makes the matching GuiButton call return true during
                        // the next frame's OnGUI pass, after which it is cleared.
                        Host.PressGui(words[1]);
                        Host.Frames(1);
                    }
                    else
                    {
                        Console.WriteLine(words[1] + " is not showing");
                        // The continue skips the redraw, so nothing changed and no screen is
                        // printed.
                        continue;
                    }
                }
                else if (words[0] == "wait" && words.Length == 2)
                    Host.Frames(float.Parse(words[1], CultureInfo.InvariantCulture));
                else
                {
                    Console.WriteLine("commands: click X Y, press NAME, wait S, quit");
                    // Unknown commands and wrong word counts print the usage and also skip the
                    // redraw.
                    continue;
                }
                Console.Write(Describe(scene));
            }
        }

        // The screen as text: what shows of the UI, the debug overlay, the robot and around it.
        public static string Describe(Scene scene)
        {
            var text = new StringBuilder();
            // The UI comes first, read down from the canvas root; only children active in their
            // own right are listed.
            DescribePanel(scene, scene.canvas, text);
            // Boxes and GuiButtons hold what OnGUI drew in the last frame, since Frame clears both
            // before each OnGUI pass.
            if (Host.Boxes.Count > 0)
                text.AppendLine("debug: " + string.Join(" | ", Host.Boxes));
            if (Host.GuiButtons.Count > 0)
                text.AppendLine("debug buttons: " + string.Join(", ", Host.GuiButtons));
            GameObject robot = GameObject.FindGameObjectWithTag("Player");
            // With no object tagged "Player" found, only the UI and debug lines are returned.
            if (robot == null)
                return text.ToString();
            int rx = (int)Math.Round(robot.transform.position.x), rz = (int)Math.Round(robot.transform.position.z);
            text.AppendLine($"robot at ({rx}, {rz})");
            // Later writes to a cell win, so the order of the passes sets precedence: movement
            // tiles, then visible interactions, then the robot.
            var cells = new Dictionary<(int, int), char>();
            foreach (movementCaster tile in UnityEngine.Object.FindObjectsOfType<movementCaster>())
            {
                var cell = Cell(tile.transform.position);
                // A blocking tile overwrites whatever its cell holds, while an open tile only
                // fills an empty cell, so one blocking tile among several on a cell marks it '#',
                // or '~' for a valley tile.
                if (!tile.canMove)
                    cells[cell] = tile.specialInfo == "valleyMovement" ? '~' : '#';
                else if (!cells.ContainsKey(cell))
                    cells[cell] = '.';
            }
            foreach (interactionObject io in UnityEngine.Object.FindObjectsOfType<interactionObject>())
            {
                // Each active notice prints the screen pixel of its notice object, the point a
                // click would use, even when the object lies outside the printed grid.
                if (io.meshNotice.activeInHierarchy)
                {
                    Vector3 point = Camera.main.WorldToScreenPoint(io.meshNotice.transform.position);
                    text.AppendLine($"notice {io.info} at {(int)point.x} {(int)point.y}");
                }
                // Only interactions whose MeshRenderer is enabled are drawn, and they cover any
                // floor mark on their cell.
                if (io.GetComponent<MeshRenderer>().enabled)
                    cells[Cell(io.transform.position)] = Symbol(io.info);
            }
            cells[(rx, rz)] = 'R';
            // A 9 by 9 window centred on the robot, printed from z = rz + 4 down to rz - 4 so that
            // larger z is higher on the screen; a robot at (2, 0) shows x -2 to 6 and z 4 to -4,
            // with unknown cells left blank.
            for (int z = rz + 4; z >= rz - 4; z--)
            {
                for (int x = rx - 4; x <= rx + 4; x++)
                    text.Append(cells.TryGetValue((x, z), out char c) ? c : ' ');
                text.AppendLine();
            }
            return text.ToString();
        }

        /// <summary>
        /// Rounds like the robot's position; Math.Round rounds halves to even, so 2.5 gives 2 and
        /// 3.5 gives 4.
        /// </summary>
        static (int, int) Cell(Vector3 p) => ((int)Math.Round(p.x), (int)Math.Round(p.z));

        static char Symbol(string info)
        {
            switch (info)
            {
                case "exit": return 'E';
                case "plant": return 'P';
                case "generator": return 'G';
                case "battery": return 'B';
                case "caller": return 'C';
                case "chest": return 'H';
                case "box": return 'X';
                case "helper": return '?';
                case "lightDoor": return 'L';
                case "heavyDoor": return 'D';
                case "powerTrap": case "materialTrap": return '^';
                case "movementTrap": return '*';
                case "metal": case "acid": case "bolts": case "rubber": case "circuits": return 'm';
                case "cpu": case "conductor": case "reforcer": case "grease": return 'r';
                // Any info not listed, including an empty string, maps to '+'.
                default: return '+';
            }
        }

        // One line a showing panel: its texts, pictures and [buttons]; inner panels follow.
        static void DescribePanel(Scene scene, GameObject panel, StringBuilder text)
        {
            var items = new List<string>();
            var inner = new List<GameObject>();
            for (int i = 0; i < panel.transform.childCount; i++)
            {
                GameObject child = panel.transform.GetChild(i).gameObject;
                // Checking activeSelf is enough here because recursion only reaches children that
                // are active themselves.
                if (!child.activeSelf)
                    continue;
                Text label = child.GetComponent<Text>();
                Image image = child.GetComponent<Image>();
                // An Image with a sprite gives "<name>", one without gives "<>", and no Image
                // gives nothing.
                string picture = image == null ? "" : "<" + (image.sprite == null ? "" : image.sprite.name) + ">";
                if (scene.IsButton(child))
                    items.Add("[" + child.name + "]" + picture + (child.transform.position == Vector3.zero ? "" : $"@{child.transform.position.x},{child.transform.position.y}"));
                else if (label != null)
                    items.Add(child.name + "=\"" + label.text + "\"");
                else if (child.transform.childCount > 0)
                    inner.Add(child);
                else
                    items.Add(child.name + picture);
            }
            text.AppendLine(panel.name + ": " + string.Join("  ", items));
            foreach (GameObject child in inner)
                DescribePanel(scene, child, text);
        }
    }
}
