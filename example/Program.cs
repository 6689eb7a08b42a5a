// The example host: registers the game's scenes, starts at "Boot" (or the scene named on the command line) and
// runs frames as typed commands ask (see Commands).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using AwesomeEngine.Core;
using AwesomeEngine.Core.Managers;
using AwesomeEngine.Gui;
using AwesomeEngine.Gui.Components;
using AwesomeEngine.Gui.Hud.Parts;
using AwesomeEngine.Gui.Menu;
using RenviRel.Management.Camera;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            // the game's saved settings (PlayerPrefs) stay between runs in a folder of their own
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("UNITY_STANDIN_DATA")))
            {
                Host.PersistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "renvirel-example");
            }
            Scenes.Register();
            Host.LoadScene(args.Length > 0 ? args[0] : "Boot");
            Host.Step();
            if (!Console.IsInputRedirected)
            {
                Console.WriteLine("Commands:\n" + Commands.Help);
            }
            string line;
            while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
            {
                if (Console.IsInputRedirected)
                {
                    Console.WriteLine("> " + line);
                }
                if (!Commands.Run(line))
                {
                    break;
                }
            }
            if (Host.QuitRequested)
            {
                Console.WriteLine("The game quit.");
            }
        }
    }

    // Typed commands: the player's input to the running game, frames, and what is on screen.
    public static class Commands
    {
        public const float Frame = 1f / 30f;

        public const string Help =
            "tap NAME                           touch a GUI object: began one frame, ended the next (then one more frame)\n" +
            "hold NAME SECONDS [FX FY [FX2 FY2]] touch it that long, at FX FY of its box (0..1, default 0.5), moving to FX2 FY2\n" +
            "key KEY [SECONDS]                  hold a key (up, down, left, right, space, escape, l, ...); no time: down one frame, up the next\n" +
            "tilt X [Y Z]                       set the accelerometer\n" +
            "wait SECONDS                       run frames\n" +
            "show                               the scene, open menu, HUD, buttons, texts, numbers and labels\n" +
            "load SCENE                         load a scene at once\n" +
            "quit                               end";

        // Runs one command line; false when the session should end.
        public static bool Run(string line)
        {
            string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0 || w[0].StartsWith("#"))
            {
                return true;
            }
            try
            {
                switch (w[0].ToLowerInvariant())
                {
                    case "tap":
                        return Touch(w[1], 0f, 0.5f, 0.5f, 0.5f, 0.5f);
                    case "hold":
                        float fx = w.Length > 4 ? F(w[3]) : 0.5f, fy = w.Length > 4 ? F(w[4]) : 0.5f;
                        return Touch(w[1], F(w[2]), fx, fy, w.Length > 6 ? F(w[5]) : fx, w.Length > 6 ? F(w[6]) : fy);
                    case "key":
                        Key(w[1], w.Length > 2 ? F(w[2]) : 0f);
                        return true;
                    case "tilt":
                        Host.SetAcceleration(new Vector3(F(w[1]), w.Length > 2 ? F(w[2]) : 0f, w.Length > 3 ? F(w[3]) : 0f));
                        Host.Step(Frame);
                        return true;
                    case "wait":
                        Host.Run(F(w[1]), Frame);
                        return true;
                    case "show":
                        Console.Write(Show());
                        return true;
                    case "load":
                        Host.LoadScene(w[1]);
                        Host.Step(Frame);
                        return true;
                    case "quit":
                        return false;
                }
            }
            catch (IndexOutOfRangeException)
            {
            }
            catch (FormatException)
            {
            }
            catch (ArgumentException)
            {
            }
            Console.WriteLine("Commands:\n" + Help);
            return true;
        }

        static float F(string s)
        {
            return float.Parse(s, CultureInfo.InvariantCulture);
        }

        static readonly Dictionary<string, KeyCode> arrows = new Dictionary<string, KeyCode>
        {
            { "up", KeyCode.UpArrow }, { "down", KeyCode.DownArrow }, { "left", KeyCode.LeftArrow }, { "right", KeyCode.RightArrow }
        };

        static void Key(string name, float seconds)
        {
            KeyCode key;
            if (!arrows.TryGetValue(name.ToLowerInvariant(), out key))
            {
                key = (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
            }
            if (seconds <= 0f)
            {
                Host.PressKey(key);
                Host.Step(Frame);
                Host.Step(Frame);
                return;
            }
            Host.SetKey(key, true);
            Host.Run(seconds, Frame);
            Host.SetKey(key, false);
            Host.Step(Frame);
        }

        // A touch on the named GUI object through GuiManager's GUI camera: began, moved while held, ended.
        public static bool Touch(string name, float seconds, float fx, float fy, float fx2, float fy2)
        {
            GuiComponent target = Find(name);
            if (target == null)
            {
                Console.WriteLine("No GUI object \"" + name + "\" on screen. Buttons: " + string.Join(", ", Buttons()));
                return true;
            }
            Camera camera = Manager<GuiManager>.Instance.GuiCamera;
            Bounds box = target.collider.bounds;
            Func<float, float, Vector2> at = (x, y) => camera.WorldToScreenPoint(new Vector3(
                Mathf.Lerp(box.min.x, box.max.x, x), Mathf.Lerp(box.min.y, box.max.y, y), box.center.z));

            Host.SetTouches(new Touch(0, at(fx, fy), TouchPhase.Began));
            Host.Step(Frame);
            int frames = Mathf.RoundToInt(seconds / Frame);
            TouchPhase phase = fx == fx2 && fy == fy2 ? TouchPhase.Stationary : TouchPhase.Moved;
            for (int i = 1; i <= frames; i++)
            {
                float t = (float)i / frames;
                Host.SetTouches(new Touch(0, at(Mathf.Lerp(fx, fx2, t), Mathf.Lerp(fy, fy2, t)), phase));
                Host.Step(Frame);
            }
            Host.SetTouches(new Touch(0, at(fx2, fy2), TouchPhase.Ended));
            Host.Step(Frame);
            Host.SetTouches();
            Host.Step(Frame);
            return true;
        }

        // The GUI objects on screen that a touch can hit, by name.
        public static GuiComponent Find(string name)
        {
            return Tappable().FirstOrDefault(c => string.Equals(c.name, name, StringComparison.OrdinalIgnoreCase));
        }

        static IEnumerable<GuiComponent> Tappable()
        {
            return Object.FindObjectsOfType<GuiComponent>().Where(c => c.gameObject.activeInHierarchy && c.collider != null && c.collider.enabled);
        }

        public static IEnumerable<string> Buttons()
        {
            return Tappable().Select(c => c.name).Distinct();
        }

        // What is on screen: the scene, the open menu, the HUD parts shown, the buttons, texts, numbers and labels.
        public static string Show()
        {
            StringBuilder s = new StringBuilder();
            s.AppendLine("scene: " + Application.loadedLevelName + (Object.FindObjectOfType<AwesomeCore>() != null && AwesomeCore.Instance.IsPaused ? " (paused)" : ""));
            s.AppendLine("menu: " + string.Join(", ", Object.FindObjectsOfType<Menu>().Select(m => m.name)));
            s.AppendLine("hud: " + string.Join(", ", Object.FindObjectsOfType<HudPart>().Select(h => h.name)));
            s.AppendLine("cameras: " + string.Join(", ", Object.FindObjectsOfType<Camera>().Where(c => c.enabled && c.name != "Gui").Select(c =>
                c.name + (c.GetComponent<CarThirdPersonCamera>() != null ? " (" + c.GetComponent<CarThirdPersonCamera>().CameraType + ")" : ""))));
            s.AppendLine("buttons: " + string.Join(", ", Buttons()));
            s.AppendLine("texts: " + string.Join(", ", Object.FindObjectsOfType<TextMesh>().Select(t => t.name + " \"" + t.text + "\"")));
            s.AppendLine("numbers: " + string.Join(", ", Object.FindObjectsOfType<LGNumberSprite>()
                .Where(n => n.transform.parent == null || n.transform.parent.GetComponent<RoundScore>() == null).Select(n => n.name + " " + n.Value)));
            GameObject gui = GameObject.Find("Gui");
            if (gui != null)
            {
                s.AppendLine("signs: " + string.Join(", ", gui.GetComponentsInChildren<SpriteRenderer>().Where(r => r.transform.parent == gui.transform && r.GetComponent<GuiComponent>() == null).Select(r => r.name)));
            }
            IEnumerable<string> indicators = Object.FindObjectsOfType<SpriteRenderer>().Where(r => r.name.StartsWith("Indicator") && r.sprite != null)
                .Select(r => r.name.Substring(9) + " " + r.sprite.name);
            if (indicators.Any())
            {
                s.AppendLine("setup: " + string.Join(", ", indicators));
            }
            foreach (ActiveBonusList bonus in Object.FindObjectsOfType<ActiveBonusList>())
            {
                s.AppendLine(bonus.name + ": " + string.Join(", ", bonus.GetComponentsInChildren<SpriteRenderer>().Where(r => r.sprite != null).Select(r => r.sprite.name)));
            }
            foreach (ScoreList list in Object.FindObjectsOfType<ScoreList>())
            {
                IEnumerable<string> rows = list.GetComponentsInChildren<RoundScore>().Select(r =>
                    ((LGNumberSprite)Parts.Get(r, "_round")).Value + ": " + ((LGNumberSprite)Parts.Get(r, "_points")).Value);
                if (rows.Any())
                {
                    s.AppendLine(list.name + ": " + string.Join(", ", rows));
                }
            }
            if (Host.Labels.Count > 0)
            {
                s.AppendLine("labels: " + string.Join(" | ", Host.Labels));
            }
            return s.ToString();
        }
    }
}
