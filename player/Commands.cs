/*
 * Turns the start program's text commands, one line at a time, into calls on EngineHost, calls on
 * the server host given to the constructor, or console output. Execute splits the line into words,
 * echoes it and dispatches on the first word, converting the rest with F and Object. A missing
 * word or a bad number is reported, and the run goes on. Only quit makes Execute return false.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Player
{
    /// <summary>The start program's commands, one a line (see README).</summary>
    public class Commands
    {
        private readonly GameServerStandIn.ServerHost server;

        public Commands(GameServerStandIn.ServerHost server) { this.server = server; }

        /// <summary>
        /// Parses with the invariant culture, so "0.5" reads the same under every locale, while
        /// "0,5" throws FormatException and Execute reports it as not a number.
        /// </summary>
        private static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        /// <summary>Runs one command; false after quit.</summary>
        public bool Execute(string line)
        {
            // Split drops empty entries, so runs of spaces count as one separator, and p[0] is
            // always the command word.
            var p = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (p.Length == 0 || p[0].StartsWith("#")) return true;
            Console.WriteLine("> " + line.Trim());
            try
            {
                switch (p[0])
                {
                    case "wait": EngineHost.Run(F(p[1])); break;
                    // Arguments are evaluated left to right, so for tap Object runs, and may print
                    // its message, before F finds a missing coordinate.
                    case "click": Report(EngineHost.Press(Object(p[1]))); break;
                    case "tap": Report(EngineHost.Press(Object(p[1]), new Vector2(F(p[2]), F(p[3])))); break;
                    case "slide": Report(EngineHost.Slide(Object(p[1]), F(p[2]))); break;
                    case "hit": Report(EngineHost.Contact(ContactKind.Hit, Object(p[1]), Object(p[2]))); break;
                    case "enter": Report(EngineHost.Contact(ContactKind.Enter, Object(p[1]), Object(p[2]))); break;
                    case "exit": Report(EngineHost.Contact(ContactKind.Exit, Object(p[1]), Object(p[2]))); break;
                    case "gyro": EngineHost.SetGyro(new Vector3(F(p[1]), F(p[2]), F(p[3]))); break;
                    case "net":
                        // Any word other than off restarts the server; net with no word throws and
                        // is reported as a missing argument.
                        if (p[1] == "off") server.Stop(); else server.Restart();
                        break;
                    case "screen": Screen(); break;
                    case "quit": return false;
                    default: Console.WriteLine("unknown command: " + p[0]); break;
                }
            }
            catch (IndexOutOfRangeException)
            {
                // Reading p[1], p[2] or p[3] past the end of the split line lands here; other
                // exceptions are not caught and leave Execute.
                Console.WriteLine("missing argument: " + line.Trim());
            }
            catch (FormatException)
            {
                Console.WriteLine("not a number: " + line.Trim());
            }
            return true;
        }

        private static void Report(bool done)
        {
            if (!done) Console.WriteLine("(nothing happened)");
        }

        /// <summary>An active object by name or path; "coin" is the newest active coin.</summary>
        public static GameObject Object(string name)
        {
            // The name coin bypasses EngineHost.Find; a null result is printed about and then
            // returned unchanged to the caller.
            var go = name == "coin" ? Scenes.NewestCoin() : EngineHost.Find(name);
            if (go == null) Console.WriteLine("no active object named " + name);
            return go;
        }

        private static void Screen()
        {
            foreach (var t in EngineHost.ActiveTexts()) Console.WriteLine(t.path + ": " + t.text);
            // Each active lamp group and its lamps, 1 for a lit one.
            foreach (var group in UnityEngine.Object.FindObjectsOfType<LampGroup>())
            {
                // Includes inactive lamps, in child order, one character per lamp; a frame group
                // with its first and third lamps lit prints lamps frame 0: 101000.
                var lit = group.GetComponentsInChildren<Lamp>(true).Select(l => l.GetComponent<SpriteRenderer>().enabled ? '1' : '0');
                Console.WriteLine("lamps " + group.groupName + " " + group.groupID + ": " + string.Concat(lit));
            }
            foreach (var popup in Scenes.OpenPopups()) Console.WriteLine("popup open: " + popup);
        }
    }
}
