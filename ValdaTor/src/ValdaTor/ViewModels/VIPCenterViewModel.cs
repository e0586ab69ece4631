/*
 * Backs the VIP member centre page. OnInitialize prepares the payment template and loads the
 * member data, which fills bindable properties for the banner text, the subject sections, the
 * notice and the user's membership state. The public methods are page actions: opening or renewing
 * membership, opening the support page or the notice link, and opening a course detail window.
 * LoadVIPPayConditionList fills the payment template, which exists only after OnInitialize has
 * run. PaySuccessOperate repeats the whole initialization after a purchase.
 */
using QuaroDor;
using RenraVex;
using RaldaVel;
using RalriRel;
using ShaneControl.Common;
using ShaneControl.DataBase;
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace ValdaTor.ViewModels
{
    /// <summary>
    /// 个人中心
    /// </summary>
    public class VIPCenterViewModel : ViewModelBase
    {
        /// <summary>
        /// 支付模板数据
        /// </summary>
        PayContentInfo payInfo;

        #region 属性

        #region string ButtonContent 附加按钮内容
        /// <summary>
        /// string ButtonContent 附加按钮内容
        /// </summary>
        private string buttonContent;
        /// <summary>
        /// 附加按钮内容
        /// </summary>
        public string ButtonContent
        {
            get { return buttonContent; }
            set { Set(ref buttonContent, value); }
        }
        #endregion

        #region VIPContentInfo NoticeInfo 公告
        /// <summary>
        /// VIPContentInfo NoticeInfo 公告
        /// </summary>
        private VIPContentInfo noticeInfo;
        /// <summary>
        /// 公告
        /// </summary>
        public VIPContentInfo NoticeInfo
        {
            get { return noticeInfo; }
            set { Set(ref noticeInfo, value); }
        }
        #endregion

        #region bool IsHasAddInfo 是否有拓展数据
        /// <summary>
        /// bool IsHasAddInfo 是否有拓展数据
        /// </summary>
        private bool isHasAddInfo;
        /// <summary>
        /// 是否有拓展数据
        /// </summary>
        public bool IsHasAddInfo
        {
            get { return isHasAddInfo; }
            set { Set(ref isHasAddInfo, value); }
        }
        #endregion

        #region VIPContentInfo AddInfo 附加课程
        /// <summary>
        /// VIPContentInfo AddInfo 附加课程
        /// </summary>
        private VIPContentInfo addInfo;
        /// <summary>
        /// 附加课程
        /// </summary>
        public VIPContentInfo AddInfo
        {
            get { return addInfo; }
            set { Set(ref addInfo, value); }
        }
        #endregion

        #region VIPContentInfo SynchroCourseInfo 同步辅导
        /// <summary>
        /// VIPContentInfo SynchroCourseInfo 同步辅导
        /// </summary>
        private VIPContentInfo synchroCourseInfo;
        /// <summary>
        /// 同步辅导
        /// </summary>
        public VIPContentInfo SynchroCourseInfo
        {
            get { return synchroCourseInfo; }
            set { Set(ref synchroCourseInfo, value); }
        }
        #endregion

        #region VIPContentInfo PEPInfo 人教版
        /// <summary>
        /// VIPContentInfo PEPInfo 人教版
        /// </summary>
        private VIPContentInfo pepInfo;
        /// <summary>
        /// 人教版
        /// </summary>
        public VIPContentInfo PEPInfo
        {
            get { return pepInfo; }
            set { Set(ref pepInfo, value); }
        }
        #endregion

        #region VIPContentInfo MathsInfo 数学专栏
        /// <summary>
        /// VIPContentInfo MathsInfo 数学专栏
        /// </summary>
        private VIPContentInfo mathsInfo;
        /// <summary>
        /// 数学专栏
        /// </summary>
        public VIPContentInfo MathsInfo
        {
            get { return mathsInfo; }
            set { Set(ref mathsInfo, value); }
        }
        #endregion

        #region VIPContentInfo ChineseInfo 语文专栏
        /// <summary>
        /// VIPContentInfo ChineseInfo 语文专栏
        /// </summary>
        private VIPContentInfo chineseInfo;
        /// <summary>
        /// 语文专栏
        /// </summary>
        public VIPContentInfo ChineseInfo
        {
            get { return chineseInfo; }
            set { Set(ref chineseInfo, value); }
        }
        #endregion

        #region VIPContentInfo EnglishInfo 英语专栏
        /// <summary>
        /// VIPContentInfo EnglishInfo 英语专栏
        /// </summary>
        private VIPContentInfo englishInfo;
        /// <summary>
        /// 英语专栏
        /// </summary>
        public VIPContentInfo EnglishInfo
        {
            get { return englishInfo; }
            set { Set(ref englishInfo, value); }
        }
        #endregion

        #region string TopContent 顶页文字
        /// <summary>
        /// string TopContent 顶页文字
        /// </summary>
        private string topContent;
        /// <summary>
        /// 顶页文字
        /// </summary>
        public string TopContent
        {
            get { return topContent; }
            set { Set(ref topContent, value); }
        }
        #endregion

        #region string UserTimeText
        /// <summary>
        /// string UserTimeText
        /// </summary>
        private string userTimeText;
        /// <summary>
        /// 会员时间文字
        /// </summary>
        public string UserTimeText
        {
            get { return userTimeText; }
            set { Set(ref userTimeText, value); }
        }
        #endregion

        #region string UserIcon
        /// <summary>
        /// string UserIcon
        /// </summary>
        private string userIcon;
        /// <summary>
        /// 用户头像
        /// </summary>
        public string UserIcon
        {
            get { return userIcon; }
            set { Set(ref userIcon, value); }
        }
        #endregion

        #region string UserName
        /// <summary>
        /// string UserName
        /// </summary>
        private string userName;
        /// <summary>
        /// 用户名
        /// </summary>
        public string UserName
        {
            get { return userName; }
            set { Set(ref userName, value); }
        }
        #endregion

        #endregion

        #region  方法

        #region OpenVIP 开通VIP
        /// <summary>
        /// OpenVIP 开通VIP
        /// </summary>
        /// <returns>异步操作</returns>
        public async Task OpenVIP()
        {
            // The comparison depends on the exact text LoadVIPDetailInfo writes when VIPTime is
            // -1, so rewording that text there also changes this check.
            if (UserTimeText == "终生会员")
            {
                NotifyInfo("您已经是终生会员，无须续费");
                return;
            }

            await ShowOpenVIPPrompt();
        }
        #endregion

        #region OpenCallCenter 调用客服
        /// <summary>
        /// OpenCallCenter 调用客服
        /// </summary>
        public void OpenCallCenter()
        {
            // Opens the fixed support page by handing its address to explorer.exe.
            Process.Start("explorer.exe", "https://support.example/about/service.html");
        }
        #endregion

        #region ViewVIPProtocol 查看VIP协议
        /// <summary>
        /// ViewVIPProtocol 查看VIP协议
        /// </summary>
        public void ViewVIPProtocol()
        {
            // Only an absolute http or https address in the notice's LinkUrl is opened. A missing
            // notice, an empty link, a relative path or any other scheme does nothing.
            if (!string.IsNullOrEmpty(NoticeInfo?.LinkUrl)
                && Uri.TryCreate(NoticeInfo?.LinkUrl, UriKind.Absolute, out Uri link)
                && (link.Scheme == Uri.UriSchemeHttp || link.Scheme == Uri.UriSchemeHttps))
            {
                // The loading text is set and cleared around a call that returns once the process
                // is started, so the indicator appears only briefly.
                LoadingOperate("跳转中...");
                Process.Start("explorer.exe", link.AbsoluteUri);
                LoadingOperate("");
            }
        }
        #endregion

        #region SelectedCourseInfo 查看精品课详细信息
        /// <summary>
        /// SelectedCourseInfo 查看精品课详细信息
        /// </summary>
        /// <param name="info">精品课数据对象</param>
        /// <returns>异步操作</returns>
        public async Task SelectedCourseInfo(VIPContentItemInfo info)
        {
            // A null selection is ignored and opens nothing.
            if (info == null) return;

            // The detail view is addressed by the item's category id and type, with detail type 2.
            // IsDesc is set when IsBook is 0 and IsDouble when DirType is 2. The new window opens
            // maximized when the window hosting this view is wider than 920: for example, 1280
            // gives true and 800 gives false.
            OtherContentViewModel otherContentViewModel = new OtherContentViewModel
            {
                ShowViewModel = new ProgramDetailViewModel
                {
                    Title = "精品课程",
                    ProgramId = info.CatId,
                    ProgramType = info.Type,
                    ProgramDetailType = 2,
                    IsDesc = info.IsBook == 0,
                    IsDouble = info.DirType == 2,
                    IsNewWindow = true
                },
                IsMaximize = System.Windows.Window.GetWindow(CurrentView as System.Windows.DependencyObject).ActualWidth > 920
            };

            await NavigationToWindow(otherContentViewModel, true);
        }
        #endregion

        #region OnPaySuccess 购买会员成功回调
        /// <summary>
        /// OnPaySuccess 购买会员成功回调
        /// </summary>
        /// <returns>异步操作</returns>
        public override async void PaySuccessOperate()
        {
            // 刷新数据
            await OnInitialize();
        }
        #endregion


        #endregion

        #region 重写

        #region OnInitialize 初始化
        /// <summary>
        /// OnInitialize 初始化
        /// </summary>
        /// <returns>异步操作</returns>
        protected override Task OnInitialize()
        {
            // The template is recreated on every initialization with pay type 4. After a reload it
            // has no end time or prices until LoadVIPPayConditionList runs again.
            payInfo = new PayContentInfo
            {
                PayType = 4,
                PayTitle = "购买VIP会员",
            };

            // LoadVIPDetailInfo runs wrapped by LoadingDataOperateInfo with the loading text, and
            // the returned task completes with it.
            return LoadingDataOperateInfo(LoadVIPDetailInfo(), "加载中");
        }
        #endregion

        #endregion

        #region 请求API

        #region LoadVIPPayConditionList 智能续费界面开通会员
        /// <summary>
        /// LoadVIPPayConditionList 智能续费界面开通会员
        /// </summary>
        /// <returns>异步操作</returns>
        public async Task LoadVIPPayConditionList()
        {
            // DataHandle wraps the service call. Its result can be null, hence the
            // null-conditional checks that follow.
            var response = await DataHandle(async () => await UserService.ServiceInstance.GetVIPPayConditionList(), true);

            if (response?.Data != null && payInfo != null)
            {
                // A missing end time becomes 0. Otherwise the text is parsed by DateTime.Parse
                // with the current culture and converted to a Unix timestamp.
                payInfo.EndTime = string.IsNullOrEmpty(response.Data.UserInfo?.EndTime) ? 0 : CommonExtension.DateTimeToUnixTime(DateTime.Parse(response.Data.UserInfo.EndTime), false);
                // A null price list leaves PriceList null.
                payInfo.PriceList = response.Data.PriceList?.ToBindableCollection();
            }
        }
        #endregion

        #region LoadVIPDetailInfo 加载VIPInfo信息
        /// <summary>
        /// LoadVIPDetailInfo 加载VIPInfo信息
        /// </summary>
        /// <returns>异步操作</returns>
        async Task LoadVIPDetailInfo()
        {
            // Requests the VIP detail list for the user's grade, whose sections are then read by
            // fixed position in the returned list.
            var response = await DataHandle(async () => await UserService.ServiceInstance.GetUserVIPDetailInfo(AppConfigDataInfo.UserGradeId), true);

            if (response.Data?.Count() > 0)
            {
                // Position 0 supplies only its title for the top text. Then 1 is English, 2
                // Chinese, 3 maths, 4 the PEP edition, 5 synchronized tutoring, 7 the add-on
                // course, and 8 the notice whose link ViewVIPProtocol opens.
                IsHasAddInfo = true;
                TopContent = response.Data[0].Title;
                EnglishInfo = response.Data[1];

                // The chained assignment gives positions 2, 3 and 4 the same note before they are
                // published to the bindable properties.
                response.Data[3].Note = response.Data[4].Note = response.Data[2].Note = "仅限手机上使用";

                ChineseInfo = response.Data[2];
                MathsInfo = response.Data[3];
                PEPInfo = response.Data[4];
                SynchroCourseInfo = response.Data[5];
                AddInfo = response.Data[7];
                NoticeInfo = response.Data[8];
            }

            // The remaining membership time comes from the locally stored user record, not from
            // the response above. Without a record, UserTimeText keeps its earlier value.
            RenraVex.Tables.UserInfoTable table = await RaldaVel.UserDBContext.Instance.GetEntityByWhere<RenraVex.Tables.UserInfoTable>(p => p.UserId == AppConfigDataInfo.UserId);
            if (table != null)
            {
                double day = 0;
                if (table.VIPTime > 0)
                {
                    // VIPTime is a Unix timestamp, and Days keeps only whole days. An expiry 10
                    // days and 5 hours away shows 10, and one already past gives zero or a
                    // negative number.
                    day = (table.VIPTime.UnixTimeToDataTime(false) - DateTime.Now).Days;
                }
                // 0 means no membership and -1 means lifetime. Any other value shows the day
                // count, which stays 0 for other negative values because the subtraction above
                // runs only for positive ones.
                UserTimeText =
                    table.VIPTime == 0 ? "尚未开通会员" :
                    table.VIPTime == -1 ? "终生会员" : $"剩余会员天数{day}天";
            }

            await Task.Delay(300);
            // Avatar, name and the renew-or-open button label come from AppConfigDataInfo after a
            // 300 ms pause. They are set even when the detail list came back empty.
            UserIcon = AppConfigDataInfo.UserHeadImage;
            UserName = AppConfigDataInfo.UserName;
            ButtonContent = AppConfigDataInfo.UserIsVIP ? "续费会员" : "开通会员";
        }
        #endregion

        #endregion
    }
}
