/*
 * Supplies every view model with navigation, prompts, services and local storage. Pages are
 * activated and closed inside Caliburn conductors, and a view model can also open in a window of
 * its own, which may replace the window it came from. Prompt setters always write to Host, the
 * root view model of the window, so a page deep in a conductor drives its window's mask. Service
 * calls go through DataHandle, which never returns null and turns failures into notices. Other
 * methods keep JSON in a per-user key/value cache table and synchronise textbook rows with the
 * server.
 */
using Caliburn.Micro;
using Newtonsoft.Json;
using QuaroDor;
using RaldaVel;
using RaldaVel.Background;
using RenraVex;
using RenraVex.Tables;
using ShaneControl.Common;
using ShaneControl.DataBase;
using ShaneControl.Service;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using ValdaTor.ViewModels;

namespace ValdaTor
{
    /// <summary>
    /// Base of every view model: a conductor of pages, with navigation between pages and windows, the
    /// prompts of the window's mask (loading, notice, VIP, payment), the user cache and the shared helpers.
    /// The window's root view model holds the prompt properties its view binds to.
    /// </summary>
    public class ViewModelBase : Conductor<IScreen>.Collection.OneActive
    {
        private IEventAggregator eventAggregator;
        private Serilog.ILogger logger;
        /// <summary>
        /// This stays false until the first activation, so OnActivateAsync can tell a first show
        /// from a later one.
        /// </summary>
        private bool wasActivated;
        private string loadingText;
        private string notifyText;
        private bool isShowVIPPrompt;
        private VIPCountPromptInfo vipCountPrompt;
        private PayContentInfo payConditionInfo;
        private bool isShowSetting;
        private bool isShowQuit;
        private bool isMaximize;

        /// <summary>
        /// The instance is resolved from IoC on first read and then cached. The container registers
        /// the aggregator as a single instance, so every view model shares it.
        /// </summary>
        public IEventAggregator EventAggregator => eventAggregator ??= IoC.Get<IEventAggregator>();

        /// <summary>
        /// The Serilog logger is resolved lazily in the same way and is the file logger built at
        /// startup.
        /// </summary>
        public Serilog.ILogger Logger => logger ??= IoC.Get<Serilog.ILogger>();

        /// <summary>The view attached to this view model.</summary>
        public FrameworkElement CurrentView { get; private set; }

        /// <summary>The window that shows this view model's view.</summary>
        public Window CurrentWindow => CurrentView == null ? null : Window.GetWindow(CurrentView);

        /// <summary>Shown as the page of its own window (through OtherContentViewModel): going back closes the window.</summary>
        public bool IsNewWindow { get; set; }

        public bool IsRefresh { get; set; }

        public bool IsMaximize
        {
            get => isMaximize;
            set => Set(ref isMaximize, value);
        }

        public string LoadingText
        {
            get => loadingText;
            set => Set(ref loadingText, value);
        }

        public string NotifyText
        {
            get => notifyText;
            set => Set(ref notifyText, value);
        }

        public bool IsShowVIPPrompt
        {
            get => isShowVIPPrompt;
            set => Set(ref isShowVIPPrompt, value);
        }

        public VIPCountPromptInfo VIPCountPrompt
        {
            get => vipCountPrompt;
            set => Set(ref vipCountPrompt, value);
        }

        public PayContentInfo PayConditionInfo
        {
            get => payConditionInfo;
            set => Set(ref payConditionInfo, value);
        }

        public bool IsShowSetting
        {
            get => isShowSetting;
            set => Set(ref isShowSetting, value);
        }

        /// <summary>The quit prompt of the main window.</summary>
        public bool IsShowQuit
        {
            get => isShowQuit;
            set => Set(ref isShowQuit, value);
        }

        /// <summary>The root view model of the window: its view holds the mask the prompts show in.</summary>
        private ViewModelBase Host => Parent is ViewModelBase parent ? parent.Host : this;

        #region Overridables

        /// <summary>
        /// Called from OnInitializeAsync, which Caliburn runs once before the first activation, so
        /// subclasses load their data here once per instance.
        /// </summary>
        protected virtual Task OnInitialize() => Task.CompletedTask;

