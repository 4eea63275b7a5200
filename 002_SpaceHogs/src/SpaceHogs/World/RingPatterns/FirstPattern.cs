/*
 * Emits two rings per frame into a RingManager, each moving around a circle of radius 300 about
 * its own fixed center, so that two spiral streams form along z. InitializePattern must run before
 * EmitRing, because EmitRing reads maxFrames and manager from it. The last frame marks both rings
 * with the End type.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SpaceHogs.World.RingPatterns
{
    public class FirstPattern : IRingPattern
    {
        public int maxFrames;
        public RingManager manager;
        public float radius;

        public FirstPattern()
        {
            radius = 300.0f;
        }

        // Pattern initializer.
        public void InitializePattern(RingManager manager, int maxFrames)
        {
            this.maxFrames = maxFrames;
            this.manager = manager;   
        }

        // Actually emitting rings from a pattern
        // to a stream..
        public void EmitRing(int frame, float z)
        {
            Ring r = manager.CreateRing();

            // The angle is frame/maxFrames*50 radians, so over a full run the ring circles the
            // center (200,200) about eight times; for example, frame 10 of 100 gives an angle of
            // 5.
            r.position.X = 200.0f + radius * (float)Math.Sin((frame / (float)maxFrames) * 50.0f);
            r.position.Y = 200.0f + radius * (float)Math.Cos((frame / (float)maxFrames) * 50.0f);

            r.position.Z = z;
            r.velocity = Vector3.Zero;
            r.sequenceNum = frame;
            if (frame == (maxFrames - 1))
            {
                r.type = PowerUpType.End;
                r.color = manager.colorMapping[r.type];
            }
            else
            {
                r.type = PowerUpType.Level;
                r.color = manager.colorMapping[r.type];
            }
            

            r = manager.CreateRing();

            // Sine and cosine are swapped here and the center moves to (-200,-200), so this ring
            // turns the opposite way around its circle.
            r.position.X = -200.0f + radius * (float)Math.Cos((frame / (float)maxFrames) * 50.0f);
            r.position.Y = -200.0f + radius * (float)Math.Sin((frame / (float)maxFrames) * 50.0f);

            r.position.Z = z;
            r.velocity = Vector3.Zero;

            r.sequenceNum = frame;
            if (frame == (maxFrames - 1))
            {
                r.type = PowerUpType.End;
                r.color = manager.colorMapping[r.type];
            }
            else
            {
                r.type = PowerUpType.Level;
                r.color = manager.colorMapping[r.type];
            }
        }
    }
}
