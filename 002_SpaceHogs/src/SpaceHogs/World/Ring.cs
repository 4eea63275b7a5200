/*
 * Plain data for one ring: its position, velocity, power-up type, draw colour and sequence number.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SpaceHogs.Game;
using Symbiosis.Physics;



namespace SpaceHogs.World
{
	public class Ring
	{
		public Vector3 position;
		public Vector3 velocity;
		public PowerUpType type;
		public Vector4 color;
		public int sequenceNum;
		
	}
}