        /// <summary>Runs when the page is shown again, or a window it opened is closed.</summary>
        protected virtual void OnReLoaded()
        {
        }

        /// <summary>Leaves the page: its own window closes, a page inside a conductor gives way to the one before it.</summary>
        protected virtual async Task BackPageOperate()
        {
            // Unsubscribing first stops a leaving page from handling further aggregator messages.
            EventAggregator.Unsubscribe(this);
            // A page with IsNewWindow set, or one without a conductor parent, closes its whole
            // window instead of being removed from a conductor.
            if (!IsNewWindow && Parent is IConductor conductor)
            {
                // Passing true closes the page and removes it from the conductor's Items, rather
                // than only deactivating it.
                await conductor.DeactivateItemAsync(this, true);
            }
            else
            {
                CurrentWindow?.Close();
            }
        }

        /// <summary>The mask tells the window's root; a page inside it refreshes through this hand-on.</summary>
        public virtual void PaySuccessOperate()
        {
            (ActiveItem as ViewModelBase)?.PaySuccessOperate();
        }

        public virtual void SetTopicLogInfo()
        {
        }

        public virtual void TrialVIP()
        {
        }

        public virtual void VIPCountOperate(bool isTrial)
        {
        }

        public virtual void DownloadProgressed(BackgroundFileItem item, UpDownProgressEventArgs e)
        {
        }

        public virtual void DownloadCompleted(BackgroundFileItem item, UpDownProgressEventArgs e)
        {
        }

        /// <summary>
        /// This routes Caliburn's one-time initialization to the overridable OnInitialize, dropping
        /// the cancellation token.
        /// </summary>
        protected override Task OnInitializeAsync(CancellationToken cancellationToken) => OnInitialize();

        protected override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // A first activation skips OnReLoaded, and every later one calls it before the base
            // activation runs.
            if (wasActivated)
            {
                OnReLoaded();
            }
            wasActivated = true;
            return base.OnActivateAsync(cancellationToken);
        }

        protected override void OnViewAttached(object view, object context)
        {
            // Views that are not FrameworkElements leave CurrentView null. CurrentWindow is then
            // null too, and callers that close or measure the window do nothing.
            CurrentView = view as FrameworkElement;
            base.OnViewAttached(view, context);
        }

        #endregion

        #region Navigation

        /// <summary>Shows a page: in this conductor, or (isOwnItem false) in the conductor showing this page, in its place.</summary>
        public Task NavigationToView(IScreen vm, bool isOwnItem = true)
        {
            // A null page is ignored. With isOwnItem false, the page goes to the parent conductor
            // when the parent is a ViewModelBase, and to this one otherwise.
            return vm == null ? Task.CompletedTask : Conductor(isOwnItem).ActivateItemAsync(vm);
        }

        /// <summary>Closes a page and takes it out of the conductor.</summary>
        public Task DeleteView(IScreen vm, bool isOwnItem = true)
        {
            if (vm == null)
            {
                return Task.CompletedTask;
            }
            // The page is unsubscribed before it closes, so a closed page stops receiving
            // aggregator messages.
            EventAggregator.Unsubscribe(vm);
            return Conductor(isOwnItem).DeactivateItemAsync(vm, true);
        }

        /// <summary>
        /// Shows a view model in a window of its own. With isOpenOldWindowClose a window already showing the
        /// same screen is closed; without it a shell (not shown through OtherContentViewModel) replaces the
        /// window it is opened from.
        /// </summary>
        public async Task NavigationToWindow(ViewModelBase vm, bool isOpenOldWindowClose = false)
        {
            // The opener is captured before the new window exists.
            var opener = CurrentWindow;
            // The list is built before the new window is shown, so the new window can never close
            // itself. With isOpenOldWindowClose set, ShownType unwraps OtherContentViewModel: a
            // window wrapping a CourseMediaViewModel matches any new one wrapping the same type.
            // Without the flag, only the opener is picked, and only when vm is not an
            // OtherContentViewModel.
            var oldWindows = Application.Current.Windows.OfType<Window>()
                .Where(w => isOpenOldWindowClose ? ShownType(w.DataContext) == ShownType(vm) : w == opener && !(vm is OtherContentViewModel))
                .ToList();
            // The show task is started but not awaited yet, so the hooks below and the closing of
            // old windows happen while it runs.
            var showing = IoC.Get<IWindowManager>().ShowWindowAsync(vm, null, WindowSettings);
            // vm.CurrentWindow is null if its view has not been attached yet. In that case the
            // Closed hook and the MainWindow handover are skipped.
            var window = vm.CurrentWindow;
            if (window != null)
            {
                // Closing the new window calls this opener's OnReLoaded, so the page underneath
                // can refresh.
                window.Closed += (s, e) => OnReLoaded();
                if (oldWindows.Contains(Application.Current.MainWindow))
                {
                    // This keeps Application.MainWindow pointing at a live window when the old
                    // main window is replaced. CloseWindow compares against it to decide whether
                    // to show the quit prompt.
                    Application.Current.MainWindow = window;
                }
            }
            oldWindows.ForEach(w => w.Close());
            await showing;
        }

