// Stands in for the ShaneControl library's tree helpers (namespace Windows.UI.Xaml.Media), over WPF's VisualTreeHelper and LogicalTreeHelper.
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Windows.UI.Xaml.Media
{
    public static class VisualTreeHelperExtensions
    {
        /// <summary>Nearest ancestor of type T (with the given Name when name is not empty).</summary>
        public static T GetParentByType<T>(this DependencyObject obj, string name = "") where T : DependencyObject
        {
            for (var parent = GetParent(obj); parent != null; parent = GetParent(parent))
            {
                if (parent is T t && (string.IsNullOrEmpty(name) || (parent as FrameworkElement)?.Name == name))
                    return t;
            }
            return null;
        }

        /// <summary>Descendants of type T (direct children only when isDeep is false), through templates as well.</summary>
        public static IEnumerable<T> GetLogicalChildrenByType<T>(this DependencyObject obj, bool isDeep = true) where T : DependencyObject
        {
            foreach (var child in GetChildren(obj))
            {
                if (child is T t)
                    yield return t;
                if (isDeep)
                {
                    foreach (var descendant in child.GetLogicalChildrenByType<T>(true))
                        yield return descendant;
                }
            }
        }

        public static T GetFirstLogicalChildByType<T>(this DependencyObject obj, bool isDeep, string name = "") where T : DependencyObject
        {
            return obj.GetLogicalChildrenByType<T>(isDeep).FirstOrDefault(p => string.IsNullOrEmpty(name) || (p as FrameworkElement)?.Name == name);
        }

        public static IEnumerable<DependencyObject> GetVisualChildren(this DependencyObject obj)
        {
            if (!(obj is Visual || obj is Visual3D))
                yield break;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
                yield return VisualTreeHelper.GetChild(obj, i);
        }

        // The visual children where the element has been drawn, else its logical ones (content not yet templated).
        private static IEnumerable<DependencyObject> GetChildren(DependencyObject obj)
        {
            var visual = obj.GetVisualChildren().ToList();
            return visual.Count > 0 ? visual : LogicalTreeHelper.GetChildren(obj).OfType<DependencyObject>().ToList();
        }

        private static DependencyObject GetParent(DependencyObject obj)
        {
            return ((obj is Visual || obj is Visual3D) ? VisualTreeHelper.GetParent(obj) : null) ?? LogicalTreeHelper.GetParent(obj);
        }
    }
}
