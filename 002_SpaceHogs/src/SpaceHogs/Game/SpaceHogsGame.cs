using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SpaceHogs.Renderer;
using Microsoft.Xna.Framework.Media;
using System.IO;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Audio;
using SpaceHogs.World;
using SpaceHogs.World.RingPatterns;

namespace SpaceHogs.Game
{
    /// <summary>
    /// SpaceHogsGame
    ///     Entry point for the Rings game
    /// </summary>
    public class SpaceHogsGame : Microsoft.Xna.Framework.Game
    {
        //Singleton
        private static SpaceHogsGame gameRef = new SpaceHogsGame();
        /// <summary>
        /// Single game instance, created in the static initializer and reached by all states and
        /// entities.
        /// </summary>
        public static SpaceHogsGame Instance { get { return gameRef; } }


        
        #region Variables
        
        /// <summary>
        /// Game Version
        /// </summary>
        public const string version = "v0.9.0 Alpha";
        private RenderSystem renderSystem;
        private IGameState currState;
        /// <summary>
        /// While set, Update skips the state and Draw clears the screen to white. It is set during
        /// the blocking storage waits, which pump frames through Tick.
        /// </summary>
        private bool asyncWait;

        //storage
        private StorageDevice storage;
        private StorageContainer container;

        //audio
        private AudioEngine audioEngine;
        private WaveBank waveBank;
        private SoundBank soundBank;
        private Cue backgroundMusic;

        #endregion

        #region properties
        public RenderSystem Renderer { get { return renderSystem; } }

        
        public Cue BackgroundMusic
        {
            get
            {
                return backgroundMusic;
            }
            // The old cue is stopped and disposed before it is replaced. Setting the value to null
            // silences the music.
            set
            {
                //Is The music we have loaded being replaced with a new cue?
                if (backgroundMusic != null)
                {
                    if (backgroundMusic.IsPlaying)
                        backgroundMusic.Stop(AudioStopOptions.Immediate);
                    backgroundMusic.Dispose();
                    backgroundMusic = null;
                }
                //Now that evertyhing's clear, Load new music
                backgroundMusic = value;
                if (backgroundMusic != null)
                    backgroundMusic.Play();
            }
        }
        #endregion

        #region functions
        public SpaceHogsGame()
        {
            asyncWait = false;
            // The graphics device must exist before Initialize runs, so the renderer, which makes
            // it and reaches the game through Instance, is created here.
            gameRef = this;
            renderSystem = new RenderSystem();
        }

        /// <summary>
        /// Sets the state for game to render and update and transition from
        /// </summary>
        /// <param name="newState">the state to set the game to</param>
        public void SetState(IGameState newState)
        {
            if (currState != null)
            {
                //Close old state
                currState.LeaveState();
                currState.Dispose();
            }

            // The new state is entered only after the old one has been left and disposed, so two
            // states never both hold resources.
            currState = newState;
            currState.EnterState();
        }

        protected override void Initialize()
        {
            audioEngine = new AudioEngine("Data/Audio/SpaceHogs.xgs");
            waveBank = new WaveBank(audioEngine, "Data/Audio/SpaceHogs.xwb");
            soundBank = new SoundBank(audioEngine, "Data/Audio/SpaceHogs.xsb");

            // Game.Initialize resizes the window to the back buffer, and the first state sizes its
            // panels from the window.
            base.Initialize();

            SetState(new ALROLIALogoState());
        }

        protected override void LoadContent()
        {
        }

        protected override void UnloadContent()
        {
            base.Content.Unload();
        }

        protected override void Update(GameTime gameTime)
        {
            if (!asyncWait && currState != null)
                currState.Update(GameTimeToDelta(gameTime));

            audioEngine.Update();
            
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            if (!asyncWait)
            {
                if (currState != null)
                {
                    currState.Render();
                }

                renderSystem.FinishFrame();

                // This line is outside the null check above, so Draw requires a current state
                // whenever asyncWait is false.
                currState.PostProcess();

                renderSystem.Device.Present();
            }
            else
            {
                renderSystem.BeginPanelFrame(0);
                renderSystem.Device.Clear(ClearOptions.DepthBuffer | ClearOptions.Target, Color.White, 1.0f, 0);
                renderSystem.EndPanelFrame();

                renderSystem.FinishFrame();
                renderSystem.Device.Present();

                base.Draw(gameTime);
            }
        }
      
        protected override void EndRun()
        {
            if (currState != null)
            {
                currState.LeaveState();
                currState.Dispose();
            }
            base.EndRun();
        }

        #region Audio
        public Cue GetCue(string name)
        {
            return soundBank.GetCue(name);
        }

        public void PlayCue(string name)
        {
            soundBank.PlayCue(name);
        }
        #endregion

