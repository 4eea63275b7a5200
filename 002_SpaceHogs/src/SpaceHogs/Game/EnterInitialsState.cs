/*
 * Lets the player pick three initials for a new high score and saves them with that score.
 * EnterState resets all three letters to A and selects the first one. Update moves the selection
 * left or right with wraparound and steps the selected letter through A–Z. On Enter or A it saves
 * the score under the three-letter string and switches to the high-score list. Render redraws the
 * congratulation text and the three letters every frame, highlighting the selected one.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;

using SpaceHogs.World;
using SpaceHogs.Renderer;

namespace SpaceHogs.Game
{
    public class EnterInitialsState : IGameState
    {
        private RenderSystem renderer;
        private char ch1;
        private char ch2;
        private char ch3;
        /// <summary>
        /// Index of the letter being edited: 0, 1 or 2, matching ch1, ch2 and ch3.
        /// </summary>
        private int selectedChar;
        private int score;
        private int charWidth;
        private int charHeight;

        public EnterInitialsState(int score)
        {
            this.score = score;
            this.charWidth = 20;
            this.charHeight = 20;
        } 

        /// <summary>
        /// Letters and selection are reset here rather than in the constructor, so they start again
        /// from AAA each time the state is entered.
        /// </summary>
        public void EnterState()
        {
            renderer = SpaceHogsGame.Instance.Renderer;
            renderer.SetNumViewPanels(1, false);
            ch1 = 'A';
            ch2 = 'A';
            ch3 = 'A';
            selectedChar = 0;
            InputHelper.Reset();
        }

        public void LeaveState()
        {

        }

        public void Update(float delta)
        {
            InputHelper.UpdateKeyboard();
            InputHelper.UpdateGamePadOne();

            // ENTER character
            if (InputHelper.WasKeyPressed(Keys.Enter) || InputHelper.WasButtonPressed(InputHelper.GamePadButtonState.A))
            {  
                // Joins the three letters in order, so 'X', 'Y', 'A' becomes "XYA".
                string initials = ch1.ToString() + ch2.ToString() + ch3.ToString();
                // Save the high score and display the list 
                SpaceHogsGame.Instance.SaveHighScore(score, initials);

                // Update keeps running after this call. Arrow presses in the same frame still
                // change the letters or the selection, but the score has already been saved with
                // the initials built above.
                SpaceHogsGame.Instance.SetState(new HighScoresState());
            }

            // LEFT
            if (InputHelper.WasKeyPressed(Keys.Left) || InputHelper.WasButtonPressed(InputHelper.GamePadButtonState.DLEFT))
            {
                // Decrement then wrap: from 0 the selection goes to -1 and is set to 2, the last
                // letter.
                selectedChar--;
                if (selectedChar < 0)
                {
                    selectedChar = 2;
                }
            }
            // RIGHT
            if (InputHelper.WasKeyPressed(Keys.Right) || InputHelper.WasButtonPressed(InputHelper.GamePadButtonState.DRIGHT))
            {
                // Modulo 3 wraps forward, so 2 + 1 = 3 becomes 0.
                selectedChar = (selectedChar + 1) % 3;
            }
            // DOWN
            if (InputHelper.WasKeyPressed(Keys.Down) || InputHelper.WasButtonPressed(InputHelper.GamePadButtonState.DDOWN))
            {
                // Down moves the selected letter forward in the alphabet. Incrementing 'Z' gives
                // '[', and the check sets it back to 'A'.
                switch (selectedChar)
                {
                    case 0: // char 1
                        ch1++;
                        if (ch1 > 'Z')
                        {
                            ch1 = 'A';
                        }
                        break;
                    case 1: // char 2
                        ch2++;
                        if (ch2 > 'Z')
                        {
                            ch2 = 'A';
                        }
                        break;
                    case 2: // char 3
                        ch3++;
                        if (ch3 > 'Z')
                        {
                            ch3 = 'A';
                        }
                        break;
                }
            }
            // UP
            if (InputHelper.WasKeyPressed(Keys.Up) || InputHelper.WasButtonPressed(InputHelper.GamePadButtonState.DUP))
            {
                // Up moves the selected letter backward. Stepping below 'A' gives '@', which wraps
                // round to 'Z'.
                switch (selectedChar)
                {
                    case 0: // char 1
                        ch1--;
                        if (ch1 < 'A')
                        {
                            ch1 = 'Z';
                        }
                        break;
                    case 1: // char 2
                        ch2--;
                        if (ch2 < 'A')
                        {
                            ch2 = 'Z';
                        }
                        break;
                    case 2: // char 3
                        ch3--;
                        if (ch3 < 'A')
                        {
                            ch3 = 'Z';
                        }
                        break;
                }
            }
        }

        public void Render()
        {
            renderer.BeginPanelFrame(0);
            // Clears colour to black and depth to 1 before drawing, since this screen draws only
            // text and no background image.
            renderer.Device.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, Color.Black, 1.0f, 0);

            Vector2 position;
            // Centred lines use X = 320 as their centre. Y moves down 20 after the first line and
            // 40 after each of the others.
            position.X = 320; position.Y = 100;
            renderer.DrawText("Congratulations!", ref position, RenderSystem.TextJustify.Center, Color.Red);
  
       
            position.Y += 20;
            renderer.DrawText("You have earned a high score!", ref position, RenderSystem.TextJustify.Center, Color.Red);
            position.Y += 40;

            renderer.DrawText("Your Score:" + score.ToString(), ref position, RenderSystem.TextJustify.Center, Color.Blue);
            position.Y += 40;

            renderer.DrawText("Please enter your initials!", ref position, RenderSystem.TextJustify.Center, Color.Red);
            position.Y += 40;
        
           
            // X is set before each letter, so the three letters sit in fixed columns 270, 310 and
            // 350, 40 pixels apart, whatever DrawText does with the position passed by reference.
            position.X = 270;
            // The selected letter is drawn in blue and the other two in white; each letter is
            // followed by a space.
            if (selectedChar == 0)
                renderer.DrawText(ch1.ToString() + ' ', ref position, RenderSystem.TextJustify.Left, Color.Blue);
            else
                renderer.DrawText(ch1.ToString() + ' ', ref position, RenderSystem.TextJustify.Left, Color.White);

            position.X = 310;
            if (selectedChar == 1)
                renderer.DrawText(ch2.ToString() + ' ', ref position, RenderSystem.TextJustify.Left, Color.Blue);
            else
                renderer.DrawText(ch2.ToString() + ' ', ref position, RenderSystem.TextJustify.Left, Color.White);

            position.X = 350;
            if (selectedChar == 2)
                renderer.DrawText(ch3.ToString() + ' ', ref position, RenderSystem.TextJustify.Left, Color.Blue);
            else
                renderer.DrawText(ch3.ToString() + ' ', ref position, RenderSystem.TextJustify.Left, Color.White);
            

            

            renderer.EndPanelFrame();
        }

        public void PostProcess()
        {
        }

        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion
    }
}
