// Placeholder effect source for the MGFX stand-in: what SpaceHogs looks up and sets.
float4x4 ortho;
texture Source : HDR_SOURCE_SAMPLER;
texture Blur : HDR_BLUR_SAMPLER;
texture Luminance : HDR_LUMINANCE_SAMPLER;
float Exposure : HDR_EXPOSURE;
float InverseBlurWidth : HDR_INVERSE_BLUR_WIDTH;
float InverseBlurHeight : HDR_INVERSE_BLUR_HEIGHT;
float GaussianScalar : HDR_GAUSSIAN_SCALAR;

technique HDR_Reconstruct
{
    pass P0
    {
    }
}
