// Placeholder effect source for the MGFX stand-in: what SpaceHogs looks up and sets.
float4x4 WorldViewProjection : WORLDVIEWPROJECTION;
texture DiffuseMap : DIFFUSE_MAP;
float4x4 World : WORLD;
float4 SunDirection : SUN_DIRECTION;
float4 SunColor : SUN_COLOR;
float AmbientLevel : AMBIENT_LEVEL;
texture BumpMap : BUMP_MAP;
float4x4 WorldInverseTranspose : WORLD_INVERSE_TRANSPOSE;

technique Asteroid
{
    pass P0
    {
    }
}
