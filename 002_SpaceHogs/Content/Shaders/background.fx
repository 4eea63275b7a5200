// Placeholder effect source for the MGFX stand-in: what SpaceHogs looks up and sets.
float4x4 WorldViewProjection : WORLDVIEWPROJECTION;
texture DiffuseMap : DIFFUSE_MAP;
float Time : TIME;
float4 BackgroundColor : BACKGROUND_COLOR;

technique Background
{
    pass P0
    {
    }
}
