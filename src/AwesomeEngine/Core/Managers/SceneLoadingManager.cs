/*
 * Runs in the loading scene. It first forces a garbage collection and unloads unused assets. It
 * then loads the scene named by AwesomeCore.PendingScene asynchronously, using fallbackScene when
 * that name is null or empty. Each frame until loading finishes, it feeds the level's stream
 * progress into the bar.
 */
using UnityEngine;
using AwesomeEngine.Gui.Components;

namespace AwesomeEngine.Core.Managers
{
    public class SceneLoadingManager : MonoBehaviour
    {
        public Bar progressBar;
        public string fallbackScene = "MainMenu";
        
        // INFO :: methods
        
        private void Awake()
        {
            progressBar.Progress = 0f;
            System.GC.Collect();
            StartCoroutine(UpdateLevelLoading());
        }
        
        private System.Collections.IEnumerator UpdateLevelLoading()
        {
            System.GC.WaitForPendingFinalizers();
            AsyncOperation unload = Resources.UnloadUnusedAssets();
            // The pending scene is read and loaded only after the asset unload has finished.
            while (!unload.isDone)
            {
                yield return null;
            }

            string scene = AwesomeCore.PendingScene;

            if (scene == null || scene.Length == 0)
            {
                Debug.LogError("Pending scene not set! Loading fallback scene \"" + fallbackScene + "\"...");
                scene = fallbackScene;
            }

            AsyncOperation async = Application.LoadLevelAsync(scene);

            while (!async.isDone) {
                progressBar.Progress = Application.GetStreamProgressForLevel(scene);
                yield return null;
            }

            progressBar.Progress = 1f;
        }
    }
}
