/*
 * Places each ring of a spiral that winds out from the axis and back in over maxFrames rings.
 * InitializePattern must run before EmitRing. The last frame is typed End, every other frame
 * Level, and the color comes from the manager.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;

#endregion

namespace SpaceHogs.World.RingPatterns
{
    public class FifthPattern : IRingPattern
    {
        public int maxFrames;
        public RingManager manager;
        public float radius;

        public FifthPattern()
        {
            // The spiral's widest reach is radius * 5 * 0.5 = 750, at the middle frame.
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

            // The distance from the axis scales with frame/maxFrames in the first half and with
            // (maxFrames - frame)/maxFrames in the second. The angle is 50 * frame/maxFrames
            // radians, about eight turns in all. With maxFrames 100, frames 25 and 75 both sit 375
            // units out.
            if (frame < maxFrames / 2)
            {
                ring.position.X = (radius * 5) * (float)frame / (float)maxFrames * ((float)Math.Sin((frame / (float)maxFrames) * 50));
                ring.position.Y = (radius * 5) * (float)frame / (float)maxFrames * ((float)Math.Cos((frame / (float)maxFrames) * 50));
                ring.position.Z = z;
            }
            else
            {
                ring.position.X = (radius * 5) * (maxFrames - (float)frame) / (float)maxFrames * ((float)Math.Sin((frame / (float)maxFrames) * 50));
                ring.position.Y = (radius * 5) * (maxFrames - (float)frame) / (float)maxFrames * ((float)Math.Cos((frame / (float)maxFrames) * 50));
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
