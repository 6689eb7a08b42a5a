using AwesomeEngine.Core.Managers;
using AwesomeEngine.Gui;
using RenviRel.Management;
using RenviRel.Management.GameModes.Default;
using RenviRel.Props;
using UnityEngine;
using Commands = global::Example.Commands;
using Parts = global::Example.Parts;
using Scenes = global::Example.Scenes;

namespace Tests.RenviRel
{
    // Shared steps of the RenviRel tests: the example's scenes, input, and a bare car built in code.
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

        // A floor, and a car of type T standing on it with the vehicle's parts, as the car prefab holds them.
        public static T BareCar<T>(Vector3 position) where T : Car
        {
            Parts.Box("Floor", null, new Vector3(0f, -0.5f, 0f), new Vector3(400f, 1f, 400f));
            GameObject go = Parts.Obj("Car", null, position.x, position.y, position.z);
            go.AddComponent<Rigidbody>().mass = 1000f;
            BoxCollider body = go.AddComponent<BoxCollider>();
            body.center = new Vector3(0f, 0.6f, 0f);
            body.size = new Vector3(2f, 1.2f, 4f);
            go.AddComponent<CarControl>();
            go.AddComponent<CarSound>();
            go.AddComponent<CarSettings>();
            go.AddComponent<CarCameras>();
            return go.AddComponent<T>();
        }
    }
}
