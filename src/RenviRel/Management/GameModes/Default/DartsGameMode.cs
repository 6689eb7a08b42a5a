/*
 * Runs a round-based darts game in which a car launches its passenger at pin targets, through a
 * state machine in Update that goes from setup through spawning, waiting for launch, flight and
 * score display. Button and menu callbacks only set flags, which Update consumes, so every
 * transition goes through ChangeState. Per-try pin scores are stored in an array whose sum is the
 * displayed total; after the last try that total is submitted to HighScoreList. LGTimer, a
 * one-shot deadline on level time, forces the launch once the passenger passes a set point.
 */
using UnityEngine;
using AwesomeEngine.Core.Managers;
using RenviRel.World;
using AwesomeEngine.Gui.Menu;
using AwesomeEngine.Gui.Components;
using AwesomeEngine.Gui.Hud;
using AwesomeEngine.Core;
using Phoenix.Ads;
using AwesomeEngine.World;

namespace RenviRel.Management.GameModes.Default
{
    public class DartsGameMode : AwesomeEngine.Gameplay.GameMode.GameMode
    {
        /// <summary>
        /// Parallel to _cameraTriggers: camera i belongs to trigger i, and the last camera is
        /// switched on when a try ends.
        /// </summary>
        public UnityEngine.Camera[] _dartBoardCameras;

        public UnityEngine.Camera _mainCamera;
        public AudioClip LaunchSound;
        public AudioClip FlySound;
        public RenviRel.Management.Camera.CarThirdPersonCamera _camera;

        /// <summary>
        /// Shown when the pin score goes above 10, and hidden again each time a try becomes ready.
        /// </summary>
        [SerializeField] GameObject _strike;
        [SerializeField] Ad _gameOverAd;
        [SerializeField] Ad _moreGamesAd;

        public LGNumberSprite ScoreText;
        public LGNumberSprite RoundText;
        public Transform[] _cameraTriggers;
        public Transform _cameraStartPos;

        DartsCar _car;
        [SerializeField] ScoreList _totals;
        public int Score = 0;
        public int MaxTries;
        /// <summary>
        /// Zero-based index of the current try; the round number shown is one higher.
        /// </summary>
        int _tries = 0;
        /// <summary>
        /// One slot per try, sized to MaxTries on the first frame; unplayed tries stay 0, so
        /// summing all slots gives the running total.
        /// </summary>
        int[] _scores;
        int _totalScore;
        /// <summary>
        /// Absolute deadline on level time after which the current flight ends, set to the launch
        /// time plus TimeOut.
        /// </summary>
        private float _timeToRetry;
        public float TimeOut = 30f;
        private bool _scoreChanged = false;
        [SerializeField] PinManager _targets;
        [SerializeField] HighScoreGUI _highscore;

        public GameObject PointOfNoReturn;

        enum DART_STATES
        {
            LIMBO,
            SPAWNING,
            READY,
            LAUNCHED,
            SHOWING_TRY_SCORE,
            SHOWING_FINAL_SCORE,
            RESTARTING,
            QUITTING_TO_MAIN_MENU
        };

        DART_STATES _state = DART_STATES.LIMBO;

        /// <summary>
        /// These flags are set by UI callbacks and read by Update on the next frame.
        /// </summary>
        bool _continue = false;
        [SerializeField] Button _restartButton;
        bool _restart = false;
        [SerializeField] Button _mainMenuButton;
        bool _mainMenu = false;
        [SerializeField] Button _moreGamesButton;
        bool _moreGames = false;

        Button _launchButton;
        bool _launch = false;
        public Gui.Hud.Parts.CarHudPart _carHud;

        OcPlayer _player;
        /// <summary>
        /// Keeps the launch timer from being restarted every frame once the passenger is past the
        /// point of no return.
        /// </summary>
        bool _launchTimeOut = false;
        LGTimer _launchTimer = new LGTimer();
        public float LaunchTimeout;

        GameObject _pauseButton;
        int _count;

        protected override void AwakeGameMode()
        {
            // Loads the stored high scores when the mode wakes, before any try is scored.
            HighScoreList.LoadScores();
        }

        void Start()
        {
            _restartButton.OnClicked += OnRestart;
            _mainMenuButton.OnClicked += OnMainMenu;
            _moreGamesButton.OnClicked += OnMoreGames;

            // The scene must contain a CarHudPart; its launch button is subscribed here and
            // unsubscribed in OnDestroy.
            _carHud = FindObjectOfType<Gui.Hud.Parts.CarHudPart>();
            _launchButton = _carHud.LaunchButton.GetComponent<Button>();
            _launchButton.OnClicked += OnLaunch;

        }