        /// <summary>The program's windows have no system title bar: their views carry WindowTitleControl.</summary>
        public static Dictionary<string, object> WindowSettings => new Dictionary<string, object> { ["WindowStyle"] = WindowStyle.None };

        /// <summary>
        /// Only one media window stays open: any current one is closed by name first, and the flag
        /// passed below also closes a window showing the same type.
        /// </summary>
        public Task NavigationToMediaView(CourseMediaViewModel vm)
        {
            CloseMediaView();
            // IsMaximize is true only when the opener is wider than 920. With no window, the
            // lifted comparison null > 920 is false.
            return NavigationToWindow(new OtherContentViewModel
            {
                ShowViewModel = vm,
                IsMaximize = CurrentWindow?.ActualWidth > 920
            }, true);
        }

        /// <summary>
        /// The public entry point goes through the overridable BackPageOperate, so page-specific
        /// leaving logic always runs.
        /// </summary>
        public Task BackPage() => BackPageOperate();

        /// <summary>The title bar's close: the main window asks before quitting, other windows leave their page.</summary>
        public async void CloseWindow()
        {
            // On the main window, the title-bar close only raises the quit prompt and closes
            // nothing.
            if (CurrentWindow != null && CurrentWindow == Application.Current.MainWindow)
            {
                IsShowQuit = true;
            }
            else if (ActiveItem is ViewModelBase page && page.IsNewWindow)
            {
                // A page in its own window leaves through BackPage, which runs its overrides and
                // then closes the window.
                await page.BackPage();
            }
            else
            {
                CurrentWindow?.Close();
            }
        }

        /// <summary>Closes the media window, which stops its playing.</summary>
        public Task CloseMediaView()
        {
            // Windows are matched by their Name. The list is copied first because closing a window
            // changes Application.Current.Windows while it is being walked.
            Application.Current.Windows.OfType<Window>().Where(p => p.Name == "CourseMediaView").ToList().ForEach(p => p.Close());
            return Task.CompletedTask;
        }

        /// <summary>
        /// Example: a page whose Parent is a ViewModelBase, called with isOwnItem false, gets the
        /// parent. In every other case it gets itself.
        /// </summary>
        private ViewModelBase Conductor(bool isOwnItem) => !isOwnItem && Parent is ViewModelBase parent ? parent : this;

        /// <summary>
        /// A wrapper resolves to the type it shows, and an empty wrapper gives null. Any other
        /// object gives its own type, and null gives null.
        /// </summary>
        private static Type ShownType(object vm) => vm is OtherContentViewModel other ? other.ShowViewModel?.GetType() : vm?.GetType();

        #endregion

        #region Prompts

        public void LoadingOperate(string text)
        {
            // Written to the window's root. An empty text is what the other overload and
            // LoadingDataOperateInfo use to end the prompt.
            Host.LoadingText = text;
        }

        public async Task LoadingOperate(bool isShow = false, string text = "", bool isDelay = false)
        {
            // With isShow false the text is cleared. With isShow true and an empty text, the
            // default loading text is shown.
            LoadingOperate(isShow ? (string.IsNullOrEmpty(text) ? "加载中" : text) : "");
            if (isDelay)
            {
                // Lets the prompt render before the work starts.
                await Task.Delay(100);
            }
        }

