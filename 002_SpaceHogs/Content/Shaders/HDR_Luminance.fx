// Placeholder effect source for the MGFX stand-in: what SpaceHogs looks up and sets.
texture Source : HDR_SOURCE_SAMPLER;
float4 Offsets2x2[4] : HDR_LUMINANCE_OFFSETS_2X2;
float4 Offsets3x3[9] : HDR_LUMINANCE_OFFSETS_3X3;

technique HDR_Luminance
{
    pass P0
    {
    }
}
