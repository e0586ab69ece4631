/*
 * Lets XAML bind an in-memory image to an Image or ImageBrush through the attached ImageBytes
 * property. Its change callback decodes the bytes into a frozen BitmapImage and assigns it as the
 * element's source. GetImageBytes and SetImageBytes are the accessors XAML uses for the attached
 * property.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RalriRel
{
    /// <summary>
    /// 用来解决内存文件绑定到 Image的问题
    /// </summary>
    public  class ImageBehavior :DependencyObject
    {
        /// <summary>
        /// ImageBytesProperty
        /// </summary>
        public static readonly DependencyProperty ImageBytesProperty =
              DependencyProperty.RegisterAttached("ImageBytes",
                                                  typeof(IEnumerable<byte>),
                                                  typeof(ImageBehavior),
                                                  new PropertyMetadata(null, OnImageBytesChanged));

        /// <summary>
        /// GetImageBytes
        /// </summary>
        /// <param name="obj">绑定对象</param>
        /// <returns>数组</returns>
        public static IEnumerable<byte> GetImageBytes(DependencyObject obj)
        {
            return (IEnumerable<byte>)obj.GetValue(ImageBytesProperty);
        }

        /// <summary>
        /// SetImageBytes
        /// </summary>
        /// <param name="obj">绑定对象</param>
        /// <param name="value">数组</param>
        public static void SetImageBytes(DependencyObject obj, IEnumerable<byte> value)
        {
            obj.SetValue(ImageBytesProperty, value);
        }

        /// <summary>
        /// OnImageBytesChanged
        /// </summary>
        /// <param name="d">绑定对象</param>
        /// <param name="e">参数</param>
        private static void OnImageBytesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Although the property is typed IEnumerable<byte>, only a non-empty byte[] is
            // decoded. Null, empty arrays and other sequence types leave the current image in
            // place.
            if (e.NewValue is byte[] value && value.Length > 0)
            {
                var image = new System.Windows.Media.Imaging.BitmapImage();
                using (MemoryStream ms = new MemoryStream(value))
                {
                    image.BeginInit();
                    // OnLoad makes EndInit read and decode the whole stream immediately. That is
                    // what allows the MemoryStream to be disposed at the end of the using block
                    // while the image stays usable.
                    image.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                    image.StreamSource = ms;
                    image.EndInit();
                    // Freezing makes the bitmap read-only and usable from threads other than the
                    // one that created it.
                    image.Freeze();
                }

                // Any target other than Image or ImageBrush is ignored after decoding.
                if (d is Image img)
                {
                    img.Source = image;
                }
                else if (d is ImageBrush imgbrush)
                {
                    imgbrush.ImageSource = image;
                }
            }
        }
    }
}
