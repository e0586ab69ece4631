// Stands in for the ShaneControl library's QrOrBarcodeHelper, handed on to QRCoder.
using System;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using QRCoder;

namespace ShaneControl.Common
{
    public static class QrOrBarcodeHelper
    {
        public static ImageSource GenerateQrCode(string content, int width, int height)
        {
            using (var generator = new QRCodeGenerator())
            using (var data = generator.CreateQrCode(content, QRCodeGenerator.ECCLevel.Q))
            {
                var png = new PngByteQRCode(data).GetGraphic(Math.Max(1, width / data.ModuleMatrix.Count));
                var image = new BitmapImage();
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = new MemoryStream(png);
                image.DecodePixelWidth = width;
                image.DecodePixelHeight = height;
                image.EndInit();
                image.Freeze();
                return image;
            }
        }
    }
}
