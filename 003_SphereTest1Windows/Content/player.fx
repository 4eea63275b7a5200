// Placeholder effect source for the MGFX stand-in: what SphereTest looks up and sets.
float4x4 WorldViewProjection : WORLDVIEWPROJECTION;
texture DiffuseMap : DIFFUSE_MAP;

technique Textured
{
    pass P0
    {
    }
}
