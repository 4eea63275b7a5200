using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SpaceHogs.Rendering;
using SpaceHogs.Rendering.RenderOps;
using SpaceHogs.Rendering.Effects;
using SpaceHogs.Game;
using Symbiosis.Physics;
using Symbiosis.Physics.Components;
using Symbiosis.Physics.Shapes;



namespace SpaceHogs.World
{
	/// <summary>
	/// Plain data for one power-up ring.
	/// </summary>
	public class Ring
	{
		public Vector3 position;
		public Vector3 velocity;
		public PowerUpType type;
		public Vector4 color;
		/// <summary>
		/// Ring's order within its set.
		/// </summary>
		public int sequenceNum;
		
	}
}
