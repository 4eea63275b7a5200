using System;
using System.Linq;
using Microsoft.Xna.Framework;

namespace SpaceHogs.World.RingPatterns
{
	/// <summary>
	/// Places rings on a circle of the given radius around the Z axis, winding six full turns over
	/// the pattern.
	/// </summary>
	public class SimpleSinePattern : IRingPattern
	{
		public int maxFrames;

		public RingManager manager;

		public float radius;

		public SimpleSinePattern()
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
			Ring newRing = manager.CreateRing();
			// The angle is frame/maxFrames * 12π, so with maxFrames 120 each frame advances 36°,
			// and frame 30 sits at 360°, back at (300, 0).
			newRing.position.X = radius * (float)Math.Cos(frame / (float)maxFrames * 2.0f * MathHelper.Pi * 6.0f);
			newRing.position.Y = radius * (float)Math.Sin(frame / (float)maxFrames * 2.0f * MathHelper.Pi * 6.0f);
			newRing.position.Z = z;
			newRing.velocity = Vector3.Zero;
			newRing.sequenceNum = frame;
			// Only the last frame, maxFrames - 1, gets the End ring; every earlier frame gets a
			// Level ring.
			if (frame == maxFrames - 1)
			{
				newRing.type = PowerUpType.End;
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
