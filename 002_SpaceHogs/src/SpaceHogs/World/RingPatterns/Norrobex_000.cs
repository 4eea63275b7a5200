/*
 * Emits rings in groups of three and skips every fourth frame, leaving a gap between groups. At
 * the first ring of each group, one of five shapes is picked at random, and the group's rings take
 * their positions from it. X and Y signs come from two flags that keep flipping across all groups.
 * Z comes from the caller.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;

namespace SpaceHogs.World.RingPatterns
{
    public class Norrobex_000 : IRingPattern
    {
        public int maxFrames;
        public RingManager manager;

        public float radius;

        int group;
        /// <summary>
        /// Rings already placed in the current group. It is 0–2 while a ring is positioned and goes
        /// back to 0 after the third ring.
        /// </summary>
        int ringcount;

        /// <summary>
        /// Shape index 0–4 for the current group. It is drawn once when ringcount is 0 and reused
        /// for the group's other two rings.
        /// </summary>
        int select;

        /// <summary>
        /// Each TogglePosNeg call returns +1 or -1 and flips its flag, giving +1, -1, +1 and so on.
        /// Shapes that skip a toggle shift the signs that later groups get.
        /// </summary>
        bool toggleX;
        bool toggleY;

        /// <summary>
        /// Scratch vector reused by every GetGroup method. Vector3 is a struct, so each return
        /// hands back a copy.
        /// </summary>
        Vector3 result;

        Random random;

        public Norrobex_000() 
        {
            radius = 300;

            group = 0;
            ringcount = 0;

            select = 0;

            toggleX = false;
            toggleY = false;

            random = new Random();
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
            // Frames 0, 4, 8 and so on make no ring, so frames 1–3 form the first group and 5–7
            // the second.
            if (frame % 4 != 0)
            {
                Ring r = manager.CreateRing();
                r.position = GetNextGroup(frame, z);
                ringcount++;
                
                if (ringcount == 3)
                {
                    ringcount = 0;
                    group++;
                }
                r.type = PowerUpType.Level;

                // The End ring appears only when maxFrames − 1 is not a multiple of 4. For
                // example, maxFrames = 100 makes frame 99 the End ring.
                if (frame == maxFrames - 1)
                {
                    r.type = PowerUpType.End;
                }
                r.color = manager.colorMapping[r.type];
            }
        }

        Vector3 GetNextGroup(int frame, float z)
        {
            if (ringcount == 0) {
                // Random.Next excludes its upper bound, so select is 0 to 4.
                select = random.Next(0, 5);
            }
                switch(select) {
                    case 0:
                        return GetGroup0(frame, z);
                    case 1:
                        return GetGroup1(frame, z);
                    case 2:
                        return GetGroup2(frame, z);
                    case 3:
                        return GetGroup3(frame, z);
                    case 4:
                        return GetGroup4(frame, z);
                }
                return GetGroup0(frame, z);
        }

        int TogglePosNegX() 
        {
            int ret = 1;
            if (toggleX) {
                ret = -1;
            }
            toggleX = !toggleX;
            return ret;
        }

        int TogglePosNegY() 
        {
            int ret = 1;
                    if (toggleY) {
                        ret = -1;
                    }
                    
                    toggleY = !toggleY;
            return ret;
        }

        Vector3 GetGroup0(int frame, float z) {
             result.X = 300*TogglePosNegX();
                    // ringcount is 0, 1 or 2 here, so Y is 0, then ±200, then ±400. X alternates
                    // between +300 and -300.
                    result.Y = 200*ringcount*TogglePosNegY();
                    result.Z = z;
            return result;
        }

        Vector3 GetGroup1(int frame, float z)
        {
            result.X = -250 * TogglePosNegX();
            result.Y = 200;
            result.Z = z;
            return result;
        }

        Vector3 GetGroup2(int frame, float z)
        {
            result.X = 300*TogglePosNegX();
            result.Y = -100*TogglePosNegY();
            result.Z = z;
            return result;
        }


        Vector3 GetGroup3(int frame, float z)
        {
            result.X = 200 * TogglePosNegX();
            result.Y = -200 * TogglePosNegY();
            result.Z = z;
            return result;
        }

        Vector3 GetGroup4(int frame, float z)
        {
            result.X = 0;
            // Gives Y = 0, 500 and 1000 for the group's three rings, all on X = 0.
            result.Y = 500*(ringcount%3);
            result.Z = z;
            return result;
        }
    }
}
