// Stand-in for Caliburn.Micro's WPF XamlPlatformProvider: runs UI-thread work (PublishOnUIThreadAsync,
// BindableCollection and property notifications) on the WPF dispatcher of the thread that creates it.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace Caliburn.Micro
{
    public class XamlPlatformProvider : IPlatformProvider
    {
        private readonly Dispatcher dispatcher = Dispatcher.CurrentDispatcher;

        /// <summary>
        /// This is a fixed false here; Caliburn.Micro detects whether the code is running in the
        /// XAML designer.
        /// </summary>
        public bool InDesignMode => false;

        public bool PropertyChangeNotificationsOnUIThread => true;

        public void BeginOnUIThread(Action action) => dispatcher.BeginInvoke(action);

        public Task OnUIThreadAsync(Func<Task> action) => dispatcher.CheckAccess() ? action() : dispatcher.InvokeAsync(action).Task.Unwrap();

        public void OnUIThread(Action action)
        {
            if (dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                dispatcher.Invoke(action);
            }
        }

        /// <summary>
        /// Returns the view unchanged; Caliburn.Micro looks past generated wrapper views.
        /// </summary>
        public object GetFirstNonGeneratedView(object view) => view;

        public void ExecuteOnFirstLoad(object view, Action<object> handler)
        {
            if (view is FrameworkElement element)
            {
                if (element.IsLoaded)
                {
                    handler(element);
                    return;
                }
                RoutedEventHandler loaded = null;
                loaded = (s, e) => { element.Loaded -= loaded; handler(element); };
                element.Loaded += loaded;
            }
        }

        public void ExecuteOnLayoutUpdated(object view, Action<object> handler)
        {
            if (view is FrameworkElement element)
            {
                EventHandler updated = null;
                updated = (s, e) => { element.LayoutUpdated -= updated; handler(element); };
                element.LayoutUpdated += updated;
            }
        }

        public Func<CancellationToken, Task> GetViewCloseAction(object viewModel, ICollection<object> views, bool? dialogResult) => token =>
        {
            if (viewModel is IChild { Parent: IConductor conductor })
            {
                return conductor.DeactivateItemAsync(viewModel, true, token);
            }
            // dialogResult is ignored here and each window is simply closed; Caliburn.Micro sets
            // DialogResult instead when a result is given.
            foreach (var view in views)
            {
                (view as Window ?? Window.GetWindow(view as DependencyObject))?.Close();
            }
            return Task.CompletedTask;
        };
    }
}
