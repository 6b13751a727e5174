/*
 * Runs a picture quiz: the player picks a mode, a difficulty and a round count in menus, then
 * guesses which movie or TV show a background picture belongs to while an effect on that picture
 * weakens over the round. StartGame starts a coroutine chain. PrepareGameCoroutine fetches two
 * menus and keeps the usable entries, BuildMatch draws rounds and creates answer buttons, NewMatch
 * plays the rounds in order, and NewRound shows each picture and waits. EndGame then shows
 * statistics. Answers come from button events or number keys through SetResponse, which writes
 * _answerChoice; NewRound reads that field every frame. Round animations are stored in _animsGame,
 * so EndGame and CancelFromPrepare can destroy them and stop all coroutines together.
 */
using Assets.Scripts;
using Assets.Scripts.Business;
using Assets.Scripts.Business.Game;
using Assets.Scripts.Business.Pictures;
using Assets.Scripts.Components;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using Assets.Scripts.UI;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Results;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Button = Renvetec.Api.Common.Button;

namespace Assets.Scripts.Components.Game
{
    /// <summary>
    /// Start fetches a CanvasGroup from this same GameObject and sets its alpha without a null
    /// check, so the object needs one.
    /// </summary>
    public class BlindTestPictureComponent : MonoBehaviour
    {
        #region Components vars

        // Canvas group (fade in / fade out)
        private CanvasGroup _canvasGroup;

        // Components to build menu
        [SerializeField]
        private Image _background = null;
        [SerializeField]
        private Canvas _menuCanvas = null;               // Contains all menus !
        [SerializeField]
        private Canvas _mainMenuCanvas = null;           // EndGame / NewGame
        [SerializeField]
        private Canvas _classicOrZenMenuCanvas = null;   // Classic / Zen
        [SerializeField]
        private Canvas _survivalOrMarathonMenuCanvas = null; // Survival / Marathon
        [SerializeField]
        private Canvas _prepareCanvas = null;
        [SerializeField]
        private Canvas _gameCanvas = null;               // Contains questions / responses
        [SerializeField]
        private Canvas _endGameCanvas = null;            // Contains stats
        [SerializeField]
        private ViewComponent _mainMenuView = null;
        [SerializeField]
        private ViewComponent _classicOrZenMenuView = null;
        [SerializeField]
        private ViewComponent _survivalOrMarathonMenuView = null;
        [SerializeField]
        private ViewComponent _prepareView = null;
        [SerializeField]
        private ViewComponent _gameView = null;
        [SerializeField]
        private ViewComponent _endGameView = null;
        [SerializeField]
        private CanvasGroup _answersGroup = null;        // Contains answer buttons
        [SerializeField]
        private Text[] _difficultyVisualTexts = null;    // Visual texts of difficulty
        [SerializeField]
        private Text[] _roundVisualTexts = null;         // Visual texts of rounds count

        // Components for Game
        [SerializeField]
        private Slider _timerSlider = null;
        [SerializeField]
        private Text _scoreText = null;
        [SerializeField]
        private Text _roundsText = null;
        [SerializeField]
        private Text _infoText = null;

        // Components for Summary Game
        [SerializeField]
        private Text _statsText = null;
        [SerializeField]
        private Text _statsScoreText = null;
        [SerializeField]
        private Image[] _statsPercentImages = null;
        [SerializeField]
        private Text _statsPercentText = null;
        [SerializeField]
        private Text _responseText = null;
        [SerializeField]
        private GameObject _reponseArea = null;
        [SerializeField]
        private GameObject _scoreArea = null;
        [SerializeField]
        private GameObject _roundsArea = null;
        [SerializeField]
        private GameObject _timerArea = null;
        [SerializeField]
        private Text _timerText = null;

        #endregion

        #region Vars

        // API result
        private bool _isDisposed = false;
        /// <summary>
        /// Titles of every accepted video, added in the same order as the videos list. BuildMatch
        /// removes picked videos from that list but never trims this one, so wrong answers can use
        /// any title.
        /// </summary>
        private List<string> _availableVideosName = null;

        // Modeling the questions, responses, rounds ..
        private List<Round> _allRounds;
        /// <summary>
        /// One button per answer of the current difficulty, created in BuildMatch. Button i shows
        /// shuffled choice i and reports i back, so its index is the value compared with the
        /// correct answer index.
        /// </summary>
        private List<BlindTestAnswerButtonComponent> _answersButtons;

        // Configures type game, difficulty and number of rounds
        private GameModeEnum _gameMode;
        /// <summary>
        /// -1 means no answer yet. NewRound resets it when a round starts, and its wait loop ends
        /// as soon as SetResponse or Answer writes any other value.
        /// </summary>
        private int _answerChoice;
        /// <summary>
        /// Index into GameLevels, cycled 0, 1, 2, 0 by ChangeDifficulty.
        /// </summary>
        private int _indexDifficulty;
        /// <summary>
        /// Rounds requested for Classic and Zen, from 10 to 100 in steps of 10. For Marathon and
        /// Survival the round count is every accepted video instead.
        /// </summary>
        private int _roundsChoseByUser;
        /// <summary>
        /// Resting anchored position of the answer group. NewRound slides the group from y = -1080
        /// back to this point each round.
        /// </summary>
        private Vector2 _destinationResponses;
        /// <summary>
        /// Position in Effects for the next round; GetNextEffect advances and wraps it.
        /// </summary>
        private int _effectIndex;