        /// <summary>Runs a loading task under the loading prompt; a failure is logged and noticed.</summary>
        public async Task LoadingDataOperateInfo(Task task, string text = "", bool isDelay = false)
        {
            // The prompt is set before the task is awaited. The finally block clears it on both
            // success and failure.
            await LoadingOperate(true, text, isDelay);
            try
            {
                await task;
            }
            catch (Exception ex)
            {
                // The log entry is prefixed with this view model's ToString, which identifies the
                // page in the log file.
                Logger.Error(ex, $"{this}___{ex.Message}");
                NotifyInfo("加载失败，请稍后重试");
            }
            finally
            {
                LoadingOperate("");
            }
        }

        /// <summary>
        /// Shows a notice on the window's root mask, whichever page calls it.
        /// </summary>
        public void NotifyInfo(string text)
        {
            // Cleared first so the same text shows again.
            Host.NotifyText = "";
            Host.NotifyText = text;
        }

        /// <summary>Runs a service call; never gives null: a failure gives a response without Data (noticed with isNotify).</summary>
        public async Task<DataResponse<T>> DataHandle<T>(Func<Task<DataResponse<T>>> func, bool isNotify = false) where T : class, new()
        {
            // Example: when func throws, response stays null and is replaced with Code "-1" and a
            // network-error message. With isNotify set, that message is shown.
            DataResponse<T> response = null;
            try
            {
                response = await func();
            }
            catch (Exception ex)
            {
                Logger.Error(ex, $"{this}___{ex.Message}");
            }
            response ??= new DataResponse<T> { Code = "-1", Msg = "网络异常，请稍后重试" };
            // Only Code "200" counts as success. The notice shows Msg, or Error when Msg is empty.
            if (isNotify && response.Code != "200")
            {
                NotifyInfo(string.IsNullOrEmpty(response.Msg) ? response.Error : response.Msg);
            }
            return response;
        }

        public void CrossUIThreadShow(Func<Task> func)
        {
            // The work is queued on the UI dispatcher at Background priority, and this method
            // returns without waiting for func.
            Application.Current.Dispatcher.InvokeAsync(func, DispatcherPriority.Background);
        }

        #endregion

        #region VIP and payment

        public void ShowVIPPrompt()
        {
            // Setting the flag to false and then true makes Set see a change, so the view reacts
            // even when the prompt is already showing.
            Host.IsShowVIPPrompt = false;
            Host.IsShowVIPPrompt = true;
        }

        public void ShowVIPCountPrompt(int total, int surplus)
        {
            // A new instance each time makes Set raise PropertyChanged even when the counts are
            // unchanged.
            Host.VIPCountPrompt = new VIPCountPromptInfo { TotalCount = total, SurplusCount = surplus };
        }

        public void ShowPayCoursePrompt(PayContentInfo info)
        {
            // Clearing the property first lets the same PayContentInfo instance raise the change
            // again.
            Host.PayConditionInfo = null;
            Host.PayConditionInfo = info;
        }

        /// <summary>Shows the VIP price list for payment.</summary>
        public async Task ShowOpenVIPPrompt()
        {
            // Failures are shown as a notice here, and a null Data shows nothing.
            var response = await DataHandle(() => UserService.ServiceInstance.GetVIPPayConditionList(), true);
            if (response.Data != null)
            {
                ShowPayCoursePrompt(new PayContentInfo
                {
                    PayType = 2,
                    PayTitle = "开通VIP会员",
                    ProTitle = AppConfigDataInfo.UserName,
                    PriceList = response.Data.PriceList?.ToBindableCollection(),
                    EndTime = string.IsNullOrEmpty(response.Data.UserInfo?.EndTime) ? 0 : DateTime.Parse(response.Data.UserInfo.EndTime).DateTimeToUnixTime(false),
                    SolnoRoBeans = response.Data.UserInfo?.SolnoroCurrency ?? 0,
                });
            }
        }

        public Task OpenVIPView()
        {
            // The flag passed replaces any window already showing a VIPCenterViewModel.
            return NavigationToWindow(new OtherContentViewModel
            {
                ShowViewModel = new VIPCenterViewModel { IsNewWindow = true },
                IsMaximize = CurrentWindow?.ActualWidth > 920
            }, true);
        }

