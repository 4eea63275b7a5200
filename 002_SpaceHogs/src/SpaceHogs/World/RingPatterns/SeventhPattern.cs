/*
 * Places one level's rings along a fixed course split into sixteen slices of the frame range.
 * InitializePattern must first store the manager and the frame count. Each EmitRing call then
 * creates one ring, chooses X and Y from the slice holding the frame, and takes Z from the caller.
 * Slices mix fixed points, sine and cosine curves, and point pairs picked by frame parity. The
 * last frame's ring is typed End and the others Level.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;

namespace SpaceHogs.World.RingPatterns
{
    public class SeventhPattern : IRingPattern
    {
        /// <summary>
        /// Frame count that sets every slice boundary. It stays zero until InitializePattern runs.
        /// </summary>
        public int maxFrames;
        public RingManager manager;

        public float radius;
        /// <summary>
        /// Multiplier on the frame fraction in several curved slices. At frame 44 of 320 it gives
        /// 44 / 320 × 80 = 11 radians.
        /// </summary>
        const float randomRadiusFactor = 80.0f;

        public SeventhPattern() 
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

            // Slices come from integer division of maxFrames. With maxFrames = 320 each slice is
            // 20 frames, so frames 0–19 land here and 300–319 fall to the final else.
            if (frame < maxFrames / 16)
            {
                // Slow arc of radius 300. At frame 16 of 320 the angle is 0.5 radians, giving X ≈
                // 144 and Y ≈ 263.
                r.position.X = radius * (float)Math.Sin(((float)frame / (float)maxFrames) * 10);
                r.position.Y = radius * (float)Math.Cos(((float)frame / (float)maxFrames) * 10);
                r.position.Z = z;
            }
            else 
            {
                if (frame < maxFrames / 8  )
                {
                    // This test holds for every frame that reaches this branch, since the outer
                    // test already ruled out frames below maxFrames / 16. Each later slice repeats
                    // the same form.
                    if (frame > maxFrames / 16 || frame == maxFrames/16)
                    {
                        r.position.X = 200;
                        r.position.Y = -400;
                        r.position.Z = z;
                    }
                }
                else if (frame < (maxFrames * 3)/16)
                {
                    if (frame > maxFrames / 8 || frame == maxFrames / 8) 
                    {
                        r.position.X = 0;
                        // Vertical sweep on X = 0, with Y between -400 and 200. At frame 44 of
                        // 320, cos(11) ≈ 0.004 gives Y ≈ -99.
                        r.position.Y = -100 + radius * (float)Math.Cos(((float)frame / (float)maxFrames) * randomRadiusFactor);
                        r.position.Z = z;
                    }
                }
                else if (frame < maxFrames / 4)
                {
                    if (frame > (maxFrames * 3) / 16 || frame == (maxFrames * 3) / 16)
                    {
                        // Horizontal version of the previous slice: Y is 0 and X runs between -400
                        // and 200.
                        r.position.X = -100 + radius * (float)Math.Sin(((float)frame / (float)maxFrames) * randomRadiusFactor);
                        r.position.Y = 0;
                        r.position.Z = z;
                    }
                }
                
                else if (frame < (maxFrames * 5) / 16)
                {
                    if (frame > maxFrames / 4 || frame == maxFrames/4)
                    {
                        // Frame parity switches between (540, -200) for even frames and (60, -400)
                        // for odd frames.
                        if (frame % 2 == 0)
                        {
                            r.position.X = 540;
                            r.position.Y = -200;
                        }
                        else
                        {
                            r.position.X = 60;
                            r.position.Y = -400;
                        }
                        r.position.Z = z;
                    }
                }
                
                else if (frame < (maxFrames *3)/8)
                {
                    if (frame > (maxFrames * 5) / 16 || frame == (maxFrames * 5) / 16)    
                    {
                        // Even frames go to (-100, 440) and odd frames to (-200, 160).
                        if (frame % 2 == 0)
                        {
                            r.position.X = -100;
                            r.position.Y = 440;
                        }
                        else
                        {
                            r.position.X = -200;
                            r.position.Y = 160;
                        }

                        r.position.Z = z;
                        r.position.Z = z;
                    }
                }
                
                else if (frame < (maxFrames * 7) / 16)
                {
                    if (frame > (maxFrames * 3) / 8 || frame == (maxFrames * 3) / 8)
                    {
                        r.position.X = 150;
                        r.position.Y = 300;
                        r.position.Z = z;
                    }
                }
                else if (frame < maxFrames / 2)
                {
                    if (frame > (maxFrames * 7) / 16 || frame == (maxFrames * 7)/16)
                    {
                        r.position.X = 300;
                        r.position.Y = -200;
                        r.position.Z = z;
                    }
                }
                else if (frame < (maxFrames * 9) / 16)
                {
                    if (frame > maxFrames / 2 || frame == maxFrames / 2)
                    {
                        // Faster circle of radius 300. The angle grows by 120 / maxFrames per
                        // frame, which is 0.375 radians for maxFrames = 320.
                        r.position.X = radius * (float)Math.Sin(((float)frame / (float)maxFrames) * 120);
                        r.position.Y = radius * (float)Math.Cos(((float)frame / (float)maxFrames) * 120);
                        r.position.Z = z;
                    }
                }
                else if (frame < (maxFrames * 5) / 8)
                {
                    if (frame > (maxFrames * 9) / 16 || frame == (maxFrames * 9) / 16)
                    {
                        // Swapping sine and cosine keeps the radius-300 circle but turns the angle
                        // the opposite way round.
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
                        r.position.X = 300;
                        r.position.Y = 200;
                        r.position.Z = z;
                    }
                }
                else if (frame < (maxFrames * 13) / 16)
                {
                    if (frame > (maxFrames * 3) / 4 || frame == (maxFrames * 3) / 4)
                    {
                        r.position.X = 400;
                        r.position.Y = -100;
                        r.position.Z = z;
                    }
                }
                else if (frame < (maxFrames * 7) / 8)
                {
                    if (frame > (maxFrames * 13) / 16 || frame == (maxFrames * 13) / 16)
                    {
                        // X and Y use the same cosine, so the rings lie on the diagonal X = Y,
                        // between -300 and 300.
                        r.position.X = radius * (float)Math.Cos(((float)frame / (float)maxFrames) * randomRadiusFactor);
                        r.position.Y = radius * (float)Math.Cos(((float)frame / (float)maxFrames) * randomRadiusFactor);
                        r.position.Z = z;
                    }
                }
                else if (frame < (maxFrames * 15) / 16)
                {
                    if (frame > (maxFrames * 7) / 8 || frame == (maxFrames * 7) / 8)
                    {
                        // Same diagonal as the previous slice, driven by sine instead of cosine.
                        r.position.X = radius * (float)Math.Sin(((float)frame / (float)maxFrames) * randomRadiusFactor);
                        r.position.Y = radius * (float)Math.Sin(((float)frame / (float)maxFrames) * randomRadiusFactor);
                        r.position.Z = z;
                    }
                }
                else
                {
                    // Final slice, from 15/16 of maxFrames onward. Even frames sit at (0, 160) and
                    // odd frames at (0, -160).
                    if (frame % 2 == 0)
                    {
                        r.position.X = 0;
                        r.position.Y = 160;
                        
                    }
                    else
                    {
                        r.position.X = 0;
                        r.position.Y = -160;
                    }
                    r.position.Z = z;
                }
            }


           
           
            // Rings here carry no velocity of their own, and sequenceNum stores the emitting
            // frame.
            r.velocity = Vector3.Zero;
            r.sequenceNum = frame;
            // Only frame maxFrames − 1 is typed End. Both branches take the colour from the
            // manager's map by the chosen type.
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