        // Survival infos
        private Stopwatch _timerSurvival;
        /// <summary>
        /// Survival time budget in seconds. It starts at the level's StartTimeLimitSurvival and is
        /// compared with _timerSurvival, which only runs while a round waits for an answer.
        /// </summary>
        private int _timerLimit;
        /// <summary>
        /// Whole-second value Update showed on the previous frame; a change triggers the timer text
        /// pop.
        /// </summary>
        private int _lastTimeLeft;

        // Stats
        private GameStatistics _gameStats;

        // Anims list for clear when we go to mainMenu
        private List<Anim> _animsGame;

        #endregion

        /// <summary>
        /// Per-difficulty settings, indexed by _indexDifficulty. AnswersCount also sets how many
        /// answer buttons exist, and Update binds six keys. AlterDuration / AlterCount is the
        /// spacing of effect steps, e.g. Easy 30 / 20 = 1.5 s.
        /// </summary>
        private GameLevel[] GameLevels =
        {
            new GameLevel
            {
                // Name is also a localization key, translated for the menu labels and the stats
                // text.
                Name = "GameMode.Easy",
                RoundDuration = 30.0f,
                AnswersCount = 2,
                AlterDuration = 30.0f,
                AlterCount = 20,
                StartTimeLimitSurvival = 60,
                TimeLimitBonusSurvival = 15,
                PenaltyTimeSurvival = 2,
                Multiplier = 1f
            },
            new GameLevel
            {
                Name = "GameMode.Normal",
                RoundDuration = 20.0f,
                AnswersCount = 4,
                AlterDuration = 20.0f,
                AlterCount = 20,
                StartTimeLimitSurvival = 40,
                TimeLimitBonusSurvival = 15,
                PenaltyTimeSurvival = 3,
                Multiplier = 2f
            },
            new GameLevel
            {
                Name = "GameMode.Hard",
                RoundDuration = 15.0f,
                AnswersCount = 6,
                AlterDuration = 15.0f,
                AlterCount = 20,
                StartTimeLimitSurvival = 20,
                TimeLimitBonusSurvival = 10,
                PenaltyTimeSurvival = 5,
                Multiplier = 3f
            }
        };

        // Card pictures effects
        private string[] Effects =
        {
            "TriangleMosaic",
            "Pixel"
        };

        // Game properties
        public const float EndRoundDuration = 2.0f;

        /// <summary>
        /// Sets the defaults to Easy and 10 rounds, shows the main menu, then fades the whole
        /// component in over one second.
        /// </summary>
        void Start()
        {
            // Created here, before any menu action, so ClearAnimsAndStopCoroutines can iterate it
            // even when a game is cancelled from the prepare screen.
            _animsGame = new List<Anim>();

            _timerSlider.gameObject.SetActive(false);

            // Default game level
            _indexDifficulty = 0;
            _roundsChoseByUser = 10;

            GoToMainMenu();

            _canvasGroup = GetComponent<CanvasGroup>();
            // Starts fully transparent; the Anim below drives alpha with its progress p from 0 to
            // 1.
            _canvasGroup.alpha = 0f;
            // This fade is not added to _animsGame, so clearing game animations leaves it alone.
            Anim fadeIn = gameObject.AddComponent<Anim>();
            fadeIn.Duration = 1;
            fadeIn.OnProgress += p =>
            {
                _canvasGroup.alpha = p;
            };
            // Fills the difficulty and round labels with the defaults set above.
            UpdateVisuals();
        }

        /// <summary>
        /// Lets another coroutine wait until this component is destroyed. It yields one frame at a
        /// time until OnDestroy sets _isDisposed, for example after CancelFromMainMenu.
        /// </summary>
        public IEnumerator WaitForClose()
        {
            while (!_isDisposed)
            {
                yield return null;
            }
        }

        void OnDestroy()
        {
            _isDisposed = true;
        }

        /// <summary>
        /// Casts the int to GameModeEnum. A value outside the four handled modes leaves every
        /// submenu hidden, since the menu canvas is already disabled.
        /// </summary>
        public void SetGame(int gameMode)
        {
            // Captured before a round moves the answer group, so later slide-ins end at the layout
            // position.
            _destinationResponses = _answersGroup.GetComponent<RectTransform>().anchoredPosition;

            // Disable all menues !
            _menuCanvas.enabled = false;

            _gameMode = (GameModeEnum)gameMode;
            switch (_gameMode)
            {
                case GameModeEnum.Classic:
                case GameModeEnum.Zen:
                    // Display classicOrZenMenu
                    _classicOrZenMenuView.FocusIn();
                    _classicOrZenMenuCanvas.enabled = true;
                    break;

                case GameModeEnum.Marathon:
                case GameModeEnum.Survival:
                    // Display survivalOrMarathonMenu
                    _survivalOrMarathonMenuView.FocusIn();
                    _survivalOrMarathonMenuCanvas.enabled = true;
                    break;
            }
        }

        /// <summary>
        /// Hides every menu canvas and shows the prepare screen while loading runs. The coroutine
        /// runs on this component, so StopAllCoroutines in CancelFromPrepare or EndGame stops it.
        /// </summary>
        public void StartGame()
        {
            _mainMenuCanvas.enabled = false;
            _menuCanvas.enabled = false;
            _classicOrZenMenuCanvas.enabled = false;
            _survivalOrMarathonMenuCanvas.enabled = false;

            _prepareCanvas.enabled = true;
            _gameCanvas.enabled = false;

            _prepareView.FocusIn();
            StartCoroutine(PrepareGameCoroutine());
        }

