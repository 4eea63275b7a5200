/*
 * Places one ring per call for a pattern whose frame range is split into sixteenths using integer
 * division. In the first two sixteenths each ring sits at a fixed point. In every later sixteenth,
 * rings alternate between a point and its mirror across the origin, on the X or Y axis, with an
 * offset that grows from 150 to 210. InitializePattern must run before EmitRing, because EmitRing
 * reads the stored manager and maxFrames. The ring of the last frame gets the end type and every
 * other ring the level type, each colored through the manager's mapping.
 */
using System.Linq;
using Microsoft.Xna.Framework;

namespace SpaceHogs.World.RingPatterns
{
	public class ThirdPattern : IRingPattern
	{
		/// <summary>
		/// Total frame count of the pattern. Every phase boundary in EmitRing is a fraction of it,
		/// so changing it rescales all phases together.
		/// </summary>
		public int maxFrames;

		/// <summary>
		/// Supplies new rings and the type-to-color mapping. It stays null until InitializePattern
		/// runs, so calling EmitRing earlier throws a NullReferenceException at CreateRing.
		/// </summary>
		public RingManager manager;

		public float radius;

		public ThirdPattern()
		{
			radius = 300.0f;
		}

		/// <summary>
		/// Initialize the ring pattern with the manager to which it will add rings and the maximum number of rings required
		/// for the pattern.
		/// </summary>
		/// <param name="manager">RingManager class to which EmitRing will add rings as it is called. Stored locally for emitting.</param>
		/// <param name="maxFrames">Maximum number of rings that will be emitted for the pattern</param>
		public void InitializePattern(RingManager manager, int maxFrames)
		{
			// Both values are only stored here; no ring is created until the manager calls
			// EmitRing.
			this.maxFrames = maxFrames;
			this.manager = manager;
		}

