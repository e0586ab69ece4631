// Stands in for the ShaneControl library's SCRate; the callers only name it, so it has no members of its own.
using System.Windows.Controls;

namespace ShaneControl.Controls
{
    public class SCRate : Control
    {
    }
}