        /// <summary>
        /// Fetches the movie menu, then the TV show menu. It keeps buttons that have both a picture
        /// and a title, and checks that there are enough before building the match.
        /// </summary>
        private IEnumerator PrepareGameCoroutine()
        {
            // Liste des movies / tvShows
            var videos = new List<Button>();
            // Init statistics
            _gameStats = new GameStatistics();

            // Reset for every game so a replay starts from zero. It is filled in step with videos,
            // so each title matches a kept button.
            _availableVideosName = new List<string>();

            MenuResult moviesResult = null;
            MenuResult tvShowsResult = null;

            // Get Results
            yield return ZappitiClient.GetMenu(MenuName.Movies, MenuType.Show, ZappitiBusiness.Instance.IsParentalControlActive, r => moviesResult = r);
            // Both requests pass the current parental control flag, and each callback only stores
            // its result. A result that is null or not Success adds no videos.
            yield return ZappitiClient.GetMenu(MenuName.TVShows, MenuType.Show, ZappitiBusiness.Instance.IsParentalControlActive, r => tvShowsResult = r);

            if (moviesResult != null && moviesResult.ErrorCode == ErrorCode.Success)
            {
                if (moviesResult.Menu != null && moviesResult.Menu.Buttons != null && moviesResult.Menu.Buttons.Any())
                {
                    foreach (Button button in moviesResult.Menu.Buttons)
                    {
                        // Movie & Special title : The picture of list are not permited !
                        if (button.Type == ButtonType.PosterCoverUrlFoldable || button.Type == ButtonType.PosterCoverUrlFoldableSelected)
                        {
                            // Backgrounds and description are mandatory !
                            if (!string.IsNullOrEmpty(button.Background) && !string.IsNullOrEmpty(button.Text))
                            {
                                // The title goes into both lists: videos feeds round picks, and
                                // the names feed the wrong-answer pool.
                                videos.Add(button);
                                _availableVideosName.Add(button.Text);
                            }
                        }
                    }
                }
            }

            if (tvShowsResult != null && tvShowsResult.ErrorCode == ErrorCode.Success)
            {
                if (tvShowsResult.Menu != null && tvShowsResult.Menu.Buttons != null && tvShowsResult.Menu.Buttons.Any())
                {
                    foreach (Button button in tvShowsResult.Menu.Buttons)
                    {

                        // TVShow title is special.
                        if (button.Type != ButtonType.RoundCoverUrlFoldable) continue;

                        // Backgrounds and description are mandatory !
                        if (!string.IsNullOrEmpty(button.Background) && !string.IsNullOrEmpty(button.Text))
                        {
                            videos.Add(button);
                            _availableVideosName.Add(button.Text);
                        }
                    }
                }
            }

            // Do the minimum rounds to play
            if (videos.Count < (_gameMode == GameModeEnum.Classic || _gameMode == GameModeEnum.Zen ? _roundsChoseByUser : GameLevels[_indexDifficulty].AnswersCount))
            {
                // Go to main menuu
                NotifierHelper.Show("BlindTestPicture.NotEnoughVideos", NotificationType.Error);
                // Classic and Zen need one video per requested round. Marathon and Survival only
                // need enough titles to fill one round's answers, e.g. 4 on Normal. With fewer,
                // the player gets an error and returns to the menu.
                GoToMainMenu();
                yield break;
            }

            // Runs the whole match inline, so this coroutine finishes only after EndGame.
            yield return BuildMatch(videos);
        }

        #region NewMatch

        /// <summary>
        /// Draws rounds without replacement from videos. Each round gets the picked title plus
        /// AnswersCount - 1 distinct wrong titles. The method then spawns the answer buttons, plays
        /// the match and ends it. The videos list is consumed, because each pick is removed.
        /// </summary>
        private IEnumerator BuildMatch(List<Button> videos)
        {
            _allRounds = new List<Round>();
            // RealTotalRounds counts every accepted video and TotalRounds holds the user's choice.
            // The loop below uses the first for Marathon and Survival and the second for Classic
            // and Zen.
            _gameStats.RealTotalRounds = videos.Count;
            _gameStats.TotalRounds = _roundsChoseByUser;
            for (var k = 0; k < (_gameMode == GameModeEnum.Marathon || _gameMode == GameModeEnum.Survival ? _gameStats.RealTotalRounds : _gameStats.TotalRounds); k++)
            {
                Round round = new Round();
                // The int overload of Random.Range excludes the upper bound, so this is a valid
                // index while videos is not empty.
                int randomPick = UnityEngine.Random.Range(0, videos.Count);
                Button video = videos[randomPick];
                round.CorrectAnswer = video.Text;
                // Hash holds the button's Background value; NewRound uses it to load the picture
                // and as the background image key.
                round.Hash = video.Background;

                List<string> answers = new List<string>();
                for (var i = 0; i < GameLevels[_indexDifficulty].AnswersCount - 1; i++)
                {
                    // Titles equal to the correct one are excluded, so the correct title never
                    // appears twice, even when two videos share a title.
                    var otherChoices = _availableVideosName.Where(j => j != round.CorrectAnswer).ToArray();
                    var otherAnswer = otherChoices[UnityEngine.Random.Range(0, otherChoices.Length)];

                    // A title already drawn is redrawn by undoing the increment, which keeps the
                    // wrong answers distinct.
                    if (answers.Any(j => j == otherAnswer))
                    {
                        --i;
                        continue;
                    }

                    answers.Add(otherAnswer);
                }

                round.Answers = answers.ToArray();

                _allRounds.Add(round);

                // Removing the pick limits each video to a single round.
                videos.RemoveAt(randomPick);

                // Leaves the loop once every video has been used.
                if (!videos.Any())
                {
                    break;
                }
            }

            // Generate Reponses Button
            _answersButtons = new List<BlindTestAnswerButtonComponent>();
            // Instantiates one prefab from Resources per answer under the answer group. Each
            // button's OnReponse calls SetResponse, and ClearResponsesButtons later unsubscribes
            // and destroys them.
            for (var i = 0; i < GameLevels[_indexDifficulty].AnswersCount; i++)
            {
                var goAnswer = Instantiate(Resources.Load("ContextualViews/Games/AnswerButton"),
                    _answersGroup.transform) as GameObject;
                var answerButtonComponent = goAnswer.GetComponent<BlindTestAnswerButtonComponent>();
                answerButtonComponent.OnReponse += SetResponse;
                _answersButtons.Add(answerButtonComponent);
            }

            // Runs after all buttons exist, because each link points at a neighbouring button.
            ApplyDynamicNavigation();

            // NewMatch returns when the rounds run out, when Survival time ends, or when Marathon
            // records a bad answer; EndGame then shows the results.
            yield return NewMatch();

            EndGame();
        }

