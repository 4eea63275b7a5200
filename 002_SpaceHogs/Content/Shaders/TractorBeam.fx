// Placeholder effect source for the MGFX stand-in: what SpaceHogs looks up and sets.
float4x4 WorldViewProjection : WORLDVIEWPROJECTION;
float4 TractorBeamColor : TRACTOR_BEAM_COLOR;

technique TractorBeam
{
    pass P0
    {
    }
}