        void OnDestroy()
        {
            _launchButton.OnClicked -= OnLaunch;

            _restartButton.OnClicked -= OnRestart;
            _mainMenuButton.OnClicked -= OnMainMenu;
            _moreGamesButton.OnClicked -= OnMoreGames;
        }

        /// <summary>
        /// Clears the current player so that SPAWNING creates a fresh one; the player is removed
        /// from the world manager's player list before its object is destroyed.
        /// </summary>
        private void Respawn()
        {
            ResetCameras();
            LookatJustin.Target = null;

            if (_player != null)
            {
                Manager<WorldManager>.Instance.Players.Remove(_player);
                Destroy(_player.gameObject);
            }
            _player = null;
        }
            
        // Update is called once per frame
        void Update()
        {
            // Pins are checked in every state, so pins that fall after a try ends still update the
            // score while the score panels show.
            if (_targets.CheckPins())
            {
                _scoreChanged = true;
                if (_targets.GetScore() > 10 && !_strike.gameObject.activeInHierarchy)
                    _strike.gameObject.SetActive(true);
            }

            switch (_state)
            {
                case DART_STATES.LIMBO:
                    _tries = 0;
                    _scores = new int[MaxTries];
                    ResetScore();
                    ChangeState(DART_STATES.SPAWNING);
                    break;

                // The first SPAWNING frame adds a player; later frames wait until its DartsCar
                // child can be found, then set up the HUD and move to READY.
                case DART_STATES.SPAWNING:
                    if (_player != null)
                    {
                        _car = _player.GetComponentInChildren<DartsCar>();
                        if (_car != null)
                        {
                            SetRound();
                            SetScore();

                            _carHud.gameObject.SetActive(true);
                            DisablePauseMenu(false);
                            _launchButton.gameObject.SetActive(true);

                            ChangeState(DART_STATES.READY);
                        }
                    }
                    else
                    {
                        _player = Manager<WorldManager>.Instance.AddPlayer<OcPlayer>();
                    }
                    break;


                case DART_STATES.READY:
                    // The launch happens on the L key, on the HUD button, or when the
                    // point-of-no-return timer expires.
                    if (Input.GetKey(KeyCode.L) || _launch || _launchTimer.TimeOut())
                    {
                        _launch = false;
                        _launchTimeOut = false;
                        _launchTimer.Stop();

                        _launchButton.gameObject.SetActive(false);

                        _camera.Target = _car._passenger.transform;
                        _car.LaunchPassenger();
                        // Turns off the car's Car component for the rest of the try once the
                        // passenger is launched.
                        _car.GetComponent<RenviRel.Props.Car>().enabled = false;

                        _carHud.gameObject.SetActive(false);
                        AudioSource.PlayClipAtPoint(LaunchSound, _car.gameObject.transform.position, 2f);
                        AudioSource.PlayClipAtPoint(FlySound, _car.gameObject.transform.position, 2f);

                        LookatJustin.Target = _car._passenger.gameObject;
                        // For example, launching at 12 s of level time with TimeOut 30 ends the
                        // flight at 42 s.
                        _timeToRetry = TimeOut + Time.timeSinceLevelLoad;
                        ChangeState(DART_STATES.LAUNCHED);
                    }
                    else if (!_launchTimeOut)
                    {
                        // Once the passenger's z passes PointOfNoReturn, the timer runs for
                        // LaunchTimeout seconds and then forces the launch.
                        if (_car._passenger.transform.position.z > PointOfNoReturn.transform.position.z)
                        {
                            _launchTimeOut = true;
                            _launchTimer.Start(LaunchTimeout);
                        }
                    }
                    break;

                case DART_STATES.LAUNCHED:
                    if (_scoreChanged)
                    {
                        _scoreChanged = false;
                        // The current pin score overwrites only this try's slot, so earlier tries
                        // keep their values.
                        _scores[_tries] = _targets.GetScore();
                        SetScore();
                    }
                    SetTargetCamera();

                    if (Time.timeSinceLevelLoad > _timeToRetry)
                    {
                        // When the projectile runs out of time, we've thrown a dart. 
                        _dartBoardCameras[_dartBoardCameras.Length-1].enabled = true;

                        // For example, with MaxTries 3, tries 0 and 1 show the next-round menu and
                        // try 2 shows the final score.
                        if (_tries == MaxTries - 1)
                        {
                            // Last try submitted, show the final score
                            HighScoreList.SubmitScore(_totalScore);
                            _totals.SetScores(_scores, MaxTries);
                            _highscore.Show(true);
                            _restartButton.gameObject.SetActive(true);
                            _mainMenuButton.gameObject.SetActive(true);
                            _moreGamesButton.gameObject.SetActive(true);
                            DisablePauseMenu(true);
                            ChangeState(DART_STATES.SHOWING_FINAL_SCORE);
                        }
                        else
                        {
                            // Only the rounds played so far are shown, which is _tries + 1 rows.
                            _totals.SetScores(_scores, _tries + 1);

                            _restartButton.gameObject.SetActive(false);
                            _mainMenuButton.gameObject.SetActive(false);
                            _moreGamesButton.gameObject.SetActive(false);
                            Manager<MenuManager>.Instance.ActivateMenu<RenviRel.Gui.Menus.NextRoundMenu>();
                            // Subscribed once per round and unsubscribed when the player
                            // continues, so handlers do not pile up across rounds.
                            Manager<MenuManager>.Instance.GetMenu<RenviRel.Gui.Menus.NextRoundMenu>().OnNext += OnNext;
                            ChangeState(DART_STATES.SHOWING_TRY_SCORE);
                        }
                    }

                    break;

                case DART_STATES.SHOWING_TRY_SCORE:
                    if (_scoreChanged)
                    {
                        _scoreChanged = false;
                        // Pins still falling after the flight has ended keep updating this try's
                        // slot and the visible totals.
                        _scores[_tries] = _targets.GetScore();
                        _totals.SetScores(_scores, _tries + 1);
                        SetScore();
                    }

                    if (_continue)
                    {
                        Manager<MenuManager>.Instance.GetMenu<RenviRel.Gui.Menus.NextRoundMenu>().OnNext -= OnNext;
                        _continue = false;
                        _restart = false;
                        Respawn();
                        // Advanced after Respawn, so the next SPAWNING shows the new round number.
                        _tries++;
                        // Pin scores and the score list are reset before the next try is spawned.
                        _targets.ResetScores();
                        _totals.Hide();
                        _restartButton.gameObject.SetActive(false);
                        ChangeState(DART_STATES.SPAWNING);
                    }

                    break;

                case DART_STATES.SHOWING_FINAL_SCORE:
                    if (_scoreChanged)
                    {
                        _scoreChanged = false;
                        // A late pin change after the final try updates the total, submits it to
                        // the high score list again and redraws the high score display.
                        _scores[_tries] = _targets.GetScore();
                        SetScore();
                        _totals.SetScores(_scores, MaxTries);
                        HighScoreList.SubmitScore(_totalScore);
                        _highscore.RefreshScores();
                    }

                    if (_restart == true)
                    {
                        _continue = false;
                        _restart = false;
                        ChangeState(DART_STATES.RESTARTING);
                    }
                    else if (_mainMenu == true || Input.GetKey(KeyCode.Escape))
                    {
                        _mainMenu = false;
                        ChangeState(DART_STATES.QUITTING_TO_MAIN_MENU);
                    }
                    else if (_moreGames == true)
                    {
                        _moreGames = false;
                        // Opens the more-games page and stays in this state, so restart and main
                        // menu remain available.
                        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.moregames");
                    }
                    break;
            }
        }

