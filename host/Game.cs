// Typed commands, one a line (blank lines and lines starting with # are skipped): see Help below.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace BrickHost
{
    /// <summary>The game as the host runs it: the scene, the player loop at a fixed frame time, and the typed commands.</summary>
    public class Game
    {
        /// <summary>
        /// Every frame the host runs gets this fixed delta. The seconds command divides by it and
        /// rounds, so "seconds 0.5" runs 30 frames and "seconds 0.01" (0.6 frames) runs 1.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        /// <summary>
        /// Printed as is by help. The name#n path form it describes is what Find reads and what
        /// Report.PathOf writes.
        /// </summary>
        const string Help =
            "commands:\n" +
            "  click <path>           press a button of the top view; path from the canvas, name#n = n-th child of that name (1-based)\n" +
            "                         e.g. click UIMain/CenterContent/Scroll View/Viewport/Content/LevelItems(Clone)#1/BG\n" +
            "  toggle <path> on|off   set a toggle, e.g. toggle UIShopPanel/Toggles/Hoodle on\n" +
            "  press x y | move x y | release   pointer at world coordinates (field x -0.3..5.3, y 0..8; aim above y 1.1)\n" +
            "  frames N | seconds S   run the game at 60 frames a second\n" +
            "  show                   top view (texts, buttons), board, state\n" +
            "  gui                    what OnGUI draws\n" +
            "  help | quit\n";

        /// <summary>A command that cannot run as typed (bad arguments, no such path).</summary>
        sealed class CommandError : Exception
        {
            /// <summary>
            /// Run catches this type apart from other exceptions and prints only its message after
            /// "error:", so host-side usage mistakes are not reported as game exceptions.
            /// </summary>
            public CommandError(string message) : base(message) { }
        }

        /// <summary>
        /// The root of every path. Start sets it, and Find, Refusal and VisibleViews all assume it
        /// is set.
        /// </summary>
        Transform canvas;
        /// <summary>
        /// The last position given to Pointer; release reuses it, so the pointer goes up where it
        /// was last pressed or moved.
        /// </summary>
        Vector2 pointer;   // world position
        /// <summary>
        /// Whether the pointer is down. The move command passes it on unchanged, so a move while up
        /// stays up and a move while down drags.
        /// </summary>
        bool held;

        /// <summary>A fresh game: clears the stand-in, builds the scene and runs the first frames (the main view is up).</summary>
        public static Game Start()
        {
            PlayerLoop.Reset();
            Game game = new Game();
            game.canvas = SceneBuilder.Build();
            // A few frames run before Start returns, so the first command already sees the views
            // the game opened on startup.
            game.Frames(3);
            return game;
        }

        /// <summary>Runs one typed command and returns what it printed.</summary>
        public string Run(string command)
        {
            StringBuilder output = new StringBuilder();
            // The visible views and the log length are read before the command runs, so afterwards
            // Run reports only the log entries and view changes this command caused.
            string views = VisibleViews();
            int logged = Debug.Logged.Count;
            try
            {
                Execute(command.Trim(), output);
            }
            catch (CommandError e)
            {
                // Both catch blocks print the failure and let Run return normally, so one bad line
                // does not end the session.
                output.AppendLine("error: " + e.Message);
            }
            catch (Exception e)
            {
                output.AppendLine("game Exception: " + e.GetType().FullName + ": " + e.Message);
            }
            // Exceptions the game raised meanwhile (the stand-in logs them and goes on, as Unity does).
            for (int i = logged; i < Debug.Logged.Count; i++)
            {
                if (Debug.Logged[i].StartsWith("Exception:"))
                {
                    // Only entries logged after the snapshot are read, and each is cut to its
                    // first line, so stack trace lines are dropped.
                    output.AppendLine("game " + Debug.Logged[i].Split('\n')[0].Trim());
                }
            }
            // The views line appears only when the comma-joined list changed, e.g. from "UIMain"
            // to "UIMain, UIShopPanel".
            if (VisibleViews() != views)
            {
                output.AppendLine("views: " + VisibleViews());
            }
            return output.ToString();
        }

        void Execute(string line, StringBuilder output)
        {
            // Blank and # lines are ignored here as well, so Run can be called directly with them.
            if (line.Length == 0 || line.StartsWith("#"))
            {
                return;
            }
            // The verb ends at the first space. The rest is kept whole for click and toggle,
            // because paths can hold spaces ("Scroll View"). The numeric commands use args, which
            // splits on spaces and drops empties, so "press 2.5   4" gives ["2.5", "4"].
            int space = line.IndexOf(' ');
            string verb = space < 0 ? line : line.Substring(0, space);
            string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            string[] args = rest.Length == 0 ? new string[0] : rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            switch (verb)
            {
                case "click":
                    Click(rest, output);
                    break;
                case "toggle":
                    SetToggle(rest, output);
                    break;
                case "press":
                    Pointer(Number(args, 0), Number(args, 1), true, output);
                    break;
                case "move":
                    Pointer(Number(args, 0), Number(args, 1), held, output);
                    break;
                case "release":
                    // Release keeps the last position and only lifts the pointer.
                    Pointer(pointer.x, pointer.y, false, output);
                    break;
                case "frames":
                    // The cast truncates, so "frames 2.9" runs 2 frames; a zero or negative count
                    // runs none.
                    int frames = (int)Number(args, 0);
                    Frames(frames);
                    output.AppendLine("ran " + frames + " frames");
                    break;
                case "seconds":
                    float seconds = Number(args, 0);
                    // The output echoes S as typed, not the rounded frame count.
                    Frames((int)Math.Round(seconds / FrameTime));
                    output.AppendLine("ran " + seconds.ToString(CultureInfo.InvariantCulture) + " s");
                    break;
                case "show":
                    output.Append(Report.Show(canvas));
                    break;
                case "gui":
                    foreach (string label in PlayerLoop.RunGUI())
                    {
                        output.AppendLine(label);
                    }
                    break;
                case "help":
                    output.Append(Help);
                    break;
                case "quit":
                    PlayerLoop.Quit();
                    output.AppendLine("saved, bye");
                    break;
                default:
                    // An unknown verb is reported as text rather than through CommandError, with
                    // the same "error:" prefix.
                    output.AppendLine("error: unknown command '" + verb + "' (try help)");
                    break;
            }
        }

        void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                PlayerLoop.Frame(FrameTime);
            }
        }

        /// <summary>
        /// A missing or unparsable argument raises CommandError naming its 1-based position, so
        /// "press 2" gives "expected a number as argument 2". Invariant culture makes "2.5" parse
        /// on any machine, while "2,5" fails.
        /// </summary>
        static float Number(string[] args, int index)
        {
            float value;
            if (index >= args.Length || !float.TryParse(args[index], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                throw new CommandError("expected a number as argument " + (index + 1));
            }
            return value;
        }

        void Click(string path, StringBuilder output)
        {
            // Find throws when the path does not resolve. A resolved object without a Button gives
            // an error line instead.
            Button button = Find(path).GetComponent<Button>();
            string refusal = button == null ? "error: no Button at " + path : Refusal(button, button.interactable);
            if (refusal != null)
            {
                output.AppendLine(refusal);
                return;
            }
            // onClick is invoked directly, with no pointer event, after Refusal has checked
            // visibility and the top view. The single frame that follows lets the handlers'
            // effects reach the views check in Run.
            button.onClick.Invoke();
            Frames(1);
            output.AppendLine("clicked " + path);
        }

        void SetToggle(string rest, StringBuilder output)
        {
            // The state is split off at the last space, so the path before it may contain spaces.
            // A bare "on" has no space and ends in the usage error.
            int space = rest.LastIndexOf(' ');
            string state = space < 0 ? "" : rest.Substring(space + 1);
            if (state != "on" && state != "off")
            {
                throw new CommandError("usage: toggle <path> on|off");
            }
            string path = rest.Substring(0, space).Trim();
            Toggle toggle = Find(path).GetComponent<Toggle>();
            // Passing true skips the toggle's own interactable flag. Only the active and enabled
            // states and the top view are checked.
            string refusal = toggle == null ? "error: no Toggle at " + path : Refusal(toggle, true);
            if (refusal != null)
            {
                output.AppendLine(refusal);
                return;
            }
            toggle.isOn = state == "on";
            Frames(1);
            output.AppendLine("toggle " + path + " " + state);
        }

        /// <summary>Why a tap on the control does nothing, or null when it works. A view under another view takes no taps.</summary>
        string Refusal(Behaviour control, bool interactable)
        {
            string path = Report.PathOf(control.transform, canvas);
            // The first reason that holds is named, in this order: hidden (the object or an
            // ancestor is inactive), then disabled, then not interactable.
            if (!control.gameObject.activeInHierarchy || !control.enabled || !interactable)
            {
                string why = !control.gameObject.activeInHierarchy ? "hidden" : !control.enabled ? "disabled" : "not interactable";
                return "nothing happened: " + path + " is " + why;
            }
            Transform view = control.transform;
            // Climbs to the canvas child that holds the control; controls reached through Find
            // always sit under the canvas.
            while (view.parent != canvas)
            {
                view = view.parent;
            }
            Transform top = Report.TopView(canvas);
            // For example, a click inside UIMain while UIShopPanel is active after it gives
            // "nothing happened: UIMain is covered by UIShopPanel".
            return view == top ? null : "nothing happened: " + view.name + " is covered by " + top.name;
        }

        void Pointer(float x, float y, bool down, StringBuilder output)
        {
            pointer = new Vector2(x, y);
            held = down;
            // The world point goes through the main camera to screen coordinates, since the game
            // reads the mouse in screen space. The frame after it lets the game read the new
            // input.
            Input.SetMouse(Camera.main.WorldToScreenPoint(new Vector3(x, y, 0)), held);
            Frames(1);
            output.AppendLine(string.Format(CultureInfo.InvariantCulture, "pointer {0} at ({1:0.##}, {2:0.##})", held ? "down" : "up", x, y));
            LineRenderer line = GameController._instance.mapRoot.shootGun.lineRenderer;
            // A zero second point on the aim line is taken as no aim drawn, so the aim is printed
            // only while the pointer is down and a line exists.
            if (held && line.GetPosition(1) != Vector3.zero)
            {
                output.AppendLine("aim: " + Report.Point(line.GetPosition(0)) + " -> " + Report.Point(line.GetPosition(1)) + " -> " + Report.Point(line.GetPosition(2)));
            }
        }

        /// <summary>The object at path under the canvas; "name#n" is the n-th child of that name (1-based).</summary>
        Transform Find(string path)
        {
            if (path.Length == 0)
            {
                throw new CommandError("expected a path");
            }
            Transform t = canvas;
            // Segments split only on '/', so names with spaces work as typed.
            foreach (string part in path.Split('/'))
            {
                string name = part;
                int n = 1;
                int hash = part.LastIndexOf('#');
                // A "#n" suffix counts only when '#' is not the first character and the text after
                // it parses as an integer. Otherwise the whole segment is the name:
                // "LevelItems(Clone)#2" means the second LevelItems(Clone), while "#3" is looked
                // up literally. TryParse leaves n at 0 when it fails, so n is set back to 1.
                if (hash > 0 && int.TryParse(part.Substring(hash + 1), out n))
                {
                    name = part.Substring(0, hash);
                }
                else
                {
                    n = 1;
                }
                Transform found = null;
                // Children are scanned in sibling order, counting name matches until the n-th. An
                // n of zero or below never matches and ends in the error.
                for (int i = 0, seen = 0; i < t.childCount && found == null; i++)
                {
                    if (t.GetChild(i).name == name && ++seen == n)
                    {
                        found = t.GetChild(i);
                    }
                }
                if (found == null)
                {
                    throw new CommandError("no '" + part + "' under " + (t == canvas ? "the canvas" : Report.PathOf(t, canvas)));
                }
                t = found;
            }
            return t;
        }

        /// <summary>
        /// Uses activeSelf of the canvas's direct children, in sibling order. Run compares this
        /// string before and after each command, and Program prints it in its banner.
        /// </summary>
        internal string VisibleViews()
        {
            List<string> names = new List<string>();
            for (int i = 0; i < canvas.childCount; i++)
            {
                if (canvas.GetChild(i).gameObject.activeSelf)
                {
                    names.Add(canvas.GetChild(i).name);
                }
            }
            return names.Count == 0 ? "(none)" : string.Join(", ", names);
        }
    }
}
