// Placeholder effect source for the MGFX stand-in: what SpaceHogs looks up and sets.
float4x4 WorldViewProjection : WORLDVIEWPROJECTION;
float4 MissileColor : MISSILE_COLOR;

technique Missile
{
    pass P0
    {
    }
}
