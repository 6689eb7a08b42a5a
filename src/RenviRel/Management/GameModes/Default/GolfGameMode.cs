/*
 * Runs one golf level in which a car launches its passenger as the ball and the distance at which
 * it stops from a Hole scores the turn. Update drives a state machine: SPAWNING adds a player and
 * waits for its car, READY waits for a launch, LAUNCHED tracks the ball for TimeOut seconds, and
 * WAITING_FOR_BALL_TO_STOP scores it once it slows. Play then moves either to the next turn or
 * level, or to a final screen offering restart, next level, main menu or more games. ChangeState
 * performs the entry work for each state. Button and menu callbacks only set flags that Update
 * consumes on a later frame. Static fields carry totals, hole-in-one counts and the bonus-round
 * flag across scene loads.
 */
using AwesomeEngine.Core;
using AwesomeEngine.Core.Managers;
using AwesomeEngine.Gameplay.GameMode;
using AwesomeEngine.Gui.Components;
using AwesomeEngine.Gui.Hud;
using AwesomeEngine.Gui.Hud.Parts;
using AwesomeEngine.Gui.Menu;
using AwesomeEngine.World;
using RenviRel.Gui.Hud.Parts;
using RenviRel.Gui.Menus;
using RenviRel.Management.Camera;
using RenviRel.Props;
using RenviRel.World;
using UnityEngine;
using Phoenix.Ads;

namespace RenviRel.Management.GameModes.Default
{
    public class GolfGameMode : GameMode
    {
        private enum GAME_STATES
        {
            LIMBO,
            SPAWNING,
            READY,
            LAUNCHED,
            WAITING_FOR_BALL_TO_STOP,
            SHOWING_TRY_SCORE,
            SHOWING_FINAL_SCORE,
            RESTARTING,
            QUITTING_TO_MAIN_MENU,
            LOADING_NEXT_LEVEL
        }

        /// <summary>
        /// Starting in LIMBO makes the first Update reset the turn and enter SPAWNING through
        /// ChangeState, which runs the new-game setup.
        /// </summary>
        private GAME_STATES _state = GAME_STATES.LIMBO;

        [SerializeField]
        private Ad _gameOverAd;
        [SerializeField]
        private Ad _moreGamesAd;
        [SerializeField]
        private Ad _retryAd;
        /// <summary>
        /// When true on the final screen, the same turn is played again: the decrement and the
        /// later increment cancel out.
        /// </summary>
        private bool _turnReward = false;

        /// <summary>
        /// Index-matched with _cameraTriggers. ResetCameras walks _cameraTriggers.Length entries of
        /// this array, and the last camera is the one shown when the ball stops, so the array needs
        /// at least as many cameras as there are triggers.
        /// </summary>
        [SerializeField]
        private UnityEngine.Camera[] _trackingCameras;
        [SerializeField]
        private Transform[] _cameraTriggers;
        [SerializeField]
        private CarThirdPersonCamera _camera;
        private GolfGUI _gui;

        [SerializeField]
        private ScoreList _totals;

        /// <summary>
        /// Already multiplied by the power-up multiplier when it is stored.
        /// </summary>
        private int _scoreCurrentTurn;


        [SerializeField]
        private Speedometer _speedometer;

        /// <summary>
        /// Static, so it counts across level loads. It is cleared only at the start of a new game,
        /// on the first turn of level 1.
        /// </summary>
        private static int _holesInOne = 0;
        private bool _holeInOne = false;

        /// <summary>
        /// Set by the NextRoundMenu callback and read only in SHOWING_TRY_SCORE.
        /// </summary>
        private bool _continue = false;
        [SerializeField]
        private Button _restartButton = null;
        private bool _restart = false;
        [SerializeField]
        private Button _nextLevelButton = null;
        private bool _nextLevel = false;
        [SerializeField]
        private Button _mainMenuButton = null;
        private bool _mainMenu = false;
        [SerializeField]
        private Button _moreGamesButton = null;
        private bool _moreGames = false;

        private Button _launchButton = null;
        /// <summary>
        /// Set by the HUD launch button and consumed in READY.
        /// </summary>
        private bool _launch = false;

