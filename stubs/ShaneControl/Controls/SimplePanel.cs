// Stands in for the ShaneControl library's SimplePanel: lays every child over the whole panel.
using System.Windows;
using System.Windows.Controls;

namespace ShaneControl.Controls
{
    public class SimplePanel : Panel
    {
        protected override Size MeasureOverride(Size availableSize)
        {
            var size = new Size();
            foreach (UIElement child in InternalChildren)
            {
                child.Measure(availableSize);
                size.Width = System.Math.Max(size.Width, child.DesiredSize.Width);
                size.Height = System.Math.Max(size.Height, child.DesiredSize.Height);
            }
            return size;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            foreach (UIElement child in InternalChildren)
                child.Arrange(new Rect(finalSize));
            return finalSize;
        }
    }
}