        #region highscore

        public void SaveHighScore(int score, string initials)
        {
            //Load Device
            LoadStorageDevice();

            //Load current scores
            var scores = GetHighScores();

            //Add in new score and sort
            scores.Add(new HighScoreEntry(score, initials));
            // Sort is descending by score through CompareTo. Only the top 10 are written back, so
            // the file never holds more than ten entries.
            scores.Sort();

            //Open file
            if (container == null)
                return;
            Stream stream = container.OpenFile("SpaceHogsHighScores.txt", FileMode.Create);
            StreamWriter writer = new StreamWriter(stream);

            //Write one score per line
            for (int i = 0; i < scores.Count && i < 10; i++)
            {
                writer.WriteLine(scores[i].ToString());
                writer.Flush();
            }

            writer.Close();
            writer.Dispose();

            stream.Close();
            stream.Dispose();
        }

        public void GetHighScoreCallBack(IAsyncResult result)
        {
        }
        /// <summary>
        /// Gets high scores loaded from storage device
        /// </summary>
        /// <returns>List of high scores if any, empty list if not</returns>
        public List<HighScoreEntry> GetHighScores()
        {            
            //load storage device
            LoadStorageDevice();
            
            string fname = "SpaceHogsHighScores.txt";
            List<HighScoreEntry> retScores = new List<HighScoreEntry>();

            if (container != null && container.FileExists(fname))
            {
                //open file
                Stream stream = container.OpenFile(fname, FileMode.Open);
                StreamReader reader = new StreamReader(stream);
                
                //Read one score per line
                string line;
                line = reader.ReadLine();
                // Reading stops at the first empty line. Each line must be a score and initials
                // separated by one space, and the initials cannot contain spaces.
                while (line != null && line != "")
                {                    
                    string[] vals = line.Split(' ');

                    HighScoreEntry entry = new HighScoreEntry(Convert.ToInt32(vals[0]), vals[1]);
                    retScores.Add(entry);

                    if (reader.EndOfStream)
                        break;
                    line = reader.ReadLine();
                }

                reader.Close();
                reader.Dispose();
            }

            return retScores;
        }

        public void DeleteHighScores()
        {
            //load storage device
            LoadStorageDevice();

            string fname = "SpaceHogsHighScores.txt";    

            try
            {
                container.DeleteFile(fname);
            }
            catch (Exception e) {}
        }

        /// <summary>
        /// Loads storage device if not already loaded
        /// </summary>
        private void LoadStorageDevice()
        {
            if (storage == null)
            {
                IAsyncResult result;
                
                asyncWait = true;

                // Keep trying to select PlayerIndex, pumping frames so that a guide already on
                // screen can close
                while (true)
                {
                    try
                    {
                        result = StorageDevice.BeginShowSelector(PlayerIndex.One, null, null);
                        break;
                    }
                    catch (Exception)
                    {
                        base.Tick();
                    }
                }
                
                // Poll until the StorageDevice selector closes
                while (!result.IsCompleted)
                {
                    // Pumps the game loop so the selector UI can run. asyncWait keeps the state
                    // from updating during these frames.
                    base.Tick();
                }
                asyncWait = false;
                storage = StorageDevice.EndShowSelector(result);
                // The player cancelled the selector: there is no container until one is chosen.
                if (storage == null)
                    return;
                
                //Init container
                result = storage.BeginOpenContainer("SpaceHogs", null, null);
                
                asyncWait = true;
                // Poll until the StorageDevice selector closes
                while (!result.IsCompleted)
                {
                    base.Tick();
                }
                asyncWait = false;
                container = storage.EndOpenContainer(result);
            }
        }

        /// <summary>
        /// HighScoreEntry
        ///     Holds a high score entry
        /// </summary>
        public class HighScoreEntry : IComparable<HighScoreEntry>
        {
            public int score;
            public string initials;

            public HighScoreEntry(int score, string initials)
            {
                this.score = score;
                this.initials = initials;
            }

            /// <summary>
            /// Higher scores sort first. Equal scores compare as equal, and List.Sort gives no
            /// guarantee about their order.
            /// </summary>
            public int CompareTo(HighScoreEntry other)
            {
                if (this.score > other.score)
                    return -1;
                else if (this.score == other.score)
                    return 0;
                else
                    return 1;
            }

            public override string ToString()
            {
                return score.ToString() + " " + initials;
            }
        }
        #endregion

        #region time functions
        private float GameTimeToDelta(GameTime gameTime)
        {
            // Converts elapsed ticks to seconds. A 60 Hz frame gives about 0.0167.
            return (float)gameTime.ElapsedGameTime.Ticks / (float)TimeSpan.TicksPerSecond;
        }
        #endregion
        #endregion
    }
}