        private CarHudPart _carHud;
        private GameObject _pauseButton;

        [SerializeField]
        private Transform _cameraStartPos = null;
        [SerializeField]
        private AudioClip _launchSound = null;
        [SerializeField]
        private AudioClip _flySound = null;
        
        /// <summary>
        /// Turns per level. It is also copied into the shared scores as TotalRounds the first time
        /// they are created.
        /// </summary>
        [SerializeField]
        private int _maxTries;
        /// <summary>
        /// Zero-based, so the last turn of a level is _maxTries - 1.
        /// </summary>
        private int _turn = 0;
        [SerializeField]
        private Hole _hole = null;

        /// <summary>
        /// One-based. Scores are stored at _levelNumber - 1, and level 1 on turn 0 starts a fresh
        /// game.
        /// </summary>
        [SerializeField]
        private int _levelNumber;

        [SerializeField]
        private bool _lastLevel = false;

        [SerializeField]
        private string[] _bonusRoundScenes = new string[] { "TheCityGolfLane1", "TheCityGolfLane2", "TheCityGolfLane3" };
        [SerializeField]
        private string _nextLevelScene;
        [SerializeField]
        private string _restartLevelScene;
        private OcPlayer _player;
        private DartsCar _car;
        private GameObject _ball;

        public GameObject PointOfNoReturn;
        /// <summary>
        /// Seconds the car may run past PointOfNoReturn before the launch happens by itself.
        /// </summary>
        public float _launchTimeout;
        private bool _launchTimeOutStarted = false;
        private LGTimer _launchTimer = new LGTimer();
        /// <summary>
        /// Seconds after launch before the game starts checking whether the ball has stopped.
        /// </summary>
        public float TimeOut = 30.0f;
        /// <summary>
        /// Compared with the squared speed, so 1.0 means a speed under 1 unit per second.
        /// </summary>
        public float BallMinSqrVelocity = 1.0f;

        private float _timeToRetry;

        /// <summary>
        /// Created once by the first level's Start and then shared by every later level, because it
        /// is static.
        /// </summary>
        private static LevelScores _levelScores = null;

        /// <summary>
        /// Static, so the value set before loading the next scene decides how that scene plays.
        /// </summary>
        [HideInInspector]
        public static bool IsBonusRound = false;

        protected override void AwakeGameMode()
        {
            HighScoreList.LoadScores();    
        }

        /// <summary>
        /// Needs a CarHudPart in the scene and an object named "Gui" carrying GolfGUI. The power-up
        /// list gathered here is also the one unsubscribed in OnDestroy.
        /// </summary>
        private void Start()
        {
            _restartButton.OnClicked += OnRestart;
            _mainMenuButton.OnClicked += OnMainMenu;
            _moreGamesButton.OnClicked += OnMoreGames;
            if(_nextLevelButton != null)
            {
                _nextLevelButton.OnClicked += OnNextLevel;
            }

            _carHud = FindObjectOfType<CarHudPart>();
            _launchButton = _carHud.LaunchButton.GetComponent<Button>();
            _launchButton.OnClicked += OnLaunch;

            if (_levelScores == null)
            {
                _levelScores = new LevelScores();
                _levelScores.TotalLevels = 3;
                _levelScores.TotalRounds = _maxTries;
            }

            _gui = GameObject.Find("Gui").GetComponent<GolfGUI>();

            _powerUps = FindObjectsOfType<PowerUp>();

            foreach ( PowerUp p in _powerUps )
            {
                p.OnHitEvent += OnPowerUp;
            }
        }

        /// <summary>
        /// Multipliers compound within a turn, so two x2 pickups give x4. The value goes back to 1
        /// when SPAWNING is entered.
        /// </summary>
        private void OnPowerUp( int multiplier, int powerUpIndex )
        {
            _scoreMultiplier *= multiplier;   
            _gui.AddActivePowerUp( powerUpIndex );
        }

