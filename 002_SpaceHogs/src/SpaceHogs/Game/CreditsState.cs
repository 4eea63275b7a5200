/*
 * Two full-screen credit pages shown one after the other. Each state loads its own background
 * texture on entry and switches the renderer to a single view panel. Each frame it draws that
 * texture stretched over the whole back buffer inside panel 0. Enter or gamepad A moves on: the
 * first page goes to the second, and the second goes to the main menu. Both states build their
 * SpriteBatch in EnterState, so Render and Dispose depend on EnterState having run first.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

namespace SpaceHogs.Game
{
	public class CreditsState : IGameState, IDisposable 
	{	
        Texture2D backgroundTexture;
        SpriteBatch batch;

		public void EnterState()
		{
            // The sprite batch is created on every entry and disposed with the state.
            backgroundTexture = SpaceHogsGame.Instance.Content.Load<Texture2D>("Data/Textures/UI/credits");
			SpaceHogsGame.Instance.Renderer.SetNumViewPanels(1, false);
			batch = new SpriteBatch(SpaceHogsGame.Instance.Renderer.Device);
            InputHelper.Reset();
		}

		public void LeaveState()
		{
		}

		public void Update(float delta)
		{
            // Keyboard Updates.
            InputHelper.UpdateKeyboard();
            // Both devices are polled here, before the two press checks below read them.
            InputHelper.UpdateGamePadOne();

            if ((InputHelper.WasKeyPressed(Keys.Enter)) || (InputHelper.WasButtonPressed(InputHelper.GamePadButtonState.A)))
            { 
                 // goto second credits
                SpaceHogsGame.Instance.SetState(new CreditsSecondState());
            }
		}
		public void Render()
		{
			SpaceHogsGame.Instance.Renderer.BeginPanelFrame(0);
             
			batch.Begin();
            // The destination rectangle is the back-buffer size, so the image fills the screen at
            // any resolution, and a white tint draws the texture's colours unchanged.
            batch.Draw(backgroundTexture,
                new Rectangle(0, 0,
                              SpaceHogsGame.Instance.Renderer.Device.PresentationParameters.BackBufferWidth,
                              SpaceHogsGame.Instance.Renderer.Device.PresentationParameters.BackBufferHeight),
                Color.White);
			batch.End();

			SpaceHogsGame.Instance.Renderer.EndPanelFrame();
		}
		public void PostProcess()
		{
		}


		/// <summary>
		/// Only the batch is freed here; the texture is left to the content manager that loaded it.
		/// </summary>
		public void Dispose()
		{
			batch.Dispose();
		}
	}




/// <summary>
/// Same as the first page except for the texture it loads and the state it moves on to.
/// </summary>
public class CreditsSecondState : IGameState, IDisposable 
	{	
        Texture2D backgroundTexture;
        SpriteBatch batch;

		public void EnterState()
		{
            backgroundTexture = SpaceHogsGame.Instance.Content.Load<Texture2D>("Data/Textures/UI/credits2");
			SpaceHogsGame.Instance.Renderer.SetNumViewPanels(1, false);
			batch = new SpriteBatch(SpaceHogsGame.Instance.Renderer.Device);
            InputHelper.Reset();
		}

		public void LeaveState()
		{
		}

		public void Update(float delta)
		{
            // Keyboard Updates.
            InputHelper.UpdateKeyboard();
            InputHelper.UpdateGamePadOne();

            if ((InputHelper.WasKeyPressed(Keys.Enter)) || (InputHelper.WasButtonPressed(InputHelper.GamePadButtonState.A)))
            { 
                 // goto main menu
                SpaceHogsGame.Instance.SetState(new MainMenuState());
            }
		}
		public void Render()
		{
			SpaceHogsGame.Instance.Renderer.BeginPanelFrame(0);
             
			batch.Begin();
            batch.Draw(backgroundTexture,
                new Rectangle(0, 0,
                              SpaceHogsGame.Instance.Renderer.Device.PresentationParameters.BackBufferWidth,
                              SpaceHogsGame.Instance.Renderer.Device.PresentationParameters.BackBufferHeight),
                Color.White);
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
