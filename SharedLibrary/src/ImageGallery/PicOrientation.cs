/*
 * No explicit values are given, so Landscape is 0 and is the default.
 */
namespace SharedLibrary.ImageGallery
{
    public enum PicOrientation
    {
        Landscape, FlippedLandscape, Portrait, FlippedPortrait
    }
}
