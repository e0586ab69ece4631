// Stand-in for Caliburn.Micro's WPF ViewModelBinder and View.Model: sets the view's DataContext,
// binds named elements by convention (a ContentControl named after a property shows that object's view,
// an element named after a method calls it) and attaches the view to an IViewAware view model.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Caliburn.Micro
{
    public static class ViewModelBinder
    {
        public static void Bind(object viewModel, DependencyObject view, object context = null)
        {
            if (view is FrameworkElement element)
            {
                element.SetValue(Message.TargetProperty, viewModel);
                element.DataContext = viewModel;
                var type = viewModel.GetType();
                foreach (var named in NamedElements(element).ToList())
                {
                    if (type.GetProperties().Any(p => p.Name == named.Name))
                    {
                        // Only ContentControls get a property binding here, whereas Caliburn.Micro
                        // also applies each element type's own convention, such as Text for a
                        // TextBox or ItemsSource for an ItemsControl, and resolves
                        // underscore-joined names to nested properties.
                        if (named is ContentControl && !(named is ButtonBase) && named.ReadLocalValue(ContentControl.ContentProperty) == DependencyProperty.UnsetValue)
                        {
                            named.SetBinding(ContentControl.ContentProperty, new Binding(named.Name) { Converter = ModelToView.Instance });
                        }
                    }
                    else if (type.GetMethods().Any(m => m.Name == named.Name))
                    {
                        Message.Attach(named, Message.DefaultEvent(named), named.Name, null, viewModel);
                    }
                }
            }
            (viewModel as IViewAware)?.AttachView(view, context);
        }

        /// <summary>Named elements of a view, not entering other views or controls with their own names.</summary>
        private static IEnumerable<FrameworkElement> NamedElements(DependencyObject parent)
        {
            foreach (var child in LogicalTreeHelper.GetChildren(parent).OfType<FrameworkElement>())
            {
                if (!string.IsNullOrEmpty(child.Name))
                {
                    yield return child;
                }
                if (!(child is UserControl) && !(child is Window))
                {
                    foreach (var item in NamedElements(child))
                    {
                        yield return item;
                    }
                }
            }
        }

        private sealed class ModelToView : IValueConverter
        {
            public static readonly ModelToView Instance = new ModelToView();

            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                if (value == null || value is string || value.GetType().IsPrimitive || value is UIElement)
                {
                    return value;
                }
                var view = ViewLocator.LocateForModel(value);
                if (view.ReadLocalValue(FrameworkElement.DataContextProperty) != value)
                {
                    Bind(value, view);
                }
                return view;
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
        }
    }
}
