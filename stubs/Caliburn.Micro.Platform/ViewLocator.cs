// Stand-in for Caliburn.Micro's WPF ViewLocator: finds the view of a view model by name,
// X.ViewModels.FooViewModel -> X.Views.FooView, in the view model's assembly.
using System;
using System.Windows;
using System.Windows.Controls;

[assembly: System.Windows.Markup.XmlnsDefinition("http://caliburnmicro.com", "Caliburn.Micro")]

namespace Caliburn.Micro
{
    public static class ViewLocator
    {
        public static UIElement LocateForModel(object model, object context = null)
        {
            if (model is IViewAware aware && aware.GetView(context) is UIElement cached)
            {
                return cached;
            }
            var type = model.GetType();
            var name = type.FullName.Replace(".ViewModels.", ".Views.");
            if (name.EndsWith("ViewModel"))
            {
                name = name.Substring(0, name.Length - "Model".Length);
            }
            var viewType = type.Assembly.GetType(name);
            return viewType == null
                ? new TextBlock { Text = "Cannot find view for " + type.FullName }
                : (UIElement)Activator.CreateInstance(viewType);
        }
    }
}
