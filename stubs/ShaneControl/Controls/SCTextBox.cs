// Stands in for the ShaneControl library's SCTextBox: a TextBox that shows Placeholder while empty.
using System.Windows;
using System.Windows.Controls;

namespace ShaneControl.Controls
{
    public class SCTextBox : TextBox
    {
        public static readonly DependencyProperty PlaceholderProperty =
            DependencyProperty.Register(nameof(Placeholder), typeof(string), typeof(SCTextBox), new PropertyMetadata(null));

        static SCTextBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SCTextBox), new FrameworkPropertyMetadata(typeof(SCTextBox)));
        }

        public string Placeholder
        {
            get => (string)GetValue(PlaceholderProperty);
            set => SetValue(PlaceholderProperty, value);
        }
    }
}
