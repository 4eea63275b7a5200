// Placeholder effect source for the MGFX stand-in: what SpaceHogs looks up and sets.
float4x4 WorldViewProjection : WORLDVIEWPROJECTION;
float4 ChargeColor : CHARGE_COLOR;
float4x4 Scale : SCALE;

technique GravityCharge
{
    pass P0
    {
    }
}