        public Task<bool> IsBindMobile() => UserService.ServiceInstance.IsBindUserMobile();

        public async Task<bool> SendCodeIsSuccess(string mobile, int type)
        {
            var result = await UserService.ServiceInstance.SendValidateCode(mobile, type);
            NotifyInfo(result.msg);
            // Success is judged by the reply message containing "成功". A null message counts as
            // failure.
            return result.msg?.Contains("成功") ?? false;
        }

        public async Task<bool> BindMobileInfo(string mobile, string pwd, string code)
        {
            // The result text is shown as the notice either way, with a fixed failure text when it
            // is empty.
            string res = await UserService.ServiceInstance.BindUserInfo(mobile, pwd, code, 2);
            NotifyInfo(string.IsNullOrEmpty(res) ? "绑定手机号失败" : res);
            if (!(res?.Contains("成功") ?? false))
            {
                return false;
            }
            // The cached user row gets the encrypted mobile. When no row exists the cache is
            // skipped, but the event below is still published.
            var user = await UserDBContext.Instance.GetEntityByWhere<UserInfoTable>(p => p.UserId == AppConfigDataInfo.UserId);
            if (user != null)
            {
                user.UserMobile = QuaroDor.Common.EncryptString(0, mobile, false);
                await UserDBContext.Instance.UpdateEntity(user);
            }
            // The event is published on the UI thread, so subscribers can update bound user
            // details directly.
            await EventAggregator.PublishOnUIThreadAsync(new ModifyUserInfoTran { Mobile = mobile });
            return true;
        }

        /// <summary>Creates the order: WeChat gives a QR image URL, Alipay a payment URL drawn as a QR code.</summary>
        public async Task<(string orderId, string title, string qrUrl)> PayQrCodeView(string method, PayContentInfo info)
        {
            // Example: PayType 4 is a VIP order, so Privilege gets PayId and ProductId is 0.
            // PayType 1 sends Privilege 0 and ProductId PayId.
            bool isVIP = new[] { 2, 4, 10 }.Contains(info.PayType);
            // Only "wx" takes this path, and any other method value creates the second kind of
            // order. This call does not go through DataHandle.
            if (method == "wx")
            {
                var wx = await UserService.ServiceInstance.GetUserWeixinPayQrCode(info.PayType, info.PayId, AppConfigDataInfo.UserId);
                // A missing result or Data yields null for the order id and the URL.
                return (wx?.Data?.OrderId, info.PayTitle, wx?.Data?.PayQrCodeUrl);
            }
            var ali = await DataHandle(() => UserService.ServiceInstance.GetUserAlipayInfo(new UserPayInfoPara
            {
                OrderPrice = info.TotalPrice,
                OrderType = info.PayType,
                Privilege = isVIP ? info.PayId : 0,
                ProductId = isVIP ? 0 : info.PayId,
            }));
            // DataHandle never returns null, so a failed call here also gives null for the order
            // id and the URL.
            return (ali.Data?.OrderId, info.PayTitle, ali.Data?.AliPayUrl);
        }

        /// <summary>Paid only when the backend says so; a paid VIP order refreshes the user's VIP state from the backend.</summary>
        public async Task<bool> CheckPayIsSuccess(string orderId, PayContentInfo info)
        {
            // An unpaid order returns false without touching local data.
            if (!await UserService.ServiceInstance.GetOrderPayIsSuccess(orderId))
            {
                return false;
            }
            var vip = await DataHandle(() => UserService.ServiceInstance.CheckIsVIP());
            var user = await UserDBContext.Instance.GetEntityByWhere<UserInfoTable>(p => p.UserId == AppConfigDataInfo.UserId);
            // The VIP state is refreshed only when both the backend reply and the local user row
            // exist. Either way the order counts as paid.
            if (vip.Data != null && user != null)
            {
                // An is_vip value of exactly 1 means VIP, while a missing or other value means not
                // VIP. A missing end_time becomes 0.
                user.UserIsVIP = vip.Data["is_vip"]?.ToObject<int?>() == 1;
                user.VIPTime = vip.Data["end_time"]?.ToObject<long>() ?? 0;
                await UserDBContext.Instance.UpdateEntity(user);
                // The in-memory flag follows the saved row, so it changes only when the row was
                // updated.
                AppConfigDataInfo.UserIsVIP = user.UserIsVIP;
            }
            return true;
        }