		/// <summary>
		/// Virtual method that inheritors must use to emit rings. This system uses frames to determine when to emit rings,
		/// as such, this method will be called by the RingManager every frame as long as the pattern is still running (i.e.
		/// as long as the passed in frame is less than the maximum frame passed in to the InitializePattern function).
		/// </summary>
		/// <param name="frame">The current frame of execution, passed in from the RingManager</param>
		/// <param name="z">Managed by the RingManager, a locally available Z position for the scene that the RingManager is
		/// processing</param>
		public void EmitRing(int frame, float z)
		{
			// The ring is taken from the manager first; the branches below only decide where it
			// sits.
			Ring newRing = manager.CreateRing();

            // Phase bounds round down because of integer division. With maxFrames 100, the first
            // phase covers frames 0-5 (100 / 16 = 6) and the second covers frames 6-11 (100 / 8 =
            // 12). With maxFrames under 16 this bound is 0, so for non-negative frames this branch
            // is never taken.
            if (frame < maxFrames / 16)
                {
                    newRing.position.X = -400.0f;
                    newRing.position.Y = 200.0f;
                    newRing.position.Z = z;
                }
            else if ((frame > maxFrames / 16 || frame == maxFrames / 16) && frame < maxFrames / 8)
            {
                newRing.position.X = 300.0f;
                newRing.position.Y = -300.0f;
                newRing.position.Z = z;
            }
            else if ((frame > maxFrames / 8 || frame == maxFrames /8 ) && frame < maxFrames * 3 / 16)
            {
                // Even frames go to the positive side and odd frames to the negative side, so
                // rings in this phase swing across the origin. With maxFrames 160, frames 20 and
                // 21 sit at X = 150 and X = -150.
                if (frame % 2 == 0)
                {
                    newRing.position.X = 150.0f;
                    newRing.position.Y = 0.0f;
                }
                else
                {
                    newRing.position.X = -150.0f;
                    newRing.position.Y = 0.0f;
                }
                newRing.position.Z = z;
            }
            else if ((frame > maxFrames * 3 / 16 || frame == maxFrames * 3 / 16) && frame < maxFrames / 4 )
            {
                if (frame % 2 == 0)
                {
                    newRing.position.X = 160.0f;
                    newRing.position.Y = 0.0f;
                }
                else
                {
                    newRing.position.X = -160.0f;
                    newRing.position.Y = 0.0f;
                }
                newRing.position.Z = z;
            }
            else if ((frame > maxFrames / 4 || frame == maxFrames / 4) && frame < maxFrames * 5 / 16)
            {
                if (frame % 2 == 0)
                {
                    newRing.position.X = 0.0f;
                    newRing.position.Y = 150.0f;
                }
                else
                {
                    newRing.position.X = 0.0f;
                    newRing.position.Y = -150.0f;
                }
                newRing.position.Z = z;
            }
            else if ((frame > maxFrames * 5 / 16 || frame == maxFrames * 5 / 16) && frame < maxFrames * 3 / 8)
            {
                if (frame % 2 == 0)
                {
                    newRing.position.X = 0.0f;
                    newRing.position.Y = 160.0f;
                }
                else
                {
                    newRing.position.X = 0.0f;
                    newRing.position.Y = -160.0f;
                }
                newRing.position.Z = z;
            }
            else if ((frame > maxFrames * 3 / 8 || frame == maxFrames * 3 / 8) && frame < maxFrames * 7 / 16)
            {
                if (frame % 2 == 0)
                {
                    newRing.position.X = 0.0f;
                    newRing.position.Y = 170.0f;
                }
                else
                {
                    newRing.position.X = 0.0f;
                    newRing.position.Y = -170.0f;
                }
                newRing.position.Z = z;
            }
            else if ((frame > maxFrames * 7 / 16 || frame == maxFrames * 7 / 16) && frame < maxFrames / 2)
            {
                if (frame % 2 == 0)
                {
                    newRing.position.X = 180.0f;
                    newRing.position.Y = 0.0f;
                }
                else
                {
                    newRing.position.X = -180.0f;
                    newRing.position.Y = 0.0f;
                }
                newRing.position.Z = z;
            }
            else if ((frame > maxFrames / 2 || frame == maxFrames / 2) && frame < maxFrames * 9 / 16)
            {
                if (frame % 2 == 0)
                {
                    newRing.position.X = 0.0f;
                    newRing.position.Y = 190.0f;
                }
                else
                {
                    newRing.position.X = 0.0f;
                    newRing.position.Y = -190.0f;
                }
                newRing.position.Z = z;
            }
            else if ((frame > maxFrames * 9 / 16 || frame == maxFrames * 9 / 16) && frame < maxFrames * 5 / 8)
            {
                if (frame % 2 == 0)
                {
                    newRing.position.X = 180.0f;
                    newRing.position.Y = 0.0f;
                }
                else
                {
                    newRing.position.X = -180.0f;
                    newRing.position.Y = 0.0f;
                }
                newRing.position.Z = z;
            }
            else if ((frame > maxFrames * 5 / 8|| frame == maxFrames * 5 / 8) && frame < maxFrames * 11 / 16)
            {
                if (frame % 2 == 0)
                {
                    newRing.position.X = 0.0f;
                    newRing.position.Y = 190.0f;
                }
                else
                {
                    newRing.position.X = 0.0f;
                    newRing.position.Y = -190.0f;
                }
                newRing.position.Z = z;
            }
            else if ((frame > maxFrames * 11 / 16 || frame == maxFrames * 11 / 16) && frame < maxFrames * 3 / 4)
            {
                if (frame % 2 == 0)
                {
                    newRing.position.X = 200.0f;
                    newRing.position.Y = 0.0f;
                }
                else
                {
                    newRing.position.X = -200.0f;
                    newRing.position.Y = 0.0f;
                }
                newRing.position.Z = z;
            }
            else if ((frame > maxFrames * 3 / 4 || frame == maxFrames * 3 / 4) && frame < maxFrames * 13 / 16)
            {
                if (frame % 2 == 0)
                {
                    newRing.position.X = 0.0f;
                    newRing.position.Y = 200.0f;
                }
                else
                {
                    newRing.position.X = 0.0f;
                    newRing.position.Y = -200.0f;
                }
                newRing.position.Z = z;
            }
            else if ((frame > maxFrames * 13 / 16 || frame == maxFrames * 13 / 16) && frame < maxFrames * 7 / 8)
            {
                if (frame % 2 == 0)
                {
                    newRing.position.X = 200.0f;
                    newRing.position.Y = 0.0f;
                }
                else
                {
                    newRing.position.X = -200.0f;
                    newRing.position.Y = 0.0f;
                }
                newRing.position.Z = z;
            }
            else if ((frame > maxFrames * 7 / 8 || frame == maxFrames * 7 / 8) && frame < maxFrames * 15 / 16)
            {
                if (frame % 2 == 0)
                {
                    newRing.position.X = 0.0f;
                    newRing.position.Y = 210.0f;
                }
                else
                {
                    newRing.position.X = 0.0f;
                    newRing.position.Y = -210.0f;
                }
                newRing.position.Z = z;
            }
            else
            {
                // Reached for frames at or past maxFrames * 15 / 16, including any frame beyond
                // maxFrames, which keeps alternating at ±210 on X.
                if (frame % 2 == 0)
                {
                    newRing.position.X = 210.0f;
                    newRing.position.Y = 0.0f;
                }
                else
                {
                    newRing.position.X = -210.0f;
                    newRing.position.Y = 0.0f;
                }
                newRing.position.Z = z;
            }
			
			// Rings stay where they are placed because their velocity is zero.
			newRing.velocity = Vector3.Zero;
			// Records the frame that produced the ring.
			newRing.sequenceNum = frame;
			// Only frame maxFrames - 1 gets the end type; with maxFrames 160, that is frame 159.
			if (frame == maxFrames - 1)
			{
				newRing.type = PowerUpType.End;
				// colorMapping is looked up by ring type, so both types used here need an entry in
				// it.
				newRing.color = manager.colorMapping[newRing.type];
			}
			else
			{
				newRing.type = PowerUpType.Level;
				newRing.color = manager.colorMapping[newRing.type];
			}
		}
	}
}
