/*
 * A ring pattern whose InitializePattern and EmitRing have empty bodies: calling them stores
 * neither argument and creates no ring, and the constructor sets only radius to 300.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Serialization;


namespace SpaceHogs.World.RingPatterns
{
    public class BossPattern : IRingPattern
    {
        public int maxFrames;
        public RingManager manager;
        public float radius;

        public BossPattern()
        {
            radius = 300;
        }
        
        public void InitializePattern(RingManager manager, int maxFrames)
        {
          
        }

        public void EmitRing(int frame, float z)
        {
            
        }
    }
}