        /// <summary>
        /// Treats the buttons as two rows of Count / 2: left and right step by one index, up and
        /// down by Count / 2. With 6 buttons rows = 3, so button 4 gets left 3, right 5, up 1 and
        /// no down.
        /// </summary>
        private void ApplyDynamicNavigation()
        {
            // These are always 0 and Count - 1.
            var answerMinIndex = _answersButtons.IndexOf(_answersButtons.First());
            var answerMaxIndex = _answersButtons.IndexOf(_answersButtons.Last());
            int rows = _answersButtons.Count / 2;

            for (var i = 0; i < _answersButtons.Count; i++)
            {
                var dynamicNavigation = _answersButtons[i].GetComponent<DynamicNavigation>();
                if ((i - 1) >= answerMinIndex)
                {
                    dynamicNavigation.OnLeft.Add(_answersButtons[(i - 1)].GetComponent<Selectable>());
                }
                if ((i + 1) <= answerMaxIndex)
                { 
                    dynamicNavigation.OnRight.Add(_answersButtons[(i + 1)].GetComponent<Selectable>());
                }
                if ((i - rows) >= answerMinIndex)
                {
                    dynamicNavigation.OnTop.Add(_answersButtons[(i - rows)].GetComponent<Selectable>());
                }
                if ((i + rows) <= answerMaxIndex)
                {
                    dynamicNavigation.OnDown.Add(_answersButtons[(i + rows)].GetComponent<Selectable>());
                }
            }
        }

        /// <summary>
        /// Starts the statistics clock, resets the score, sets which HUD areas the mode shows, then
        /// plays the rounds in order until one of the mode's end conditions breaks the loop.
        /// </summary>
        private IEnumerator NewMatch()
        {
            _gameStats.StartGame();
            _gameStats.Score = 0;
            _scoreText.text = string.Format("{0} : {1}", LocalizationComponent.TranslateText("Game.Score"), _gameStats.Score);
            if (_gameMode == GameModeEnum.Survival)
            {
                // Start Survival Timer
                _timerSurvival = Stopwatch.StartNew();
                // Stopping at once leaves the stopwatch at zero and paused. NewRound resumes it
                // only while a round waits for an answer, so loading and result pauses add no
                // Survival time.
                _timerSurvival.Stop();
                _timerLimit = GameLevels[_indexDifficulty].StartTimeLimitSurvival;
            }

            _scoreArea.SetActive(_gameMode != GameModeEnum.Zen);
            _timerArea.SetActive(_gameMode == GameModeEnum.Survival);
            _roundsArea.SetActive(_gameMode == GameModeEnum.Classic || _gameMode == GameModeEnum.Zen);

            _menuCanvas.enabled = false;
            _prepareCanvas.enabled = false;
            _gameCanvas.enabled = true;
            // Only alpha changes; EndGame sets it back to 1.
            _background.color = new Color(_background.color.r, _background.color.g, _background.color.b, 0f);

            _gameView.FocusIn();

            foreach (var round in _allRounds)
            {
                // IndexOf gives the 1-based position, e.g. "3/10". Every round is a separate
                // object, so the lookup finds the current one.
                _roundsText.text = string.Format("{0}/{1}", _allRounds.IndexOf(round) + 1, _allRounds.Count);
                yield return NewRound(round);

                if (_gameMode == GameModeEnum.Survival)
                {
                    // Survival ends when the ceiling of the remaining seconds reaches 0. With a 40
                    // s limit and 39.2 s elapsed, Ceil(0.8) = 1, so play continues.
                    if (Mathf.CeilToInt(_timerLimit - (float) _timerSurvival.Elapsed.TotalSeconds) <= 0)
                        break;
                }
                // A timeout also counts as a bad answer, so Marathon stops after the first round
                // that is not answered correctly.
                if (_gameMode == GameModeEnum.Marathon && _gameStats.BadAnswers != 0)
                    break;
            }
        }

