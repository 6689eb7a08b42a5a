using AwesomeEngine.Core.Managers;
using AwesomeEngine.Gui;
using RenviRel.Management;
using RenviRel.Management.GameModes.Default;
using RenviRel.Props;
using UnityEngine;
using Commands = global::Example.Commands;
using Levels = global::Example.Levels;
using Parts = global::Example.Parts;
using Scenes = global::Example.Scenes;

namespace Tests.RenviRel
{
    // Shared steps of the RenviRel tests: the example's scenes, input, and the example's car.
    static class Kit
    {
        // A fresh start of the game (its statics as at launch) in the scene, with the saved controller setup.
        public static void Start(string scene, string controllerSetup = null)
        {
            Host.Reset();
            Host.ClearPrefs();
            GolfGameMode.IsBonusRound = false;
            if (controllerSetup != null)
            {
                PlayerPrefs.SetString("HudControlSetup", controllerSetup);
            }
            Scenes.Register();
            Host.LoadScene(scene);
            Host.Step();
        }

        public static void Hold(KeyCode key, float seconds)
        {
            Host.SetKey(key, true);
            Host.Run(seconds);
            Host.SetKey(key, false);
            Host.Step();
        }

        public static void Tap(string name)
        {
            Commands.Run("tap " + name);
        }

        // Runs frames until the condition holds (at most the given seconds); true if it held.
        public static bool RunUntil(System.Func<bool> condition, float seconds)
        {
            for (float t = 0f; t < seconds; t += 1f / 30f)
            {
                if (condition())
                {
                    return true;
                }
                Host.Step();
            }
            return condition();
        }

        // A finger on the named GUI object at (fx, fy) of its box, for one frame.
        public static void Touch(string name, float fx, float fy, TouchPhase phase)
        {
            Bounds box = Commands.Find(name).collider.bounds;
            Vector3 at = new Vector3(Mathf.Lerp(box.min.x, box.max.x, fx), Mathf.Lerp(box.min.y, box.max.y, fy), box.center.z);
            Host.SetTouches(new Touch(0, Manager<GuiManager>.Instance.GuiCamera.WorldToScreenPoint(at), phase));
            Host.Step();
        }

        public static Car PlayerCar
        {
            get { return Manager<CarManager>.Instance.Car; }
        }

        public static T Get<T>(object target, string field)
        {
            return (T)Parts.Get(target, field);
        }

        // A floor, and the example's car standing on it as a car of type T (an AI car takes the place of its Car).
        public static T PlacedCar<T>(Vector3 position) where T : Car
        {
            Parts.Box("Floor", null, new Vector3(0f, -0.5f, 0f), new Vector3(400f, 1f, 400f));
            Car car = (Car)Object.Instantiate(Levels.Car(), position, Quaternion.identity);
            if (car is T)
            {
                return (T)car;
            }
            GameObject go = car.gameObject;
            Object.DestroyImmediate(car);
            return go.AddComponent<T>();
        }
    }
}
