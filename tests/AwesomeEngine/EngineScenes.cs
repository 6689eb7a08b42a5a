using System;
using System.Collections.Generic;
using AwesomeEngine.Core;
using AwesomeEngine.Core.Managers;
using AwesomeEngine.Gui;
using AwesomeEngine.Gui.Components;
using AwesomeEngine.Gui.Menu;
using UnityEngine;

namespace Tests.AwesomeEngine
{
    // Builds what the engine's scenes hold: prefabs (templates), a core prefab with its manager prefabs,
    // scenes with an AwesomeScene, buttons hit through their collider, taps through the GUI camera.
    static class EngineScenes
    {
        public static GameObject Prefab(string name)
        {
            GameObject go = new GameObject(name);
            Host.MarkTemplate(go);
            return go;
        }

        public static T Prefab<T>(string name) where T : Component
        {
            return Prefab(name).AddComponent<T>();
        }

        public static T Child<T>(Component parent, string name, float x = 0f) where T : Component
        {
            return global::Example.Parts.Add<T>(name, parent.transform, x);
        }

        public static Button AddButton(Component parent, string name, float x = 0f)
        {
            Button button = Child<Button>(parent, name, x);
            button.gameObject.AddComponent<BoxCollider>();
            return button;
        }

        // A "Gui" root held by the scene (the core takes it as its Gui), with a panel in front of the GUI camera.
        public static Transform GuiPanel()
        {
            Transform panel = new GameObject("Panel").transform;
            panel.parent = new GameObject("Gui").transform;
            panel.localPosition = new Vector3(0f, 0f, 5f);
            return panel;
        }

        public static AwesomeCore Core(params CoreComponent[] managers)
        {
            AwesomeCore core = Prefab<AwesomeCore>("AwesomeCore");
            core.managers = new List<CoreComponent>(managers);
            return core;
        }

        public static MenuManager Menus(Menu startingMenu, Menu pauseMenu, params Menu[] menus)
        {
            MenuManager manager = Prefab<MenuManager>("MenuManager");
            manager.startingMenu = startingMenu;
            manager.pauseMenu = pauseMenu;
            manager.menuPrefabs = new List<Menu>(menus);
            return manager;
        }

        // Registers a scene holding an AwesomeScene with the core prefab, a main camera and a script that asks for the
        // core when it wakes (as the game's scripts do); build adds the scene's own objects and managers.
        public static void Scene(string name, AwesomeCore core, Action<AwesomeScene> build = null)
        {
            Host.RegisterScene(name, () =>
            {
                AwesomeScene scene = new GameObject("AwesomeScene").AddComponent<AwesomeScene>();
                scene.awesomeCorePrefab = core;
                scene.managerInstances = new List<CoreComponent>();
                GameObject camera = new GameObject("Main Camera", typeof(Camera), typeof(Animation));
                camera.tag = "MainCamera";
                if (build != null)
                {
                    build(scene);
                }
                new GameObject("CoreUser").AddComponent<CoreUser>();
            });
        }

        // Loads a scene of Scene(...) and runs its first frame.
        public static void Start(string name, AwesomeCore core, Action<AwesomeScene> build = null)
        {
            Scene(name, core, build);
            Host.LoadScene(name);
            Host.Step();
        }

        public static T Manager<T>() where T : CoreComponent
        {
            return AwesomeCore.GetManager<T>();
        }

        // A finger down on the component's position in the GUI camera, then up a frame later.
        public static void Tap(GuiComponent target)
        {
            Vector2 position = Manager<GuiManager>().GuiCamera.WorldToScreenPoint(target.transform.position);
            Host.SetTouches(new Touch(0, position, TouchPhase.Began));
            Host.Step();
            Host.SetTouches(new Touch(0, position, TouchPhase.Ended));
            Host.Step();
            Host.SetTouches();
        }

        public static bool Logged(string text)
        {
            foreach (string line in Host.Log)
            {
                if (line.Contains(text))
                {
                    return true;
                }
            }
            return false;
        }
    }

    // A scene script that uses the core when it wakes.
    class CoreUser : MonoBehaviour
    {
        private void Awake()
        {
            AwesomeCore core = AwesomeCore.Instance;
        }
    }

    class PlainMenu : Menu
    {
    }

    class CoveringMenu : Menu
    {
    }
}