        /// <summary>
        /// Mirrors Start's subscriptions, so the static-lived buttons and power-ups do not call
        /// into a destroyed mode.
        /// </summary>
        private void OnDestroy()
        {
            _launchButton.OnClicked -= OnLaunch;
            _restartButton.OnClicked -= OnRestart;
            _mainMenuButton.OnClicked -= OnMainMenu;
            _moreGamesButton.OnClicked -= OnMoreGames;

            if (_nextLevelButton != null)
            {
                _nextLevelButton.OnClicked -= OnNextLevel;
            }

            foreach ( PowerUp p in _powerUps )
            {
                p.OnHitEvent -= OnPowerUp;
            }
        }

        /// <summary>
        /// Removes the player from the WorldManager before destroying it, so SPAWNING adds a new
        /// one.
        /// </summary>
        private void Respawn()
        {
            ResetCameras();

            LookatJustin.Target = null;

            //Destroy player and car
            if (_player != null)
            {
                Manager<WorldManager>.Instance.Players.Remove(_player);
                Destroy(_player.gameObject);
            }
            _player = null;
        }

        private void Update()
        {
            switch (_state)
            {
                case GAME_STATES.LIMBO:
                    _turn = 0;
                    ChangeState(GAME_STATES.SPAWNING);
                    break;
                // The first frame adds a player. Later frames wait until its DartsCar child can be
                // found, and only then show the HUD and enter READY.
                case GAME_STATES.SPAWNING:
                    //Spawn car
                    if (_player != null)
                    {
                        _car = _player.GetComponentInChildren<DartsCar>();

                        if (_car != null)
                        {
                             
                            _gui.SetRound(_levelNumber);
                            SetTotalScoreGUI();
                             
                            _carHud.gameObject.SetActive( true );
                            DisablePauseMenu( false );
                            _launchButton.gameObject.SetActive( true );
                            _speedometer.SetSource(_car.rigidbody);
                            ChangeState( GAME_STATES.READY );
                        }
                    }
                    else
                    {
                        _player = Manager<WorldManager>.Instance.AddPlayer<OcPlayer>();
                    }
                    break;

                case GAME_STATES.READY:
                    // Three launch triggers: the L key, the HUD button, or the timer that starts
                    // after the car passes PointOfNoReturn.
                    if (Input.GetKey(KeyCode.L) || _launch || _launchTimer.TimeOut())
                    {
                        _launch = false;
                        _launchTimeOutStarted = false;
                        _launchTimer.Stop();
                        // The launched passenger becomes the ball that is tracked and scored.
                        _ball = _car._passenger.gameObject;

                        _launchButton.gameObject.SetActive(false);
                        _camera.Target = _car._passenger.transform;

                        _car.LaunchPassenger();
                        // Disables the Car component so the car cannot be driven after the launch.
                        _car.GetComponent<Car>().enabled = false;
                        _carHud.gameObject.SetActive(false);

                        AudioSource.PlayClipAtPoint(_launchSound, _car.gameObject.transform.position, 2.0f);
                        AudioSource.PlayClipAtPoint(_flySound, _car.gameObject.transform.position, 2.0f);

                        LookatJustin.Target = _car._passenger.gameObject;
                        
                        _speedometer.SetSource( null );
                        
                        // The deadline is measured in time since the level loaded, and LAUNCHED
                        // compares it against the same clock.
                        _timeToRetry = TimeOut + Time.timeSinceLevelLoad;
                        
                        ChangeState(GAME_STATES.LAUNCHED);
                    }
                    else if(!_launchTimeOutStarted)
                    {        
                        // Starts the auto-launch timer only once, the first time the passenger's z
                        // passes the marker.
                        if (_car._passenger.transform.position.z > PointOfNoReturn.transform.position.z)
                        {
                            _launchTimeOutStarted = true;
                            _launchTimer.Start(_launchTimeout);
                        
                        }   
                    }
                    break;
                case GAME_STATES.LAUNCHED:
                    SetTargetCamera();
                    // Stopping is not checked until TimeOut has passed. The state is set directly,
                    // since WAITING_FOR_BALL_TO_STOP has no entry action.
                    if (Time.timeSinceLevelLoad > _timeToRetry)
                    {
                        _state = GAME_STATES.WAITING_FOR_BALL_TO_STOP;
                    }
                    break;

                case GAME_STATES.WAITING_FOR_BALL_TO_STOP:
                    SetTargetCamera();
                    if (_ball.rigidbody.velocity.sqrMagnitude < BallMinSqrVelocity)
                    {
                        // Making the ball kinematic freezes it, so its scored position stays where
                        // it was measured.
                        _ball.rigidbody.isKinematic = true;
                        SetScore();

                        _trackingCameras[_trackingCameras.Length - 1].enabled = true;

                        // Totals cover the levels up to the current one, or every level during a
                        // bonus round.
                        _totals.SetScores(_levelScores.GetLevelTotals(), IsBonusRound ? _levelScores.TotalLevels : _levelNumber);
                        if(IsBonusRound)
                            _gui.ShowBonusScore(_levelScores.BonusScore);
                        SetTotalScoreGUI();

                        // The final screen appears when there is no bonus round to earn and either
                        // this is the last turn of the last level or the player is in a bonus
                        // round. For example, with _maxTries 3, turn 2 of the last level ends the
                        // game. Any other case shows NextRoundMenu.
                        if (!UpForBonusRound())
                        {
                            if ((_turn == _maxTries - 1 && _lastLevel) || IsBonusRound)
                            {
                                _restartButton.gameObject.SetActive(true);
                                _mainMenuButton.gameObject.SetActive(true);
                                _moreGamesButton.gameObject.SetActive(true);
                                if (_nextLevelButton != null)
                                {
                                    _nextLevelButton.gameObject.SetActive(true);
                                }
                                DisablePauseMenu(true);

                                ChangeState(GAME_STATES.SHOWING_FINAL_SCORE);
                                break;
                            }
                        }

                        _restartButton.gameObject.SetActive(false);
                        _mainMenuButton.gameObject.SetActive(false);
                        _moreGamesButton.gameObject.SetActive(false);
                        if (_nextLevelButton != null)
                        {
                            _nextLevelButton.gameObject.SetActive(false);
                        }

                        Manager<MenuManager>.Instance.ActivateMenu<NextRoundMenu>();
                        // Unsubscribed again in SHOWING_TRY_SCORE, so OnNext is registered only
                        // while that menu is in use.
                        Manager<MenuManager>.Instance.GetMenu<NextRoundMenu>().OnNext += OnNext;
                        ChangeState(GAME_STATES.SHOWING_TRY_SCORE);
                    }
                    break;
                case GAME_STATES.SHOWING_TRY_SCORE:
                    if (_continue)
                    {
                        Manager<MenuManager>.Instance.GetMenu<NextRoundMenu>().OnNext -= OnNext;
                        _continue = false;
                        _restart = false;

                        // On the level's last turn, IsBonusRound is decided before loading, so
                        // LOADING_NEXT_LEVEL can pick a bonus scene. Otherwise the player respawns
                        // for the next turn.
                        if (_turn == _maxTries - 1)
                        {
                            IsBonusRound = UpForBonusRound();
                            ChangeState(GAME_STATES.LOADING_NEXT_LEVEL);
                        }
                        else
                        {
                            Respawn();
                            _turn++;
                            _totals.Hide();
                            _restartButton.gameObject.SetActive(false);
                            ChangeState(GAME_STATES.SPAWNING);
                        }
                    }
                    break;

                case GAME_STATES.SHOWING_FINAL_SCORE:

                    if ( _turnReward )
                    {
                        _turnReward = false;
                        _turn--;

                        _continue = false;
                        _restart = false;

                        Respawn();
                        _turn++;
                        _gui.ShowHighScoreList(false);
                        _totals.Hide();
                        _restartButton.gameObject.SetActive(false);
                        _mainMenuButton.gameObject.SetActive(false);
                        _moreGamesButton.gameObject.SetActive(false);
                        if (_nextLevelButton != null)
                        {
                            _nextLevelButton.gameObject.SetActive(true);
                        }
                        DisablePauseMenu(true);
                        ChangeState(GAME_STATES.SPAWNING);
                    }
                    else if (_restart)
                    {
                        _continue = false;
                        _restart = false;
                        ChangeState(GAME_STATES.RESTARTING);
                    }
                    else if (_nextLevel)
                    {
                        _nextLevel = false;
                        ChangeState(GAME_STATES.LOADING_NEXT_LEVEL);
                    }
                    else if (_mainMenu || Input.GetKey(KeyCode.Escape))
                    {
                        _mainMenu = false;
                        ChangeState(GAME_STATES.QUITTING_TO_MAIN_MENU);
                    }    
                    else if ( _moreGames )
                    {
                        // Cleared first, so one click opens the store page through
                        // Application.OpenURL only once.
                        _moreGames = false;

                        Application.OpenURL( "https://play.google.com/store/apps/details?id=com.example.moregames" );
                    }
                    break;
                case GAME_STATES.LOADING_NEXT_LEVEL:
                    if (IsBonusRound)
                    {
                        // Random.Range with ints excludes the upper bound, so the index is 0 to
                        // Length - 1.
                        AwesomeCore.Instance.LoadLevel(_bonusRoundScenes[Random.Range(0, _bonusRoundScenes.Length)]);
                    }
                    else
                    {
                        AwesomeCore.Instance.LoadLevel(_nextLevelScene);
                    }
                    break;
            }
        }

