/*
 * Shows the end-of-game screen and sends the player on once they confirm. EnterState loads the
 * background texture, sets the renderer to one view panel and creates the sprite batch, so it must
 * run before Render or Dispose uses them. Each Update polls the keyboard and the first gamepad. On
 * Enter or A it reads the high-score list and moves to initials entry or to the main menu,
 * depending on whether the score earns a place.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;

using SpaceHogs.World;
using SpaceHogs.Renderer;

namespace SpaceHogs.Game
{
    public class EndGameState : IGameState
    {
        private Texture2D backgroundTexture;
        SpriteBatch batch;
        private int score;

        public EndGameState(int playerScore)
        {
            score = playerScore;
        }

        public void EnterState()
        {
            backgroundTexture = SpaceHogsGame.Instance.Content.Load<Texture2D>("Data/Textures/UI/endgame");
            SpaceHogsGame.Instance.Renderer.SetNumViewPanels(1, false);
            batch = new SpriteBatch(SpaceHogsGame.Instance.Renderer.Device);
            InputHelper.Reset();
        }

        public void LeaveState()
        {
        }

        public void Update(float delta)
        {
            InputHelper.UpdateKeyboard();
            InputHelper.UpdateGamePadOne();

            if (InputHelper.WasKeyPressed(Keys.Enter) || InputHelper.WasButtonPressed(InputHelper.GamePadButtonState.A))
            {
                List<SpaceHogsGame.HighScoreEntry> scores = SpaceHogsGame.Instance.GetHighScores();
                // With ten or more stored entries, the score must strictly beat the entry at the
                // end of the list. If that entry holds 500, a score of 500 returns to the main
                // menu and 501 goes on to initials entry.
                if (scores.Count >= 10)
                {
                    if (score > scores[scores.Count - 1].score)
                    {
                        SpaceHogsGame.Instance.SetState(new EnterInitialsState(score));
                    }
                    else
                    {
                        SpaceHogsGame.Instance.SetState(new MainMenuState());
                    }
                }
                else
                {
                    // Fewer than ten stored entries means any score, even zero, goes on to enter
                    // initials.
                    SpaceHogsGame.Instance.SetState(new EnterInitialsState(score));
                }
            }
           

        }

        public void Render()
        {
            SpaceHogsGame.Instance.Renderer.BeginPanelFrame(0);

            batch.Begin();
            // The background is stretched to the back-buffer width and height, whatever the
            // texture's own size.
            batch.Draw(backgroundTexture, new Rectangle(0, 0, SpaceHogsGame.Instance.Renderer.Device.PresentationParameters.BackBufferWidth,
                SpaceHogsGame.Instance.Renderer.Device.PresentationParameters.BackBufferHeight), Color.White);
           
            batch.End();
            SpaceHogsGame.Instance.Renderer.EndPanelFrame();
        }

        public void PostProcess()
        {
        }

        #region IDisposable Members

        public void Dispose()
        {
            batch.Dispose();
        }

        #endregion
    }
}
