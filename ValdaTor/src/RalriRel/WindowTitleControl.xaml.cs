/*
 * Implements a title bar for a custom-chrome WPF window, handling dragging, minimize, maximize,
 * restore, settings and close. The Loaded handler does the setup: it records the window position,
 * reads the view model from DataContext, binds the bar background and shows one of two button
 * panels chosen by MainWindowType. It then wires the click handlers and applies the IsMaxShow
 * size. Maximize and restore resize the window directly rather than through WindowState, and swap
 * the visibility of scdwMax and scdwRes. After loading, changes to IsMaxShow re-apply the size
 * through the property callback.
 */
using ValdaTor;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace RalriRel
{
    /// <summary>
    /// WindowTitleControl.xaml 的交互逻辑
    /// </summary>
    public sealed partial class WindowTitleControl
    {
        /// <summary>
        /// Read once in the Loaded handler; stays null if DataContext is not a ViewModelBase, and
        /// then the settings and close buttons do nothing.
        /// </summary>
        private ViewModelBase vm = null;
        /// <summary>
        /// Window top-left corner captured at load time; the restore handler moves the window back
        /// to this point.
        /// </summary>
        private Point winPoint;
        /// <summary>
        /// Set only at the end of the Loaded handler, so IsMaxShow changes made before then are not
        /// applied by the callback.
        /// </summary>
        private bool isLoaded;

        #region 依赖属性

        /// <summary>
        /// 主窗体类型依赖属性
        /// </summary>
        public static readonly DependencyProperty MainWindowTypeProperty =
            DependencyProperty.Register(
            "MainWindowType",
            typeof(int),
            typeof(WindowTitleControl),
            new PropertyMetadata(0));

        /// <summary>
        /// 窗体标题背景依赖属性
        /// </summary>
        public static readonly DependencyProperty TitleBackgroundProperty =
            DependencyProperty.Register(
            "TitleBackground",
            typeof(Brush),
            typeof(WindowTitleControl),
            new PropertyMetadata(new SolidColorBrush(Colors.Transparent)));

        /// <summary>
        /// 显示设置依赖属性
        /// </summary>
        public static readonly DependencyProperty IsShowSettingProperty =
            DependencyProperty.Register(
            "IsShowSetting",
            typeof(bool),
            typeof(WindowTitleControl),
            new PropertyMetadata(false));

        /// <summary>
        /// 最大化依赖属性
        /// </summary>
        public static readonly DependencyProperty IsMaxShowProperty =
            DependencyProperty.Register(
            "IsMaxShow",
            typeof(bool),
            typeof(WindowTitleControl),
            new PropertyMetadata(false, new PropertyChangedCallback(OnIsMaxShowChanged)));

        #endregion 依赖属性

        #region 属性

        public bool IsMaxShow
        {
            get { return (bool)GetValue(IsMaxShowProperty); }
            set { SetValue(IsMaxShowProperty, value); }
        }

        public bool IsShowSetting
        {
            get { return (bool)GetValue(IsShowSettingProperty); }
            set { SetValue(IsShowSettingProperty, value); }
        }

        public Brush TitleBackground
        {
            get { return (Brush)GetValue(TitleBackgroundProperty); }
            set { SetValue(TitleBackgroundProperty, value); }
        }

        public int MainWindowType
        {
            get => (int)GetValue(MainWindowTypeProperty);
            set => SetValue(MainWindowTypeProperty, value);
        }

        #endregion 属性

        /// <summary>
        /// 构造函数
        /// </summary>
        public WindowTitleControl()
        {
            InitializeComponent();
            
            Loaded += WindowTitleControlLoaded;
        }

        private static void OnIsMaxShowChanged(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var value = e.NewValue;
            if (value is bool)
            {
                _ = (bool)value;

                // The callback is registered only on this control's property, so d is always a
                // WindowTitleControl here.
                var ctrl = d as WindowTitleControl;
                // Before loading, the Loaded handler calls WindowSizeOperate itself, so skipping
                // here avoids sizing the window before winPoint is recorded.
                if (ctrl.isLoaded)
                {
                    ctrl.WindowSizeOperate();
                }
            }
        }

        /// <summary>
        /// 窗体设置事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowSettingClick(object sender, RoutedEventArgs e)
        {
            if (vm != null)
            {
                vm.IsShowSetting = true;
            }
        }

        /// <summary>
        /// 窗体还原事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowRestoreClick(object sender, RoutedEventArgs e)
        {
            var win = Window.GetWindow(this);
            if (win != null)
            {
                // The restored state is a fixed 920x680 window with a 10-unit margin, the same
                // margin the Loaded handler sets.
                win.Margin = new Thickness(10);
                win.Width = 920;
                win.Height = 680;
                win.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                // winPoint comes from load time, so restoring returns the window to where it was
                // when the control loaded, not where it was before the last maximize.
                win.Left = winPoint.X;
                win.Top = winPoint.Y;
                scdwRes.Visibility = Visibility.Collapsed;
                scdwMax.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 窗体最大化事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowMaximumClick(object sender, RoutedEventArgs e)
        {
            var win = Window.GetWindow(this);
            if (win != null)
            {
                win.Margin = new Thickness(0);
                // WorkArea is the screen area minus the taskbar. On a 1920x1040 work area the
                // window becomes 1920x1040, placed at 0,0.
                var workingRectangle = SystemParameters.WorkArea;
                win.Width = workingRectangle.Width;
                win.Height = workingRectangle.Height;
                win.WindowStartupLocation = WindowStartupLocation.Manual;
                win.Left = 0;
                win.Top = 0;
                scdwMax.Visibility = Visibility.Collapsed;
                scdwRes.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 窗体最小化事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowMinimumClick(object sender, RoutedEventArgs e)
        {
            var win = Window.GetWindow(this);
            if (win != null)
            {
                // Unlike maximize and restore, minimizing goes through WindowState.
                win.WindowState = WindowState.Minimized;
            }
        }

        /// <summary>
        /// 窗体关闭事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowCloseClick(object sender, RoutedEventArgs e)
        {
            // Closing is left to the view model; when vm is null the click has no effect.
            vm?.CloseWindow();
        }

        /// <summary>
        /// 阻止事件上冒
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PreventRouteMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the press handled stops it from bubbling to ancestor elements'
            // MouseLeftButtonDown handlers.
            e.Handled = true;
        }

        /// <summary>
        /// 窗体拖动事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowDragOperateMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var win = Window.GetWindow(this);
            // The maximized width equals the work-area width, while the restored width is 920. So
            // on screens wider than 920 this allows dragging only in the restored size.
            if (win != null && win.Width <= 920)
            {
                win.DragMove();
            }
        }

        /// <summary>
        /// 窗体加载操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowTitleControlLoaded(object sender, RoutedEventArgs e)
        {
            var win = Window.GetWindow(this);
            if (win != null)
            {
                win.Margin = new Thickness(10);
                // The 10-unit margin matches the restored layout that WindowRestoreClick applies.
                winPoint = new Point(win.Left, win.Top);
            }

            vm = DataContext as ViewModelBase;

            // 绑定背景
            bdMenu.SetBinding(
                Control.BackgroundProperty,
                new Binding
                {
                    Source = this,
                    Path = new PropertyPath(nameof(TitleBackground))
                });

            // 可显示的窗口类型
            if (MainWindowType == 1)
            {
                // Any MainWindowType other than 1 falls to the else branch. The spNoMaxBlack panel
                // only has close and minimize buttons wired below.
                spNoMaxBlack.Visibility = Visibility.Visible; 
            }
            else 
            {
                spDefaultWhite.Visibility = Visibility.Visible;
                // IsShowSetting is read only here, so later changes to it do not show or hide the
                // settings button.
                scdwSetting.Visibility = IsShowSetting ? Visibility.Visible : Visibility.Collapsed;
            }
            
            // 绑定事件
            bdMenu.MouseLeftButtonDown += WindowDragOperateMouseLeftButtonDown;
            sipMenu.MouseLeftButtonDown += PreventRouteMouseLeftButtonDown;

            // Handlers are attached to both panels' buttons whatever panel is visible. Because
            // this runs on every Loaded event, a repeated load attaches them again.
            scnmbClose.Click += WindowCloseClick;
            scnmbMin.Click += WindowMinimumClick;

            scdwClose.Click += WindowCloseClick;
            scdwMin.Click += WindowMinimumClick;
            scdwMax.Click += WindowMaximumClick;
            scdwRes.Click += WindowRestoreClick;
            scdwSetting.Click += WindowSettingClick;


            // 初始显示状态
            WindowSizeOperate();

            // Set after the initial WindowSizeOperate, so later IsMaxShow changes resize the
            // window through OnIsMaxShowChanged.
            isLoaded = true;
        }

        /// <summary>
        /// 窗体大小操作
        /// </summary>
        private void WindowSizeOperate()
        {
            if (IsMaxShow)
            {
                // The handlers ignore sender and e, so passing the button and a null argument only
                // reuses their sizing and button-swap logic.
                WindowMaximumClick(scdwMax, null);
            }
            else
            {
                WindowRestoreClick(scdwRes, null);
            }
        }
    }
}
