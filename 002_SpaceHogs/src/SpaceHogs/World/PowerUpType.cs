/*
 * Kinds a ring can carry. The ring patterns tag ordinary rings as Level and the last one as End,
 * then use the value to look up its colour.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using SpaceHogs.World.RingPatterns;

namespace SpaceHogs.World
{
    public enum PowerUpType
    {
        TractorBeam,
        Missile,
        LaserBeam,
        GravityCharge,
        Level,
        End,
    }
}
