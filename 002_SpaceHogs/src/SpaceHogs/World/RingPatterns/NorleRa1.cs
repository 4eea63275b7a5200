using System;
using Microsoft.Xna.Framework;

namespace SpaceHogs.World.RingPatterns
{
    /// <summary>
    /// Simple sin wave emit code
    /// </summary>
    public class NorleRa1 : IRingPattern
    {
        //Vars
        public int maxFrames;
        public RingManager manager;
        public float radius = 300;

        private Random random;

        /// <summary>
        /// Constructs a new test pattern
        /// </summary>
        public NorleRa1()
        {
            random = new Random();
        }

        #region IRingPattern Members

        /// <summary>
        /// Initialized the pattern
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="maxFrames"></param>
        public void InitializePattern(RingManager manager, int maxFrames)
        {
            this.maxFrames = maxFrames;
            this.manager = manager;
        }

        /// <summary>
        /// Emits a ring for the scene
        /// </summary>
        /// <param name="frame"></param>
        public void EmitRing(int frame, float z)
        {
            Ring ring = manager.CreateRing();

            ring.position.X = 500 * ((float)random.NextDouble() - .5f);
            // Math.Sin takes the frame number as radians, so the height jumps around between -500
            // and 500 rather than forming a smooth wave.
            ring.position.Y = 500 * (float)Math.Sin(frame);
            ring.position.Z = z;

            // Only the last frame, maxFrames - 1, gets the End ring. Every other frame gets a
            // Level ring.
            if (frame == maxFrames - 1)
            {
                ring.type = PowerUpType.End;
                ring.color = manager.colorMapping[ring.type];
            }
            else
            {
                ring.type = PowerUpType.Level;
                ring.color = manager.colorMapping[ring.type];
            }

        }

        #endregion
    }
}
