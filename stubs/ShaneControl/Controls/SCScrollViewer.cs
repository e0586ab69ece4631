// Stands in for the ShaneControl library's SCScrollViewer: a plain WPF ScrollViewer.
using System.Windows.Controls;

namespace ShaneControl.Controls
{
    public class SCScrollViewer : ScrollViewer
    {
    }
}
