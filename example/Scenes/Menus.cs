// The main menu and the loading scenes.
using AwesomeEngine.Core.Managers;
using AwesomeEngine.Gui.Components;
using UnityEngine;

namespace Example
{
    public static class Menus
    {
        // "MainMenu": the game's main menu as the starting menu, over the main camera and its clip.
        public static void MainMenu()
        {
            Transform gui = Parts.Gui();
            GameObject background = Parts.Picture("MenuBackground", gui, 0f, 0f, 17f, 10f, false).gameObject;
            background.transform.localPosition = new Vector3(0f, 0f, 6f);
            Parts.Scene(Parts.Menus(Parts.MainMenu("LoadingTheCity"), null, background));

            Camera camera = Parts.Camera("Main Camera", new Vector3(0f, 5f, -10f), true);
            camera.gameObject.AddComponent<Animation>();
        }

        // "LoadingScreen": loads the pending scene while the bar shows the progress.
        public static void LoadingScreen()
        {
            Parts.Scene();
            Transform gui = Parts.Gui();
            Bar bar = Parts.Gc<Bar>("ProgressBar", gui, 0f, -3f, 1f, 0.5f);
            bar.transform.localScale = new Vector3(10f, 1f, 1f);
            bar.transform.localPosition = new Vector3(0f, -3f, 5f);
            Parts.Add<SceneLoadingManager>("SceneLoadingManager", null).progressBar = bar;
        }

        // "LoadingTheCity", "LoadingMainMenu": a splash, then the next scene after a second.
        public static void Loading(string nextScene)
        {
            Parts.Scene();
            Transform gui = Parts.Gui();
            Parts.Picture("Splash", gui, 0f, 0f, 17f, 10f).transform.localPosition = new Vector3(0f, 0f, 6f);
            Parts.Add<LoadMenu>("LoadMenu", null)._nextScene = nextScene;
        }
    }
}
