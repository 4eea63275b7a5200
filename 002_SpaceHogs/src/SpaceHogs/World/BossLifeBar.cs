/*
 * Draws a boss health bar centred near the top of the screen. The constructor loads three textures
 * and stores positions as fractions of a 640x480 layout; Render multiplies those fractions by the
 * current back buffer size, so the bar keeps its place at any resolution. The public life field
 * scales only the width of the fill, and nothing in this class changes it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using SpaceHogs.Game;
using SpaceHogs.Renderer;

namespace SpaceHogs.World
{
    public class BossLifeBar
    {
        /// <summary>
        /// Fraction of the fill to draw: 1 draws the full mask width and 0.5 draws half. It is not
        /// clamped here.
        /// </summary>
        public float life = 1.0f;
        Texture2D barBackground;
        Texture2D barForeground;
        Texture2D lifebar;
        Vector2 barPos;
        Vector2 containerPos;
        SpriteBatch batch;

        public BossLifeBar()
        {
            barBackground = SpaceHogsGame.Instance.Content.Load<Texture2D>("Data/Textures/UI/bosslifebar1");
            barForeground = SpaceHogsGame.Instance.Content.Load<Texture2D>("Data/Textures/UI/bosslifebarmask");
            lifebar = SpaceHogsGame.Instance.Content.Load<Texture2D>("Data/Textures/UI/bosslifebar2");
            barPos = new Vector2(75.0f, 20.0f);
            // Centres the bar on the 640-wide layout. Width / 2 is integer division, so a
            // 301-pixel texture gives (320 - 150) / 640. The result is a fraction, not a pixel
            // position.
            containerPos.X = ((float)320 - lifebar.Width / 2) / 640.0f;
            containerPos.Y = 40.0f / 480.0f;
            // The fill sits 65 by 23 layout pixels inside the frame's top-left corner, again
            // stored as a fraction.
            barPos.X = containerPos.X + (float)65  / 640.0f;
            barPos.Y = containerPos.Y + (float)23  / 480.0f;
            batch = new SpriteBatch(SpaceHogsGame.Instance.Renderer.Device);
        }

        public void Update(float delta)
        {
        }

        public void Render()
        {
            // Draw order sets the layering: background, then the life fill, then the frame texture
            // on top. Alpha blending lets the frame's transparent parts show the fill.
            batch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);

            // The background uses the frame texture's size, not its own, so the two line up
            // exactly.
            batch.Draw(barBackground, new Rectangle((int)(containerPos.X * SpaceHogsGame.Instance.Renderer.Device.PresentationParameters.BackBufferWidth),
                                                     (int)(containerPos.Y * SpaceHogsGame.Instance.Renderer.Device.PresentationParameters.BackBufferHeight),
                                                     (int)((float)(lifebar.Width) / 640 * SpaceHogsGame.Instance.Renderer.Device.PresentationParameters.BackBufferWidth),
                                                     (int)((float)(lifebar.Height) / 480 * SpaceHogsGame.Instance.Renderer.Device.PresentationParameters.BackBufferHeight)),
                                         Color.White);

            batch.Draw(barForeground, new Rectangle((int)(barPos.X * SpaceHogsGame.Instance.Renderer.Device.PresentationParameters.BackBufferWidth),
                                                     (int)(barPos.Y * SpaceHogsGame.Instance.Renderer.Device.PresentationParameters.BackBufferHeight),
                                                     (int)(life * ((float)(barForeground.Width) / 640 * SpaceHogsGame.Instance.Renderer.Device.PresentationParameters.BackBufferWidth)),
                                                     (int)((float)(barForeground.Height) / 480 * SpaceHogsGame.Instance.Renderer.Device.PresentationParameters.BackBufferHeight)),
                                         Color.White);

            batch.Draw(lifebar, new Rectangle((int)(containerPos.X * SpaceHogsGame.Instance.Renderer.Device.PresentationParameters.BackBufferWidth),
                                                     (int)(containerPos.Y * SpaceHogsGame.Instance.Renderer.Device.PresentationParameters.BackBufferHeight),
                                                     (int)((float)(lifebar.Width) / 640 * SpaceHogsGame.Instance.Renderer.Device.PresentationParameters.BackBufferWidth),
                                                     (int)((float)(lifebar.Height) / 480 * SpaceHogsGame.Instance.Renderer.Device.PresentationParameters.BackBufferHeight)),
                                         Color.White);
            batch.End();
        }
    }
}
