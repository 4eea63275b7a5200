// Placeholder effect source for the MGFX stand-in: what SpaceHogs looks up and sets.
float4x4 ortho;
texture Source : HDR_SOURCE_SAMPLER;
float4 DownSampleOffsets[16] : HDR_DOWNSAMPLE_OFFSETS;
float4 BrightPassOffsets[4] : HDR_BRIGHTPASS_OFFSETS;
float4 VerticalBlurOffsets[9] : HDR_VERTICAL_BLUR_OFFSETS;
float4 HorizontalBlurOffsets[9] : HDR_HORIZONTAL_BLUR_OFFSETS;
float BrightPassThreshold : HDR_BRIGHTPASS_THRESHOLD;
float4 GaussianBlurOffsets[9] : HDR_GAUSSIAN_BLUR_OFFSETS;
float GaussianBlurWeights[9] : HDR_GAUSSIAN_BLUR_WEIGHTS;

technique HDR_BrightPass
{
    pass P0
    {
    }
}

technique HDR_DownSample
{
    pass P0
    {
    }
}

technique HDR_VerticalBlur
{
    pass P0
    {
    }
}

technique HDR_HorizontalBlur
{
    pass P0
    {
    }
}
