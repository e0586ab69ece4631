/*
 * Hosts the overlay panels a window shows above its content: settings, VIP offer, trial count,
 * course and VIP payment, QR payment, mobile binding, loading, notice and quit confirmation. Each
 * panel opens when its dependency property is set, because the static change callbacks fill the
 * panel's controls and make it visible. Clearing the property, or a handler that resets the
 * controls, closes it again. The payment flow keeps the chosen method in `method` and recomputes
 * prices whenever the method or the price row changes. It asks the window's `ViewModelBase` for a
 * QR code and then polls payment status on `payTimer` until `PaymentedHandle` stops it. Button
 * handlers are attached in the Loaded handler, so none of them fire before the control is loaded.
 */
using QuaroDor;
using ValdaTor;
using RenraVex;
using RenraVex.Tables;
using RaldaVel;
using Newtonsoft.Json.Linq;
using ShaneControl.Common;
using ShaneControl.DataBase;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace RalriRel
{
    /// <summary>
    /// WindowMaskPromptControl.xaml 的交互逻辑
    /// </summary>
    public sealed partial class WindowMaskPromptControl : UserControl
    {
        /// <summary>
        /// Payment method chosen by the radio buttons: "ali", "wx", "solnoro", or "" when no
        /// payment panel is open. `PayMethodClick` sets it, and `PriceTypeSelectionChanged`,
        /// `CourseToPayClick`, `ToVIPPayClick` and `PaymentedHandle` read it. Both cancel handlers
        /// reset it to "".
        /// </summary>
        string method;
        /// <summary>
        /// Seconds left before another verification code can be requested. It counts down from 59
        /// and is put back to 59 whenever the countdown ends or binding is cancelled.
        /// </summary>
        int countDownSenconds = 59;
        /// <summary>
        /// Countdown timer for the send-code button. It is non-null only while a countdown runs,
        /// which stops `SendCodeClick` from starting a second one.
        /// </summary>
        DispatcherTimer codeTimer;
        /// <summary>
        /// Timer that polls payment status for the current QR order. It is null when no poll is
        /// running, and `PayInfoTimer` creates and clears it.
        /// </summary>
        DispatcherTimer payTimer;
        /// <summary>
        /// Only `Loaded` is subscribed here. All other event wiring waits until the named XAML
        /// elements exist and the control has loaded.
        /// </summary>
        public WindowMaskPromptControl()
        {
            this.InitializeComponent();
            this.Loaded += WindowMaskPromptControlLoaded;
        }

        /// <summary>
        /// When set to true, the setting panel's fields are loaded from the stored app config
        /// before the panel is shown.
        /// </summary>
        public bool IsShowSettingPrompt
        {
            get { return (bool)GetValue(IsShowSettingPromptProperty); }
            set { SetValue(IsShowSettingPromptProperty, value); }
        }

        /// <summary>
        /// Payment request that drives both payment panels. `PayType` chooses the course panel or
        /// the VIP price-list panel, and setting it to null does nothing in the change callback.
        /// </summary>
        public PayContentInfo PayConditionInfo
        {
            get { return (PayContentInfo)GetValue(PayConditionInfoProperty); }
            set { SetValue(PayConditionInfoProperty, value); }
        }

        /// <summary>
        /// Trial-count data for the VIP trial panel. Null hides that panel.
        /// </summary>
        public VIPCountPromptInfo VIPCountPrompt
        {
            get { return (VIPCountPromptInfo)GetValue(VIPCountPromptProperty); }
            set { SetValue(VIPCountPromptProperty, value); }
        }

        public bool IsShowVIPPrompt
        {
            get { return (bool)GetValue(IsShowVIPPromptProperty); }
            set { SetValue(IsShowVIPPromptProperty, value); }
        }

        /// <summary>
        /// Text of the transient notice. An empty or null value hides it.
        /// </summary>
        public string NotifyPromptText
        {
            get { return (string)GetValue(NotifyPromptTextProperty); }
            set { SetValue(NotifyPromptTextProperty, value); }
        }

        /// <summary>
        /// Text of the loading overlay. Any non-empty value shows the overlay and starts the
        /// spinner, and "" hides it.
        /// </summary>
        public string LoadingPromptText
        {
            get { return (string)GetValue(LoadingPromptTextProperty); }
            set { SetValue(LoadingPromptTextProperty, value); }
        }

        public bool IsShowQuitPrompt
        {
            get { return (bool)GetValue(IsShowQuitPromptProperty); }
            set { SetValue(IsShowQuitPromptProperty, value); }
        }

        /// <summary>
        /// Each registration below wires a static change callback. WPF runs it only when the stored
        /// value actually changes, so setting the same value twice opens nothing a second time.
        /// </summary>
        public static readonly DependencyProperty IsShowQuitPromptProperty =
            DependencyProperty.Register("IsShowQuitPrompt", typeof(bool), typeof(WindowMaskPromptControl), new PropertyMetadata(false, OnIsShowQuitPromptChanged));

        public static readonly DependencyProperty LoadingPromptTextProperty =
           DependencyProperty.Register("LoadingPromptText", typeof(string), typeof(WindowMaskPromptControl), new PropertyMetadata(null, OnLoadingPromptTextChanged));


        public static readonly DependencyProperty NotifyPromptTextProperty =
           DependencyProperty.Register("NotifyPromptText", typeof(string), typeof(WindowMaskPromptControl), new PropertyMetadata(null, OnNotifyPromptTextChanged));

        public static readonly DependencyProperty IsShowVIPPromptProperty =
          DependencyProperty.Register("IsShowVIPPrompt", typeof(bool), typeof(WindowMaskPromptControl), new PropertyMetadata(false, OnIsShowVIPPromptChanged));

        public static readonly DependencyProperty VIPCountPromptProperty =
            DependencyProperty.Register("VIPCountPrompt", typeof(VIPCountPromptInfo), typeof(WindowMaskPromptControl), new PropertyMetadata(null, OnVIPCountPromptChanged));

        public static readonly DependencyProperty PayConditionInfoProperty =
            DependencyProperty.Register("PayConditionInfo", typeof(PayContentInfo), typeof(WindowMaskPromptControl), new PropertyMetadata(null, OnPayConditionInfoChanged));

        public static readonly DependencyProperty IsShowSettingPromptProperty =
            DependencyProperty.Register("IsShowSettingPrompt", typeof(bool), typeof(WindowMaskPromptControl), new PropertyMetadata(false, OnIsShowSettingPromptChanged));

        /// <summary>
        /// Opens or closes the setting panel. When opening, it first awaits the current user's
        /// config row so that the panel becomes visible already filled. If no row is found, the
        /// fields keep whatever they showed before. The method is `async void` because WPF
        /// callbacks cannot return a Task.
        /// </summary>
        private static async void OnIsShowSettingPromptChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is bool)
            {
                bool isShow = (bool)e.NewValue;
                WindowMaskPromptControl ctl = d as WindowMaskPromptControl;
                if (isShow)
                {
                    // Lookup is by the current `AppConfigDataInfo.UserId`. Only one row is
                    // expected, since a single entity is returned.
                    AppConfigTable config = await AppDBContext.Instance.GetEntityByWhere<AppConfigTable>(p => p.UserId == AppConfigDataInfo.UserId);
                    if (config != null)
                    {
                        // Falls back to a per-user folder under the base directory when no save
                        // path is stored. For example, UserId 42 with an empty `FileSavePath`
                        // gives BaseDirectory\42. The value is also written into
                        // `AppConfigDataInfo.DownloadDirectory`, which `OkSettingClick` later
                        // compares against the text box to detect a change.
                        ctl.txtCachePath.Text = AppConfigDataInfo.DownloadDirectory = string.IsNullOrEmpty(config.FileSavePath) ? Path.Combine(AppConfigDataInfo.BaseDirectory, string.Format("{0}", AppConfigDataInfo.UserId)) : config.FileSavePath;
                        ctl.scbAutoLogin.Content = config.IsAutoLogin ? "已开启" : "已关闭";
                        FileVersionInfo version = Process.GetCurrentProcess().MainModule.FileVersionInfo;
                        ctl.tbVersion.Text = string.Format("V{0}.{1}.{2}", version.FileMajorPart, version.FileMinorPart, version.FileBuildPart);
                    }
                }
                // Runs after the awaited load, so opening shows filled fields. Closing sets Hidden
                // without touching the database.
                ctl.scdpSetting.Visibility = isShow ? Visibility.Visible : Visibility.Hidden;
            }
        }

        /// <summary>
        /// Fills one of the two payment panels from the new `PayContentInfo`. A null value, as set
        /// by both cancel handlers, is ignored by the pattern match, so clearing the property never
        /// reopens a panel.
        /// </summary>
        private static void OnPayConditionInfoChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is PayContentInfo info)
            {
                WindowMaskPromptControl ctl = d as WindowMaskPromptControl;
                switch (info.PayType)
                {
                    //课程
                    case 1:
                    // Course panel types. The totals, unit price, item count and beans line come
                    // straight from the info. The bean option and the English-only button grid are
                    // shown or collapsed by its flags.
                    case 5:
                    case 8:
                        ctl.scdpPayCourse.Visibility = Visibility.Visible;
                        ctl.scdpPayCourse.Title = info.PayTitle;
                        ctl.scdpPayCourse.PromptHeight = info.PromptHeight;
                        ctl.runPName.Text = info.ProTitle;
                        ctl.runPTPrice.Text = info.TotalPriceText;
                        ctl.runPUPrice.Text = info.PrivilegeText;
                        ctl.runPTNum.Text = info.ArticleTotalNumText;
                        // The same `Num` fills two runs in the course panel.
                        ctl.runPFTNum.Text = ctl.runPNum.Text = info.Num.ToString();
                        ctl.tbPUnFinish.Visibility = info.IsFinished ? Visibility.Collapsed : Visibility.Visible;
                        ctl.tbPFinish.Visibility = info.IsFinished ? Visibility.Visible : Visibility.Collapsed;
                        ctl.tbPBeans.Visibility = info.IsShowSolnoroBeans ? Visibility.Visible : Visibility.Collapsed;
                        ctl.runPBeans.Text = info.SolnoRoBeans.ToString();
                        ctl.rdobPSolnoRo.Visibility = info.IsSupportKeKebeans ? Visibility.Visible : Visibility.Collapsed;
                        ctl.gdUnEPayOperate.Visibility = info.IsOnlyEnglish ? Visibility.Collapsed : Visibility.Visible;
                        ctl.gdEPayOperate.Visibility = info.IsOnlyEnglish ? Visibility.Visible : Visibility.Collapsed;
                        // Preselects the first course payment radio button. `PayMethodClick` sets
                        // `method` to "ali" and recomputes the course prices, so the panel never
                        // opens with no method chosen.
                        ctl.PayMethodClick(ctl.rdobPAli, null);
                        break;
                    //VIP
                    case 2:
                    case 4:
                    case 10:
                        // VIP price-list panel types. `lstbPrice` is bound to `PriceList`, and
                        // each price row supplies `Id`, `Money`, `SolnoroCurrency`, `Months` and
                        // `Summary` to `PriceTypeSelectionChanged`.
                        ctl.scdpVIPList.Visibility = Visibility.Visible;
                        ctl.scdpVIPList.Title = info.PayTitle;
                        ctl.scdpVIPList.PromptHeight = info.PromptHeight;
                        ctl.runCName.Text = info.ProTitle;
                        ctl.lstbPrice.ItemsSource = info.PriceList;
                        ctl.rdobSolnoRo.Visibility = info.IsSupportKeKebeans ? Visibility.Visible : Visibility.Collapsed;
                        ctl.tbBeans.Visibility = ctl.lineBeans.Visibility = info.IsShowSolnoroBeans ? Visibility.Visible : Visibility.Collapsed;
                        ctl.runBeans.Text = info.SolnoRoBeans.ToString();
                        ctl.tbEPrompt.Visibility = info.IsOnlyEnglish ? Visibility.Visible : Visibility.Collapsed;
                        ctl.tbUEPrompt.Visibility = info.IsOnlyEnglish ? Visibility.Collapsed : Visibility.Visible;
                        ctl.runGrade.Text = info.GradeDesc;
                        // The first price row is selected before `PayMethodClick` runs. That call
                        // then stores index 0 into `SelectedTypeIndex` and prices that row.
                        ctl.lstbPrice.SelectedIndex = 0;
                        ctl.PayMethodClick(ctl.rdobAli, null);
                        break;
                    // These pay types open no panel from this control.
                    case 3:
                    case 6:
                    case 7:
                    case 9:
                        break;
                }
            }
        }

        /// <summary>
        /// Shows the trial panel only for a non-null info with `TotalCount` above zero. For
        /// example, `SurplusCount` 0 and `TotalCount` 3 show "试用(0/3)" with the trial button
        /// disabled, while `TotalCount` 0 or null hides the panel.
        /// </summary>
        private static void OnVIPCountPromptChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            WindowMaskPromptControl ctl = d as WindowMaskPromptControl;
            if (e.NewValue is VIPCountPromptInfo info)
            {
                ctl.scbTrail.Content = string.Format("试用({0}/{1})", info.SurplusCount, info.TotalCount);
                ctl.scbTrail.IsEnabled = info.SurplusCount > 0;
                ctl.scdpVIPCount.Visibility = info.TotalCount > 0 ? Visibility.Visible : Visibility.Hidden;
            }
            else
            {
                ctl.scdpVIPCount.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Shows or hides the VIP offer panel. `CancelVIPClick` and `OpenVIPClick` close it by
        /// setting the property to false.
        /// </summary>
        private static void OnIsShowVIPPromptChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is bool)
            {
                bool isShow = (bool)e.NewValue;
                (d as WindowMaskPromptControl).scdpVIP.Visibility = isShow ? Visibility.Visible : Visibility.Hidden;
            }
        }

        /// <summary>
        /// Pushes the text into the notice control and shows it only when the text is non-empty. A
        /// null value is not a string here, so it leaves the notice unchanged.
        /// </summary>
        private static void OnNotifyPromptTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is string)
            {
                WindowMaskPromptControl ctl = d as WindowMaskPromptControl;
                string text = e.NewValue as string;
                ctl.scnpNotify.PromptText = text;
                ctl.scnpNotify.IsShowPrompt = !string.IsNullOrEmpty(text);
            }
        }

        /// <summary>
        /// Text, spinner and overlay visibility follow one value: non-empty shows and runs them,
        /// while "" hides and stops them. A null value is skipped by the type check.
        /// </summary>
        private static void OnLoadingPromptTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is string)
            {
                WindowMaskPromptControl ctl = d as WindowMaskPromptControl;
                string text = e.NewValue as string;
                ctl.tbContent.Text = text;
                ctl.sclcLoading.IsRunning = !string.IsNullOrEmpty(text);
                ctl.scdpLoading.Visibility = string.IsNullOrEmpty(text) ? Visibility.Hidden : Visibility.Visible;
            }
        }

        /// <summary>
        /// Shows or hides the quit confirmation. The close and cancel buttons both set the property
        /// back to false.
        /// </summary>
        private static void OnIsShowQuitPromptChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is bool)
            {
                bool isShow = (bool)e.NewValue;
                (d as WindowMaskPromptControl).scdpClose.Visibility = isShow ? Visibility.Visible : Visibility.Hidden;
            }
        }

        /// <summary>
        /// Saves a new download folder. Existing media subfolders are moved into it, and the config
        /// row is updated before the panel closes. If the path is unchanged, it only closes.
        /// Nothing happens unless the window's DataContext is a `ViewModelBase`.
        /// </summary>
        private async void OkSettingClick(object sender, RoutedEventArgs e)
        {
            if (Window.GetWindow(this)?.DataContext is ViewModelBase vmb)
            {
                // `AppConfigDataInfo.DownloadDirectory` still holds the old folder at this point.
                // It is reassigned only after the files are moved, so the loop below reads from
                // the old location.
                if (AppConfigDataInfo.DownloadDirectory != txtCachePath.Text)
                {
                    // The media view is closed and awaited before any file is moved.
                    await vmb.CloseMediaView();
                    LoadingPromptText = "文件移动";
                    // Only direct subfolders whose path contains "Audio" or "Video" are moved. A
                    // missing old folder yields an empty list, so only the config is updated.
                    IEnumerable<string> list = Directory.Exists(AppConfigDataInfo.DownloadDirectory) ? Directory.GetDirectories(AppConfigDataInfo.DownloadDirectory).Where(p => p.Contains("Audio") || p.Contains("Video")) : Enumerable.Empty<string>();
                    foreach (string dir in list)
                    {
                        string save = Path.Combine(txtCachePath.Text, Path.GetFileName(dir));
                        if (!Directory.Exists(save))
                            Directory.CreateDirectory(save);
                        foreach (var filePath in Directory.GetFiles(dir))
                        {
                            File.Move(filePath, Path.Combine(save, Path.GetFileName(filePath)));
                        }
                        // Each matching subfolder is moved as a folder of the same name under the
                        // new path. Only its top-level files are moved before the non-recursive
                        // delete.
                        Directory.Delete(dir);
                    }
                    // The config row is re-read here rather than reusing the one the panel loaded,
                    // so the update writes the latest stored row.
                    var ctx = await AppDBContext.Instance.GetEntityByWhere<AppConfigTable>(p => p.UserId == AppConfigDataInfo.UserId);
                    if (ctx != null)
                    {
                        // Memory and database get the new path together. If no row exists, only
                        // the files are moved and the in-memory path stays old.
                        ctx.FileSavePath = AppConfigDataInfo.DownloadDirectory = txtCachePath.Text;
                        await AppDBContext.Instance.UpdateEntity(ctx);
                    }
                    LoadingPromptText = "";
                    NotifyPromptText = "设置完成";
                }
                // Closes the panel in both the changed and unchanged cases.
                SettingCloseClicked(sender, e);
            }
        }

        /// <summary>
        /// Flips the stored auto-login flag and relabels the button from the saved value. If no
        /// config row exists, nothing changes.
        /// </summary>
        private async void AutoLoginClick(object sender, RoutedEventArgs e)
        {
            AppConfigTable config = await AppDBContext.Instance.GetEntityByWhere<AppConfigTable>(p => p.UserId == AppConfigDataInfo.UserId);
            if (config != null)
            {
                config.IsAutoLogin = !config.IsAutoLogin;
                await AppDBContext.Instance.UpdateEntity(config);
                scbAutoLogin.Content = config.IsAutoLogin ? "已开启" : "已关闭";
            }
        }

        /// <summary>
        /// Removes the Temp and ImageCache folders under the application base directory, including
        /// their contents.
        /// </summary>
        private void ClearCacheClick(object sender, RoutedEventArgs e)
        {
            LoadingPromptText = "清理中";
            // Any exception from the deletes is caught, so the overlay is still cleared and the
            // completion notice still shown.
            try
            {
                string tempDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Temp");
                if (Directory.Exists(tempDir))
                    Directory.Delete(tempDir, true);
                string imageCacheDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ImageCache");
                if (Directory.Exists(imageCacheDir))
                    Directory.Delete(imageCacheDir, true);
            }
            catch (Exception)
            {
            }
            NotifyPromptText = "清理完成";
            LoadingPromptText = "";
        }

        /// <summary>
        /// Uses the WinForms folder dialog, starting from the current text box path. The choice
        /// only fills the text box, and nothing is saved until `OkSettingClick`.
        /// </summary>
        private void OpenDirectoryClick(object sender, RoutedEventArgs e)
        {
            using (var dlg = new System.Windows.Forms.FolderBrowserDialog
            {
                Description = "选择文件夹",
                RootFolder = Environment.SpecialFolder.MyComputer,
                SelectedPath = txtCachePath.Text
            })
            {
                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // The user id is appended to the picked folder, so each user gets their own
                    // subfolder. For example, picking folder X with UserId 42 stores X\42.
                    txtCachePath.Text = Path.Combine(dlg.SelectedPath, AppConfigDataInfo.UserId.ToString());
                }
            }
        }

        /// <summary>
        /// Shared close path for the setting panel. Setting the property false runs
        /// `OnIsShowSettingPromptChanged`, which hides the panel without loading the config.
        /// </summary>
        private void SettingCloseClicked(object sender, EventArgs e)
        {
            IsShowSettingPrompt = false;
        }

        /// <summary>
        /// Closes the trial panel first, then awaits opening the VIP view on the window's view
        /// model.
        /// </summary>
        private async void TrailOpenVIPClick(object sender, RoutedEventArgs e)
        {
            if (Window.GetWindow(this)?.DataContext is ViewModelBase vmb)
            {
                CloseVIPCountCloseClicked(sender, e);
                await (vmb?.OpenVIPView());
            }
        }

        /// <summary>
        /// Starts a trial on the window's active item when it is a `ViewModelBase`. When
        /// `ActiveItem` is null or another type, the `as` cast yields null, the type pattern fails,
        /// and the window's own view model handles the trial.
        /// </summary>
        private void TrailVIPClick(object sender, RoutedEventArgs e)
        {
            if (Window.GetWindow(this)?.DataContext is ViewModelBase vmb)
            {
                CloseVIPCountCloseClicked(sender, e);
                switch (vmb.ActiveItem as ViewModelBase)
                {
                    case ViewModelBase item:
                        item.TrialVIP();
                        break;
                    default:
                        vmb.TrialVIP();
                        break;
                }
            }
        }

        /// <summary>
        /// Nulling the property hides the trial panel through `OnVIPCountPromptChanged`.
        /// </summary>
        private void CloseVIPCountCloseClicked(object sender, EventArgs e)
        {
            VIPCountPrompt = null;
        }

        /// <summary>
        /// The panel's close button reuses the cancel path so both close it the same way.
        /// </summary>
        private void PayCourseCloseClicked(object sender, EventArgs e)
        {
            CourseCancelPayClick(scbPCancelPay, null);
        }

        /// <summary>
        /// Resets the course panel and clears `method`. `PayConditionInfo` is set to null last,
        /// which makes the change callback do nothing. `PaymentedHandle`, `CourseToPayClick` and
        /// `VIPToPayClick` also call this method.
        /// </summary>
        private void CourseCancelPayClick(object sender, RoutedEventArgs e)
        {
            method = "";
            scdpPayCourse.Visibility = Visibility.Hidden;
            scdpPayCourse.Title = "";
            scdpPayCourse.PromptHeight = 0;
            PayConditionInfo = null;
        }

        /// <summary>
        /// Moves from the course panel to the VIP offer: it cancels the course payment, then runs
        /// the same path as the VIP panel's open button.
        /// </summary>
        private void VIPToPayClick(object sender, RoutedEventArgs e)
        {
            CourseCancelPayClick(scbPCancelPay, null);
            OpenVIPClick(scbOpenVIP, null);
        }

        /// <summary>
        /// Course pay button, shared by both course pay buttons. An unbound mobile switches to the
        /// binding panel. Otherwise, for any method other than "solnoro", it requests a QR order,
        /// shows the QR grid and starts polling.
        /// </summary>
        private async void CourseToPayClick(object sender, RoutedEventArgs e)
        {
            if (Window.GetWindow(this)?.DataContext is ViewModelBase vmb)
            {
                // An unbound account goes to the else branch, which closes the course panel before
                // showing mobile binding.
                if (await vmb.IsBindMobile())
                {
                    // The "solnoro" method requests no QR code here.
                    if (method != "solnoro")
                    {
                        // Of the returned triple, the first item is used as the order id, the
                        // second as the title and the third as the QR content.
                        var qrInfo = await vmb?.PayQrCodeView(method, PayConditionInfo);
                        // An empty order id counts as failure. The panel is closed, an error
                        // notice is shown, and no timer starts.
                        if (string.IsNullOrEmpty(qrInfo.Item1))
                        {
                            CourseCancelPayClick(scbPCancelPay, null);
                            vmb.NotifyInfo("支付参数错误，请稍后重试");
                            return;
                        }
                        else
                        {
                            gdQrCode.Visibility = Visibility.Visible;
                            runOPayTitle.Text = runPayTitle.Text = qrInfo.Item2;
                            runPayPrice.Text = string.Format("{0:C}", PayConditionInfo.TotalPrice);
                            // For "wx" the third item is loaded as an image URI. Every other
                            // method encodes it into a 300x300 QR image locally.
                            if (method == "wx")
                            {
                                imgQr.Visibility = Visibility.Hidden;
                                imgQrUrl.Visibility = Visibility.Visible;
                                imgQrUrl.Source = new BitmapImage(new Uri(qrInfo.Item3));
                            }
                            else
                            {
                                imgQrUrl.Visibility = Visibility.Hidden;
                                imgQr.Visibility = Visibility.Visible;
                                imgQr.Source = QrOrBarcodeHelper.GenerateQrCode(qrInfo.Item3, 300, 300);
                            }
                            // Starts polling with this order id. `PayInfoTimer` ignores the call
                            // if a poll is already running.
                            PayInfoTimer(false, qrInfo.Item1);
                        }
                    }

                }
                else
                {
                    // Resets the send-code button to its idle label and full opacity before
                    // showing the binding panel. Full opacity is what `SendCodeClick` checks to
                    // allow a request.
                    CourseCancelPayClick(scbPCancelPay, null);
                    sclbSendCode.Content = "获取验证码";
                    sclbSendCode.Opacity = 1;
                    scdpStudent.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Stops any running code countdown and restores the button and counter, so a later
        /// `SendCodeClick` can start a fresh 59-second countdown.
        /// </summary>
        private void CancelBindMobileClick(object sender, RoutedEventArgs e)
        {
            if (codeTimer != null)
                codeTimer.Stop();
            codeTimer = null;
            sclbSendCode.Opacity = 1;
            sclbSendCode.Content = "获取验证码";
            countDownSenconds = 59;
            scdpStudent.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Validates in order: mobile, code, password present, then password length. Only the first
        /// failing check is reported.
        /// </summary>
        private async void BindMobileClick(object sender, RoutedEventArgs e)
        {
            if (Window.GetWindow(this)?.DataContext is ViewModelBase vmb)
            {
                // The length rule allows 6 to 20 characters inclusive. For example, 5 or 21
                // characters are rejected and 6 is accepted.
                if (string.IsNullOrEmpty(sctxtMobile.Text))
                {
                    vmb.NotifyInfo("请输入手机号");
                    return;
                }
                else if (string.IsNullOrEmpty(sctxtCode.Text))
                {
                    vmb.NotifyInfo("请输入验证码");
                    return;
                }
                else if (string.IsNullOrEmpty(scpwdPassword.Password))
                {
                    vmb.NotifyInfo("请输入密码");
                    return;
                }
                else if (scpwdPassword.Password.Length < 6 || scpwdPassword.Password.Length > 20)
                {
                    vmb.NotifyInfo("密码长度为6-20位");
                    return;
                }
                else
                {
                    // A successful bind reuses the cancel path to stop the countdown and hide the
                    // panel. A failed bind leaves the panel open.
                    if (await vmb.BindMobileInfo(sctxtMobile.Text, scpwdPassword.Password, sctxtCode.Text))
                    {
                        CancelBindMobileClick(scbCancelBindMobile, null);
                    }
                }
            }
        }

        /// <summary>
        /// Sends a verification code and starts the on-button countdown. Button opacity serves as
        /// the busy flag: 0.5 means a countdown is running and 1 means idle.
        /// </summary>
        private async void SendCodeClick(object sender, RoutedEventArgs e)
        {
            // Clicks during a countdown are ignored.
            if (sclbSendCode.Opacity != 1)
                return;
            if (Window.GetWindow(this)?.DataContext is ViewModelBase vmb)
            {
                if (!ShaneControl.Common.CommonHelper.ValidateMobilePhone(sctxtMobile.Text))
                {
                    vmb.NotifyInfo("请输入正确的手机号");
                    return;
                }
                else
                {
                    // The second argument is passed through unchanged to the view model.
                    bool ret = await vmb.SendCodeIsSuccess(sctxtMobile.Text, 4);
                    if (ret)
                    {
                        sclbSendCode.Opacity = 0.5;
                        sclbSendCode.Content = string.Format("{0}s", countDownSenconds);
                        // A timer is created only when none exists. Each callback lowers the
                        // counter, so the button shows 59s, 58s, … 2s, 1s, and at 1 it resets to
                        // the idle label and 59.
                        if (codeTimer == null)
                        {
                            codeTimer = ShaneControl.Common.CommonHelper.CreateTimeKeeping(() =>
                            {
                                // At 1 the countdown finishes instead of showing 0s, and the timer
                                // is stopped and nulled so the next send creates a new one.
                                if (countDownSenconds <= 1)
                                {
                                    sclbSendCode.Opacity = 1;
                                    sclbSendCode.Content = "获取验证码";
                                    countDownSenconds = 59;
                                    codeTimer?.Stop();
                                    codeTimer = null;
                                }
                                else
                                {
                                    sclbSendCode.Content = string.Format("{0}s", --countDownSenconds);
                                }
                            }, 1, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The send-code button appears only once at least 11 characters are typed. Format is
        /// checked later by `ValidateMobilePhone`.
        /// </summary>
        private void MobileTextChanged(object sender, TextChangedEventArgs e)
        {
            sclbSendCode.Visibility = sctxtMobile.Text.Length >= 11 ? Visibility.Visible : Visibility.Hidden;
        }

        /// <summary>
        /// Payment confirmation button. It runs `PaymentedHandle(false)`, which still reports
        /// success when the bean method is chosen and the info supports beans.
        /// </summary>
        private void MyThinkPayClick(object sender, RoutedEventArgs e)
        {
            PaymentedHandle(false);
        }

        /// <summary>
        /// Resets the VIP price-list panel and clears `method`. Option and prompt visibilities
        /// return to Visible, so the next `OnPayConditionInfoChanged` sets them fresh.
        /// `PayConditionInfo` is nulled last.
        /// </summary>
        private void CancelVIPPayClick(object sender, RoutedEventArgs e)
        {
            method = "";
            scdpVIPList.Visibility = Visibility.Hidden;
            scdpVIPList.Title = "";
            scdpVIPList.PromptHeight = 0;
            runCName.Text = "";
            lstbPrice.ItemsSource = null;
            rdobSolnoRo.Visibility = Visibility.Visible;
            tbBeans.Visibility = Visibility.Visible;
            runBeans.Text = "";
            tbEPrompt.Visibility = Visibility.Visible;
            tbUEPrompt.Visibility = Visibility.Visible;
            runGrade.Text = "";
            PayConditionInfo = null;
        }

        /// <summary>
        /// VIP pay button. It follows the same steps as `CourseToPayClick` but cancels through the
        /// VIP panel on failure or when the mobile is unbound.
        /// </summary>
        private async void ToVIPPayClick(object sender, RoutedEventArgs e)
        {
            if (Window.GetWindow(this)?.DataContext is ViewModelBase vmb)
            {
                if (await vmb.IsBindMobile())
                {
                    // As with courses, the "solnoro" method starts no QR flow here.
                    if (method != "solnoro")
                    {
                        var qrInfo = await vmb?.PayQrCodeView(method, PayConditionInfo);
                        if (string.IsNullOrEmpty(qrInfo.Item1))
                        {
                            CancelVIPPayClick(scbVIPPayCancel, null);
                            vmb.NotifyInfo("支付参数错误，请稍后重试");
                            return;
                        }
                        else
                        {
                            gdQrCode.Visibility = Visibility.Visible;
                            runOPayTitle.Text = runPayTitle.Text = qrInfo.Item2;
                            runPayPrice.Text = string.Format("{0:C}", PayConditionInfo.TotalPrice);
                            if (method == "wx")
                            {
                                imgQr.Visibility = Visibility.Hidden;
                                imgQrUrl.Visibility = Visibility.Visible;
                                imgQrUrl.Source = new BitmapImage(new Uri(qrInfo.Item3));
                            }
                            else
                            {
                                imgQrUrl.Visibility = Visibility.Hidden;
                                imgQr.Visibility = Visibility.Visible;
                                imgQr.Source = QrOrBarcodeHelper.GenerateQrCode(qrInfo.Item3, 300, 300);
                            }
                            PayInfoTimer(false, qrInfo.Item1);
                        }
                    }
                }
                else
                {
                    CancelVIPPayClick(scbVIPPayCancel, null);
                    sclbSendCode.Content = "获取验证码";
                    sclbSendCode.Opacity = 1;
                    scdpStudent.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Shared by all six method radio buttons. The method is taken from the button name, so
        /// course and VIP buttons map to the same three values, and the prices are then recomputed.
        /// It is also called directly with a preset button, so the button is checked explicitly.
        /// </summary>
        private void PayMethodClick(object sender, RoutedEventArgs e)
        {
            if (sender is RadioButton rdob)
            {
                rdob.IsChecked = true;
                // A button whose name is not listed leaves `method` unchanged.
                switch (rdob.Name)
                {
                    case "rdobAli":
                    case "rdobPAli":
                        method = "ali";
                        break;
                    case "rdobWX":
                    case "rdobPWX":
                        method = "wx";
                        break;
                    case "rdobSolnoRo":
                    case "rdobPSolnoRo":
                        method = "solnoro";
                        break;
                }
                // Recomputation always runs on `lstbPrice`. The sender is not used by
                // `PriceTypeSelectionChanged`.
                PriceTypeSelectionChanged(lstbPrice, null);
            }
        }

        /// <summary>
        /// Recomputes displayed prices and writes them back into `PayConditionInfo` for the current
        /// `method` and pay type. It does nothing until both a payment info and a method are set.
        /// </summary>
        private void PriceTypeSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (PayConditionInfo != null && !string.IsNullOrEmpty(method))
            {
                // The selected row index is stored only while the VIP list panel is open. The
                // course panel does not use `SelectedTypeIndex`.
                if (scdpVIPList.Visibility == Visibility.Visible)
                {
                    PayConditionInfo.SelectedTypeIndex = lstbPrice.SelectedIndex;
                }
                switch (method)
                {
                    case "solnoro":
                        // For pay type 1, bean pricing divides total beans by `Num` and rounds
                        // with `ChinaRound` to whole beans. For example, 120 beans over 4 gives
                        // 30豆, and a negative total is treated as 0.
                        if (PayConditionInfo.PayType == 1)
                        {
                            runTPrice.Text = runPTPrice.Text = PayConditionInfo.TotalPriceText = string.Format("{0}豆", PayConditionInfo.TotalBeans);
                            runPPrice.Text = runPUPrice.Text = PayConditionInfo.UnitPriceText = string.Format("{0}豆", ((PayConditionInfo.TotalBeans < 0 ? 0 : PayConditionInfo.TotalBeans) / PayConditionInfo.Num).ChinaRound(0));
                        }
                        else
                        {
                            // For the other types, the bean price comes from the selected row's
                            // `SolnoroCurrency` and is stored as `TotalPrice`, and the privilege
                            // text is cleared.
                            if (PayConditionInfo.PriceList?.Count > 0)
                            {
                                PayConditionInfo.PayId = PayConditionInfo.PriceList[PayConditionInfo.SelectedTypeIndex].Id;
                                PayConditionInfo.TotalPrice = PayConditionInfo.PriceList[PayConditionInfo.SelectedTypeIndex].SolnoroCurrency;
                                runTPrice.Text = runPTPrice.Text = PayConditionInfo.TotalPriceText = string.Format("{0}豆", PayConditionInfo.TotalPrice);
                                runPPrice.Text = runPUPrice.Text = PayConditionInfo.PrivilegeText = "";
                                // Validity is the `EndTime` Unix time plus the row's `Months`. For
                                // example, 3 months added to the converted end date is shown as
                                // yyyy-MM-dd.
                                PayConditionInfo.ValidityTime = string.Format("有效期至：{0:yyyy-MM-dd}", PayConditionInfo.EndTime.UnixTimeToDataTime(false).AddMonths(PayConditionInfo.PriceList[PayConditionInfo.SelectedTypeIndex].Months));
                            }
                        }
                        break;
                    default:
                        // Course types use a fixed `TotalPrice` with a unit price rounded to 2
                        // places. For example, 100 over 3 gives 33.33元.
                        if (new int[] { 1, 5, 8 }.Contains(PayConditionInfo.PayType))
                        {
                            runTPrice.Text = runPTPrice.Text = PayConditionInfo.TotalPriceText = string.Format("{0:C}", PayConditionInfo.TotalPrice);
                            runPUPrice.Text = PayConditionInfo.UnitPriceText = string.Format("{0:N2}元", (PayConditionInfo.TotalPrice / PayConditionInfo.Num).ChinaRound(2));
                        }
                        else
                        {
                            // VIP types take `Id`, `Money` and `Summary` from the selected row, so
                            // `PayId` and `TotalPrice` always follow the current selection when
                            // the pay request is made.
                            if (new int[] { 2, 4, 10 }.Contains(PayConditionInfo.PayType) && PayConditionInfo.PriceList.Count > 0)
                            {
                                PayConditionInfo.PayId = PayConditionInfo.PriceList[PayConditionInfo.SelectedTypeIndex].Id;
                                PayConditionInfo.TotalPrice = PayConditionInfo.PriceList[PayConditionInfo.SelectedTypeIndex].Money;
                                runTPrice.Text = runPTPrice.Text = PayConditionInfo.TotalPriceText = string.Format("{0:C}", PayConditionInfo.TotalPrice);
                                // The row summary is shown in parentheses. An empty summary gives
                                // "".
                                runPPrice.Text = runPUPrice.Text = PayConditionInfo.PrivilegeText = string.IsNullOrEmpty(PayConditionInfo.PriceList[PayConditionInfo.SelectedTypeIndex].Summary) ? "" : "(" + PayConditionInfo.PriceList[PayConditionInfo.SelectedTypeIndex].Summary + ")";
                                PayConditionInfo.ValidityTime = string.Format("有效期至：{0:yyyy-MM-dd}", PayConditionInfo.EndTime.UnixTimeToDataTime(false).AddMonths(PayConditionInfo.PriceList[PayConditionInfo.SelectedTypeIndex].Months));
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Hides the VIP offer, then awaits opening the VIP view on the window's view model.
        /// </summary>
        private async void OpenVIPClick(object sender, RoutedEventArgs e)
        {
            if (Window.GetWindow(this)?.DataContext is ViewModelBase vmb)
            {
                CancelVIPClick(sender, e);
                await (vmb?.OpenVIPView());
            }
        }

        /// <summary>
        /// Setting the property false hides the VIP offer through `OnIsShowVIPPromptChanged`.
        /// </summary>
        private void CancelVIPClick(object sender, RoutedEventArgs e)
        {
            this.IsShowVIPPrompt = false;
        }

        /// <summary>
        /// Quit confirmation. It hides the window, waits for all four databases to be dropped, then
        /// shuts down the application.
        /// </summary>
        private async void PromptOkClick(object sender, RoutedEventArgs e)
        {
            // The window is hidden before the drops are awaited, so it is no longer shown while
            // they run.
            var wd = Window.GetWindow(this);
            if (wd != null)
                wd.Hide();

            // The four drops run concurrently. `Task.WhenAll` completes only when every one has
            // finished, and it faults if any drop faults.
            await Task.WhenAll(new List<Task>
            {
                CourseDBContext.Instance.DropDataBase(),
                PictureBookDBContext.Instance.DropDataBase(),
                UserDBContext.Instance.DropDataBase(),
                AppDBContext.Instance.DropDataBase(),
            });
            // Shutdown is reached only after the awaited drops complete.
            Application.Current.Shutdown();
        }

        private void PromptCancelClick(object sender, RoutedEventArgs e)
        {
            PromptCloseClicked(sender, e);
        }

        private void PromptCloseClicked(object sender, EventArgs e)
        {
            this.IsShowQuitPrompt = false;
        }

        /// <summary>
        /// Sets the quit text and attaches every button, list and panel event to its handler,
        /// grouped by panel: quit, VIP offer and price list, mobile binding, course payment, trial
        /// count, settings.
        /// </summary>
        private void WindowMaskPromptControlLoaded(object sender, RoutedEventArgs e)
        {
            this.tbQuitText.Text = "您确定退出本软件吗?";
            this.scdpClose.CloseClicked += PromptCloseClicked;
            this.scdpCancel.Click += PromptCancelClick;
            this.scdpOk.Click += PromptOkClick;

            // VIP list radio buttons and the course radio buttons further down share
            // `PayMethodClick`, which tells them apart by name.
            this.scbCancelVIP.Click += CancelVIPClick;
            this.scbOpenVIP.Click += OpenVIPClick;
            this.lstbPrice.SelectionChanged += PriceTypeSelectionChanged;
            this.rdobAli.Click += PayMethodClick;
            this.rdobWX.Click += PayMethodClick;
            this.rdobSolnoRo.Click += PayMethodClick;
            this.scbVIPPay.Click += ToVIPPayClick;
            this.scbVIPPayCancel.Click += CancelVIPPayClick;
            this.scdpMyThink.Click += MyThinkPayClick;


            this.sctxtMobile.TextChanged += MobileTextChanged;
            this.sclbSendCode.Click += SendCodeClick;
            this.scbBindMobile.Click += BindMobileClick;
            this.scbCancelBindMobile.Click += CancelBindMobileClick;

            this.rdobPAli.Click += PayMethodClick;
            this.rdobPWX.Click += PayMethodClick;
            this.rdobPSolnoRo.Click += PayMethodClick;
            this.scbPToPay.Click += CourseToPayClick;
            this.scbPToVIP.Click += VIPToPayClick;
            this.scbPCancelPay.Click += CourseCancelPayClick;
            // Both course pay buttons go to `CourseToPayClick`. `OnPayConditionInfoChanged` shows
            // only one of the two operate grids, depending on `IsOnlyEnglish`.
            this.scbPEToPay.Click += CourseToPayClick;
            this.scdpPayCourse.CloseClicked += PayCourseCloseClicked;

            this.scdpVIPCount.CloseClicked += CloseVIPCountCloseClicked;
            this.scbTrail.Click += TrailVIPClick;
            this.scbTrailOpenVIP.Click += TrailOpenVIPClick;


            this.scdpSetting.CloseClicked += SettingCloseClicked;
            this.scbOpenDir.Click += OpenDirectoryClick;
            this.scbClearCache.Click += ClearCacheClick;
            this.scbAutoLogin.Click += AutoLoginClick;
            this.scbOkSetting.Click += OkSettingClick;
        }

        /// <summary>
        /// 支付后处理
        /// </summary>
        /// <param name="isSuccess"></param>
        public void PaymentedHandle(bool isSuccess)
        {
            // Ends a payment attempt: stops the status poll, reports the result, and clears the QR
            // display in every case. It is called with true by the poll and with false by the
            // confirmation button. Success closes whichever payment panel is open and tells the
            // active item through `PaySuccessOperate`.
            PayInfoTimer(true);
            if (Window.GetWindow(this)?.DataContext is ViewModelBase vmb)
            {
                // `&&` binds tighter than `||`. The condition is true for an explicit success, or
                // when the bean method was chosen and the info supports beans.
                if (isSuccess || PayConditionInfo?.IsSupportKeKebeans == true && method == "solnoro")
                {
                    // The VIP list panel is checked first. Otherwise the course panel is
                    // cancelled.
                    if (scdpVIPList.Visibility == Visibility.Visible)
                    {
                        CancelVIPPayClick(scbVIPPayCancel, null);
                    }
                    else
                    {
                        CourseCancelPayClick(scbPCancelPay, null);
                    }
                    vmb.NotifyInfo("支付成功");
                    // Only an active item that is a `ViewModelBase` is told about the success.
                    // Otherwise no follow-up runs.
                    switch (vmb.ActiveItem as ViewModelBase)
                    {
                        case ViewModelBase item:
                            item.PaySuccessOperate();
                            break;
                    }
                }
                else
                {
                    vmb.NotifyInfo("支付失败!如已扣款,请联系客服。");
                }
            }

            // QR fields are cleared even when no window view model is found.
            runOPayTitle.Text = runPayTitle.Text = "";
            runPayPrice.Text = "";
            imgQr.Visibility = Visibility.Hidden;
            imgQrUrl.Visibility = Visibility.Hidden;
            imgQrUrl.Source = null;
            gdQrCode.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 支付信息超时器
        /// </summary>
        /// <param name="isClose"></param>
        /// <param name="orderId"></param>
        private void PayInfoTimer(bool isClose, string orderId = "")
        {
            // `isClose` stops and forgets the poll timer. Otherwise a poll starts only when none
            // is running and an order id is given, so repeated pay clicks never run two polls.
            if (isClose)
            {
                if (payTimer != null)
                    payTimer.Stop();
                payTimer = null;
            }
            else
            {
                if (payTimer == null && !string.IsNullOrEmpty(orderId))
                {
                    if (Window.GetWindow(this)?.DataContext is ViewModelBase vmb)
                    {
                        // The callback captures this view model and order id. It reads
                        // `PayConditionInfo` when it runs, and on success `PaymentedHandle` stops
                        // the timer.
                        payTimer = ShaneControl.Common.CommonHelper.CreateTimeKeeping(async () =>
                        {
                            // A false result leaves the timer running, so polling continues until
                            // success or `PaymentedHandle(false)`.
                            if (await vmb.CheckPayIsSuccess(orderId, PayConditionInfo))
                            {
                                PaymentedHandle(true);
                            }
                        }, 3, false);
                    }
                }
            }
        }
    }
}
