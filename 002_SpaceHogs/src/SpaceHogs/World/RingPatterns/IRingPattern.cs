/*
 * Ring layout: InitializePattern gives the manager and frame count, then EmitRing places one ring
 * per frame.
 */
using Microsoft.Xna.Framework;

namespace SpaceHogs.World.RingPatterns
{
    public interface IRingPattern
    {
        void InitializePattern(RingManager manager, int maxFrames);

        void EmitRing(int frame, float z);
    }
}