        /// <summary>
        /// Runs the entry action for the new state before storing it; RESTARTING and
        /// QUITTING_TO_MAIN_MENU load a level right away.
        /// </summary>
        void ChangeState(DART_STATES newState)
        {
            switch (newState)
            {
                case DART_STATES.SPAWNING:
                    break;
                case DART_STATES.READY:
                    // Clears any launch press or running timer left over from the previous try, so
                    // the new try does not launch at once.
                    _strike.gameObject.SetActive(false);
                    _launch = false;
                    _launchTimer.Stop();
                    break;
                case DART_STATES.LAUNCHED:
                    break;
                case DART_STATES.SHOWING_TRY_SCORE:
                    // Drops any earlier OnNext, so the next round starts only after a new menu
                    // press.
                    _continue = false;
                    break;
                case DART_STATES.SHOWING_FINAL_SCORE:
                    _restart = false;
                    _mainMenu = false;
                    _moreGames = false;
                    // The button flags are cleared before the game-over ad is shown, so only
                    // presses made in this state count.
                    _gameOverAd.Show();
                    break;
                case DART_STATES.RESTARTING:
                    AwesomeCore.Instance.RestartLevel();
                    break;
                case DART_STATES.QUITTING_TO_MAIN_MENU:
                    AwesomeCore.Instance.LoadLevel("MainMenu");
                    break;
                default:
                    break;
            }
            _state = newState;
        }

