/*
 * Hooks two buttons once when the object wakes, restarts a camera clip each time the menu is
 * enabled, and checks for Escape every frame. The play handler passes the scene name to the core
 * singleton.
 */
using AwesomeEngine.Audio;
using AwesomeEngine.Core;
using AwesomeEngine.Gui.Components;
using AwesomeEngine.Gui.Menu;
using UnityEngine;

namespace RenviRel.Gui.Menus
{
    public class MainMenu : Menu
    {
        public AnimationClip cameraAnimation;

        public Button buttonToggleSound;

        public Button buttonPlay;
        public Button buttonMoreGames;

        public string GameScene;

        private void Awake()
        {
			// Subscribing in Awake rather than OnEnable keeps handlers from stacking when the menu
			// is re-enabled.
			buttonPlay.OnClicked += OnPlayClicked;
			buttonMoreGames.OnClicked += OnMoreGamesClicked;
        }
     
        private void Start ()
        {
            
        }
     
        private void Update ()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Application.Quit();
            }
        }

        private void OnEnable()
        {
            Camera camera = Camera.main;
            // Requires a camera tagged main that carries an Animation component.
            Animation animation = camera.GetComponent<Animation> ();
            animation.clip = cameraAnimation;
            animation.Play ();
        }

        private void OnPlayClicked(GuiComponent sender)
        {
            AwesomeCore core = AwesomeCore.Instance;
            // GameScene is set in the inspector.
            core.LoadLevel(GameScene);
        }

        private void OnMoreGamesClicked(GuiComponent sender)
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.moregames");
        }
    }

}
