/*
 * Places rings on an outward spiral: progress t = frame / maxFrames sets both the radius (40 + t *
 * 1000) and the angle (t * 6 full turns), so rings wind outward six times. The last frame becomes
 * the End ring.
 */
using System;
using Microsoft.Xna.Framework;

namespace SpaceHogs.World.RingPatterns
{
    public class IncreasingSpiralPattern : IRingPattern
    {
        public int maxFrames;
        public RingManager manager;
        public float radius;

        public IncreasingSpiralPattern()
        {
            radius = 1000;
        }
        
        public void InitializePattern(RingManager manager, int maxFrames)
        {
            this.maxFrames = maxFrames;
            this.manager = manager;
        }

        public void EmitRing(int frame, float z)
        {
            Ring ring = manager.CreateRing();
            // Example with maxFrames 60: frame 15 gives t 0.25, radius 290 and angle 3π, so about
            // (-290, 0); frame 30 gives radius 540 and angle 6π, so about (540, 0).
            ring.position.X = (((float)frame / (float)maxFrames) * radius + 40) * (float)Math.Cos(((float)frame / (float)maxFrames) * MathHelper.TwoPi * 6);
            ring.position.Y = (((float)frame / (float)maxFrames) * radius + 40) * (float)Math.Sin(((float)frame / (float)maxFrames) * MathHelper.TwoPi * 6);
            ring.position.Z = z;
            ring.velocity = Vector3.Zero;
            ring.sequenceNum = frame;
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
    }
}