        /// <summary>
        /// Runs the entry actions for newState first and stores it last, so those actions still see
        /// the previous _state.
        /// </summary>
        private void ChangeState(GAME_STATES newState)
        {
            switch (newState)
            {
                case GAME_STATES.SPAWNING:
                    // Level 1, turn 0, outside a bonus round counts as a new game, so the totals
                    // and the hole-in-one count are cleared.
                    if (_levelNumber == 1 && !IsBonusRound && _turn == 0)
                    {
                        _levelScores.ResetScores();
                        _holesInOne = 0;
                    }

                    // The bonus score keeps growing only while bonus turns continue; any normal
                    // turn clears it.
                    if (!IsBonusRound)
                    {
                        _levelScores.BonusScore = 0;
                    }

                    _holeInOne = false;
                    _gui.ShowHoleInOne(false);
                    _scoreMultiplier = 1;
                    _speedometer.gameObject.SetActive( true );

                    _gui.HideBonusScore();
                    _gui.ShowBonusRound(IsBonusRound);
                    break;

                case GAME_STATES.READY:
                    _launch = false;
                    _launchTimer.Stop();
                    break;
                case GAME_STATES.LAUNCHED:
                    break;

                case GAME_STATES.SHOWING_TRY_SCORE:
                    _continue = false;
                    break;

                // Clears the bonus flag so the next game starts normally, submits the total to the
                // high-score list, and clears stale button flags so earlier clicks do nothing.
                case GAME_STATES.SHOWING_FINAL_SCORE:
                    IsBonusRound = false;
                    _speedometer.gameObject.SetActive( false );

                    HighScoreList.SubmitScore( _levelScores.TotalScore() );
                    _gui.ShowHighScoreList(true);
                    
                    _restart = false;
                    _mainMenu = false;
                    _moreGames = false;

                    _gameOverAd.Show();

                    break;
                case GAME_STATES.RESTARTING:
                    // Totals are cleared before loading the restart scene, so the replay starts
                    // from zero.
                    _levelScores.ResetScores();
                    AwesomeCore.Instance.LoadLevel(_restartLevelScene);
                    break;
                case GAME_STATES.LOADING_NEXT_LEVEL:
                    break;

                case GAME_STATES.QUITTING_TO_MAIN_MENU:
                    IsBonusRound = false;
                    _levelScores.ResetScores();
                    AwesomeCore.Instance.LoadLevel("MainMenu");
                    break;
            }
            _state = newState;
        }

