/*
 * Lays rings out in four stages over the pattern's frames, switching axis each quarter: the first
 * quarter on Y with cosine, the second on X with sine, the third on negative Y with cosine, and
 * the last on negative X with sine. The angle in radians is frame / maxFrames * 80.
 * InitializePattern must run before EmitRing, because EmitRing uses the stored manager.
 */
using System;
using Microsoft.Xna.Framework;

namespace SpaceHogs.World.RingPatterns
{
    public class ForthPattern : IRingPattern
    {
        public int maxFrames;
        public RingManager manager;
        public float radius;

        public ForthPattern()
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
            // The quarter bounds use integer division; with maxFrames 100, frames 0-24, 25-49,
            // 50-74 and 75-99 fall in the four stages, and frame 25 gets X = 300 * sin(20).
            if (frame < maxFrames / 4)
            {
                ring.position.X = 0;
                ring.position.Y = radius * (float)Math.Cos(((float)frame / (float)maxFrames) * 80);
                ring.position.Z = z;
            }
            else if (frame < maxFrames / 2 && (frame > maxFrames / 4 || frame == maxFrames/4))
            {
                ring.position.X = radius * (float)Math.Sin(((float)frame / (float)maxFrames) * 80);
                ring.position.Y = 0;
                ring.position.Z = z;
            }
            else if (frame < maxFrames * 3 / 4 && (frame > maxFrames / 2 || frame == maxFrames/2))
            {
                ring.position.X = 0;
                ring.position.Y = -1 * radius * (float)Math.Cos(((float)frame / (float)maxFrames) * 80);
                ring.position.Z = z;
            }
            else
            {
                ring.position.X = -1 * radius * (float)Math.Sin(((float)frame / (float)maxFrames) * 80);
                ring.position.Y = 0;
                ring.position.Z = z;
            }
            ring.velocity = Vector3.Zero;
            ring.sequenceNum = frame;
            // Only the last frame, maxFrames - 1, becomes the End ring; every other frame is a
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
    }
}
