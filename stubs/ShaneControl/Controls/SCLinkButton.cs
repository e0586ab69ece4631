// Stands in for the ShaneControl library's SCLinkButton: a button drawn as link text.
using System.Windows;
using System.Windows.Controls.Primitives;

namespace ShaneControl.Controls
{
    public class SCLinkButton : ButtonBase
    {
        static SCLinkButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SCLinkButton), new FrameworkPropertyMetadata(typeof(SCLinkButton)));
        }
    }
}
