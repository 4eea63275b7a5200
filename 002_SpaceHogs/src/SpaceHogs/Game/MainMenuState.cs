/*
 * Runs the title menu. EnterState loads the background and cursor textures, creates a sprite batch
 * and resets input. Each Update moves a selection index through four entries and, on confirm,
 * hands control to the chosen screen through SpaceHogsGame.Instance.SetState. Render draws the
 * background stretched over the back buffer with the cursor beside the selected entry, and
 * PostProcess overlays a label. EnterState must run before Update, Render or Dispose, because it
 * creates the renderer reference and the sprite batch they use.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using SpaceHogs.Renderer;

namespace SpaceHogs.Game
{
    public class MainMenuState : IGameState
    {
        SpriteBatch renderBatch;
        RenderSystem renderer;

        Texture2D mainMenuBackground;
        Texture2D nubbinTexture;
        /// <summary>
        /// Index of the highlighted entry, kept in 0..3 by Update; it picks both the next state and
        /// the cursor offset in Render.
        /// </summary>
        int selection;
        Vector2 nubbinPos;


        //--------------------------------------------------------------------

        public MainMenuState()
        {
        }

        //--------------------------------------------------------------------

        public void EnterState()
        {
            renderer = SpaceHogsGame.Instance.Renderer;
            renderer.SetNumViewPanels(1, false);
            renderBatch = new SpriteBatch(renderer.Device);
            mainMenuBackground = SpaceHogsGame.Instance.Content.Load<Texture2D>("Data/Textures/UI/MainTitle");
            nubbinTexture = SpaceHogsGame.Instance.Content.Load<Texture2D>("Data/Textures/UI/nubbin");
            selection = 0;
            // Clears input state so a key still held from the previous screen is not read as a new
            // press on the menu's first Update.
            InputHelper.Reset();
        }

        //--------------------------------------------------------------------

        public void LeaveState()
        {
        }

        //--------------------------------------------------------------------

        public void Update(float delta)
        {
            // Polls the keyboard and the first gamepad before the WasKeyPressed and
            // WasButtonPressed checks below, which read the state these calls store.
            InputHelper.UpdateKeyboard();
            InputHelper.UpdateGamePadOne();

            if (InputHelper.WasKeyPressed(Keys.Down) || InputHelper.WasButtonPressed(InputHelper.GamePadButtonState.DDOWN))
            {
                // Wraps downward: from 3, (3 + 1) % 4 gives 0.
                selection = (selection + 1) % 4;
            }
            else if (InputHelper.WasKeyPressed(Keys.Up) || InputHelper.WasButtonPressed(InputHelper.GamePadButtonState.DUP))
            {
                // Moving up from 0 gives -1, which the check below turns into 3, the last entry.
                selection--;
                if (selection < 0)
                {
                    selection = 3;
                }
            }


            // The selection was already moved this frame, so if Down and Enter arrive together the
            // entry below is the one opened.
            if (InputHelper.WasKeyPressed(Keys.Enter) || InputHelper.WasButtonPressed(InputHelper.GamePadButtonState.A))
            {
                switch (selection)
                {
                    case 0:
                        SpaceHogsGame.Instance.SetState(new HowToPlayState());
                        break;
                    case 1:
                        SpaceHogsGame.Instance.SetState(new ControlsState());
                        break;
                    case 2:
                        SpaceHogsGame.Instance.SetState(new CreditsState());
                        break;
                    case 3:
                        SpaceHogsGame.Instance.SetState(new HighScoresState());
                        break;
                }
            }

            // Back or Escape quits the whole game from the menu, not just this screen.
            if (InputHelper.WasButtonPressed(InputHelper.GamePadButtonState.BACK) || InputHelper.WasKeyPressed(Keys.Escape))
            {
                SpaceHogsGame.Instance.Exit();
            }
        }

        //--------------------------------------------------------------------

        public void Render()
        {
            renderer.BeginPanelFrame(0);
            renderer.Device.Clear(Color.Black);
            renderBatch.Begin();

            renderBatch.Draw(mainMenuBackground, new Rectangle(0, 0, renderer.Device.PresentationParameters.BackBufferWidth, renderer.Device.PresentationParameters.BackBufferHeight), Color.White);
            // The cursor is placed on a 640-wide layout and scaled to the back buffer; at 640x480
            // this gives X = 220 and Y = 220 / 640 * 480 = 165.
            nubbinPos.X = 220.0f / 640 * renderer.Device.PresentationParameters.BackBufferWidth;
            nubbinPos.Y = 220.0f / 640 * renderer.Device.PresentationParameters.BackBufferHeight;
            // Each entry lies 20 units lower on a 480-high layout; at 480 pixels high, entry 2
            // puts the cursor 40 pixels below entry 0, and entry 0 keeps the base position.
            switch(selection)
            {
                case 1:
                    nubbinPos.Y += 20.0f / 480 * renderer.Device.PresentationParameters.BackBufferHeight;
                    break;
                case 2:
                    nubbinPos.Y += 40.0f/480 * renderer.Device.PresentationParameters.BackBufferHeight;
                    break;
                case 3:
                    nubbinPos.Y += 60.0f/480 * renderer.Device.PresentationParameters.BackBufferHeight;
                    break;
            }
            renderBatch.Draw(nubbinTexture, nubbinPos, Color.White);
            renderBatch.End();
            renderer.EndPanelFrame();
        }

        public void PostProcess()
        {
            // This position is in back buffer pixels and is not scaled, unlike the positions in
            // Render.
            Vector2 textPos = new Vector2(20,430);
            renderer.DrawText("v0.9.0 Alpha", ref textPos, RenderSystem.TextJustify.Left, Color.Blue);
        }

        //--------------------------------------------------------------------

        public void Dispose()
        {
            // Only the sprite batch is released here; the textures were loaded through the shared
            // content manager.
            renderBatch.Dispose();
        }
    }
}
