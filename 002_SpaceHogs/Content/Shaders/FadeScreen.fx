// Placeholder effect source for the MGFX stand-in: what SpaceHogs looks up and sets.
float4x4 ortho;
texture SurfaceMap : SURFACE_MAP;
float ColorScale : COLOR_SCALE;

technique FadeScreen
{
    pass P0
    {
    }
}
