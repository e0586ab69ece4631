// Stands in for the ShaneControl library's SCButton: a plain WPF Button.
using System.Windows.Controls;

namespace ShaneControl.Controls
{
    public class SCButton : Button
    {
    }
}
