/*
 * Shows a full-screen controls image and waits for Enter or gamepad A, then switches to the main
 * menu state. EnterState loads the image, sets one view panel, creates the sprite batch and resets
 * input. Update polls input, and Render stretches the image over the back buffer inside panel 0's
 * frame. Dispose frees the batch that EnterState made, so EnterState must run before Render or
 * Dispose.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SpaceHogs.Game
{
    public class ControlsState : IGameState
    {
        private Texture2D backgroundTexture = null;
        private SpriteBatch batch;

        public void EnterState()
        {
            backgroundTexture = SpaceHogsGame.Instance.Content.Load<Texture2D>( "Data/Textures/UI/controls" );
            SpaceHogsGame.Instance.Renderer.SetNumViewPanels( 1, false );

            batch = new SpriteBatch( SpaceHogsGame.Instance.Renderer.Device );

            //make sure input is cleared
            InputHelper.Reset();
        }

        public void LeaveState()
        {
        }

        public void Update( float delta )
        {
            // Both devices are refreshed before the checks below read them.
            InputHelper.UpdateKeyboard();
            InputHelper.UpdateGamePadOne();
            if ( InputHelper.WasKeyPressed( Microsoft.Xna.Framework.Input.Keys.Enter ) ||
                InputHelper.WasButtonPressed( InputHelper.GamePadButtonState.A ) )
            {
                SpaceHogsGame.Instance.SetState( new MainMenuState() );
            }
        }

        public void Render()
        {
            SpaceHogsGame.Instance.Renderer.BeginPanelFrame(0);

            batch.Begin();
            // Stretches the image to the current back buffer size, whatever the texture's own
            // pixel size.
            batch.Draw( backgroundTexture, new Rectangle( 0, 0, SpaceHogsGame.Instance.Renderer.Device.PresentationParameters.BackBufferWidth, SpaceHogsGame.Instance.Renderer.Device.PresentationParameters.BackBufferHeight ), Color.White );
            batch.End();

            SpaceHogsGame.Instance.Renderer.EndPanelFrame();
        }

        public void PostProcess()
        {
        }

        public void Dispose()
        {
            batch.Dispose();
        }
    }
}
