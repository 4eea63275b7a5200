using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SpaceHogs.Renderer;

namespace SpaceHogs.Game
{
    /// <summary>
    /// Logo splash: fades in for 1 second, holds for 2 seconds, fades out for 1 second, then moves
    /// on to GroupLogoState.
    /// </summary>
    public class ALROLIALogoState : IGameState, IDisposable
    {
        /// <summary>
        /// The renderSystem this state uses.
        /// </summary>
        private RenderSystem renderer;

        // Used for rendering a background image...
        private Texture2D background;       
        private Effect fadeEffect;
        /// <summary>
        /// Post-processing Effect parameters for MRT
        /// </summary>
        private EffectParameter surfaceParam;
        private EffectParameter scaleParam;
        
        //Time for fading in, solid, fading out
        private float fadeInLife;
        private float fadeOutLife;
        private float solidLife;

        private float scale;

        /// <summary>
        /// Convenience method for construction.
        /// </summary>
        public ALROLIALogoState()
        {
        }

        /// <summary>
        /// Entering a state causes a re-initialization of the RenderSystem.
        /// </summary>
        public void EnterState()
        {
            renderer = SpaceHogsGame.Instance.Renderer;
            renderer.SetNumViewPanels(1, false);
            background = SpaceHogsGame.Instance.Content.Load<Texture2D>("Data/Textures/UI/ALROLIA_FENVIVIK");

            fadeEffect = SpaceHogsGame.Instance.Content.Load<Effect>("Data/Shaders/PostProcess/FadeScreen");
            surfaceParam = fadeEffect.Parameters.GetParameterBySemantic("SURFACE_MAP");
            scaleParam = fadeEffect.Parameters.GetParameterBySemantic("COLOR_SCALE");

            fadeInLife = 1.0f;
            solidLife = 2.0f;
            fadeOutLife = 1.0f;
            scale = 0.0f;
            // Input is reset on entry so a key held from an earlier screen is not read as a fresh
            // press that skips the logo.
            InputHelper.Reset();
        }

        /// <summary>
        /// Exiting the state should be trivial.
        /// </summary>
        public void LeaveState()
        {
        }

        /// <summary>
        /// Updating the state, checks input for skipping and
        /// cycles the fade in, solid and fade out phases.
        /// </summary>
        /// <param name="delta"></param>
        public void Update(float delta)
        {
            // Update the input handler
            //Update keyboard with device data, update gamepad one
            InputHelper.UpdateKeyboard();
            InputHelper.UpdateGamePadOne();

            // Enter or gamepad A skips straight to the next state; the rest of this update still
            // runs afterward.
            if (InputHelper.WasKeyPressed(Keys.Enter) ||
                InputHelper.WasButtonPressed(InputHelper.GamePadButtonState.A))
            {
                SpaceHogsGame.Instance.SetState(new GroupLogoState());
            }

            // Cycle state of life...
            if (fadeInLife > 0.0f)
            {
                // Fade in moves scale from 0 toward 1 as fadeInLife counts down from 1; this only
                // works because the phase length is 1.
                scale = 1.0f - fadeInLife;
                fadeInLife -= delta;
            }
            else if (solidLife > 0.0f)
            {
                scale = 1.0f;
                solidLife -= delta;
            }
            else
            {
                // Fade out uses the remaining time directly as the brightness, so it also depends
                // on fadeOutLife starting at 1.
                scale = fadeOutLife;
                fadeOutLife -= delta;
            }

            //Fade out is now done, go on to next screen...
            if (fadeOutLife <= 0.0f)
            {
                SpaceHogsGame.Instance.SetState(new GroupLogoState());
            }
        }

        /// <summary>
        /// Rendering the state, this state can be traced to SpaceHogsGame::Render.
        /// Good luck.
        /// </summary>
        public void Render()
        {
            renderer.BeginPanelFrame(0);
            renderer.Device.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, Color.Black, 1, 0);

            // The COLOR_SCALE value darkens or brightens the full-screen logo quad to produce the
            // fade.
            scaleParam.SetValue(scale);
            surfaceParam.SetValue(background);
            renderer.RenderFullScreen((int)renderer.Device.PresentationParameters.BackBufferWidth,
                                      (int)renderer.Device.PresentationParameters.BackBufferHeight,
                                      fadeEffect); 

            renderer.EndPanelFrame();
            //Post Processing does nothing now...
        }

        /// <summary>
        /// Postprocess, nothing to do here.
        /// </summary>
        public void PostProcess()
        {
        }

        public void Dispose()
        {

        }
    }
}
