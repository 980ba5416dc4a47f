/*
 * Each member pairs a texel filter with a mipmap filter; NearestMipNearest is 0, the default.
 */
namespace Evtero.Graphics.States
{
    public enum TextureFilter
    {
        NearestMipNearest, 
        NearestMipLinear,  
        LinearMipNearest,   
        LinearMipLinear
    }
}