        private PowerUp[] _powerUps;
        /// <summary>
        /// Product of the power-up multipliers picked up this turn; 1 means none.
        /// </summary>
        private int _scoreMultiplier;
        private int _count;
        
        /// <summary>
        /// A hole in one is judged on the raw hole score equal to MaxScore, before the multiplier.
        /// For example, a raw 65 with x4 is stored as 260. Normal turns go into the level-and-turn
        /// table, while bonus turns add to BonusScore.
        /// </summary>
        private void SetScore()
        {
            _scoreCurrentTurn = _hole.GetScore(_ball.transform.position);
            if (_scoreCurrentTurn == _hole.MaxScore)
            {
                _holeInOne = true;
                _holesInOne++;
                _gui.ShowHoleInOne(true);
            }
            _scoreCurrentTurn *= _scoreMultiplier;
            
            if (!IsBonusRound)
            {
                _levelScores.SetScore(_levelNumber - 1, _turn, _scoreCurrentTurn);
            }
            else
            {
                _levelScores.BonusScore += _scoreCurrentTurn;
            }
        }

        private void SetTotalScoreGUI()
        {
            _gui.SetScore(_levelScores.TotalScore());
        }

        private void OnNext()
        {
            _continue = true;
        }

        private void OnRestart(GuiComponent sender)
        {
            _restart = true;
        }

