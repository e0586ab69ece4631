/*
 * Home shell view model that owns the side menu and a stack of child screens. It subscribes to the
 * event aggregator and handles HomeMessageTran messages, each of which navigates to a new child
 * screen, goes back, or updates the audio flag. On initialization it shows a loading state, then
 * refreshes the user's VIP status and opens the English course page at the same time. Course menu
 * clicks first remove any existing screen of that course type, so only one instance stays in
 * Items. Back removes the active screen and returns to the last remaining one.
 */
using Caliburn.Micro;
using QuaveNex.ViewModels;
using QuaroDor;
using RenraVex;
using RenraVex.Tables;
using RaldaVel;
using Newtonsoft.Json.Linq;
using ShaneControl.DataBase;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ValdaTor.ViewModels
{
    public class HomeViewModel : ViewModelBase, IHandle<HomeMessageTran>
    {
        private bool isReLoadHead;        
        private bool isPlayAudio;
        private bool isSelectedMaths;
        private bool isSelectedEnglish;
        private bool isSelectedUser;
        private string userHeadImage;
        private string logoMargin = "0";
        private double logoWidth;
        private bool isShowOverlordMenu;
        private bool isShowBabyMenu;

        public HomeViewModel()
        {
            // Registers for HomeMessageTran on the publishing thread. Child screens removed
            // through DeleteView are unsubscribed from the same aggregator.
            EventAggregator.SubscribeOnPublishedThread(this);
        }

        /// <summary>
        /// 是否需要重载头像
        /// </summary>
        public bool IsReLoadHead
        {
            get { return isReLoadHead; }
            // Caliburn's Set raises a change notification only when the value differs, and every
            // menu and state property below follows this pattern.
            set { Set(ref isReLoadHead, value); }
        }

        /// <summary>
        /// 是否正在播放音频分镜
        /// </summary>
        public bool IsPlayAudio
		{
            get { return isPlayAudio; }
            set { Set(ref isPlayAudio, value); }
        }

        /// <summary>
        /// 是否选中数学
        /// </summary>
        public bool IsSelectedMaths
		{
            get { return isSelectedMaths; }
            set { Set(ref isSelectedMaths, value); }
        }
        
        /// <summary>
        /// 是否选中英语
        /// </summary>
        public bool IsSelectedEnglish
		{
            get { return isSelectedEnglish; }
            set { Set(ref isSelectedEnglish, value); }
        }

        /// <summary>
        /// 是否选中个人中心
        /// </summary>
        public bool IsSelectedUser
        {
            get { return isSelectedUser; }
            set { Set(ref isSelectedUser, value); }
        }

        /// <summary>
        /// 用户头像
        /// </summary>
        public string UserHeadImage
		{
            get { return userHeadImage; }
            set { Set(ref userHeadImage, value); }
        }
        /// <summary>
        /// logo与菜单距离
        /// </summary>
        public string LogoMargin
        {
            get { return logoMargin; }
            set { Set(ref logoMargin, value); }
        }

        /// <summary>
        /// Logo宽度
        /// </summary>
        public double LogoWidth
        {
            get { return logoWidth; }
            set { Set(ref logoWidth, value); }
        }

        /// <summary>
        /// 是展示老板菜单
        /// </summary>
        public bool IsShowOverlordMenu
        {
            get { return isShowOverlordMenu; }
            set { Set(ref isShowOverlordMenu, value); }
        }

        /// <summary>
        /// 是展示孩子菜单
        /// </summary>
        public bool IsShowBabyMenu
        {
            get { return isShowBabyMenu; }
            set { Set(ref isShowBabyMenu, value); }
        }

        /// <summary>
        /// 唤起当前播放音频
        /// </summary>
        public void EnterCurrentPlayAudio()
        {
            // The cast yields null when this screen is not hosted by a MainViewModel, and the code
            // then falls through to the notice.
            MainViewModel main = Parent as MainViewModel;
            if(main != null)
			{
                // SingleOrDefault throws if the main screen holds more than one
                // CourseMediaViewModel.
                var target = main.Items.SingleOrDefault(p => p is CourseMediaViewModel) as CourseMediaViewModel;
                if(target != null)
				{
                    main.NavigationToView(target);
                    return;
				}
			}
            NotifyInfo("当前没有播放文章哦！~");
		}


        /// <summary>
        /// 数学课程
        /// </summary>
        public async Task MathsCourseClick()
        {
            ClearMenuSelected();
            IsSelectedMaths = true;
            // Removing the old maths screen before navigating means each click shows a fresh
            // course page, not the previous instance.
            DeleteView(Items.SingleOrDefault(p => p is SolnoRoMathsCourseViewModel));
            await NavigationToView(new SolnoRoMathsCourseViewModel());
        }

        /// <summary>
        /// 英语课程
        /// </summary>
        public async Task EnglishCourseClick()
        {
            ClearMenuSelected();
            IsSelectedEnglish = true;
            DeleteView(Items.SingleOrDefault(p=>p is SolnoRoEnglishCourseViewModel));
            await NavigationToView(new SolnoRoEnglishCourseViewModel());
        }

        /// <summary>
        /// 个人中心
        /// </summary>
        public async Task PersonalCenterClick()
        {
            ClearMenuSelected();
            IsSelectedUser = true;
            // Unlike the course menus, no earlier PersonalCenterViewModel is removed before a new
            // one is opened.
            await NavigationToView(new PersonalCenterViewModel());
        }

        /// <summary>
        /// 界面初始化
        /// </summary>
        protected override async Task OnInitialize()
		{
            UserHeadImage = AppConfigDataInfo.UserHeadImage;
            LogoWidth = 150;
            LogoMargin = "6,6,0,6";
            IsShowBabyMenu = true;
            await LoadingOperate();
            // The user data refresh and the first navigation to the English course run at the same
            // time, and the loading state ends only after both finish.
            await Task.WhenAll(LoadBaseData(), EnglishCourseClick());
            await LoadingOperate(false);
        }

		#region 消息处理
		/// <summary>
		/// 信息处理
		/// </summary>
		/// <param name="message"></param>
		/// <param name="cancellationToken"></param>
		public async Task HandleAsync(HomeMessageTran message, CancellationToken cancellationToken)
        {
            // Message types without a case here are ignored.
            switch (message.MessageType)
            {
                case HomeMessageType.Back:
                    ViewBack();
					break;
                case HomeMessageType.CourseUnit:
                    await NavigationToView(new TextBookUnitViewModel
                    {
                        CourseId = message.Id,
                        CourseName = message.Title
                    });
                    break;
                case HomeMessageType.PictureBookList:
                    await NavigationToView(new EnglishPictureBookListViewModel(){
                        AlbumId = message.Id,
                        AlbumName = message.Title
                    }); 
                    break;
                case HomeMessageType.IsPlayAudioStoryboard:
                    IsPlayAudio = message.IsPlayAudio;
                    break;
                case HomeMessageType.ModifyNickName:
                    await NavigationToView(new ModifyAccountViewModel {NickName = message.NickName}); 
                    break;
                case HomeMessageType.ModifyMobile:
                    await NavigationToView(new ModifyPhoneViewModel { Mobile = message.Phone });
                    break;
                case HomeMessageType.ModifyPassword:
                    await NavigationToView(new ModifyPasswordViewModel());
                    break;
                case HomeMessageType.DownloadManger:
                    await NavigationToView(new DownloadManagerViewModel());
                    break;
            }
        }
        #endregion


        /// <summary>
        /// 删除指定Item
        /// </summary>
		private void DeleteView(IScreen vm)
		{
            // Screens that are null or not ViewModelBase are left in place. Others are
            // unsubscribed before removal, so a discarded screen stops receiving messages.
            if(vm is ViewModelBase && vm != null)
			{
                EventAggregator.Unsubscribe(vm);
                Items.Remove(vm);
			}
		}

        /// <summary>
        /// 视图回退
        /// </summary>
        private void ViewBack()
        {
            DeleteView(ActiveItem);
            // This navigates to whatever is now last in Items after the active screen is removed.
            // The call is not awaited, so ViewBack returns before navigation completes.
            NavigationToView(Items.LastOrDefault());
        }

        /// <summary>
        /// 菜单选中清空
        /// </summary>
        private void ClearMenuSelected()
        {
            IsSelectedUser = false;
            IsSelectedEnglish = false;
            IsSelectedMaths = false;
        }

        private async Task LoadBaseData()
        {
            // Looks up the locally stored record for the signed-in user. With no record, none of
            // the steps below run, so the VIP flag, Temp folder and review engine are left as they
            // were.
            RenraVex.Tables.UserInfoTable userInfo = await AppDBContext.Instance.GetEntityByWhere<UserInfoTable>(p => p.UserId == AppConfigDataInfo.UserId);

            if (userInfo != null)
            {
                var vipInfoFromServer = await DataHandle(() => UserService.ServiceInstance.CheckIsVIP(), true);
                // Without server data, the stored record is not changed and its saved VIP flag is
                // used below.
                if (vipInfoFromServer?.Data != null)
                {
                    // Only an is_vip value of 1 counts as VIP. A value of 0, any other number, or
                    // a missing field all give false. A missing end_time is stored as 0.
                    userInfo.UserIsVIP = vipInfoFromServer.Data?["is_vip"]?.ToObject<int?>() == 1;
                    userInfo.VIPTime = vipInfoFromServer.Data?["end_time"]?.ToObject<long?>() ?? 0L;
                    await AppDBContext.Instance.UpdateEntity(userInfo);
                }

                // The app-wide flag is copied from the record whether or not the server call just
                // updated it.
                AppConfigDataInfo.UserIsVIP = userInfo.UserIsVIP;

                var tempDir = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Temp");
                if (!System.IO.Directory.Exists(tempDir))
                {
                    System.IO.Directory.CreateDirectory(tempDir);
                }

                // The review engine is created only after the Temp folder under the application
                // directory is known to exist.
                AppConfigDataInfo.ReviewEngine = Common.CreateEngine();
            }
        }
    }
}
