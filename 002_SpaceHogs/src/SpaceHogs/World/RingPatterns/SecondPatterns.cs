/*
 * Positions each ring of a 16-step course. maxFrames is cut into sixteenths with integer division,
 * and each sixteenth either pins rings to a fixed point or moves them along a sine or cosine curve
 * of radius 300. InitializePattern must run before EmitRing. The last frame is typed End, every
 * other frame Level, and the color comes from the manager for that type.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;

#endregion

namespace SpaceHogs.World.RingPatterns
{
    public class SecondPatterns : IRingPattern
    {
        public int maxFrames;
        public RingManager manager;
        /// <summary>
        /// Amplitude of the curved steps. The fixed corners sit at 150, so the curves reach twice
        /// as far.
        /// </summary>
        public float radius;

        public SecondPatterns()
        {
              radius = 300.0f;
        }

        public void InitializePattern(RingManager manager, int maxFrames)
        {
            this.maxFrames = maxFrames;
            this.manager = manager;
        }
        public void EmitRing(int frame, float z)
        {
            Ring ring = manager.CreateRing();

            // Each later test, written as lower < frame < upper or frame == lower, means lower <=
            // frame < upper. With maxFrames 160 each step is 10 frames: frames 0-9 sit at
            // (-140,-140), and frame 10 moves to (150,-150).
            if (frame < maxFrames / 16)
            {
                ring.position.X = -140.0f;
                ring.position.Y = -140.0f;
                ring.position.Z = z;
            }
            else if (((frame < maxFrames / 8) && (frame > maxFrames / 16)) || (frame == maxFrames / 16))
            {
                ring.position.X = 150.0f;
                ring.position.Y = -150.0f;
                ring.position.Z = z;
            }
            else if (((frame < maxFrames * 3 / 16) && (frame > maxFrames / 8)) || (frame == maxFrames / 8))
            {
                // The cosine of zero is 1, so Y stays at 300 and only X swings, at 60 *
                // frame/maxFrames radians.
                ring.position.X = radius * (float)Math.Sin((frame / (float)maxFrames) * 60);
                ring.position.Y = radius * (float)Math.Cos((frame / (float)maxFrames) * 0);
                ring.position.Z = z;
            }
            else if (((frame < maxFrames / 4) && (frame > maxFrames * 3 / 16)) || (frame == maxFrames * 3 / 16))
            {
                // The sine of zero is 0, so X stays at 0 and only Y swings between -300 and 300.
                ring.position.X = radius * (float)Math.Sin((frame / (float)maxFrames) * 0);
                ring.position.Y = radius * (float)Math.Cos((frame / (float)maxFrames) * 60);
                ring.position.Z = z;
            }
            else if (((frame < maxFrames * 5 / 16) && (frame > maxFrames / 4)) || (frame == maxFrames / 4))
            {
                ring.position.X = 150.0f;
                ring.position.Y = -150.0f;
                ring.position.Z = z;
            }
            else if (((frame < maxFrames * 3 / 8) && (frame > maxFrames * 5 / 16)) || (frame == maxFrames * 5 / 16))
            {
                ring.position.X = -150.0f;
                ring.position.Y = -150.0f;
                ring.position.Z = z;
            }
            else if (((frame < maxFrames * 7 / 16) && (frame > maxFrames * 3 / 8)) || (frame == maxFrames * 3 / 8))
            {
                ring.position.X = 150.0f;
                ring.position.Y = 150.0f;
                ring.position.Z = z;
            }
            else if (((frame < maxFrames / 2) && (frame > maxFrames * 7 / 16)) || ((frame == maxFrames * 7 / 16)))
            {
                ring.position.X = 150.0f;
                ring.position.Y = -150.0f;
                ring.position.Z = z;
            }
            else if (((frame < maxFrames * 9 / 16) && (frame > maxFrames / 2)) || (frame == maxFrames / 2))
            {
                // A full circle of radius 300 about the axis. The multiplier sets how fast the
                // angle turns: 70 here and 80 in the later circular steps.
                ring.position.X = radius * (float)Math.Sin((frame / (float)maxFrames) * 70);
                ring.position.Y = radius * (float)Math.Cos((frame / (float)maxFrames) * 70);
                ring.position.Z = z;
            }
            else if (((frame < maxFrames * 5 / 8) && (frame > maxFrames * 9 / 16)) || (frame == maxFrames * 9 / 16))
            {
                ring.position.X = radius * (float)Math.Sin((frame / (float)maxFrames) * 70);
                ring.position.Y = radius * (float)Math.Cos((frame / (float)maxFrames) * 70);
                ring.position.Z = z;
            }
            else if (((frame < maxFrames * 11 / 16) && (frame > maxFrames * 5 / 8)) || (frame == maxFrames * 5 / 8))
            {
                ring.position.X = radius * (float)Math.Sin((frame / (float)maxFrames) * 80);
                ring.position.Y = radius * (float)Math.Cos((frame / (float)maxFrames) * 80);
                ring.position.Z = z;
            }
            else if (((frame < maxFrames * 3 / 4) && (frame > maxFrames * 11 / 16)) || (frame == maxFrames * 11 / 16))
            {
                ring.position.X = 150.0f;
                ring.position.Y = 150.0f;
                ring.position.Z = z;
            }
            else if (((frame < maxFrames * 13 / 16) && (frame > maxFrames * 3 / 4)) || (frame == maxFrames * 3 / 4))
            {
                ring.position.X = 150.0f;
                ring.position.Y = -150.0f;
                ring.position.Z = z;
            }
            else if (((frame < maxFrames * 7 / 8) && (frame > maxFrames * 13 / 16)) || (frame == maxFrames * 13 / 16))
            {
                // X swings by up to 300 around -150, while Y stays at -150.
                ring.position.X = -150.0f + radius * (float)Math.Cos((frame / (float)maxFrames) * 80);
                ring.position.Y = -150.0f;
                ring.position.Z = z;
            }
            else if (((frame < maxFrames * 15 / 16) && (frame > maxFrames * 7 / 8)) || (frame == maxFrames * 7 / 8))
            {
                // Y swings by up to 300 around 150, while X stays at 150.
                ring.position.X = 150.0f;
                ring.position.Y = 150.0f + radius * (float)Math.Sin((frame / (float)maxFrames) * 80);
                ring.position.Z = z;
            }
            else
            {
                // Every frame from 15/16 of maxFrames on, the End frame included, runs along the
                // radius-300 circle.
                ring.position.X = radius * (float)Math.Sin((frame / (float)maxFrames) * 80);
                ring.position.Y = radius * (float)Math.Cos((frame / (float)maxFrames) * 80);
                ring.position.Z = z;
            }


            ring.velocity = Vector3.Zero;
            ring.sequenceNum = frame;

            if (frame == maxFrames - 1)
            {
                ring.type = PowerUpType.End;
            }
            else
            {
                ring.type = PowerUpType.Level;
            }

            ring.color = manager.colorMapping[ring.type];
        }
    }
}
