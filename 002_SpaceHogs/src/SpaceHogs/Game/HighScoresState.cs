/*
 * Shows the stored high-score table and goes back to the main menu on confirm or back. EnterState
 * must run before Update or Render, because it caches the renderer, sets one view panel, loads the
 * score list and resets input. Update polls the keyboard and the first gamepad each frame. Enter,
 * Escape, A or B switches to a new MainMenuState. Y or D deletes the scores and reloads the list,
 * so the next Render shows the change. Render draws a centered title and one line per entry.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;

using SpaceHogs.Renderer;
using SpaceHogs.Game;
#endregion

namespace SpaceHogs.Game
{
    public class HighScoresState : IGameState, IDisposable
    {
        /// R/o properties
        RenderSystem renderer;

        /// <summary>
        /// The entries Render draws. After a delete the list is fetched again rather than edited in
        /// place.
        /// </summary>
        System.Collections.Generic.List<SpaceHogsGame.HighScoreEntry> highScores;

        #region Accessors
	    public HighScoresState()
	    {
	    }

        #endregion

        #region IGameState methods
        /// <summary>
        /// Enter high scores state
        /// </summary>
        public void EnterState()
        {
            // Store R/O properties;
            renderer = SpaceHogsGame.Instance.Renderer;

            // Allocate one view panel
            renderer.SetNumViewPanels(1, false);

            // Load high scores
            highScores = SpaceHogsGame.Instance.GetHighScores();

            InputHelper.Reset();
        }


        /// <summary>
        /// Perform shutdown.
        /// </summary>
        public void LeaveState()
        {
        }

        public void Update(float delta)
        {
            // Both devices are polled here, before any WasKeyPressed or WasButtonPressed query
            // this frame.
            InputHelper.UpdateKeyboard();
            InputHelper.UpdateGamePadOne();

            // If the player hit start or hit back, return to the main menu.
            if (InputHelper.WasKeyPressed(Keys.Enter) || InputHelper.WasKeyPressed(Keys.Escape) ||
                InputHelper.WasButtonPressed(InputHelper.GamePadButtonState.A) ||
                InputHelper.WasButtonPressed(InputHelper.GamePadButtonState.B))
            {
                SpaceHogsGame.Instance.SetState(new MainMenuState());
            }

            // Delete high scores.
            if (InputHelper.WasButtonPressed(InputHelper.GamePadButtonState.Y) ||
                InputHelper.WasKeyPressed(Keys.D))
            {
                SpaceHogsGame.Instance.DeleteHighScores();
                // Reload so Render draws what the game now reports instead of the list from before
                // the delete.
                highScores = SpaceHogsGame.Instance.GetHighScores();
            }
        }

        public void Render()
        {
            renderer.BeginPanelFrame(0);
            renderer.Device.Clear(ClearOptions.DepthBuffer | ClearOptions.Target, Color.Black, 1.0f, 0);

            Vector2 position = new Vector2();
            position.X = 320.0f;
            position.Y = 100.0f;

            renderer.DrawText("High Scores", ref position, RenderSystem.TextJustify.Center, Color.Red);

            // Rows start 60 below the title. The first lands at Y 160 (100 + 40 + 20), and each
            // later row is 20 lower.
            position.Y += 40;
            for (int i = 0; i < highScores.Count; ++i)
            {
                position.Y += 20;
                // Initials come first, then the score right-aligned in nine characters. For
                // example, ABC with 1234 gives ABC, three spaces, five padding spaces, then 1234.
                renderer.DrawText(String.Format("{1}   {0,9}", highScores[i].score, highScores[i].initials), ref position, RenderSystem.TextJustify.Center, Color.White);
            }

            renderer.EndPanelFrame();
        }

        public void PostProcess()
        {
        }
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion
    }
}