        private void OnNextLevel(GuiComponent sender)
        {
            _nextLevel = true;
        }

        private void OnMainMenu(GuiComponent sender)
        {
            _mainMenu = true;
        }

        private void OnMoreGames(GuiComponent sender)
        {
            _moreGames = true;
        }

        private void OnLaunch(GuiComponent sender)
        {
            _launch = true;
        }

        /// <summary>
        /// Looks up the pause button once and caches it, so later calls only toggle it.
        /// </summary>
        private void DisablePauseMenu(bool disable)
        {
            Manager<MenuManager>.Instance.DisablePauseButton = disable;
            if(_pauseButton == null)
            {
                _pauseButton = HudManager.GetHudPart<MainHudPart>().buttonPause.gameObject;
            }
            if (_pauseButton != null)
            {
                _pauseButton.SetActive(!disable);
            }
        }

        /// <summary>
        /// Returns the follow camera to its start pose and turns off every tracking camera, so the
        /// next turn begins on the start view.
        /// </summary>
        private void ResetCameras()
        {
            _camera.Target = _cameraStartPos;
            _camera.camera.enabled = true;
            _camera.transform.position = _cameraStartPos.position;
            _camera.transform.rotation = _cameraStartPos.rotation;

            for (int i = 0; i < _cameraTriggers.Length; i++)
                _trackingCameras[i].enabled = false;
        }

        /// <summary>
        /// In a bonus round, play continues only after a hole in one. In normal play, the bonus is
        /// earned once the hole-in-one total reaches TotalLevels, which is 3 as set in Start.
        /// </summary>
        private bool UpForBonusRound()
        {
            return (IsBonusRound && _holeInOne) || (!IsBonusRound && _holesInOne >= _levelScores.TotalLevels);
        }

        private bool UpForRetry()
        {
            return false;
        }

        /// <summary>
        /// Walks the triggers from last to first and keeps only the camera of the furthest trigger
        /// the passenger has passed, turning the others off. For example, with triggers at z 10, 20
        /// and 30 and the passenger at z 25, camera 2 is turned off, camera 1 is chosen and camera
        /// 0 is turned off. Before the first trigger is passed, no tracking camera stays on.
        /// </summary>
        private void SetTargetCamera()
        {
            if (_cameraTriggers != null)
            {
                int cameraToEnable = 0;
                int i = _cameraTriggers.Length - 1;
                bool first = false;
                for (; i >= 0; i--)
                {
                    if (!first && _car._passenger.transform.position.z > _cameraTriggers[i].position.z)
                    {
                        first = true;
                        cameraToEnable = i;
                    }
                    else
                    {
                        if (_trackingCameras[i].enabled)
                        {
                            _trackingCameras[i].enabled = false;
                        }
                    }
                }
                if (first)
                {
                    if (!_trackingCameras[cameraToEnable].enabled)
                    {
                        _trackingCameras[cameraToEnable].enabled = true;
                    }
                }
            }
        }
    }
}
