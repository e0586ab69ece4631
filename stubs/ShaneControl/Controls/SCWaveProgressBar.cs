// Stands in for the ShaneControl library's SCWaveProgressBar: a disc filled with WaveFill behind the caller's score text.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ShaneControl.Controls
{
    public class SCWaveProgressBar : Control
    {
        public static readonly DependencyProperty WaveFillProperty =
            DependencyProperty.Register(nameof(WaveFill), typeof(Brush), typeof(SCWaveProgressBar),
                new FrameworkPropertyMetadata(Brushes.LightGray, FrameworkPropertyMetadataOptions.AffectsRender));

        public SCWaveProgressBar()
        {
            Width = Height = 120;
        }

        public Brush WaveFill
        {
            get => (Brush)GetValue(WaveFillProperty);
            set => SetValue(WaveFillProperty, value);
        }

        protected override void OnRender(DrawingContext dc)
        {
            double radius = Math.Min(ActualWidth, ActualHeight) / 2;
            dc.DrawEllipse(WaveFill, null, new Point(ActualWidth / 2, ActualHeight / 2), radius, radius);
        }
    }
}
