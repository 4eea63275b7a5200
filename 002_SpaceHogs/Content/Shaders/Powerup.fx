// Placeholder effect source for the MGFX stand-in: what SpaceHogs looks up and sets.
float4 PowerupColor : POWERUP_COLOR;
float4x4 WorldViewProjection : WORLDVIEWPROJECTION;

technique Powerup
{
    pass P0
    {
    }
}
