/*
 * Shows a full-screen instructions image and moves on to character selection when Enter or gamepad
 * A is pressed. EnterState loads the texture, sets one view panel, creates the SpriteBatch used by
 * Render and Dispose, and resets input, so it has to run before either of them.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;

using SpaceHogs.Renderer;
using SpaceHogs.Game;

using SpaceHogs.World;
#endregion

namespace SpaceHogs.Game
{
    /// <summary>
    /// How to play screen
    /// </summary>
    /// 
    public class HowToPlayState : IGameState, IDisposable
    {
        Texture2D backgroundTexture;
        /// <summary>
        /// Created in EnterState and released in Dispose; it is null until EnterState runs.
        /// </summary>
        SpriteBatch batch;

        #region IGameState Members

        public void EnterState()
        {
            backgroundTexture = SpaceHogsGame.Instance.Content.Load<Texture2D>("Data/Textures/UI/Howtoplay");

            // Set 1-panel viewport
            SpaceHogsGame.Instance.Renderer.SetNumViewPanels(1, false);

            // Init batch
            batch = new SpriteBatch(SpaceHogsGame.Instance.Renderer.Device);

            // Reset inputs
            InputHelper.Reset();
        }

        public void LeaveState()
        {
        }

        public void Update(float delta)
        {
            // Input is polled before the press check below on every frame.
            InputHelper.UpdateKeyboard();
            InputHelper.UpdateGamePadOne();

            // Press Enter/A to go to character selection
            if(InputHelper.WasKeyPressed(Keys.Enter) ||
                InputHelper.WasButtonPressed(InputHelper.GamePadButtonState.A))
            {
                SpaceHogsGame.Instance.SetState(new CharacterSelectionState());
                // Stop here once the next state has been set.
                return;
            }

        }

        public void Render()
        {
            SpaceHogsGame.Instance.Renderer.BeginPanelFrame(0);

            batch.Begin();
            // The image is stretched to the whole back buffer, whatever its own size.
            batch.Draw(backgroundTexture, new Rectangle(0, 0, SpaceHogsGame.Instance.Renderer.Device.PresentationParameters.BackBufferWidth, SpaceHogsGame.Instance.Renderer.Device.PresentationParameters.BackBufferHeight), Color.White);
            batch.End();

            SpaceHogsGame.Instance.Renderer.EndPanelFrame();
        }

        public void PostProcess()
        {
        }
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            batch.Dispose();
        }

        #endregion
    }
}
