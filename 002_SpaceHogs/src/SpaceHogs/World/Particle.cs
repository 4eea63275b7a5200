/*
 * Holds one particle's mutable position, velocity, color and remaining life; a new particle starts
 * at the origin, at rest, opaque red with life 2.
 */
using Microsoft.Xna.Framework;

namespace SpaceHogs.World
{
    public class Particle
    {
        public Vector3 position;
        public Vector3 velocity;
        public Vector4 color;
        public float life;

        public Particle()
        {
            this.position = new Vector3(0,0,0);
            this.velocity = new Vector3(0,0,0);
            this.color = new Vector4(1, 0, 0, 1);

            life = 2;
        }
    }
}
