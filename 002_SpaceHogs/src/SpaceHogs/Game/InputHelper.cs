using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace SpaceHogs.Game
{
    /// <summary>
    /// Turns polled keyboard and gamepad-one state into edge events: a key or button counts as
    /// pressed only on the frame it goes down, not while it is held.
    /// </summary>
    public static class InputHelper
    {
        /// <summary>
        /// The state of gamepad buttons
        /// </summary>
        public enum GamePadButtonState
        {
            A,
            B,
            X,
            Y,
            DUP,
            DDOWN,
            DLEFT,
            DRIGHT,
            BACK
        }

        /// <summary>
        /// A list of keys that are pressed
        /// </summary>
        static List<Keys> pressedKeys = new List<Keys>();

        /// <summary>
        /// A list of keys that were pressed this frame
        /// </summary>
        static List<Keys> currentPresses = new List<Keys>();

        /// <summary>
        /// A list of buttons that are pressed
        /// </summary>
        static List<GamePadButtonState> pressedButtons = new List<GamePadButtonState>();

        /// <summary>
        /// A list of buttons that were pressed this frame
        /// </summary>
        static List<GamePadButtonState> currentButtons = new List<GamePadButtonState>();

        /// <summary>
        /// Marks the navigation keys and every gamepad button as already held, so a key still down
        /// when this runs yields no press event until it is released and pressed again.
        /// </summary>
        public static void Reset()
        {
            // Add does not check for duplicates, so calling Reset while these are already listed
            // leaves extra copies behind.
            pressedKeys.Add(Keys.Enter);
            pressedKeys.Add(Keys.Left);
            pressedKeys.Add(Keys.Right);
            pressedKeys.Add(Keys.Up);
            pressedKeys.Add(Keys.Down);
            pressedKeys.Add(Keys.Escape);
            // Clearing this list drops any press already recorded for this frame, so WasKeyPressed
            // returns false until the next update.
            currentPresses.Clear();

            pressedButtons.Add(GamePadButtonState.X);
            pressedButtons.Add(GamePadButtonState.Y);
            pressedButtons.Add(GamePadButtonState.A);
            pressedButtons.Add(GamePadButtonState.B);
            pressedButtons.Add(GamePadButtonState.DUP);
            pressedButtons.Add(GamePadButtonState.DDOWN);
            pressedButtons.Add(GamePadButtonState.DLEFT);
            pressedButtons.Add(GamePadButtonState.DRIGHT);
            pressedButtons.Add(GamePadButtonState.BACK);
            currentButtons.Clear();
        }
        /// <summary>
        /// Gets the current state of gamepad 1 and determines if any buttons
        /// were pressed this frame
        /// </summary>
        public static void UpdateGamePadOne()
        {
            // Get the current gamepad state
            GamePadState gamePadState = GamePad.GetState(PlayerIndex.One);

            // Reset the current button list
            currentButtons.Clear();

            // Creates a new list to hold the buttons that are currently pressed
            List<GamePadButtonState> tempButtons = new List<GamePadButtonState>();

            // If X was pressed this frame and wasn't pressed the previous, add it 
            // to the current button list
            if (gamePadState.Buttons.X == ButtonState.Pressed)
            {
                // Only a button not held last frame counts as a new press; held buttons stay in
                // pressedButtons until released.
                if (!pressedButtons.Contains(GamePadButtonState.X))
                {
                    currentButtons.Add(GamePadButtonState.X);
                    pressedButtons.Add(GamePadButtonState.X);
                }
                // Every button down this frame goes into tempButtons, new or held, so the release
                // pass below knows which entries to keep.
                tempButtons.Add(GamePadButtonState.X);
            }
            // If Y was pressed this frame and wasn't pressed the previous, add it 
            // to the current button list
            if (gamePadState.Buttons.Y == ButtonState.Pressed)
            {
                if (!pressedButtons.Contains(GamePadButtonState.Y))
                {
                    currentButtons.Add(GamePadButtonState.Y);
                    pressedButtons.Add(GamePadButtonState.Y);
                }
                tempButtons.Add(GamePadButtonState.Y);
            }
            // If A was pressed this frame and wasn't pressed the previous, add it 
            // to the current button list
            if (gamePadState.Buttons.A == ButtonState.Pressed)
            {
                if (!pressedButtons.Contains(GamePadButtonState.A))
                {
                    currentButtons.Add(GamePadButtonState.A);
                    pressedButtons.Add(GamePadButtonState.A);
                }
                tempButtons.Add(GamePadButtonState.A);
            }
            // If B was pressed this frame and wasn't pressed the previous, add it 
            // to the current button list
            if (gamePadState.Buttons.B == ButtonState.Pressed)
            {
                if (!pressedButtons.Contains(GamePadButtonState.B))
                {
                    currentButtons.Add(GamePadButtonState.B);
                    pressedButtons.Add(GamePadButtonState.B);
                }
                tempButtons.Add(GamePadButtonState.B);
            }
            // If the left dpad or left thumbstick left is moved and wasn't pressed
            // previous, add it to the current button list
            if (gamePadState.DPad.Left == ButtonState.Pressed ||
                gamePadState.ThumbSticks.Left.X < 0)
            {
                // The D-pad and the left stick both map to DLEFT, so either one pressing while the
                // other is held raises no new event.
                if (!pressedButtons.Contains(GamePadButtonState.DLEFT))
                {
                    currentButtons.Add(GamePadButtonState.DLEFT);
                    pressedButtons.Add(GamePadButtonState.DLEFT);
                }
                tempButtons.Add(GamePadButtonState.DLEFT);
            }
            // If the right dpad or left thumbstick right is moved and wasn't pressed
            // previous, add it to the current button list
            if (gamePadState.DPad.Right == ButtonState.Pressed ||
                gamePadState.ThumbSticks.Left.X > 0)
            {
                if (!pressedButtons.Contains(GamePadButtonState.DRIGHT))
                {
                    currentButtons.Add(GamePadButtonState.DRIGHT);
                    pressedButtons.Add(GamePadButtonState.DRIGHT);
                }
                tempButtons.Add(GamePadButtonState.DRIGHT);
            }
            // If up on the dpad is moved and wasn't pressed
            // previous, add it to the current button list
            if (gamePadState.DPad.Up == ButtonState.Pressed)
            {
                if (!pressedButtons.Contains(GamePadButtonState.DUP))
                {
                    currentButtons.Add(GamePadButtonState.DUP);
                    pressedButtons.Add(GamePadButtonState.DUP);
                }
                tempButtons.Add(GamePadButtonState.DUP);
            }
            // If down on the dpad is moved and wasn't pressed
            // previous, add it to the current button list
            if (gamePadState.DPad.Down == ButtonState.Pressed)
            {
                if (!pressedButtons.Contains(GamePadButtonState.DDOWN))
                {
                    currentButtons.Add(GamePadButtonState.DDOWN);
                    pressedButtons.Add(GamePadButtonState.DDOWN);
                }
                tempButtons.Add(GamePadButtonState.DDOWN);
            }
            // If back is pressed and wasn't pressed
            // previous, add it to the current button list
            if (gamePadState.Buttons.Back == ButtonState.Pressed)
            {
                if (!pressedButtons.Contains(GamePadButtonState.BACK))
                {
                    currentButtons.Add(GamePadButtonState.BACK);
                    pressedButtons.Add(GamePadButtonState.BACK);
                }
                tempButtons.Add(GamePadButtonState.BACK);
            }

            // Check if the last frame contained any buttons not in the current button list
            bool found = false;
            List<GamePadButtonState> removeList = new List<GamePadButtonState>();
            // Entries missing from tempButtons were released, and dropping them lets the next
            // press count again.
            for (int i = 0; i < pressedButtons.Count; i++)
            {
                found = false;
                for (int j = 0; j < tempButtons.Count; j++)
                {
                    if (pressedButtons[i] == tempButtons[j])
                    {
                        found = true;
                    }
                }
                // if not add button to remove list
                if (!found)
                {
                    removeList.Add(pressedButtons[i]);
                }
            }
            // Removed all buttons in the remove list
            for (int i = 0; i < removeList.Count; i++)
            {
                // Removal happens after the scan because removing inside the index loop would skip
                // the entry that shifts into the removed slot.
                pressedButtons.Remove(removeList[i]);
            }
        }

        /// <summary>
        /// Gets the current state of the keyboard and determines if any keys
        /// were pressed this frame
        /// </summary>
        public static void UpdateKeyboard()
        {
            // Get the current state of the keyboard
            KeyboardState keyboardState = Keyboard.GetState();
            // GetPressedKeys lists only the keys down at this moment, so a press and release
            // between two polls is never seen.
            Keys[] keysPressedFrame = keyboardState.GetPressedKeys();

            // Reset the current pressed key list
            currentPresses.Clear();

            // Check for any new keys that aren't in the pressed key list
            // add them to the current pressed key list and add then to the
            // pressed key list
            for (int i = 0; i < keysPressedFrame.GetLength(0); i++)
            {
                // A key already in pressedKeys is being held, so only its first frame reaches
                // currentPresses.
                if (!pressedKeys.Contains(keysPressedFrame[i]))
                {
                    currentPresses.Add(keysPressedFrame[i]);
                    pressedKeys.Add(keysPressedFrame[i]);
                }
            }

            // Check if the last frame contained any keys not in the current frame
            bool found = false;
            List<Keys> removeList = new List<Keys>();
            // Keys still listed but absent from this frame were released; they are collected first
            // and removed afterwards so the loop indices stay valid.
            for (int i = 0; i < pressedKeys.Count; i++)
            {
                found = false;
                for (int j = 0; j < keysPressedFrame.GetLength(0); j++)
                {
                    if (pressedKeys[i] == keysPressedFrame[j])
                    {
                        found = true;
                    }
                }
                // if not add key to remove list
                if (!found)
                {
                    removeList.Add(pressedKeys[i]);
                }
            }
            // Removed all keys in the remove list
            for (int i = 0; i < removeList.Count; i++)
            {
                pressedKeys.Remove(removeList[i]);
            }
        }

        /// <summary>
        /// Test to see if a given key was pressed this frame
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static bool WasKeyPressed(Keys key)
        {
            // Valid only after UpdateKeyboard has run for the current frame; until then it reports
            // the previous frame's presses.
            return currentPresses.Contains(key);
        }

        /// <summary>
        /// Test to see if a given button was pressed this frame
        /// </summary>
        /// <param name="button"></param>
        /// <returns></returns>
        public static bool WasButtonPressed(GamePadButtonState button)
        {
            // Reads the list filled by UpdateGamePadOne, so it reports the frame in which that
            // method last ran.
            return currentButtons.Contains(button);
        }
    }
}
