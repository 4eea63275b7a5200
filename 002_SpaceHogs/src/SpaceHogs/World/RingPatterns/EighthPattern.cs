/*
 * Places one level's rings along a fixed course that changes shape in sixteen slices of the frame
 * range. InitializePattern must first store the ring manager and the frame count. EmitRing then
 * runs once per frame: it asks the manager for a new ring, picks X and Y from the slice the frame
 * falls in, and takes Z from the caller. Slices switch between fixed points, sine and cosine
 * curves, and point pairs chosen by frame parity.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;

namespace SpaceHogs.World.RingPatterns
{
    public class EighthPattern : IRingPattern
    {
        /// <summary>
        /// Total frames in the course. Every slice boundary is a fraction of it, so it must be set
        /// through InitializePattern before EmitRing runs.
        /// </summary>
        public int maxFrames;
        public RingManager manager;

        public float radius;
        /// <summary>
        /// Multiplier applied to the frame fraction in several curved slices. With maxFrames = 160,
        /// frame 20 gives 20 / 160 × 80 = 10 radians.
        /// </summary>
        const float randomRadiusFactor = 80.0f;

        public EighthPattern() 
        {
            radius = 300;
        }

        public void InitializePattern(RingManager manager, int maxFrames)
        {
            this.maxFrames = maxFrames;
            this.manager = manager;
        }

        /// <summary>
        /// Emit a ring for each frame. The ring is placed at distance z from the 
        /// center of projection
        /// </summary>
        /// <param name="frame">Frame number have to this ring</param>
        /// <param name="z">The radius at which to place the ring</param>
        public void EmitRing(int frame, float z)
        {
            Ring r = manager.CreateRing();

            // Boundaries use integer division. With maxFrames = 160 each slice is 10 frames:
            // frames 0–9 land here, 10–19 in the next slice, and so on up to the final else at
            // 150–159.
            if (frame < maxFrames / 16)
            {
                // Slow arc of radius 300. For maxFrames = 160 and frame 5 the angle is 5 / 160 ×
                // 10 = 0.3125 radians, giving X ≈ 92 and Y ≈ 285.
                r.position.X = radius * (float)Math.Sin(((float)frame / (float)maxFrames) * 10);
                r.position.Y = radius * (float)Math.Cos(((float)frame / (float)maxFrames) * 10);
                r.position.Z = z;
            }
            else 
            {
                if (frame < maxFrames / 8  )
                {
                    // This test holds for every frame that reaches this branch, because the
                    // earlier test already ruled out frames below maxFrames / 16. The same form
                    // repeats in each later slice.
                    if (frame > maxFrames / 16 || frame == maxFrames/16) 
                    {
                        r.position.X = 500;
                        r.position.Y = -500;
                        r.position.Z = z;
                    }
                }
                else if (frame < (maxFrames * 3)/16)
                {
                    if (frame > maxFrames / 8 || frame == maxFrames / 8) 
                    {
                        r.position.X = 0;
                        // Rings move only up and down on X = 0, with Y between -400 and 200. At
                        // frame 20 of 160, cos(10) ≈ -0.84 gives Y ≈ -352.
                        r.position.Y = -100 + radius * (float)Math.Cos(((float)frame / (float)maxFrames) * randomRadiusFactor);
                        r.position.Z = z;
                    }
                }
                else if (frame < maxFrames / 4)
                {
                    if (frame > (maxFrames * 3) / 16 || frame == (maxFrames * 3) / 16)
                    {
                        // Same motion turned sideways: Y is 0 and X swings between -400 and 200.
                        r.position.X = -100 + radius * (float)Math.Sin(((float)frame / (float)maxFrames) * randomRadiusFactor);
                        r.position.Y = 0;
                        r.position.Z = z;
                    }
                }
                
                else if (frame < (maxFrames * 5) / 16)
                {
                    if (frame > maxFrames / 4 || frame == maxFrames/4)
                    {
                        // Even frames take X = 640 and odd frames X = 360, so consecutive rings
                        // alternate between two points at the same height.
                        if(frame % 2 == 0)
                        {
                            r.position.X = 640;
                            r.position.Y = -500;
                        }
                        else
                        {
                            r.position.X = 360;
                            r.position.Y = -500;
                        }
                        r.position.Z = z;
                    }
                }
                
                else if (frame < (maxFrames *3)/8)
                {
                    if (frame > (maxFrames * 5) / 16 || frame == (maxFrames * 5) / 16)    
                    {
                        if (frame % 2 == 0)
                        {
                            r.position.X = -500;
                            r.position.Y = 640;
                        }
                        else
                        {
                            r.position.X = -500;
                            r.position.Y = 360;
                        }

                        r.position.Z = z;
                        r.position.Z = z;
                    }
                }
                
                else if (frame < (maxFrames * 7) / 16)
                {
                    if (frame > (maxFrames * 3) / 8 || frame == (maxFrames * 3) / 8)
                    {
                        r.position.X = 400;
                        r.position.Y = 500;
                        r.position.Z = z;
                    }
                }
                else if (frame < maxFrames / 2)
                {
                    if (frame > (maxFrames * 7) / 16 || frame == (maxFrames * 7)/16)
                    {
                        r.position.X = 500;
                        r.position.Y = -400;
                        r.position.Z = z;
                    }
                }
                else if (frame < (maxFrames * 9) / 16)
                {
                    if (frame > maxFrames / 2 || frame == maxFrames / 2)
                    {
                        // Faster circle of radius 300. The frame fraction is scaled by 120, so
                        // each frame turns the angle by 120 / maxFrames radians, which is 0.75 for
                        // maxFrames = 160.
                        r.position.X = radius * (float)Math.Sin(((float)frame / (float)maxFrames) * 120);
                        r.position.Y = radius * (float)Math.Cos(((float)frame / (float)maxFrames) * 120);
                        r.position.Z = z;
                    }
                }
                else if (frame < (maxFrames * 5) / 8)
                {
                    if (frame > (maxFrames * 9) / 16 || frame == (maxFrames * 9) / 16)
                    {
                        // Sine and cosine are swapped from the previous slice. The ring stays on
                        // the radius-300 circle, but the angle runs the other way round.
                        r.position.X = radius * (float)Math.Cos(((float)frame / (float)maxFrames) * 120);
                        r.position.Y = radius * (float)Math.Sin(((float)frame / (float)maxFrames) * 120);
                        r.position.Z = z;
                    }
                }
                else if (frame < (maxFrames * 11) / 16)
                {
                    if (frame > (maxFrames * 5) / 8 || frame == (maxFrames * 5) / 8)
                    {
                        r.position.X = radius * (float)Math.Sin(((float)frame / (float)maxFrames) * randomRadiusFactor);
                        r.position.Y = radius * (float)Math.Cos(((float)frame / (float)maxFrames) * randomRadiusFactor);
                        r.position.Z = z;
                    }
                }
                else if (frame < (maxFrames * 3) / 4)
                {
                    if (frame > (maxFrames * 11) / 16 || frame == (maxFrames * 11) / 16)
                    {
                        r.position.X = 500;
                        r.position.Y = 500;
                        r.position.Z = z;
                    }
                }
                else if (frame < (maxFrames * 13) / 16)
                {
                    if (frame > (maxFrames * 3) / 4 || frame == (maxFrames * 3) / 4)
                    {
                        r.position.X = 500;
                        r.position.Y = -500;
                        r.position.Z = z;
                    }
                }
                else if (frame < (maxFrames * 7) / 8)
                {
                    if (frame > (maxFrames * 13) / 16 || frame == (maxFrames * 13) / 16)
                    {
                        // Both coordinates use the same cosine, so the rings stay on the diagonal
                        // X = Y, between -300 and 300.
                        r.position.X = radius * (float)Math.Cos(((float)frame / (float)maxFrames) * randomRadiusFactor);
                        r.position.Y = radius * (float)Math.Cos(((float)frame / (float)maxFrames) * randomRadiusFactor);
                        r.position.Z = z;
                    }
                }
                else if (frame < (maxFrames * 15) / 16)
                {
                    if (frame > (maxFrames * 7) / 8 || frame == (maxFrames * 7) / 8)
                    {
                        // Both coordinates use the same sine, again keeping the rings on X = Y.
                        r.position.X = radius * (float)Math.Sin(((float)frame / (float)maxFrames) * randomRadiusFactor);
                        r.position.Y = radius * (float)Math.Sin(((float)frame / (float)maxFrames) * randomRadiusFactor);
                        r.position.Z = z;
                    }
                }
                else
                {
                    // Last slice, from 15/16 of maxFrames to the end. Rings alternate on X = 0
                    // between Y = 140 for even frames and Y = -140 for odd frames.
                    if (frame % 2 == 0)
                    {
                        r.position.X = 0;
                        r.position.Y = 140;
                        
                    }
                    else
                    {
                        r.position.X = 0;
                        r.position.Y = -140;
                    }
                    r.position.Z = z;
                }
            }


           
           
            // Rings in this pattern have no motion of their own, and sequenceNum records the frame
            // that emitted each one.
            r.velocity = Vector3.Zero;
            r.sequenceNum = frame;
            // Only the final frame, maxFrames − 1, gets the End type. Its colour, like that of
            // each Level ring, is looked up by type in the manager's colour map.
            if (frame == maxFrames - 1)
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
