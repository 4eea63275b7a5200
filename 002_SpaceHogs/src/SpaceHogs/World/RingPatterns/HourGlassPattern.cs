/*
 * Lays rings along an hourglass outline, two triangles meeting at the origin, traced in six equal
 * runs of frames. InitializePattern sets the step so each run spans about 1000 units, and it must
 * be called before EmitRing.
 */
#region Using Statements
using Microsoft.Xna.Framework;

using SpaceHogs.World.RingPatterns;

#endregion

namespace SpaceHogs.World.RingPatterns
{
    public class HourGlassPattern : IRingPattern
    {
        public int maxFrames;
        public RingManager manager;
        public float distance;
        public HourGlassPattern()
        {}

        public void InitializePattern(RingManager manager, int maxFrames)
        {
            this.maxFrames = maxFrames;
            this.manager = manager;
            // For example, maxFrames 60 gives a step of 100, so ten frames cover 1000. This
            // division is in floats, but EmitRing uses integer maxFrames / 6, so when maxFrames is
            // not a multiple of 6 the outline falls short of 1000.
            distance = 1000.0f / ((float)maxFrames / 6);
        }

        public void EmitRing(int frame, float z)
        {
            Ring ring = manager.CreateRing();
            ring.position.Z = z;

              // The tests are strict, so a boundary frame belongs to the earlier run. With
              // maxFrames 60: frames 0-10 run to (-1000,-1000), 11-20 cross the bottom at double
              // step, 21-30 return to the origin, 31-40 climb to (-1000,1000), and 41-50 cross the
              // top.
              if (frame >  5 * maxFrames/6)
            {
                ring.position.X = (maxFrames / 6) * distance - (frame - 5 * maxFrames / 6) * distance;
                ring.position.Y = (maxFrames / 6) * distance - (frame - 5 * maxFrames / 6) * distance;
            }
            else if (frame > 4 * maxFrames / 6)
            {
                ring.position.X = -(maxFrames / 6) * distance + (frame - 4 * maxFrames / 6) * distance*2;
                ring.position.Y = (maxFrames / 6) * distance;
            }
            else if (frame > 3 * maxFrames / 6)
            {
                ring.position.X = - (frame - 3 * maxFrames / 6) * distance;
                ring.position.Y = + (frame - 3 * maxFrames / 6) * distance;
            }
            else if (frame > 2 * maxFrames / 6)
            {
                ring.position.X = (maxFrames / 6) * distance - (frame - 2 * maxFrames / 6) * distance;
                ring.position.Y = -(maxFrames / 6) * distance + (frame - 2 * maxFrames / 6) * distance;
            }
            else if (frame > maxFrames / 6)
            {
                ring.position.X = -(maxFrames / 6) * distance + (frame - maxFrames / 6) * distance * 2;
                ring.position.Y = - (maxFrames / 6) * distance ;
            }
            else
            {
                ring.position.X = - frame * distance;
                ring.position.Y = - frame * distance;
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
