/*
 * Places rings on a figure built from sine and cosine of the frame progress, at a fixed radius of
 * 300. In the first half of the frames X oscillates with a frequency of 30 + z and Y with 40; in
 * the second half the two axes swap. The last frame becomes the End ring.
 */
using System;
using Microsoft.Xna.Framework;

namespace SpaceHogs.World.RingPatterns
{
    public class SixthPattern : IRingPattern
    {
        public int maxFrames;
        public RingManager manager;
        public float radius;

        public SixthPattern()
        {
            radius = 300;
        }
        
        public void InitializePattern(RingManager manager, int maxFrames)
        {
            this.maxFrames = maxFrames;
            this.manager = manager;
        }

        public void EmitRing(int frame, float z)
        {
            Ring ring = manager.CreateRing();
            if (frame < maxFrames / 2)
            {
                // The frequency includes the ring's depth z, so the same frame number lands in a
                // different spot at a different z, and large z values make X jump sharply between
                // neighbouring rings.
                ring.position.X = radius * (float)Math.Sin(((float)frame / (float)maxFrames) * (30 + z));
                ring.position.Y = radius * (float)Math.Cos(((float)frame / (float)maxFrames) * 40);
                ring.position.Z = z;
            }
            else
            {
                // For frames at or after maxFrames / 2 (integer division), the fixed frequency 40
                // moves to X and the depth-dependent one to Y.
                ring.position.X = radius * (float)Math.Sin(((float)frame / (float)maxFrames) * 40);
                ring.position.Y = radius * (float)Math.Cos(((float)frame / (float)maxFrames) * (30 + z));
                ring.position.Z = z;
            }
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
