using System;
using System.Windows;
using System.Windows.Media;

namespace Editor
{
    /// <summary>
    /// The editor's caret: the vertical one marks the insert point, the horizontal one underlines the active row.
    /// </summary>
    public class Caret : FrameworkElement
    {
        private readonly bool isHorizontal;
        private readonly double thickness;
        private double length;

        public Caret(bool isHorizontal, double factor)
        {
            this.isHorizontal = isHorizontal;
            thickness = Math.Max(1, factor * 3);
            HorizontalAlignment = HorizontalAlignment.Left;
            VerticalAlignment = VerticalAlignment.Top;
            IsHitTestVisible = false;
        }

        public double Left { get; private set; }

        public double Top { get; private set; }

        public double VerticalCaretBottom => Top + length;

        public void Place(double left, double top, double length)
        {
            Left = left;
            Top = top;
            this.length = length;
            Margin = new Thickness(left, top, 0, 0);
            Width = isHorizontal ? length : thickness;
            Height = isHorizontal ? thickness : length;
            InvalidateVisual();
        }

        /// <summary>Called from a timer thread, so it hands over to the caret's dispatcher.</summary>
        public void ToggleVisibility()
        {
            Dispatcher.BeginInvoke(new Action(() => Visibility = Visibility == Visibility.Visible ? Visibility.Hidden : Visibility.Visible));
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            drawingContext.DrawRectangle(Brushes.Black, null, new Rect(0, 0, Width, Height));
        }
    }
}