        #endregion

        #region User cache (UserDataCacheTable)

        public async Task<T> GetContentInfo<T>(string key)
        {
            // Each key maps to one row. A missing key gives default(T), which is null for classes.
            var item = await UserDBContext.Instance.GetEntityByWhere<UserDataCacheTable>(p => p.CacheName == key);
            return item == null ? default : JsonConvert.DeserializeObject<T>(item.CacheContent);
        }

        public async Task<List<T>> GetContentInfo<T>(Expression<Func<UserDataCacheTable, bool>> where)
        {
            var items = await UserDBContext.Instance.GetEntityListByWhere(where);
            // Each matching row's JSON is deserialized in table order. A null result becomes an
            // empty list.
            return items?.Select(p => JsonConvert.DeserializeObject<T>(p.CacheContent)).ToList() ?? new List<T>();
        }

        public async Task SaveContentInfo<T>(T value, string key)
        {
            var content = JsonConvert.SerializeObject(value);
            var item = await UserDBContext.Instance.GetEntityByWhere<UserDataCacheTable>(p => p.CacheName == key);
            // This works as an upsert: the first save of a key adds a row, and later saves
            // overwrite its content.
            if (item == null)
            {
                await UserDBContext.Instance.AddEntity(new UserDataCacheTable { CacheName = key, CacheContent = content });
            }
            else
            {
                item.CacheContent = content;
                await UserDBContext.Instance.UpdateEntity(item);
            }
        }

        public async Task DeleteContentData(string key)
        {
            var item = await UserDBContext.Instance.GetEntityByWhere<UserDataCacheTable>(p => p.CacheName == key);
            // Deleting a missing key does nothing.
            if (item != null)
            {
                await UserDBContext.Instance.DeleteEntity(item);
            }
        }

        #endregion

        #region Courses

        /// <summary>Keeps the textbook changes for the server; isSync sends them at once.</summary>
        public async Task SaveSyncCourseInfo(List<SyncCourseInfo> list, bool isSync)
        {
            var pending = await GetContentInfo<List<SyncCourseInfo>>("SyncCourseList") ?? new List<SyncCourseInfo>();
            // Example: pending {A, B} merged with list {B', C} drops B and appends, giving {A, B',
            // C}. A course keeps only its latest change.
            pending.RemoveAll(p => list.Any(l => l.CourseId == p.CourseId));
            pending.AddRange(list);
            await SaveContentInfo(pending, "SyncCourseList");
            if (isSync)
            {
                await SyncCourseList(false);
            }
        }

        /// <summary>Sends the kept textbook changes; the server's list then replaces the local textbook rows.</summary>
        public async Task SyncCourseList(bool isAllRes)
        {
            // This is null when nothing is kept, and it is sent to the server as is.
            var pending = await GetContentInfo<List<SyncCourseInfo>>("SyncCourseList");
            var response = await DataHandle(() => CourseService.ServiceInstance.SyncCourseDataList(pending, isAllRes ? 1 : 0), true);
            // On failure the pending changes stay in the cache, so a later call sends them again.
            if (response.Code != "200" || response.Data == null)
            {
                return;
            }
            // The pending list is removed only after the server accepts it.
            await DeleteContentData("SyncCourseList");
            var local = (await UserDBContext.Instance.GetAllEntity<CourseTable>())?.ToList() ?? new List<CourseTable>();
            // Local textbook rows missing from the server's list are deleted, so the table ends up
            // matching the server.
            foreach (var old in local.Where(p => !response.Data.Any(c => c.CourseId == p.CourseId)))
            {
                await UserDBContext.Instance.DeleteEntity(old);
            }
            foreach (var course in response.Data)
            {
                // An existing row is reused when one matches the CourseId, otherwise a new row is
                // made for that id.
                var row = local.SingleOrDefault(p => p.CourseId == course.CourseId) ?? new CourseTable { CourseId = course.CourseId };
                row.CourseName = course.CourseName;
                row.CourseShort = course.ShortName;
                row.CourseImage = course.CourseImage;
                row.CourseSort = course.SortId;
                row.IsEnableDianDu = course.IsDianDu == 1;
                row.IsEnableExam = course.IsExam == 1;
                row.IsEnableBDC = course.IsBDC == 1;
                row.IsEnableKouYu = course.IsOral == 1;
                // The download URL is stored encrypted.
                row.DownloadUrl = QuaroDor.Common.EncryptString(0, course.DownloadUrl, true);
                // Contains compares by reference, so only rows taken from the local list are
                // updated, and new rows are added.
                if (local.Contains(row))
                {
                    await UserDBContext.Instance.UpdateEntity(row);
                }
                else
                {
                    await UserDBContext.Instance.AddEntity(row);
                }
            }
        }

