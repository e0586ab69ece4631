// Stands in for the ShaneControl library's SCCircleProgressBar: draws Value as an arc on a ring.
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace ShaneControl.Controls
{
    public class SCCircleProgressBar : RangeBase
    {
        public SCCircleProgressBar()
        {
            Width = Height = 100;
        }

        protected override void OnValueChanged(double oldValue, double newValue) => InvalidateVisual();

        protected override void OnMinimumChanged(double oldMinimum, double newMinimum) => InvalidateVisual();

        protected override void OnMaximumChanged(double oldMaximum, double newMaximum) => InvalidateVisual();

        protected override void OnRender(DrawingContext dc)
        {
            const double thickness = 8;
            double radius = Math.Min(ActualWidth, ActualHeight) / 2 - thickness / 2;
            if (radius <= 0)
                return;
            var center = new Point(ActualWidth / 2, ActualHeight / 2);
            dc.DrawEllipse(null, new Pen(Brushes.LightGray, thickness), center, radius, radius);

            double range = Maximum - Minimum;
            double angle = range > 0 ? 360 * (Value - Minimum) / range : 0;
            var pen = new Pen(Foreground, thickness);
            if (angle >= 360)
            {
                dc.DrawEllipse(null, pen, center, radius, radius);
            }
            else if (angle > 0)
            {
                double rad = angle * Math.PI / 180;
                var geometry = new StreamGeometry();
                using (var ctx = geometry.Open())
                {
                    ctx.BeginFigure(new Point(center.X, center.Y - radius), false, false);
                    ctx.ArcTo(new Point(center.X + radius * Math.Sin(rad), center.Y - radius * Math.Cos(rad)),
                        new Size(radius, radius), 0, angle > 180, SweepDirection.Clockwise, true, false);
                }
                dc.DrawGeometry(null, pen, geometry);
            }
        }
    }
}
