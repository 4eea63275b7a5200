/*
 * Displays a game-over image until the player presses Escape, Enter, gamepad A or gamepad B, and
 * then returns to the main menu. EnterState loads the texture, selects one view panel, builds the
 * sprite batch and resets input. Update polls the keyboard and pad one and checks the four inputs,
 * and Render draws the image across the whole back buffer. Dispose frees the batch made in
 * EnterState.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SpaceHogs;
using SpaceHogs.Game;

namespace SpaceHogs.Game
{
    public class GameOverState : IGameState
    {
        private Texture2D backgroundTexture;
        private SpriteBatch batch;

        public void EnterState()
        {
            backgroundTexture = SpaceHogsGame.Instance.Content.Load<Texture2D>( "Data/Textures/UI/gameover" );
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
            InputHelper.UpdateKeyboard();
            InputHelper.UpdateGamePadOne();
            // All four inputs lead to the same main menu state, so there is no separate confirm or
            // cancel path.
            if ( InputHelper.WasKeyPressed( Microsoft.Xna.Framework.Input.Keys.Escape ) ||
                InputHelper.WasButtonPressed( InputHelper.GamePadButtonState.B ) ||

                InputHelper.WasKeyPressed( Microsoft.Xna.Framework.Input.Keys.Enter ) ||
                InputHelper.WasButtonPressed( InputHelper.GamePadButtonState.A ) )
            {
                SpaceHogsGame.Instance.SetState( new MainMenuState() );
            }
        }

        public void Render()
        {
            SpaceHogsGame.Instance.Renderer.BeginPanelFrame(0);

            batch.Begin();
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