        /// <summary>
        /// Loads the round picture and shows the shuffled choices. It then waits for an answer, for
        /// the round timeout or for Survival expiry, updates the statistics and shows the right
        /// answer.
        /// </summary>
        private IEnumerator NewRound(Round round)
        {
            // Reset answer value
            _answerChoice = -1;

            // Hide answer panel
            _answersGroup.interactable = false;
            _answersGroup.alpha = 0f;
            _reponseArea.SetActive(false);

            var timer = new Stopwatch();

            #region Display BackgroundImage

            Sprite background = null;
            yield return StartCoroutine(ZappitiBusiness.Instance.GetSprite(round.Hash, PictureTypeEnum.Background, 1920, 1080, result => background = result));
            // If the picture cannot be loaded, the round is skipped: no clock runs, and no
            // statistics or score change.
            if (background == null) yield break;

            // The clocks start only once the picture is ready, so loading time counts neither
            // against the round nor against Survival.
            if (_gameMode == GameModeEnum.Survival) _timerSurvival.Start();
            timer.Start();

            // Effects alternate from round to round; the material is applied before the image.
            ZappitiController.Instance.BackgroundManager.SetQuizzMaterial(GetNextEffect());
            ZappitiController.Instance.BackgroundManager.SetImage(round.Hash, background);

            #endregion

            // Choices are the wrong answers plus the correct one. ShuffleList empties the list it
            // receives, so only its return value is used.
            var choices = round.Answers.ToList();
            choices.Add(round.CorrectAnswer);
            choices = ShuffleList(choices);

            // Wrong answers never equal the correct title, so this finds its single position after
            // the shuffle; a press must match this index.
            var goodAnswerIndex =
                choices.ToList().IndexOf(choices.Where(i => i == round.CorrectAnswer).FirstOrDefault());

            // Apply response text (text displayed in buttons)
            for (var i = 0; i < choices.Count; i++) {
                // choices.Count equals AnswersCount, which is the number of buttons BuildMatch
                // created. Each button is told to report its own index.
                _answersButtons[i].SetResponseValue(i);
                _answersButtons[i].SetText(choices[i]);
            }

            // Zen puts the slider at grid row 10, other modes at 7; Recalculate applies the
            // change.
            _timerSlider.GetComponent<LayoutGridElement>().RelativePosition.y = _gameMode == GameModeEnum.Zen ? 10 : 7;
            _timerSlider.GetComponent<LayoutGridElement>().Recalculate();
            _timerSlider.gameObject.SetActive(true);

            // Animation

            if (_gameMode != GameModeEnum.Zen)
            {
                // The answers start below the screen at y = -1080 and slide up to
                // _destinationResponses over 0.5 s on an ease-in-out curve while fading in.
                // OnFinish sets the final alpha and position exactly.
                _answersGroup.GetComponent<RectTransform>().anchoredPosition = new Vector2(_destinationResponses.x, -1080);
                Anim animOpacity = _answersGroup.gameObject.AddComponent<Anim>();
                animOpacity.Duration = 0.5f;
                animOpacity.OnProgress += p =>
                {
                    _answersGroup.alpha = p;
                    _answersGroup.GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(new Vector2(_destinationResponses.x, -1080), _destinationResponses,
                        AnimationCurve.EaseInOut(0f, 0f, 1f, 1f).Evaluate(p));
                };
                animOpacity.OnFinish += () => {
                    _answersGroup.alpha = 1f;
                    _answersGroup.GetComponent<RectTransform>().anchoredPosition = _destinationResponses;
                };
                // The buttons can be clicked at once, while still sliding. In Zen the group stays
                // hidden and not interactable, and SetResponse ignores input, so keys and buttons
                // do not end the round.
                _answersGroup.interactable = true;
                _animsGame.Add(animOpacity);
            }
            // The slider drains from 1 to 0 over RoundDuration.
            AnimateTimerSlider();
            // Enable alteration
            var alterationImageCoroutine = StartCoroutine(AlterImageCoroutine());

            // Wait for answer, Round finish or Survival End Time
            while (_answerChoice == -1 && timer.Elapsed.Seconds < GameLevels[_indexDifficulty].RoundDuration)
            {
                // Checked once per frame. The Survival check can end a round part-way when the
                // shared budget runs out.
                yield return null;
                if (_gameMode == GameModeEnum.Survival && Mathf.CeilToInt(_timerLimit - (float)_timerSurvival.Elapsed.TotalSeconds) <= 0)
                    break;
            }

            // Stop alteration
            StopCoroutine(alterationImageCoroutine);

            // Pausing here keeps the answer display out of Survival time.
            if (_gameMode == GameModeEnum.Survival) _timerSurvival.Stop();

            // Clears the effect state that AlterImageCoroutine left when it was stopped part-way.
            ZappitiController.Instance.BackgroundManager.ResetMaterials();

            _answersGroup.interactable = false;
            _timerSlider.gameObject.SetActive(false);

            // A timeout leaves _answerChoice at -1, which never equals a valid index, so it is
            // scored as a bad answer.
            if (_answerChoice == goodAnswerIndex) {
                // Good answer
                float score = (GameLevels[_indexDifficulty].RoundDuration - timer.Elapsed.Seconds) * GameLevels[_indexDifficulty].Multiplier;
                // Example on Normal, answered after 12 elapsed seconds: (20 - 12) * 2 = 16. With
                // 37 videos, 37 / 10 is integer division and adds 3, so the total is 19, rounded
                // up by CeilToInt.
                score += _gameStats.RealTotalRounds / 10;
                _gameStats.Score += Mathf.CeilToInt(score);
                // The bonus is added in every mode, but _timerLimit is only read in Survival.
                _timerLimit += GameLevels[_indexDifficulty].TimeLimitBonusSurvival;
                _gameStats.GoodAnswers++;
                _gameStats.AddGoodCombo();
            } else {
                // Bad answer
                if (_answerChoice != -1 && _gameMode == GameModeEnum.Survival) _timerLimit -= GameLevels[_indexDifficulty].PenaltyTimeSurvival;
                // Wrong clicks and timeouts both land here and reset the streak. Only a wrong
                // click in Survival also cost time above.
                _gameStats.BadAnswers++;
                _gameStats.ResetGoodCombo();
            }

            // Display right answer
            ShowAnswer(goodAnswerIndex, _answerChoice);
            // Waits 0.5 s longer than the 2 s blink in ShowAnswer, so the highlight ends before
            // the next round. This uses real time, so Time.timeScale has no effect.
            yield return new WaitForSecondsRealtime(EndRoundDuration + 0.5f);
        }

