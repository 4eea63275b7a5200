using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SpaceHogs.Renderer;

namespace SpaceHogs.Game
{
    /// <summary>
    /// Intro logo state
    /// </summary>
    public class GroupLogoState : IGameState
    { 
        #region Resources
        private RenderSystem renderer = null;

        private Texture2D background = null;
        private Effect fadeEffect = null;
        private EffectParameter surfaceParam = null;
        private EffectParameter scaleParam = null;
        #endregion

        #region Variables
        private float fadeInLife;
        private float fadeOutLife;
        private float solidLife;
        private float scale;
        #endregion

        public GroupLogoState()
        {
        }

        /// <summary>
        /// EnterState gets called whenever this class is set as the active state.
        /// </summary>
        public void EnterState()
        {
            renderer = SpaceHogsGame.Instance.Renderer;
            renderer.SetNumViewPanels( 1, false );

            background = SpaceHogsGame.Instance.Content.Load<Texture2D>( "Data/Textures/UI/logo" );
            fadeEffect = SpaceHogsGame.Instance.Content.Load<Effect>( "Data/Shaders/PostProcess/FadeScreen" );
            surfaceParam = fadeEffect.Parameters.GetParameterBySemantic( "SURFACE_MAP" );
            scaleParam = fadeEffect.Parameters.GetParameterBySemantic( "COLOR_SCALE" );
            
            // Timeline in seconds: 1 fading in, 2 solid, then 1 fading out, about 4 in all.
            fadeInLife = 1.0f;
            solidLife = 2.0f;
            fadeOutLife = 1.0f;
            scale = 0;

            //make sure input is cleared
            InputHelper.Reset();
        }

        /// <summary>
        /// LeaveState gets called just before another state becomes active 
        /// and this state is no longer active
        /// </summary>
        public void LeaveState()
        {
        }

        /// <summary>
        /// Update the game state, called at fixed time intervals.
        /// </summary>
        /// <param name="delta">Number of seconds since last update</param>
        public void Update( float delta )
        {
            InputHelper.UpdateGamePadOne();
            InputHelper.UpdateKeyboard();

            // Enter or A skips the logo; Update still runs to the end this frame, so SetState may
            // be called again below.
            if( InputHelper.WasKeyPressed( Microsoft.Xna.Framework.Input.Keys.Enter ) ||
                InputHelper.WasButtonPressed( InputHelper.GamePadButtonState.A ) )
            {
                SpaceHogsGame.Instance.SetState(new MainMenuState());
            }
            if (fadeInLife > 0 )
            {
                // Scale climbs from 0 to 1 as fadeInLife counts down; a large delta can take
                // fadeInLife below zero, so scale can briefly exceed 1.
                scale = 1.0f - fadeInLife;
                fadeInLife -= delta;
            }
            else if( solidLife > 0 )
            {
                scale = 1.0f;
                solidLife -= delta;
            }
            else
            {
                // While fading out, scale equals the time left, falling from 1 towards 0.
                scale = fadeOutLife;
                fadeOutLife -= delta;
            }

            // Checked every update, not just in the fade out branch, though fadeOutLife only
            // decreases once the solid phase ends.
            if( fadeOutLife <= 0 )
                SpaceHogsGame.Instance.SetState( new MainMenuState() );
        }

        /// <summary>
        /// Render the world, this method will get called at an undetermined interval, per frame.
        /// </summary>
        public void Render()
        {
            renderer.BeginPanelFrame( 0 );

            renderer.Device.Clear( ClearOptions.DepthBuffer | ClearOptions.Target, Color.Black, 1.0f, 0 );
            // Both effect parameters must be set before the full screen pass, since the shader
            // reads them by semantic.
            scaleParam.SetValue( scale );
            surfaceParam.SetValue( background );
            renderer.RenderFullScreen( renderer.Device.PresentationParameters.BackBufferWidth,
                renderer.Device.PresentationParameters.BackBufferHeight, fadeEffect );

            
            renderer.EndPanelFrame();
        }

        /// <summary>
        /// PostProcess gets called right after the rendering of a panel.
        /// </summary>
        public void PostProcess()
        {
        }

        public void Dispose()
        { }
    }
}
