// Stands in for the ShaneControl library's SCImage: an image whose Source is a path or URL string.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace ShaneControl.Controls
{
    public class SCImage : Decorator
    {
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register(nameof(Source), typeof(string), typeof(SCImage), new PropertyMetadata(null, OnSourceChanged));

        private readonly Image image = new Image();

        public SCImage()
        {
            Child = image;
        }

        public string Source
        {
            get => (string)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        private static void OnSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctl = (SCImage)d;
            ctl.image.Source = null;
            if (e.NewValue is string source && source.Length > 0)
            {
                try
                {
                    ctl.image.Source = new BitmapImage(new Uri(source, UriKind.RelativeOrAbsolute));
                }
                catch (Exception)
                {
                    // a path that is no image leaves the control empty
                }
            }
        }
    }
}