        /// <summary>
        /// Returns the current effect, then advances and wraps after the last: TriangleMosaic,
        /// Pixel, TriangleMosaic, and so on.
        /// </summary>
        private string GetNextEffect()
        {
            string result = Effects[_effectIndex];
            _effectIndex = _effectIndex == Effects.Length - 1 ? 0 : _effectIndex + 1;
            return result;
        }

        /// <summary>
        /// Zen only reveals the correct title as text. Other modes refresh the score and blink the
        /// correct button green for EndRoundDuration, and blink the chosen button red when the
        /// player picked another one.
        /// </summary>
        private void ShowAnswer(int goodAnswerIndex, int userAnswerIndex)
        {
            if (_gameMode == GameModeEnum.Zen)
            {
                _reponseArea.SetActive(true);
                _responseText.text = _answersButtons[goodAnswerIndex].GetText();
                return;
            }

            _scoreText.text = string.Format("{0}: {1}", LocalizationComponent.TranslateText("Game.Score"), _gameStats.Score);

            // Save Color
            var oldColor = _answersButtons[goodAnswerIndex].GetImage().color;
            // Only the correct button's color is read; OnFinish sets both highlighted buttons to
            // this saved color.
            Anim blink = _answersButtons[goodAnswerIndex].GetImage().gameObject.AddComponent<Anim>();
            blink.Duration = EndRoundDuration; // Timer before next picture or end game
            blink.OnProgress += p =>
            {
                // PingPong(p * 10, 1) swings 0, 1, 0 five times over the blink; at p = 0.15 the
                // input is 1.5, which folds to 0.5.
                _answersButtons[goodAnswerIndex].GetImage().color = new Color(0, Mathf.PingPong(p * 10, 1), 0, 1);
                if (userAnswerIndex != -1 && userAnswerIndex != goodAnswerIndex)
                {
                    _answersButtons[userAnswerIndex].GetImage().color = new Color(Mathf.PingPong(p * 10, 1), 0, 0, 1);
                }
            };
            blink.OnFinish += () =>
            {
                _answersButtons[goodAnswerIndex].GetImage().color = oldColor;

                if (userAnswerIndex != -1 && userAnswerIndex != goodAnswerIndex)
                {
                    _answersButtons[userAnswerIndex].GetImage().color = oldColor;
                }
            };
        }

        /// <summary>
        /// Adds a new Anim each round and stores it in _animsGame, so a cancelled game destroys it.
        /// </summary>
        private void AnimateTimerSlider()
        {
            var countDown = _timerSlider.gameObject.AddComponent<Anim>();
            countDown.Duration = GameLevels[_indexDifficulty].RoundDuration;
            countDown.OnProgress += p =>
            {
                _timerSlider.value = (1 - p);
            };
            _animsGame.Add(countDown);
        }

        /// <summary>
        /// Moves randomly chosen elements from inputList into a new list until the input is empty,
        /// which gives a uniformly random order; the caller's list ends up empty.
        /// </summary>
        private List<E> ShuffleList<E>(List<E> inputList)
        {
            var randomList = new List<E>();

            var r = new System.Random();
            var randomIndex = 0;
            while (inputList.Count > 0)
            {
                randomIndex = r.Next(0, inputList.Count);
                randomList.Add(inputList[randomIndex]);
                inputList.RemoveAt(randomIndex);
            }

            return randomList;
        }

        /// <summary>
        /// message is a localization key and is translated before it is shown.
        /// </summary>
        public void SetInfo(string message)
        {
            _infoText.text = LocalizationComponent.TranslateText(message);
        }

        /// <summary>
        /// Lowers the effect factor in AlterCount steps spaced AlterDuration / AlterCount seconds
        /// apart. On Easy that is 20 steps of 1.5 s: 1.0, 0.95, down to 0.10, and the last step
        /// resets the materials.
        /// </summary>
        private IEnumerator AlterImageCoroutine()
        {
            int count = GameLevels[_indexDifficulty].AlterCount;

            for (int i = 0; i < count; i++)
            {
                if (i < count - 1)
                {
                    ZappitiController.Instance.BackgroundManager.SetFactorEffect(1f - ((float)i / count));
                }
                else
                {
                    ZappitiController.Instance.BackgroundManager.ResetMaterials();
                }

                yield return new WaitForSecondsRealtime(GameLevels[_indexDifficulty].AlterDuration / count);
            }
        }

        #endregion

        #region Action callbacks