        void ResetScore()
        {
            for (int i = 0; i < _scores.Length; i++)
            {
                _scores[i] = 0;
            }
        }

        /// <summary>
        /// Sums every slot into the total shown by ScoreText; for example, {7, 12, 0} gives 19.
        /// </summary>
        void SetScore()
        {
            _totalScore = 0;
            for (int i = 0; i < _scores.Length; i++)
            {
                _totalScore += _scores[i];
            }

            ScoreText.Value = _totalScore;
        }

        void SetRound()
        {
            RoundText.Value = _tries + 1;
        }

        void ScoreChanged()
        {
            _scoreChanged = true;
        }

        void OnNext()
        {
            _continue = true;
        }

        void OnRestart(GuiComponent sender)
        {
            _restart = true;
        }

        void OnMainMenu(GuiComponent sender)
        {
            _mainMenu = true;
        }

        void OnMoreGames(GuiComponent sender)
        {
            _moreGames = true;
        }

        void OnLaunch(GuiComponent sender)
        {
            _launch = true;
        }

        void DisablePauseMenu(bool disable)
        {
            // Sets the menu manager's pause flag and hides or shows the HUD pause button, which is
            // looked up once and then cached.
            Manager<MenuManager>.Instance.DisablePauseButton = disable;

            if (_pauseButton == null)
                _pauseButton = HudManager.GetHudPart<AwesomeEngine.Gui.Hud.Parts.MainHudPart>().buttonPause.gameObject;

            if (_pauseButton != null)
            {
                _pauseButton.SetActive(!disable);
            }
        }

        /// <summary>
        /// Puts the main camera back at the start pose and switches off the dartboard cameras, one
        /// per trigger.
        /// </summary>
        void ResetCameras()
        {
            // start position
            _camera.Target = _cameraStartPos;

            _mainCamera.enabled = true;
            _mainCamera.transform.position = _cameraStartPos.position;
            _mainCamera.transform.rotation = _cameraStartPos.rotation;

            // disable the dart board cameras
            for (int i = 0; i < _cameraTriggers.Length; i++)
            {
                _dartBoardCameras[i].enabled = false;
            }
        }

        /// <summary>
        /// Walks the triggers from last to first. The highest index the passenger has passed in z
        /// keeps its camera, every other dartboard camera is switched off, and the main camera is
        /// turned off when a match is found. For example, with triggers at z 10, 20 and 30 and the
        /// passenger at 25, camera 1 is picked; below 10, no dartboard camera is on and the main
        /// camera is left as it is.
        /// </summary>
        void SetTargetCamera()
        {
            if (_cameraTriggers != null)
            {
                // Move to next dartboard camera as the passenger reaches each trigger...
                int closestDartboardIndex = 0;
                int _currentDartBoardIndex = _cameraTriggers.Length - 1;
                bool foundTargetCam = false;
                for (; _currentDartBoardIndex >= 0; _currentDartBoardIndex--)
                {
                    if (!foundTargetCam)
                    {
                        if (_car._passenger.transform.position.z > _cameraTriggers[_currentDartBoardIndex].position.z)
                        {
                            foundTargetCam = true;
                            closestDartboardIndex = _currentDartBoardIndex;
                            continue;
                        }
                    }

                    if (_dartBoardCameras[_currentDartBoardIndex].enabled == true)
                        _dartBoardCameras[_currentDartBoardIndex].enabled = false;
                }

                // found a target; now let's enable the camera
                if (foundTargetCam)
                {
                    if (_mainCamera.enabled == true)
                        _mainCamera.enabled = false;

                    if (_dartBoardCameras[closestDartboardIndex].enabled == false)
                        _dartBoardCameras[closestDartboardIndex].enabled = true;
                }
            }
        }
    }
}

/// <summary>
/// One-shot deadline on level time: Start sets it, TimeOut reports true once after it has passed,
/// and Stop cancels it.
/// </summary>
public class LGTimer
{
    float _triggerTime;
    bool _on;

    public LGTimer()
    {
        _on = false;
    }

    public void Start(float timeOut)
    {
        _triggerTime = Time.timeSinceLevelLoad + timeOut;
        _on = true;
    }

    public bool TimeOut()
    {
        bool trigger = false;
        if (_on && Time.timeSinceLevelLoad >= _triggerTime)
        {
            // Turning the timer off here makes TimeOut return true only once per Start.
            _on = false;
            trigger = true;
        }

        return trigger;
    }

    public void Stop()
    {
        _on = false;
    }
}
