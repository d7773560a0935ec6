// Stand-in for the WIA scripting library (Windows Image Acquisition; not available from NuGet here): only the members
// the kiosk calls. A scanner is a device: the acquired image is a blank white A4 page.
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace WIA
{
    public enum WiaDeviceType { ScannerDeviceType }
    public enum WiaImageIntent { ColorIntent }
    public enum WiaImageBias { MaximizeQuality }

    public class CommonDialog
    {
        public ImageFile ShowAcquireImage(WiaDeviceType DeviceType, WiaImageIntent Intent, WiaImageBias Bias, string FormatID,
            bool AlwaysSelectDevice, bool UseCommonUI, bool CancelError) => new ImageFile();
    }

    public class ImageFile
    {
        // Writes the page (A4 at 100 dpi) in the format the file name's extension names, JPEG by default.
        public void SaveFile(string Filename)
        {
            using (var page = new Bitmap(827, 1169))
            {
                using (var g = Graphics.FromImage(page))
                    g.Clear(Color.White);
                page.Save(Filename, Path.GetExtension(Filename).ToLowerInvariant() switch
                {
                    ".png" => ImageFormat.Png,
                    ".bmp" => ImageFormat.Bmp,
                    ".gif" => ImageFormat.Gif,
                    ".tif" or ".tiff" => ImageFormat.Tiff,
                    _ => ImageFormat.Jpeg,
                });
            }
        }
    }
}
