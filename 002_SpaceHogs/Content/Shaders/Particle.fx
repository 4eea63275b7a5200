// Placeholder effect source for the MGFX stand-in: what SpaceHogs looks up and sets.
float4x4 WorldViewProjection : WORLDVIEWPROJECTION;
float4 ParticleColor : PARTICLE_COLOR;
float RandomNumber : RANDOM_NUMBER;
float4x4 Scale : SCALE;

technique Particle
{
    pass P0
    {
    }
}
