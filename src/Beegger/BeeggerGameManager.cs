/*
 * Runs a Silverlight arcade game on top of the GameManager physics base class: it loads level
 * layouts from an XML file, shows menu pages through a PageManager, and spawns the player bee
 * sprite, screen edges, enemies, flower goals and billboard sprites into the shared sprite list.
 * The game loop updates every sprite, advances the on-screen clock while the game is running and
 * turns arrow keys into physics forces on the player. Sprites report goals, lost lives and
 * finished bonus screens back through one event handler, which drives scoring, level changes and
 * the switch to game over. init must be called once before any state change, and startGame must
 * run before any state that touches the player sprite.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Xml.Linq;
using FarseerGames.FarseerPhysics.Mathematics;
using SilverlightUtilLib;
using FarseerGames.FarseerPhysics.Enums;
using FarseerCollisionCategories = FarseerGames.FarseerPhysics.Enums.CollisionCategories;

namespace Beegger
{
    /// <summary>
    /// Game controller that owns the level list, the current level, the score and the clock, and
    /// switches between menu pages and the running game.
    /// </summary>
    public class BeeggerGameManager : GameManager
    {
        /// <summary>
        /// Bit flags for Farseer collision filtering; each sprite gets one category plus a mask of
        /// the categories it collides with, and the values are cast straight to the Farseer enum,
        /// so each must stay a distinct single bit.
        /// </summary>
        public enum CollisionCategories
        {
            Beegger=1,
            BeeggerEnemy = 1<<1,
            GameEdge = 1<<2,
            DyingBeegger = 1<<3,
            Billboard = 1<<4,

            // There are 32 available categories.
            // A category must be specified for every sprite, but it
            // can be cat0 which means don't collide

            NoCollide = 1<<30
        };

        /// <summary>
        /// Kinds of notification that sprites raise through gameEventHandler and that
        /// spriteEventHandler acts on.
        /// </summary>
        public enum EventType
        {
            LifeLost,
            GoalReached,
            Collision,
            BonusScreenFinished
        };

        /// <summary>
        /// Callback sprites use to report events to the manager; spriteEventHandler returns true
        /// for every event it handles.
        /// </summary>
        public delegate bool gameEventHandler(SpriteWithPhysics sender, EventType eventType);

        //If the goal region is put into beegger level coordinates then this constant is still useful.
        public const float XOffset = 75.0f;

        /// <summary>
        /// Screen or mode the game is in; Paused has no case in setGameState and is only assigned
        /// directly while the bonus screen shows, which stops the clock and keyboard control.
        /// </summary>
        public enum GameStates
        {
            Paused,
            Running,
            Intro,
            Instructions,
            GameOver,            
            SubmitScore,
            ShowHighScore,
        };

        /// <summary>
        /// Set by the constructor, so it refers to the most recently constructed manager.
        /// </summary>
        public static BeeggerGameManager Instance { get; set; }

        /// <summary>
        /// Maps an upper-case type token from the level XML to the sprite class to build; filled by
        /// the constructor before loadLevels reads any level.
        /// </summary>
        private Dictionary<String, Type> m_enemySpriteTypeMap = new Dictionary<string, Type>();
        private List<Level> m_levelList;
        /// <summary>
        /// One-based index into m_levelList; createLevel reads entry m_currentLevel - 1.
        /// </summary>
        private int m_currentLevel = 1;
        private PageManager m_pageManager;
        private ThePage m_gamePage;
        /// <summary>
        /// The menu page currently shown through m_pageManager, or null while the game itself is on
        /// screen.
        /// </summary>
        private UserControl m_activePage;

        /// <summary>
        /// True after a game starts and cleared once a score has been submitted, so each game can
        /// submit at most one score.
        /// </summary>
        private bool m_canSubmitScore;

        /// <summary>
        /// Running-time slice not yet added to m_totalElapsedTime; it is flushed into the total in
        /// chunks so the clock display is not redrawn every frame.
        /// </summary>
        private TimeSpan tempElapsedTime;
        private TimeSpan m_totalElapsedTime;

        private BeeggerSprite beeggerSprite;
        private FlowerGoalsSprite m_flowerGoalsSprite;

        /// <summary>
        /// Value of m_totalElapsedTime when the current level was built; calculateBonus measures
        /// the level's play time from here.
        /// </summary>
        private TimeSpan m_levelStartTime;

        private int m_gameScore;

        public Vector2 ScreenSize { get; set; }
     

        /// <summary>
        /// Parses a path attribute made of whitespace-separated points, each written as
        /// type:x,y:speed, so colons and commas are both separators; "type:10,20:3" splits into
        /// four parts and gives X 85, Y 20 and speed 3. A point with fewer than four or more than
        /// five parts throws, and a fifth part is accepted but ignored.
        /// </summary>
        private void parsePathData(String pathDataStr, ref Level.Path pathData)
        {
            Char[] spaceNewLine = { ' ', '\n' };
         
            // Two separators in a row, or a leading or trailing one, yield an empty token, which
            // splits into a single part and fails the length check below.
            String[] pathDataArray = pathDataStr.Split(spaceNewLine);

            Char[] colon = { ':',',' };
            foreach (String pos in pathDataArray)
            {
                String[] posArray = pos.Split(colon);

                if ((posArray.Length) < 4 || (posArray.Length > 5))
                {
                    throw new Exception("Ilegal Point in level data: " + pos + ":" + pathDataStr);
                }

                Level.Path.PosData posData = new Level.Path.PosData();
                posData.type = Level.Path.PosData.stringToType(posArray[0]);
                posData.X = float.Parse(posArray[1]) + XOffset;
                posData.Y = float.Parse(posArray[2]);
                posData.speed = float.Parse(posArray[3]);

                pathData.posList.Add(posData);
            }
        }

        /// <summary>
        /// Reads every Level element of Data/LevelData.xml into m_levelList in document order; the
        /// Number attribute is stored but createLevel picks levels by list position, not by that
        /// number. Any failure is shown in a message box and then rethrown, so init does not finish
        /// on bad data.
        /// </summary>
        private void loadLevels()
        {
            try
            {
                XDocument xmlData = XDocument.Load("Data/LevelData.xml");

                var levels = from levelXML in xmlData.Descendants("Level")
                                 select levelXML;

                // A fresh list replaces any earlier one, so calling this again reloads all levels
                // rather than appending to them.
                m_levelList = new List<Level>();

                foreach (var levelXML in levels)
                {
                    Level level = new Level();

                    level.Name = ((string)levelXML.Element("Name"));
                    // The explicit int and float casts on XAttribute throw when the attribute is
                    // missing, so Number, X, Y and ForceX are required.
                    level.Number = (int)levelXML.Attribute("Number");

                    var levelDataList = from levelDataXML in levelXML.Descendants("SpriteData")
                                        select levelDataXML;

                    level.EntityList = new List<Level.Entity>();

                    foreach (var levelDataXML in levelDataList)
                    {
                        Level.Entity entity = new Level.Entity();
                        entity.pos = new Vector2((float)levelDataXML.Attribute("X"), (float)levelDataXML.Attribute("Y"));
                        // Only a horizontal force is read; the Y component is always zero and
                        // addEnemySprite uses just X as the enemy speed.
                        entity.force = new Vector2((float)levelDataXML.Attribute("ForceX"), 0.0f);

                        String s = (String)levelDataXML.Attribute("Type");
                        // Upper-casing makes the type token case-insensitive, because every key in
                        // m_enemySpriteTypeMap is upper case; a missing Type attribute gives a
                        // null string and throws here.
                        s = s.ToUpper();
                        if (!m_enemySpriteTypeMap.TryGetValue(s, out entity.spriteType))
                        {
                            throw new Exception("Bad enemy type in level data: " + s);
                        }

                        var pathDataList = from pathDataXML in levelDataXML.Descendants("Path")
                                           select pathDataXML;

                        foreach (var pathDataXML in pathDataList)
                        {
                            String pathName = (String)pathDataXML.Attribute("Name");
                            String pathDataStr = (String)pathDataXML.Attribute("Data");

                            Level.Path pathData = new Level.Path();

                            parsePathData(pathDataStr, ref pathData);
                            
                            // pathMap is created only when the sprite has at least one Path
                            // element, so entities without paths keep a null map and
                            // addEnemySprite skips setting a path for them.
                            if (entity.pathMap == null)
                            {
                                entity.pathMap = new Dictionary<string, Level.Path>();
                            }

                            // Paths are keyed by their Name attribute; a repeated name overwrites
                            // the earlier path.
                            entity.pathMap[pathName] = pathData;                            
                        }
                        level.EntityList.Add(entity);

                    }

                    m_levelList.Add(level);
                }

            }
            catch (Exception exception)
            {
                MessageBox.Show("Error loading data file: " + exception.Message);
                throw;
            }

        }

        /// <summary>
        /// Registers every enemy type token a level may use; Dictionary.Add throws on a duplicate
        /// key, so each token can appear only once here.
        /// </summary>
        private void initEnemySpriteTypeMap()
        {
            m_enemySpriteTypeMap.Add("PLANE_R", typeof(PaperplaneRightSprite));
            m_enemySpriteTypeMap.Add("PLANE_L", typeof(PaperplaneLeftSprite));
            m_enemySpriteTypeMap.Add("LEAF", typeof(LeafSprite));
            m_enemySpriteTypeMap.Add("DANDELION", typeof(DandelionSprite));
            m_enemySpriteTypeMap.Add("TORITO_R", typeof(ToritoLeftSprite));
            m_enemySpriteTypeMap.Add("TORITO_L", typeof(ToritoRightSprite));
            m_enemySpriteTypeMap.Add("BIRD_R", typeof(BirdRightSprite));
            m_enemySpriteTypeMap.Add("BIRD_L", typeof(BirdLeftSprite));
        }

        /// <summary>
        /// Compares exact runtime types against the registered enemy classes, so a subclass of an
        /// enemy type is not treated as an enemy and is not cleared between levels.
        /// </summary>
        public Boolean isBeeggerEnemySprite(Type objType)
        {
            foreach (Type type in m_enemySpriteTypeMap.Values)
            {
                if (objType == type)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The screen is 550 by 400, which is why 275 is used as the horizontal centre for the
        /// goals, billboards and player reset position.
        /// </summary>
        public BeeggerGameManager()
        {
            BeeggerGameManager.Instance = this;
            ScreenSize = new Vector2(550, 400);
            initEnemySpriteTypeMap();
        }

        /// <summary>
        /// Order matters: the page manager and base game must exist before the update handler and
        /// keyboard are hooked, and levels must be loaded before the intro page lets the player
        /// start a game.
        /// </summary>
        public void init(ThePage gamePage, Canvas gameSurface, Vector2 gravity, GameLoop.UpdateDelegate newGameLoopUpdate)
        {
            m_gamePage = gamePage;
            m_pageManager = new PageManager(gameSurface);
            base.init(gameSurface, gravity, newGameLoopUpdate);
            base.addGameLoopUpdateHandler(gameLoopUpdate);
            base.initKeyboardManager(gamePage);

            loadLevels();

            setGameState(GameStates.Intro);
        }

        public GameStates GameState
        {
            get;
            set;
        }

        /// <summary>
        /// Dispatches to the setter for each state, and each of those assigns GameState itself;
        /// Paused has no case, so passing it changes nothing.
        /// </summary>
        public void setGameState(GameStates state)
        {
            switch (state)
            {
                case GameStates.Running:
                    setRunningState();
                    break;
                case GameStates.Intro:
                    setIntroState();
                    break;
                case GameStates.Instructions:
                    setInstructionsState();
                    break;
                case GameStates.GameOver:
                    setGameOverState();
                    break;
                case GameStates.SubmitScore:
                    setSubmitScoreState();
                    break;
                case GameStates.ShowHighScore:
                    setShowHighScoreState();
                    break;
            }
        }

        /// <summary>
        /// Replaces whatever page is shown with the intro menu and wires its Play, Highscores and
        /// Instructions buttons; background music is stopped only if the media manager has an entry
        /// for it, which exists only after a game has been started.
        /// </summary>
        public void setIntroState()
        {
            removeActivePage();
            m_activePage = new IntroPage();
            IntroPage introPage = (IntroPage)m_activePage;
            introPage.Play.MouseLeftButtonDown += new MouseButtonEventHandler(Play_MouseLeftButtonDown);
            introPage.Highscores.MouseLeftButtonDown += new MouseButtonEventHandler(Highscores_MouseLeftButtonDown);
            introPage.Instructions.MouseLeftButtonDown += new MouseButtonEventHandler(Instructions_MouseLeftButtonDown);
            m_pageManager.setActivePage(m_activePage);

            SuperMediaElement backgroundMusic = MediaManager.Instance["BackgroundMusic"];

            if (backgroundMusic != null)
            {
                backgroundMusic.Stop();
            }

            GameState = GameStates.Intro;
        }

        public void setInstructionsState()
        {
            removeActivePage();
            m_activePage = new InstructionsScreen();
            InstructionsScreen instructionsScreen = (InstructionsScreen)m_activePage;
            instructionsScreen.BackButton.Click += new RoutedEventHandler(BackButton_Click);
            m_pageManager.setActivePage(m_activePage);
            
            GameState = GameStates.Instructions;
        }

        /// <summary>
        /// Shows the high score table in view-only mode with a zero player score under a fixed game
        /// name; its Back button returns to the intro through BackButton_Click.
        /// </summary>
        public void setShowHighScoreState()
        {
            removeActivePage();
            m_activePage = new HighScoreCtrl();
            HighScoreCtrl highScoreCtrl = (HighScoreCtrl)m_activePage;
            highScoreCtrl.GameName = "bbg";
            highScoreCtrl.PlayerScore = 0;
            highScoreCtrl.isSubmitScoreMode = false;
            highScoreCtrl.BackButton.Click += new RoutedEventHandler(BackButton_Click);
            m_pageManager.setActivePage(m_activePage);

            GameState = GameStates.ShowHighScore;
            
        }

        /// <summary>
        /// Shows the high score control in submit mode with the current score, without calling
        /// removeActivePage first, so the game over sprite stays on the surface and
        /// BackButton_Click can find it again when the player returns.
        /// </summary>
        public void setSubmitScoreState()
        {            
            m_activePage = new HighScoreCtrl();
            HighScoreCtrl highScoreCtrl = (HighScoreCtrl)m_activePage;

            highScoreCtrl.GameName = "bbg";
            highScoreCtrl.PlayerScore = m_gameScore;
            highScoreCtrl.BackButton.Click += new RoutedEventHandler(BackButton_Click);
            m_pageManager.setActivePage(m_activePage);

            GameState = GameStates.SubmitScore;
        }

        /// <summary>
        /// Clears any menu page so the game surface is visible, then shows the On button when sound
        /// is off and the Off button when it is on.
        /// </summary>
        public void setRunningState()
        {
            removeActivePage();
            GameState = GameStates.Running;

            if (m_gamePage.isSoundOff)
            {
                m_gamePage.On.Visibility = Visibility.Visible;
                m_gamePage.Off.Visibility = Visibility.Collapsed;
            }
            else
            {
                m_gamePage.On.Visibility = Visibility.Collapsed;
                m_gamePage.Off.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Removes any level-number billboards still on screen, parks the player at the reset
        /// position, and adds the game over panel at the screen centre with its three buttons
        /// wired; the submit button stops receiving clicks if this game's score was already
        /// submitted.
        /// </summary>
        public void setGameOverState()
        {
            removeAllTypeFromSpriteList(typeof(BillboardSprite<LevelScreen>));

            GameState = GameStates.GameOver;
            resetBeeggerPos();            
            SpriteWithPhysics gameOverSprite = addGameOverSprite(275, 200);

            ((GameOver)gameOverSprite.UI).tryAgain.MouseLeftButtonDown += new MouseButtonEventHandler(tryAgain_MouseLeftButtonDown);
            ((GameOver)gameOverSprite.UI).submitScore.MouseLeftButtonDown += new MouseButtonEventHandler(submitScore_MouseLeftButtonDown);
            ((GameOver)gameOverSprite.UI).quitGame.MouseLeftButtonDown += new MouseButtonEventHandler(quitGame_MouseLeftButtonDown);
            
            if (!m_canSubmitScore)
            {
                ((GameOver)gameOverSprite.UI).submitScore.IsHitTestVisible = false;
            }
        }

        private void tryAgain_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            startGame();
        }

        /// <summary>
        /// Guards a second time on m_canSubmitScore in case the button is clicked while still
        /// hit-test visible.
        /// </summary>
        private void submitScore_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (m_canSubmitScore)
            {
                setGameState(GameStates.SubmitScore);
            }
            else
            {
                MessageBox.Show("Play again first...");
            }
        }

        private void quitGame_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            setGameState(GameStates.Intro);
        }

        /// <summary>
        /// Safe to call when no page is active; clearing the field keeps later calls from removing
        /// the same page twice.
        /// </summary>
        public void removeActivePage()
        {
            if (m_activePage != null)
            {
                m_pageManager.removePage(m_activePage);
                m_activePage = null;
            }
        }

        /// <summary>
        /// Handles the Back button of the instructions and high score pages. From submit mode it
        /// returns to the game over panel: setRunningState is used only to remove the high score
        /// page and refresh the sound buttons, and GameState is then overwritten to GameOver so the
        /// running clock and controls stay off.
        /// </summary>
        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            if (GameState == GameStates.SubmitScore)
            {
                // Once a score has been submitted, further submissions for this game are blocked
                // and the game over panel's submit button is made unclickable.
                if (((HighScoreCtrl)m_activePage).ScoreSubmitted)
                {
                    m_canSubmitScore = false;
                    GameOver gameOver = (GameOver)(m_pageManager.findElementByType(typeof(GameOver)));
                    gameOver.submitScore.IsHitTestVisible = false;
                }

                setGameState(GameStates.Running);
                GameState = GameStates.GameOver;
                //Go back to game over page
            }
            else if (GameState == GameStates.ShowHighScore ||  GameState == GameStates.Instructions)
            {
                setGameState(GameStates.Intro);
            }
            
        }

        /// <summary>
        /// Removes every sprite whose runtime type equals objType exactly, taking it off the canvas
        /// as well.
        /// </summary>
        public void removeAllTypeFromSpriteList(Type objType)
        {
            foreach (SpriteWithPhysics sprite in m_spriteList)
            {
                if (sprite.GetType() == objType)
                {
                    base.removeSprite(sprite, true/*remove from canvas*/);
                }
            }
        } 

        /// <summary>
        /// Called by the base game loop each frame: every sprite updates regardless of state, the
        /// clock only advances while Running, and keyboard input is read last.
        /// </summary>
        public void gameLoopUpdate(TimeSpan elapsedTime)
        {
            foreach (SpriteWithPhysics sprite in m_spriteList)
            {
                sprite.update(elapsedTime);
            }

            if (GameState == GameStates.Running)
            {
                tempElapsedTime += elapsedTime;

                // Uses the Milliseconds component of the accumulated slice; once it reaches 50 the
                // slice is moved into the total and the clock display is refreshed.
                if (tempElapsedTime.Milliseconds >= 50)
                {
                    m_totalElapsedTime += tempElapsedTime;   
                    tempElapsedTime = TimeSpan.Zero;            
                    m_gamePage.setClockUI(m_totalElapsedTime);
                }       
            }
            
            handleKeyboard();
        }

        /// <summary>
        /// Turns held keys into one combined force on the player. The S key starts or restarts a
        /// game from any state except Running and SubmitScore; movement keys only act while Running
        /// and while the player sprite is in its fly state.
        /// </summary>
        private void handleKeyboard()
        {
            //Test button for testing
            if (m_keyboardManager.IsKeyPressed(Key.S) 
                && GameState != GameStates.Running 
                && GameState != GameStates.SubmitScore)
            {
                startGame();
            }

            if (GameState != GameStates.Running)
            {
                return;
            }

            if (beeggerSprite.CurrentState != BeeggerSprite.States.fly)
            {
                return;
            }

            Vector2 force = Vector2.Zero;

            // Each arrow key adds 400 units of force along a direction relative to the sprite's
            // rotation, so opposite keys held together cancel and diagonal pairs add up.
            float powerFactor = 400.0f;
            if (m_keyboardManager.IsKeyPressed(Key.Left))
            {            
                // Left pushes at the facing angle minus 90 degrees and Right at plus 90, so
                // steering stays relative to where the sprite points.
                Vector2 direction = MathUtil.createVectorFromAngle((float)beeggerSprite.rotateTransform.Angle - 90.0f);
                force += direction * powerFactor;
            }

            if (m_keyboardManager.IsKeyPressed(Key.Right))
            {
                Vector2 direction = MathUtil.createVectorFromAngle((float)beeggerSprite.rotateTransform.Angle + 90.0f);
                force += direction * powerFactor;
            }

            if (m_keyboardManager.IsKeyPressed(Key.Up))
            {
                Vector2 direction = MathUtil.createVectorFromAngle((float)beeggerSprite.rotateTransform.Angle);
                force += direction * powerFactor;

                SuperMediaElement sme = MediaManager.Instance.getMediaElement("BeeFlying");

                if (sme != null)
                {
                    // Stop before Play restarts the buzz from the beginning whenever it is not
                    // already playing, so it resumes each time Up is pressed again.
                    if (sme.ME.CurrentState != System.Windows.Media.MediaElementState.Playing)
                    {
                        sme.Stop();
                        sme.Play();
                    }
                }

                if (beeggerSprite.UIAsType.isFlyingAnimationPlaying() == false)
                {
                    beeggerSprite.UIAsType.playFlyingAnimation();
                }
            }
            else if (beeggerSprite.Body.LinearVelocity.Y >= 0)
            {
                SuperMediaElement sme = MediaManager.Instance.getMediaElement("BeeFlying");

                if (sme != null)
                {
                    if (sme.ME.CurrentState == System.Windows.Media.MediaElementState.Playing)
                    {
                        sme.Stop();
                    }
                }

                if (beeggerSprite.UIAsType.isFlyingAnimationPlaying() == true)
                {
                    beeggerSprite.UIAsType.stopFlyingAnimation();
                }
            }

            if (m_keyboardManager.IsKeyPressed(Key.Down))
            {
                Vector2 direction = MathUtil.createVectorFromAngle((float)beeggerSprite.rotateTransform.Angle + 180.0f);
                force += direction * powerFactor;
  
                
            }

            // The J key adds a force of 8000 in negative Y, twenty times the arrow force, but only
            // while the player is below Y 370, the same height resetBeeggerPos uses.
            if (m_keyboardManager.IsKeyPressed(Key.J) && (beeggerSprite.Body.Position.Y > 370))
            {
                force += new Vector2(0.0f, -powerFactor * 20.0f);   
            }
           
            beeggerSprite.Body.ApplyForce(force);
        }

        /// <summary>
        /// Builds the fixed scene for a new game: sound effects, the floor bar, the two side frames
        /// taken from the page XAML, and a new player sprite that collides with enemies and edges
        /// and reports its events to spriteEventHandler. Errors are shown and then rethrown.
        /// </summary>
        private void initGame()
        {
            try
            {
                addMediaElement("goal", "/Sounds/Goal.mp3");
                addMediaElement("BackgroundMusic", "/Sounds/BackgroundMusic.mp3");
                addMediaElement("explosion", "/Sounds/Thud.mp3");
                addMediaElement("thud", "/Sounds/Thud2.mp3");
                addMediaElement("BeeFlying", "/Sounds/BeeFlying.mp3");
                addMediaElement("fall", "/Sounds/fall.mp3");


                SpriteWithPhysics horizontalBar = createAndAddStaticSprite(275, 410, 0, 0, typeof(HorizontalBar));
                horizontalBar.Geometry.RestitutionCoefficient = 0.2f;
                horizontalBar.Geometry.FrictionCoefficient = 0.2f;


                // The frames sit at 37.5 and 512.5, just inside the 550-wide screen, and act as
                // GameEdge walls.
                addExistingSprite("FrameLeft", 37.5f, 200, true);
                addExistingSprite("FrameRight", 512.5f, 200, true);

                beeggerSprite = new BeeggerSprite();

                base.addSprite(beeggerSprite, false, true);

                beeggerSprite.setCollisionInfo((FarseerCollisionCategories)CollisionCategories.Beegger, (FarseerCollisionCategories)CollisionCategories.BeeggerEnemy | (FarseerCollisionCategories)CollisionCategories.GameEdge);

                beeggerSprite.EventHandler += new gameEventHandler(spriteEventHandler);

            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message);
                throw;
            }
        }

        /// <summary>
        /// Starts or restarts a game. On a restart base.reset clears the previous scene first and
        /// initGame rebuilds it, then lives, score, clock and level are reset and level 1 is built
        /// with fresh goals and its level billboard.
        /// </summary>
        public void startGame()
        {
            setGameState(GameStates.Running);

            if (beeggerSprite == null)
            {
                initGame();
            }
            else
            {               
                base.reset(false /*do Not close game as this is a test restart*/);

                initGame();
            }

            resetBeeggerPos();
            beeggerSprite.Lives = 3;
            m_gamePage.setLivesUI(beeggerSprite.Lives);
            GameScore = 0;
            m_totalElapsedTime = TimeSpan.Zero;
            m_currentLevel = 1;
            createLevel(m_currentLevel, true, true);        
            m_canSubmitScore = true;

            SuperMediaElement backgroundMusic = MediaManager.Instance["BackgroundMusic"];
            // Volume is raised after initGame has registered BackgroundMusic, so the indexer is
            // expected to return an entry here.
            backgroundMusic.ME.Volume += 1.0f;

            // Playback starts from the MediaOpened handler after a short timer, and each
            // MediaEnded schedules a replay, so the music loops with a pause between runs.
            backgroundMusic.ME.MediaOpened += new RoutedEventHandler(BackgroundMusic_MediaOpened);
            backgroundMusic.ME.MediaEnded += new RoutedEventHandler(BackgroundMusic_MediaEnded);
        }

        private void playBackgroundMusic()
        {
            SuperMediaElement backgroundMusic = MediaManager.Instance["BackgroundMusic"];

            if (backgroundMusic.ME.CurrentState != System.Windows.Media.MediaElementState.Playing)
            {
                backgroundMusic.Stop();
                backgroundMusic.Play();
            }
        }

        private void BackgroundMusic_MediaEnded(object sender, RoutedEventArgs e)
        {
            // Waits a random 1 to 5 seconds before replaying the track after it ends.
            createBackgroundMusicTimer(1000, 5000);
            
        }

        /// <summary>
        /// Creates a one-shot timer whose interval is picked from Random.Next, which includes the
        /// minimum and excludes the maximum; with equal bounds, as in the 500 ms case, Random.Next
        /// returns that bound.
        /// </summary>
        private void createBackgroundMusicTimer(int minDelayMilli, int maxDelayMilli) //I cannot detect media repeats directly
        {
            Random rnd = new Random();
            System.Windows.Threading.DispatcherTimer dispatcherTimer = new System.Windows.Threading.DispatcherTimer();
            dispatcherTimer.Interval = TimeSpan.FromMilliseconds(rnd.Next(minDelayMilli, maxDelayMilli));
            dispatcherTimer.Tick += new EventHandler(BackgroundMusic_OnTimerTick);
            dispatcherTimer.Start();
        }

        private void BackgroundMusic_OnTimerTick(object sender, EventArgs e)
        {
            // Each tick handler stops the timer that raised it, so every timer fires once.
            System.Windows.Threading.DispatcherTimer dispatcherTimer = (System.Windows.Threading.DispatcherTimer)sender;
            dispatcherTimer.Stop();
            playBackgroundMusic();
        }

        private void BackgroundMusic_MediaOpened(object sender, RoutedEventArgs e)
        {
            createBackgroundMusicTimer(500, 500);
        }

        private void processPath(ref Dictionary<String, Level.Path> pathMap)
        {

            foreach (Level.Path path in pathMap.Values)
            {
                foreach (Level.Path.PosData posData in path.posList)
                {
                }
            }
        }


        /// <summary>
        /// Builds an enemy from a level entity through reflection, so every registered enemy type
        /// needs a public parameterless constructor, a settable Speed property taking an int and,
        /// if the entity has paths, a LevelPath property taking a Level.Path. Enemies ignore
        /// gravity and only collide with the player.
        /// </summary>
        public void addEnemySprite(Level.Entity entity)
        {
            SpriteWithPhysics enemySprite;

            //Create sprite based on the levelEntity.
            Type objType = entity.spriteType;       //If it is not assignable from SpriteWithPhysics then there is a serious error....check the initMap
            var constructorInfoObj = objType.GetConstructor(new Type[] { });
            enemySprite = (SpriteWithPhysics)constructorInfoObj.Invoke(null);   //That means that ALL ENEMIEZ MUST HAVE A PARAMTLESS CONSTRUCTOR
            
            enemySprite.X = entity.pos.X + XOffset;
            enemySprite.Y = entity.pos.Y;

            addSprite(enemySprite, false, true);

            enemySprite.Body.IgnoreGravity = true;
            enemySprite.setCollisionInfo((FarseerCollisionCategories)CollisionCategories.BeeggerEnemy, (FarseerCollisionCategories)CollisionCategories.Beegger);

            // The horizontal force from the XML is truncated to an int before being used as the
            // speed.
            int speed = (int)entity.force.X;

            //Set the speed via reflection. Each enemy has a speed parameter which is measured in slider steps.
            //The force.Y is currently set to 0 so don't use it.
            enemySprite.GetType().GetProperty("Speed").SetValue(enemySprite, speed, null);
            
            
            if (entity.pathMap != null)
            {
                //Configure the path so that the sprite know which path to folloe using its base class
                enemySprite.GetType().GetProperty("LevelPath").SetValue(enemySprite, entity.pathMap.First().Value, null);
            }
        }

        /// <summary>
        /// Replaces the goal sprite with a new one at the given point; the old one is removed from
        /// the canvas first so only one goal sprite exists. It uses the NoCollide category and
        /// mask.
        /// </summary>
        private void addFlowerGoal(float X, float Y)
        {
            if (m_flowerGoalsSprite != null)
            {
                removeSprite(m_flowerGoalsSprite, true /*Remove from canvas aswell*/);
            }

            FlowerGoalsSprite flowerGoalsSprite = new FlowerGoalsSprite();
            flowerGoalsSprite.X = X;
            flowerGoalsSprite.Y = Y;

            addSprite(flowerGoalsSprite, true, true);
            flowerGoalsSprite.Geometry.RestitutionCoefficient = 0.2f;
            flowerGoalsSprite.Geometry.FrictionCoefficient = 0.2f;
            flowerGoalsSprite.setCollisionInfo((FarseerCollisionCategories)CollisionCategories.NoCollide, (FarseerCollisionCategories)CollisionCategories.NoCollide);

            m_flowerGoalsSprite = flowerGoalsSprite;
        }

        private SpriteWithPhysics addGameOverSprite(float X, float Y)
        {
            SpriteWithPhysics gameOverSprite = createAndAddStaticSprite(X, Y, 0, 0, typeof(GameOver));
            gameOverSprite.Geometry.RestitutionCoefficient = 0.2f;
            gameOverSprite.Geometry.FrictionCoefficient = 0.2f;
            // The game over panel uses the GameEdge category and collides with the player.
            gameOverSprite.setCollisionInfo((FarseerCollisionCategories)CollisionCategories.GameEdge, (FarseerCollisionCategories)CollisionCategories.Beegger);
                                              
            return gameOverSprite;
        }

        /// <summary>
        /// Adds a level-number billboard of type BillboardSprite&lt;LevelScreen&gt; with the given
        /// display time, gives it a vertical speed of -100 and starts its falling-leaf storyboard;
        /// it only collides with GameEdge sprites.
        /// </summary>
        private SpriteWithPhysics addLevelSprite(float X, float Y, TimeSpan showTime, int levelNumber)
        {
            var levelScreenSprite = new BillboardSprite<LevelScreen>(showTime);
            levelScreenSprite.UIAsType.LevelData.Text = levelNumber.ToString();
            levelScreenSprite.X = X;
            levelScreenSprite.Y = Y;

            addSprite(levelScreenSprite, false, true);

            levelScreenSprite.setCollisionInfo((FarseerCollisionCategories)CollisionCategories.Billboard, (FarseerCollisionCategories)CollisionCategories.GameEdge);
            levelScreenSprite.Body.Mass = 1;

            levelScreenSprite.Speed = new Vector2(0, -100);

            levelScreenSprite.UIAsType.Storyboard_LevelLeafFalls.Begin();
            
            return levelScreenSprite;
        }

        /// <summary>
        /// Adds the bonus screen after all goals of a level are reached; unlike the level billboard
        /// it reports to spriteEventHandler, whose BonusScreenFinished case builds the next level.
        /// </summary>
        private SpriteWithPhysics addBonusSprite(float X, float Y, TimeSpan showTime, int bonus)
        {
            var bonusScreenSprite = new BonusScreenSprite(showTime);
            bonusScreenSprite.setBonusAmount (bonus);
            bonusScreenSprite.X = X;
            bonusScreenSprite.Y = Y;

            addSprite(bonusScreenSprite, true, true);
            bonusScreenSprite.Geometry.RestitutionCoefficient = 0.2f;
            bonusScreenSprite.Geometry.FrictionCoefficient = 0.2f;
            bonusScreenSprite.setCollisionInfo((FarseerCollisionCategories)CollisionCategories.Billboard, (FarseerCollisionCategories)CollisionCategories.GameEdge);  
            bonusScreenSprite.Body.Mass = 1;

            bonusScreenSprite.Speed = new Vector2(0, -100);

            bonusScreenSprite.UIAsType.BonusTextCtrl.Text = "Time Bonus:";

            bonusScreenSprite.EventHandler += new gameEventHandler(spriteEventHandler);
            
            return bonusScreenSprite;
        }

        /// <summary>
        /// Wraps an element declared in the page XAML by its x:Name in an EdgeSprite; passing -1
        /// for X or Y keeps the element's own coordinate for that axis.
        /// </summary>
        private void addExistingSprite(String xName, float X, float Y, Boolean isStatic)
        {
            FrameworkElement element = (FrameworkElement)m_gamePage.FindName(xName);

            EdgeSprite edgeSprite = new EdgeSprite(element);

            if (X != -1)
            {
                edgeSprite.X = X;
            }

            if (Y != -1)
            {
                edgeSprite.Y = Y;
            }

            addSprite(edgeSprite, true, false);

            edgeSprite.setCollisionInfo((FarseerCollisionCategories)CollisionCategories.GameEdge, (FarseerCollisionCategories)CollisionCategories.Beegger);

            if (isStatic)
            {
                edgeSprite.Geometry.RestitutionCoefficient = 0.2f;
                edgeSprite.Geometry.FrictionCoefficient = 0.2f;
            }   
        }

        /// <summary>
        /// Builds level levelNum, one-based: optionally new flower goals, a fresh set of enemies
        /// and the level billboard. A number past the last level goes to game over, so completing
        /// the final level ends the game.
        /// </summary>
        private void createLevel(int levelNum, Boolean resetGoals, Boolean showLevelBillboard)
        {
            if(levelNum > m_levelList.Count) //Index out of bounds error
            {
                setGameState(GameStates.GameOver);
                return;
            }

            if (resetGoals)
            {
                addFlowerGoal(275, 15);
            }
            
            //Remove enemies from the previous level
            List<SpriteWithPhysics> tmpSpriteList = 
                new List<SpriteWithPhysics>(m_spriteList.Count);

            foreach (SpriteWithPhysics sprite in m_spriteList)
            {
                if(isBeeggerEnemySprite(sprite.GetType()))
                {
                    
                    tmpSpriteList.Add(sprite);                    
                }
            }

            foreach (SpriteWithPhysics sprite in tmpSpriteList)
            {
                removeSprite(sprite, true);
            }

            Level level = m_levelList[levelNum-1];
            foreach (Level.Entity entity in level.EntityList)
            {
                addEnemySprite(entity);
            }

            // Both the UI and the billboard show m_currentLevel, not levelNum; every call passes
            // m_currentLevel, so the two match.
            m_gamePage.setLevelUI(m_currentLevel);

            if (showLevelBillboard)
            {
                addLevelSprite(275, 100, new TimeSpan(0, 0, 5), m_currentLevel);
            }

            
            // Restarting the level after a lost life also resets this mark, so the time bonus
            // counts only from the latest restart.
            m_levelStartTime = m_totalElapsedTime;
        }

        /// <summary>
        /// Setting the score also refreshes the score display on the game page.
        /// </summary>
        public int GameScore
        {
            get 
            { 
                return m_gameScore; 
            }
            set 
            { 
                m_gameScore = value;
                m_gamePage.setScoreUI(m_gameScore);
            }
        }

        /// <summary>
        /// Reacts to sprite events. A goal scores 100 and puts the player back at the start; when
        /// no goals remain, the game pauses and shows the bonus screen for one second. A finished
        /// bonus screen resumes play on the next level. A lost life rebuilds the current level's
        /// enemies while keeping the goals already reached, or ends the game when no lives are
        /// left.
        /// </summary>
        private Boolean spriteEventHandler(SpriteWithPhysics sprite, EventType eventType)
        {
            switch (eventType)
            {
                case EventType.GoalReached:                    
                    GameScore += 100;
                    resetBeeggerPos();
                    m_flowerGoalsSprite.UnreachedGoalsCount -= 1;

                    if (m_flowerGoalsSprite.UnreachedGoalsCount <= 0)
                    {
                        // Pausing stops the clock and the arrow-key control while the bonus screen
                        // is up.
                        GameState = GameStates.Paused;
                        int bonus = calculateBonus();
                        addBonusSprite(275, 200, new TimeSpan(0, 0, 1), bonus);
                        
                    }
                    break;
                case EventType.BonusScreenFinished:
                    GameState = GameStates.Running;
                    m_currentLevel++;
                    createLevel(m_currentLevel, true /*reset goals*/, true /*showLevelScreen*/);
                    break;
                case EventType.LifeLost:
                    
                    m_gamePage.setLivesUI(((BeeggerSprite)sprite).Lives);

                    if (((BeeggerSprite)sprite).Lives > 0)
                    {
                        resetBeeggerPos();
                        createLevel(m_currentLevel, false /*reset goals*/, true /*showLevelScreen*/);
                    }
                    else
                    {
                        // On the last life the enemies are rebuilt without a billboard before the
                        // game over panel is shown.
                        createLevel(m_currentLevel, false /*reset goals*/, false /*showLevelScreen*/);
                        setGameState(BeeggerGameManager.GameStates.GameOver);
                    }
                    break;
            }
            
          
            return true; //false for cancel collision...So default should be TRUE!!!, this is for when the beegger hits an enemies for example
        }

        /// <summary>
        /// Grants a time bonus from seconds spent on the level: 240 seconds or more gives 0, and 60
        /// seconds gives (180 / 240) * 100 = 75 percent, times 10, so 750. A negative duration
        /// returns 1.
        /// </summary>
        private int calculateBonus()
        {
            float bonus = (float)(m_totalElapsedTime - m_levelStartTime).TotalSeconds;            
            if (bonus < 0)
            {
                return 1;
            }

            int bonusPercentage = Math.Max(0, (int)(((240.0f - bonus)/240.0f) * 100.0f));
            return bonusPercentage * 10;
        }

        /// <summary>
        /// Stops all motion before moving the player, so no force or velocity from before the reset
        /// carries over.
        /// </summary>
        private void resetBeeggerPos()
        {
            beeggerSprite.Body.ClearForce();
            beeggerSprite.Body.LinearVelocity = Vector2.Zero;
            beeggerSprite.Body.Position = new Vector2(275, 370); // nice position for beegger to drop from the top
            beeggerSprite.UIAsType.Storyboard_BeeggerBeginLevel.Begin(); // Puts the little bach of bee's in beggers hand's;
         
        }

        private void Play_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            startGame();
        }

        private void Highscores_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            setGameState(GameStates.ShowHighScore);
        }

        private void Instructions_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            setGameState(GameStates.Instructions);

        }
    }
}
