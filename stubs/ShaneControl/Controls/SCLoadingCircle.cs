// Stands in for the ShaneControl library's SCLoadingCircle: an arc that turns while IsRunning.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace ShaneControl.Controls
{
    public class SCLoadingCircle : Control
    {
        public static readonly DependencyProperty IsRunningProperty =
            DependencyProperty.Register(nameof(IsRunning), typeof(bool), typeof(SCLoadingCircle), new PropertyMetadata(false, OnIsRunningChanged));

        private readonly RotateTransform rotate = new RotateTransform();

        public SCLoadingCircle()
        {
            Width = Height = 40;
            RenderTransform = rotate;
            RenderTransformOrigin = new Point(0.5, 0.5);
        }

        public bool IsRunning
        {
            get => (bool)GetValue(IsRunningProperty);
            set => SetValue(IsRunningProperty, value);
        }

        private static void OnIsRunningChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctl = (SCLoadingCircle)d;
            ctl.rotate.BeginAnimation(RotateTransform.AngleProperty, (bool)e.NewValue
                ? new DoubleAnimation(0, 360, TimeSpan.FromSeconds(1)) { RepeatBehavior = RepeatBehavior.Forever }
                : null);
        }

        protected override void OnRender(DrawingContext dc)
        {
            double radius = Math.Min(ActualWidth, ActualHeight) / 2 - 2;
            if (radius <= 0)
                return;
            var center = new Point(ActualWidth / 2, ActualHeight / 2);
            var geometry = new StreamGeometry();
            using (var ctx = geometry.Open())
            {
                ctx.BeginFigure(new Point(center.X, center.Y - radius), false, false);
                ctx.ArcTo(new Point(center.X - radius, center.Y), new Size(radius, radius), 0, true, SweepDirection.Clockwise, true, false);
            }
            dc.DrawGeometry(null, new Pen(Foreground, 4), geometry);
        }
    }
}