        /// <summary>
        /// Shows only the main menu and hides every other canvas, including the results.
        /// </summary>
        public void GoToMainMenu()
        {
            _mainMenuCanvas.enabled = true;
            _menuCanvas.enabled = true;
            _classicOrZenMenuCanvas.enabled = false;
            _survivalOrMarathonMenuCanvas.enabled = false;
            _prepareCanvas.enabled = false;
            _gameCanvas.enabled = false;
            _endGameCanvas.enabled = false;

            _mainMenuView.FocusIn();
        }

        /// <summary>
        /// Destroying the object runs OnDestroy, which releases any WaitForClose caller.
        /// </summary>
        public void CancelFromMainMenu()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// EndGame stops all coroutines, including the match that is still running, so BuildMatch
        /// never reaches its own EndGame call.
        /// </summary>
        public void CancelFromGame()
        {
            EndGame();
        }

        /// <summary>
        /// Leaves during loading without showing statistics. ClearResponsesButtons returns early
        /// when no button list exists yet.
        /// </summary>
        public void CancelFromPrepare()
        {
            ClearAnimsAndStopCoroutines();
            ClearResponsesButtons();
            ResetBackgroundImageAndEffect();

            GoToMainMenu();
        }

        /// <summary>
        /// Stops the statistics clock and adds the Survival bonus. It then removes animations,
        /// coroutines, buttons and picture effects, and shows the results, or returns to the menu
        /// in Zen.
        /// </summary>
        private void EndGame()
        {
            _gameStats.EndGame();
            if (_gameMode == GameModeEnum.Survival) {
                // The cast applies to TotalSeconds before the multiplication: 95.7 s gives 95 * 10
                // = 950 points.
                _gameStats.Score += (int) _gameStats.GameDuration.TotalSeconds * 10;
            }

            _endGameView.FocusIn();

            _background.color = new Color(_background.color.r, _background.color.g, _background.color.b, 1f);

            // Runs before the canvases switch, so no round coroutine keeps driving the picture or
            // _answerChoice afterwards.
            ClearAnimsAndStopCoroutines();
            ClearResponsesButtons();
            ResetBackgroundImageAndEffect();

            // Dismiss end of game if zen mode
            if (_gameMode == GameModeEnum.Zen)
            {
                GoToMainMenu();
                return;
            }

            _gameCanvas.enabled = false;
            _endGameCanvas.enabled = true;

            GenerateStatsText();
            AnimateStatsCircularModule();
        }

        /// <summary>
        /// Restores the default materials and the theme background sprite from Resources, replacing
        /// the last quiz picture.
        /// </summary>
        private static void ResetBackgroundImageAndEffect()
        {
            ZappitiController.Instance.BackgroundManager.ResetMaterials();
            var background = ZappitiBusiness.Instance.GetSpriteFromResource("component/Themes/Background/backgroundNew");
            ZappitiController.Instance.BackgroundManager.SetImage(background.name, background);
        }

        /// <summary>
        /// Unsubscribes before destroying each button, then empties the list; BuildMatch creates a
        /// new list for the next game.
        /// </summary>
        private void ClearResponsesButtons()
        {
            if (_answersButtons == null) return;
            foreach (var answerButton in _answersButtons)
            {
                answerButton.OnReponse -= SetResponse;
                Destroy(answerButton.gameObject);
            }
            _answersButtons.Clear();
        }

        /// <summary>
        /// Destroys the stored Anim components, skipping entries Unity has already destroyed. It
        /// then stops every coroutine on this component, including the prepare and match chain.
        /// </summary>
        private void ClearAnimsAndStopCoroutines()
        {
            foreach (var anim in _animsGame)
            {
                if (anim != null)
                    Destroy(anim);
            }
            _animsGame.Clear();

            // Stop all jobs
            StopAllCoroutines();
        }

        /// <summary>
        /// Over 2 s with ease-in-out, fills every percent image to the good-answer ratio. It shows
        /// the first image's fill as a rounded-up percentage while the text grows from 0.5 to 1
        /// scale.
        /// </summary>
        private void AnimateStatsCircularModule()
        {
            var score = _statsPercentText.gameObject.AddComponent<Anim>();
            score.Duration = 2;
            score.OnProgress += p =>
            {
                foreach (var image in _statsPercentImages)
                {
                    image.fillAmount = Mathf.Lerp(0, EvaluateRatioGoodResponses(), AnimationCurve.EaseInOut(0f, 0f, 1f, 1f).Evaluate(p));
                }
                _statsPercentText.text = string.Format("{0}%", Mathf.CeilToInt(_statsPercentImages.First().fillAmount * 100));
                _statsPercentText.transform.localScale = Vector3.Lerp(Vector3.one * 0.5f, Vector3.one, AnimationCurve.EaseInOut(0f, 0f, 1f, 1f).Evaluate(p));
            };
        }
        #endregion

        #region Generate Stats

        /// <summary>
        /// Marathon divides by all accepted videos, Survival by the rounds actually played (0 when
        /// none were played), and Classic and Zen by the chosen count. Survival with 7 good answers
        /// out of 9 played gives about 0.78.
        /// </summary>
        private float EvaluateRatioGoodResponses()
        {
            // Fill amount
            if (_gameMode == GameModeEnum.Marathon)
            {
                return (float)_gameStats.GoodAnswers / (float)_gameStats.RealTotalRounds;
            }

            if (_gameMode == GameModeEnum.Survival)
            {
                if (_gameStats.RoundsPlayed == 0)
                    return 0;
                return (float)_gameStats.GoodAnswers / (float)_gameStats.RoundsPlayed;
            }

            return (float)_gameStats.GoodAnswers / (float)_gameStats.TotalRounds;
        }

