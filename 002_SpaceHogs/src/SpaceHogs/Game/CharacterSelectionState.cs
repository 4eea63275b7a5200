/*
 * Runs the ship selection screen: one spinning 3D ship model with a full-screen label image for
 * the current choice, switched with left and right and confirmed or cancelled from the keyboard or
 * the first gamepad. EnterState must run before the other methods, because it creates the sprite
 * batch, the preview player, the camera matrix and both lookup tables. Each frame Update reads
 * input and may swap the previewed model, Render draws the ship into panel 0, and PostProcess
 * draws the label over the finished frame. Confirming hands the chosen model key to a new
 * GamePlayState, and cancelling goes back to MainMenuState.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SpaceHogs.World;

namespace SpaceHogs.Game
{
    public class CharacterSelectionState : IGameState
    {
        SpriteBatch batch;
        /// <summary>
        /// Accumulated seconds, used directly as a Y rotation in radians, so the ship turns one
        /// radian per second (a full turn takes about 6.3 seconds).
        /// </summary>
        float shipRotation;
        Player player;
        Matrix viewProjMat;
        /// <summary>
        /// Index from 0 to 2 that keys both playerModels and labelTextures, so the two tables must
        /// keep the same keys.
        /// </summary>
        int selection = 0;

        Dictionary<int, string> playerModels;
        Dictionary<int, Texture2D> labelTextures;

        #region IGameState Members

        public void EnterState()
        {
            SpaceHogsGame.Instance.Renderer.SetNumViewPanels(1, true);
            batch = new SpriteBatch(SpaceHogsGame.Instance.Renderer.Device);

            player = new Player(null);
            // Matches selection 0, so the first preview agrees with the first label.
            player.LoadModel("easy");

            Matrix proj;
            Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, 
                (float)SpaceHogsGame.Instance.Window.ClientBounds.Width / (float)SpaceHogsGame.Instance.Window.ClientBounds.Height, 
                1.0f, 
                100.0f, 
                out proj);

            // The camera sits at (5, 5, 5), about 8.7 units from the origin, which is inside the 1
            // to 100 clip range set above.
            Matrix view = Matrix.CreateLookAt(new Vector3(5, 5, 5), Vector3.Zero, Vector3.Up);
            // View is multiplied before projection because XNA uses row vectors, so this order
            // yields the combined view-projection transform.
            Matrix.Multiply(ref view, ref proj, out viewProjMat);

            playerModels = new Dictionary<int, string>();
            playerModels[0] = "easy";
            playerModels[1] = "medium";
            playerModels[2] = "hard";

            labelTextures = new Dictionary<int, Texture2D>();

            labelTextures[0] = SpaceHogsGame.Instance.Content.Load<Texture2D>("Data/Textures/Ships/Easy/defiant");
            labelTextures[1] = SpaceHogsGame.Instance.Content.Load<Texture2D>("Data/Textures/Ships/Medium/Potemkin");
            labelTextures[2] = SpaceHogsGame.Instance.Content.Load<Texture2D>("Data/Textures/Ships/Hard/SpaceBus");

            InputHelper.Reset();
        }

        public void LeaveState()
        {            
        }

        public void Update(float delta)
        {
            InputHelper.UpdateKeyboard();
            InputHelper.UpdateGamePadOne();

            shipRotation += delta;

            // Right steps forward and wraps from 2 back to 0; the else branch means only one
            // direction is applied in a single frame.
            if (InputHelper.WasKeyPressed(Keys.Right) || InputHelper.WasButtonPressed(InputHelper.GamePadButtonState.DRIGHT))
            {
                selection = (selection + 1) % 3;
                player.LoadModel(playerModels[selection]);
            }
            else if (InputHelper.WasKeyPressed(Keys.Left) || InputHelper.WasButtonPressed(InputHelper.GamePadButtonState.DLEFT))
            {
                // Left steps back and wraps from 0 to 2, since the modulus operator alone would
                // give -1 here.
                selection--;
                if (selection < 0)
                    selection = 2;
                player.LoadModel(playerModels[selection]);
            }
            
            if (InputHelper.WasKeyPressed(Keys.Enter) || InputHelper.WasButtonPressed(InputHelper.GamePadButtonState.A))
            {
                // The model key such as "medium" is passed on, not the index.
                SpaceHogsGame.Instance.SetState(new GamePlayState(playerModels[selection]));
            }

            if (InputHelper.WasKeyPressed(Keys.Escape) || InputHelper.WasButtonPressed(InputHelper.GamePadButtonState.B))
            {
                SpaceHogsGame.Instance.SetState(new MainMenuState());
            }
        }

        public void Render()
        {
            SpaceHogsGame.Instance.Renderer.BeginPanelFrame(0);

            SpaceHogsGame.Instance.Renderer.Device.BlendState = BlendState.Opaque;
            SpaceHogsGame.Instance.Renderer.Device.RasterizerState = RasterizerState.CullNone;

            // Depth testing and writing are both turned on so the ship's own faces hide each other
            // correctly.
            DepthStencilState state = new DepthStencilState();
            state.DepthBufferEnable = true;
            state.DepthBufferWriteEnable = true;
            SpaceHogsGame.Instance.Renderer.Device.DepthStencilState = state;

            SpaceHogsGame.Instance.Renderer.Device.Clear(ClearOptions.DepthBuffer | ClearOptions.Target, Color.Black, 1.0f, 0);

            // With shipRotation at 1.57 this is about a quarter turn about the vertical axis.
            Matrix spin = Matrix.CreateRotationY(shipRotation);

            player.RenderFreeStanding(ref spin, ref viewProjMat);

            SpaceHogsGame.Instance.Renderer.EndPanelFrame();
        }

        public void PostProcess()
        {
            batch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
            // The label texture is stretched to the whole back buffer whatever its own size.
            batch.Draw(labelTextures[selection], new Rectangle(0, 0, SpaceHogsGame.Instance.Renderer.Device.PresentationParameters.BackBufferWidth, SpaceHogsGame.Instance.Renderer.Device.PresentationParameters.BackBufferHeight), Color.White);
            batch.End();

            // Sets the device back to opaque blending after the alpha-blended label for whatever
            // draws next.
            SpaceHogsGame.Instance.Renderer.Device.BlendState = BlendState.Opaque;
        }

        public void Dispose()
        {
            // SetState calls Dispose right after LeaveState, so the batch lives exactly as long as
            // this state is current.
            batch.Dispose();
        }

        #endregion
    }
}
