using AwesomeEngine.Core.Managers;
using RenviRel.Management;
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
        public static void Start(string scene, string controllerSetup = null)
        {
            Host.Reset();
            Host.ClearPrefs();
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
