/*
 * Hosts the pre-login shell window. On initialization it sets the window margin and the
 * quit-prompt text and navigates to a new LoginViewModel. Child views are kept in Items, and
 * BackLastView removes the active one and shows the previous entry. Closing the window only raises
 * a confirmation prompt, while CloseApp closes the app database connection and shuts the
 * application down.
 */
using Caliburn.Micro;
using ShaneControl.DataBase;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace ValdaTor.ViewModels
{
    public class PrepareViewModel : ViewModelBase
    {
        /// <summary>
        /// 退出程序提示文字
        /// </summary>
        private string quitPromptText;

        /// <summary>
        /// 提示文字
        /// </summary>
        private string promptText;

        /// <summary>
        /// 是否显示提示
        /// </summary>
        private bool isNotifyPrompt;

        /// <summary>
        /// 是否显示加载背景
        /// </summary>
        private bool isShowLoadingMask;

        /// <summary>
        /// 是否显示关闭提示
        /// </summary>
        private bool isShowClosePrompt;

        /// <summary>
        /// 窗口边距
        /// </summary>
        private string windowMargin;

        public PrepareViewModel()
        {
            EventAggregator.SubscribeOnPublishedThread(this);
        }

        /// <summary>
        /// 退出程序提示文字
        /// </summary>
        public string QuitPromptText
        {
            get => quitPromptText;
            set => Set(ref quitPromptText, value);
        }

        /// <summary>
        /// 提示文字
        /// </summary>
        public string PromptText
        {
            get => promptText;
            set => Set(ref promptText, value);
        }

        /// <summary>
        /// 是否显示提示
        /// </summary>
        public bool IsNotifyPrompt
        {
            get => isNotifyPrompt;
            set => Set(ref isNotifyPrompt, value);
        }

        /// <summary>
        /// 是否显示加载背景
        /// </summary>
        public bool IsShowLoadingMask
        {
            get => isShowLoadingMask;
            set => Set(ref isShowLoadingMask, value);
        }

        /// <summary>
        /// 是否显示关闭提示
        /// </summary>
        public bool IsShowClosePrompt
        {
            get => isShowClosePrompt;
            set => Set(ref isShowClosePrompt, value);
        }

        /// <summary>
        /// 窗口边距
        /// </summary>
        public string WindowMargin
        {
            get => windowMargin;
            set => Set(ref windowMargin, value);
        }

        /// <summary>
        /// 返回上一级界面
        /// </summary>
        /// <returns></returns>
        public async Task BackLastView()
        {
            // Only an active item of type ViewModelBase is unsubscribed and removed, so a popped
            // child stops receiving aggregator messages. The last remaining item is shown next, or
            // null when Items is empty.
            if (ActiveItem is ViewModelBase)
            {
                EventAggregator.Unsubscribe(ActiveItem);
                Items.Remove(ActiveItem);
            }
            await NavigationToView(Items.LastOrDefault(), false);
        }

        /// <summary>
        /// 关闭整个应用
        /// </summary>
        public void CloseApp()
        {
            // The app database connection is closed and disposed before shutdown is requested.
            var db = AppDBContext.Instance.DbContext.GetConnection();
            db.Close();
            db.Dispose();
            Application.Current.Shutdown();
        }

        /// <summary>
        /// 关闭提示弹窗
        /// </summary>
        public void CloseShow()
        {
            IsShowClosePrompt = false;
        }

        /// <summary>
        /// 窗口关闭
        /// </summary>
        public void WindowClose()
        {
            // Closing the window does not exit the app; it shows the confirmation prompt, which
            // CloseShow hides again.
            IsShowClosePrompt = true;
        }

        /// <summary>
        /// 窗口最小化
        /// </summary>
        public void WindowMinimum()
        {
            CurrentWindow.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// 窗口初始化
        /// </summary>
        /// <returns></returns>
        protected override Task OnInitialize()
        {
            WindowMargin = "10";
            QuitPromptText = "您确定退出可可宝贝吗?";
            // Initialization completes once navigation to the login view has finished.
            return ActivateLoginView();
        }

        /// <summary>
        /// 激活登录视图
        /// </summary>
        /// <returns></returns>
        private async Task ActivateLoginView()
        {
            await NavigationToView(new LoginViewModel(), false);
        }
    }
}
