// Stand-in for Caliburn.Micro's WPF IWindowManager / WindowManager: shows a view model's view in a window
// (the view itself when it is a Window), binds it, activates the view model and closes it with the window.
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;

namespace Caliburn.Micro
{
    public interface IWindowManager
    {
        Task ShowWindowAsync(object rootModel, object context = null, IDictionary<string, object> settings = null);
    }

    public class WindowManager : IWindowManager
    {
        public async Task ShowWindowAsync(object rootModel, object context = null, IDictionary<string, object> settings = null)
        {
            var window = CreateWindow(rootModel, context, settings);
            window.Show();
            // Activates the model after Show; Caliburn.Micro activates it before the window is
            // shown.
            if (rootModel is IActivate activate)
            {
                await activate.ActivateAsync();
            }
        }

        protected virtual Window CreateWindow(object rootModel, object context, IDictionary<string, object> settings)
        {
            var view = ViewLocator.LocateForModel(rootModel, context);
            var window = view as Window ?? new Window
            {
                Content = view,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Title = (rootModel as IHaveDisplayName)?.DisplayName ?? "",
            };
            foreach (var setting in settings ?? new Dictionary<string, object>())
            {
                window.GetType().GetProperty(setting.Key)?.SetValue(window, setting.Value);
            }
            window.DataContext = rootModel;
            ViewModelBinder.Bind(rootModel, view, context);
            if (rootModel is IDeactivate deactivate)
            {
                window.Closed += async (s, e) => await deactivate.DeactivateAsync(true);
            }
            return window;
        }
    }
}
