// Replacement for XLabs.Platform.Services.Media (not served by any registry): the photo a camera
// hands back, with its Exif read from the photo's own bytes.
using System;
using System.IO;
using System.Linq;
using ExifLib;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;

namespace XLabs.Platform.Services.Media
{
    public class MediaFile
    {
        readonly Func<Stream> streamGetter;

        public MediaFile(string path, Func<Stream> streamGetter)
        {
            Path = path;
            this.streamGetter = streamGetter;
        }

        public string Path { get; private set; }

        /// <summary>
        /// A new stream over the photo on every read.
        /// </summary>
        public Stream Source { get { return streamGetter(); } }

        /// <summary>
        /// Null where the photo carries no Exif orientation.
        /// </summary>
        public JpegInfo Exif
        {
            get
            {
                try
                {
                    using (var stream = Source)
                    {
                        var ifd0 = ImageMetadataReader.ReadMetadata(stream).OfType<ExifIfd0Directory>().FirstOrDefault();
                        int orientation;
                        if (ifd0 != null && ifd0.TryGetInt32(ExifDirectoryBase.TagOrientation, out orientation))
                            return new JpegInfo { Orientation = (ExifOrientation)orientation };
                    }
                }
                catch (ImageProcessingException)
                {
                }
                return null;
            }
        }
    }

    public interface IMediaPicker
    {
        System.Threading.Tasks.Task<MediaFile> TakePhotoAsync(CameraMediaStorageOptions options);
    }

    public class CameraMediaStorageOptions
    {
        public CameraDevice DefaultCamera { get; set; }
        public int? MaxPixelDimension { get; set; }
    }

    public enum CameraDevice
    {
        Rear,
        Front
    }
}

namespace ExifLib
{
    /// <summary>
    /// The Exif orientation tag's values.
    /// </summary>
    public enum ExifOrientation
    {
        Undefined = 0,
        TopLeft = 1,
        TopRight = 2,
        BottomRight = 3,
        BottomLeft = 4,
        LeftTop = 5,
        RightTop = 6,
        RightBottom = 7,
        LeftBottom = 8
    }

    public class JpegInfo
    {
        public ExifOrientation Orientation { get; set; }
    }
}