        /// <summary>
        /// Builds the rich-text summary: mode and difficulty, rounds played over the mode's total,
        /// time, and the best streak for Classic and Survival. The mode name is translated through
        /// a "GameMode." key built from the enum name.
        /// </summary>
        private void GenerateStatsText() { 

            _statsText.text = "<b>" + LocalizationComponent.TranslateText("Game.GameMode") + " :</b> " +
                LocalizationComponent.TranslateText("GameMode." + _gameMode) + " - " +
                LocalizationComponent.TranslateText(GameLevels[_indexDifficulty].Name) + "\n\n";
            _statsText.text += string.Format("<b>{0} :</b> {1} / {2}\n", LocalizationComponent.TranslateText("Game.Rounds"), _gameStats.RoundsPlayed, _gameMode == GameModeEnum.Survival || _gameMode == GameModeEnum.Marathon ? _gameStats.RealTotalRounds : _gameStats.TotalRounds);
            _statsScoreText.text = _gameStats.Score.ToString();
            _statsText.text += "<b>" + LocalizationComponent.TranslateText(_gameMode == GameModeEnum.Survival ? "Game.SurvivalTime" : "Game.Time") + " :</b> " + GetGameTime() + "\n";
            if (_gameMode == GameModeEnum.Classic || _gameMode == GameModeEnum.Survival)
                _statsText.text += string.Format("<b>{0} :</b> {1}\n", LocalizationComponent.TranslateText("Game.GoodAnswersStreak"), _gameStats.BestComboGood);
        }

        private string GetGameTime()
        {
            // Whole minutes plus the seconds component, with translated unit words: 125 s shows 2
            // minutes and 5 seconds.
            return string.Format("{0} {1} {2} {3}", (int)_gameStats.GameDuration.TotalMinutes, LocalizationComponent.TranslateText("Game.Minutes"), _gameStats.GameDuration.Seconds, LocalizationComponent.TranslateText("Game.Seconds"));
        }
        #endregion

        #region Controls

        /// <summary>
        /// Writes the choice as given; SetResponse is the path that clamps the value and ignores
        /// Zen.
        /// </summary>
        public void Answer(int answerChoice)
        {
            _answerChoice = answerChoice;
        }

        public void ChangeDifficulty()
        {
            // Cycles Easy, Normal, Hard; 2 is the last GameLevels index.
            _indexDifficulty = _indexDifficulty == 2 ? 0 : _indexDifficulty + 1;
            UpdateVisuals();
        }

        public void ChangeRoundsCount()
        {
            // Steps through 10, 20, up to 100, then wraps back to 10.
            _roundsChoseByUser = _roundsChoseByUser == 100 ? 10 : _roundsChoseByUser + 10;
            UpdateVisuals();
        }

        private void UpdateVisuals()
        {
            foreach (var text in _difficultyVisualTexts)
            {
                text.text = LocalizationComponent.TranslateText("Game.Difficulty") + " : " + LocalizationComponent.TranslateText(GameLevels[_indexDifficulty].Name);
            }
            foreach (var text in _roundVisualTexts)
            {
                text.text = string.Format("{0} : {1}", LocalizationComponent.TranslateText("Game.Rounds"), _roundsChoseByUser);
            }

        }

        /// <summary>
        /// Number keys 1 to 6 map to answer indexes 0 to 5 through SetResponse. A key pressed
        /// outside a round still sets _answerChoice, but NewRound resets it to -1 when each round
        /// starts.
        /// </summary>
        void Update()
        {
            // Manage responses controls
            if (Input.GetButtonUp(InputEnum.key_1.ToString())) SetResponse(0);
            if (Input.GetButtonUp(InputEnum.key_2.ToString())) SetResponse(1);
            if (Input.GetButtonUp(InputEnum.key_3.ToString())) SetResponse(2);
            if (Input.GetButtonUp(InputEnum.key_4.ToString())) SetResponse(3);
            if (Input.GetButtonUp(InputEnum.key_5.ToString())) SetResponse(4);
            if (Input.GetButtonUp(InputEnum.key_6.ToString())) SetResponse(5);

            // Shows the remaining Survival seconds, clamped at 0. It enlarges the text to 1.5
            // times whenever the whole-second value changes and eases it back toward normal size.
            if (_gameMode == GameModeEnum.Survival && _timerSurvival != null)
            {
                int timeSurvival = Mathf.CeilToInt(_timerLimit - (float)_timerSurvival.Elapsed.TotalSeconds);
                _timerText.text = Mathf.Clamp((float) timeSurvival, 0f, float.PositiveInfinity).ToString();
                if (_lastTimeLeft != timeSurvival)
                    _timerText.transform.localScale = Vector3.one * 1.5f;
                _lastTimeLeft = timeSurvival;

                // Each frame closes deltaTime * 8 of the remaining gap, about 13% at 60 fps.
                _timerText.transform.localScale = Vector3.Lerp(_timerText.transform.localScale, Vector3.one, Time.deltaTime * 8);
            }
        }

        /// <summary>
        /// Ignored in Zen. Otherwise clamps into the current button range, so key 6 on Easy, which
        /// has 2 buttons, becomes index 1.
        /// </summary>
        public void SetResponse(int response)
        {
            if (_gameMode == GameModeEnum.Zen)
                return;

            _answerChoice = Mathf.Clamp(response, 0, GameLevels[_indexDifficulty].AnswersCount-1);
        }
        #endregion
    }
}