        /// <summary>An article's content: type 2 is a boutique-course lesson of the program, others plain articles.</summary>
        public async Task<ChapterDataInfo> GetChapterDataInfo(int type, int id, int programId)
        {
            // Only type 2 uses programId. No notice is shown, so a failure just yields null Data.
            var response = type == 2
                ? await DataHandle(() => CourseService.ServiceInstance.GetBoutiqueCourseDetailInfo(id, programId))
                : await DataHandle(() => CourseService.ServiceInstance.GetArticleContentInfo(id));
            return response.Data;
        }

        public async Task<byte[]> GetAndSaveWordPronounce(string text)
        {
            // The file name is the MD5 of the text, so the same text always maps to the same
            // cached mp3 under Temp\Pronounce.
            var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Temp", "Pronounce", text.MD5EncryptString() + ".mp3");
            if (File.Exists(file))
            {
                // A cached file is returned without a network call.
                return await File.ReadAllBytesAsync(file);
            }
            var bytes = await FileService.ServiceInstance.GetWordsVoiceFileInfo(text, false);
            // Only a non-empty download is written to disk, so an empty reply is fetched again
            // next time.
            if (bytes?.Length > 0)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                await File.WriteAllBytesAsync(file, bytes);
            }
            // The result is never null: a null download becomes an empty array.
            return bytes ?? Array.Empty<byte>();
        }

        #endregion

        #region Helpers

        public string ConvertToEncryString(object value, bool isJson = true, bool isEncrypt = true)
        {
            // With isJson false the value's ToString is used, so null gives null.
            var text = isJson ? JsonConvert.SerializeObject(value) : value?.ToString();
            return isEncrypt ? QuaroDor.Common.EncryptString(0, text) : text;
        }

        public T ConvertToObject<T>(string text, bool isJson = true, bool isEncrypt = true)
        {
            // This reverses ConvertToEncryString with the same flags. Example: the plain text "12"
            // with isJson false and int as T gives 12 through Convert.ChangeType.
            var plain = isEncrypt ? QuaroDor.Common.DecryptString(0, text) : text;
            return isJson ? JsonConvert.DeserializeObject<T>(plain) : (T)Convert.ChangeType(plain, typeof(T));
        }

        /// <summary>A deep copy.</summary>
        public T ReCreateObject<T>(T value) => JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(value));

        public string GetFormatSize(long size)
        {
            string[] units = { "B", "KB", "MB", "GB" };
            double value = size;
            int unit = 0;
            // Example: 1536 divides once, giving 1.5 and "1.5KB". 5 gives "5B". Division stops at
            // GB, so 2 TB shows as "2048GB".
            while (value >= 1024 && unit < units.Length - 1)
            {
                value /= 1024;
                unit++;
            }
            // The format shows at most two decimals and drops trailing zeros.
            return $"{value:0.##}{units[unit]}";
        }

        /// <summary>Frees media memory; isClosePlayer also closes the shared player.</summary>
        public void CollectMediaMemory(bool isClosePlayer)
        {
            if (isClosePlayer)
            {
                // The shared player is removed before collecting, so it can be reclaimed in this
                // same pass.
                MediaPlayerManager.ManagerInstance.RemovePlayer();
            }
            GC.Collect();
            // Waiting for finalizers lets resources freed in finalizers be released before the
            // method returns.
            GC.WaitForPendingFinalizers();
        }

        #endregion
    }
}
