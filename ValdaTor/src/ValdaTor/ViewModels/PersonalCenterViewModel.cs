/*
 * Backs the personal-center page. On initialization it loads the cached user profile from the
 * local database and the grade list from the user service in parallel. Its actions open child
 * windows to edit the password, phone and nickname, upload a new avatar, change the grade, sync
 * data and log out. Edits made elsewhere arrive as ModifyUserInfoTran messages through the event
 * aggregator and update the bound mobile or nickname. Grade and avatar changes are written to the
 * remote service, the local UserInfoTable row and AppConfigDataInfo in turn. Logout clears global
 * config and the user database before returning to the pre-login shell.
 */
using Caliburn.Micro;
using QuaroDor;
using RenraVex;
using RenraVex.Tables;
using RaldaVel;
using Microsoft.Win32;
using ShaneControl.Common;
using ShaneControl.DataBase;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace ValdaTor.ViewModels
{
    public class PersonalCenterViewModel : ViewModelBase, IHandle<ModifyUserInfoTran>
    {
        /// <summary>
        /// 会员提示文字
        /// </summary>
        private string proSubscribeText;

        /// <summary>
        /// 是否加载过管理员
        /// </summary>
        private bool isHasSubscribeManger;

        /// <summary>
        /// 是否启用会员中心
        /// </summary>
        private bool isEnableVIPCenter;

        /// <summary>
        /// 是否需要重新加载头像
        /// </summary>
        private bool isReLoadHead;

        /// <summary>
        /// 当前选中的年级序号
        /// </summary>
        private int currentGradeIndex;

        /// <summary>
        /// 年级列表
        /// </summary>
        private BindableCollection<GradeLevelInfo> gradeList;

        /// <summary>
        /// 是否显示修改年级
        /// </summary>
        private bool isShowModifyGrade;

        /// <summary>
        /// 年级文本
        /// </summary>
        private string placeGradeText;

        /// <summary>
        /// 用户手机号码
        /// </summary>
        private string userMobile;

        /// <summary>
        /// 用户是否是会员文本
        /// </summary>
        private string userIsVIPText;

        /// <summary>
        /// 用户头像地址
        /// </summary>
        private string userHeadImage;

        /// <summary>
        /// 用户昵称
        /// </summary>
        private string userNickName;
        /// <summary>
        /// 提示高度
        /// </summary>
        private double promptHeight;

        public PersonalCenterViewModel()
        {
            // Subscribing here routes published ModifyUserInfoTran messages to HandleAsync on the
            // publishing thread for as long as this instance stays subscribed.
            EventAggregator.SubscribeOnPublishedThread(this);
        }

        /// <summary>
        /// 会员提示文字
        /// </summary>
        public string ProSubscribeText
        {
            get => proSubscribeText;
            set => Set(ref proSubscribeText, value);
        }

        /// <summary>
        /// 是否加载过管理员
        /// </summary>
        public bool IsHasSubscribeManger
        {
            get => isHasSubscribeManger;
            set => Set(ref isHasSubscribeManger, value);
        }

        /// <summary>
        /// 是否启用会员中心
        /// </summary>
        public bool IsEnableVIPCenter
        {
            get => isEnableVIPCenter;
            set => Set(ref isEnableVIPCenter, value);
        }

        /// <summary>
        /// 是否需要重新加载头像
        /// </summary>
        public bool IsReLoadHead
        {
            get => isReLoadHead;
            set => Set(ref isReLoadHead, value);
        }

        /// <summary>
        /// 当前选中的年级序号
        /// </summary>
        public int CurrentGradeIndex
        {
            get => currentGradeIndex;
            set => Set(ref currentGradeIndex, value);
        }

        /// <summary>
        /// 年级列表
        /// </summary>
        public BindableCollection<GradeLevelInfo> GradeList
        {
            get => gradeList;
            set => Set(ref gradeList, value);
        }

        /// <summary>
        /// 是否显示修改年级
        /// </summary>
        public bool IsShowModifyGrade
        {
            get => isShowModifyGrade;
            set => Set(ref isShowModifyGrade, value);
        }

        /// <summary>
        /// 年级文本
        /// </summary>
        public string PlaceGradeText
        {
            get => placeGradeText;
            set => Set(ref placeGradeText, value);
        }

        /// <summary>
        /// 用户手机号码
        /// </summary>
        public string UserMobile
        {
            get => userMobile;
            set => Set(ref userMobile, value);
        }

        /// <summary>
        /// 用户是否是会员文本
        /// </summary>
        public string UserIsVIPText
        {
            get => userIsVIPText;
            set => Set(ref userIsVIPText, value);
        }

        /// <summary>
        /// 用户头像地址
        /// </summary>
        public string UserHeadImage
        {
            get => userHeadImage;
            set => Set(ref userHeadImage, value);
        }

        /// <summary>
        /// 用户昵称
        /// </summary>
        public string UserNickName
        {
            get => userNickName;
            set => Set(ref userNickName, value);
        }
        

        /// <summary>
        /// 提示高度
        /// </summary>
        public double PromptHeight
        {
            get => promptHeight;
            set => Set(ref promptHeight, value);
        }

        /// <summary>
        /// 退出登录
        /// </summary>
        /// <returns></returns>
        public async Task QuitLogin()
        {
            // Any open media view is closed first, then a loading overlay is shown that the
            // finally block clears whether logout succeeds, is refused or throws.
            await CloseMediaView();
            LoadingOperate("正在退出");
            try
            {
                // Local data is cleared only when the server confirms the logout; a false result
                // leaves the session in place and only shows a message.
                if (await UserService.ServiceInstance.QuitLogoutLogin())
                {
                    // ClearDBInfo resets AppConfigDataInfo.UserId to 0, so anything after this
                    // line that reads the user id sees 0.
                    await ClearDBInfo();
                    // Deletes the Temp folder under the app base directory recursively. Any
                    // exception here goes to the catch below, which only logs it, and the
                    // navigation to the login shell is skipped.
                    // Clearing the cache in the settings may have deleted it already.
                    if (Directory.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Temp")))
                        Directory.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Temp"), true);
                    // A fresh PrepareViewModel is created, and its initialization navigates to a
                    // new LoginViewModel.
                    await NavigationToWindow(new PrepareViewModel(), false);
                }
                else
                {
                    NotifyInfo("退出登录错误,请稍后重试");
                }
            }
            catch (Exception ex)
            {
                // Exceptions are only logged: the user gets no notification and stays on this
                // page.
                Logger.Error(ex, $"{this}___{ex.Message}");
            }
            finally
            {
                LoadingOperate("");
            }
        }

        /// <summary>
        /// 同步数据
        /// </summary>
        /// <returns></returns>
        public async Task SyncData()
        {
            LoadingOperate("同步中");
            // The overlay stays up for the duration of SyncCourseList(true) and is cleared when
            // that call finishes.
            await SyncCourseList(true);
            LoadingOperate("");
        }

        /// <summary>
        /// 打开下载管理
        /// </summary>
        public async Task DownloadManager()
        {
            // The download manager opens in its own OtherContentViewModel window, maximized when
            // the window hosting this view is wider than 920, e.g. a width of 1280 gives true and
            // 900 gives false.
            await NavigationToWindow(new OtherContentViewModel
            {
                ShowViewModel = new DownloadManagerViewModel
                {
                    IsNewWindow = true
                },
                IsMaximize = Window.GetWindow(CurrentView).ActualWidth > 920
            }, true);
            
        }

        /// <summary>
        /// 选择年级
        /// </summary>
        /// <returns></returns>
        public async Task SelectedGrade()
        {
            // CurrentGradeIndex is -1 when LoadGradeList found no matching grade; in that case
            // nothing is sent and the picker just closes.
            if (CurrentGradeIndex > -1)
            {
                var eventType = 1;
                if (await UserService.ServiceInstance.SetUserLevelInfo(GradeList[CurrentGradeIndex].GradeId,eventType))
                {
                    // After the server accepts the grade, the local row and the global UserGradeId
                    // are updated so that SetStudyLevel reads the new value; with no local row the
                    // global id is left unchanged and the old grade text is shown again.
                    var user = await UserDBContext.Instance.GetEntityByWhere<UserInfoTable>(p => p.UserId == AppConfigDataInfo.UserId);
                    if (user != null)
                    {
                        user.UserGradeId = GradeList[CurrentGradeIndex].GradeId;
                        await UserDBContext.Instance.UpdateEntity(user);
                        AppConfigDataInfo.UserGradeId = user.UserGradeId;
                    }
                    SetStudyLevel();
                }
                else
                {
                    NotifyInfo("选择年级错误");
                }
            }
            // The picker closes on every path, including when the server rejects the change.
            CloseGrade();
        }

        public void SelecetedGrade()
        {
            
        }

        /// <summary>
        /// 关闭年级修改
        /// </summary>
        public void CloseGrade()
        {
            IsShowModifyGrade = false;
        }

        /// <summary>
        /// 修改年级
        /// </summary>
        public void ModifyGrade()
        {
            IsShowModifyGrade = true;
        }

        /// <summary>
        /// 修改密码
        /// </summary>
        /// <returns></returns>
        public async Task ModifyPassword()
        {
            // Uses the same child-window pattern as DownloadManager, with a width above 920
            // opening the child maximized.
            var vm = new OtherContentViewModel()
            {
                ShowViewModel = new ModifyPasswordViewModel
                {
                    IsNewWindow = true
                },
                IsMaximize = Window.GetWindow(CurrentView).ActualWidth > 920
            };
            await NavigationToWindow(vm, true);
        }

        /// <summary>
        /// 修改手机号码
        /// </summary>
        /// <returns></returns>
        public async Task ModifyUserMobile()
        {
            // The mobile passed in is the displayed value, which after LoadUserDetailInfo is the
            // masked number or the 未绑定 placeholder, not the raw number.
            var vm = new OtherContentViewModel()
            {
                ShowViewModel = new ModifyPhoneViewModel
                {
                    Mobile = UserMobile,
                    IsNewWindow = true
                },
                IsMaximize = Window.GetWindow(CurrentView).ActualWidth > 920
            };
            await NavigationToWindow(vm, true);
        }

        /// <summary>
        /// 修改账号昵称
        /// </summary>
        /// <returns></returns>
        public async Task ModifyUserAccount()
        {
            // The edit form is seeded with the currently displayed nickname.
            var vm = new OtherContentViewModel()
            {
                ShowViewModel = new ModifyAccountViewModel
                {
                    NickName = UserNickName,
                    IsNewWindow = true
                },
                IsMaximize = Window.GetWindow(CurrentView).ActualWidth > 920
            };
            await NavigationToWindow(vm, true);
        }

        /// <summary>
        /// 进入会员中心
        /// </summary>
        /// <returns></returns>
        public async Task EnterVIPCenter()
        {
            await OpenVIPView();
        }

        /// <summary>
        /// 修改用户头像
        /// </summary>
        /// <returns></returns>
        public async Task ModifyUserHeadImage()
        {
            var openDialog = new OpenFileDialog
            {
                Title = "请选择图片",
                Multiselect = false,
                Filter = @"图片文件(*.jpg,*.png,*.bmp)|*.jpg;*.png;*.bmp"
            };
            // ShowDialog returns a nullable bool; a cancelled or closed dialog gives something
            // other than true, and nothing happens.
            if (openDialog.ShowDialog() == true)
            {
                LoadingOperate("加载中");
                // The chosen image is resized to 300×300 into a stream, and rewinding it to
                // position 0 makes the upload read from the start wherever the helper left the
                // position.
                var img = ImageHelper.FillImageSize(openDialog.FileName, 300, 300);
                img.Seek(0, SeekOrigin.Begin);
                // The absolute user id is zero-padded to at least nine digits, e.g. 12345 becomes
                // 000012345, which gives the path data/avatar/000/01/23/45_avatar_big.jpg.
                var userId = $"{Math.Abs(AppConfigDataInfo.UserId):d9}";
                var assetsPath = $"data/avatar/{userId[..3]}/{userId.Substring(3, 2)}/{userId.Substring(5, 2)}/{userId.Substring(7, 2)}_avatar_big.jpg";
                var imgPath = await FileService.ServiceInstance.FileUpload(1, assetsPath, img);
                // A null or empty path means the upload gave no result; the overlay is then
                // cleared with no message shown.
                if (!string.IsNullOrEmpty(imgPath))
                {
                    NotifyInfo("更换头像成功");
                    //触发图片加载
                    UserHeadImage = null;
                    UserHeadImage = imgPath;
                    var user = await UserDBContext.Instance.GetEntityByWhere<UserInfoTable>(p => p.UserId == AppConfigDataInfo.UserId);
                    if (user != null)
                    {
                        // Both the local row and the global UserHeadImage receive the new path, so
                        // anything reading either one sees the same value.
                        user.UserHeadImage = AppConfigDataInfo.UserHeadImage = imgPath;
                        await UserDBContext.Instance.UpdateEntity(user);
                    }
                }
                LoadingOperate("");
            }
        }


        /// <summary>
        /// 初始化
        /// </summary>
        /// <returns></returns>
        protected override Task OnInitialize()
        {
            IsEnableVIPCenter = true;
            PromptHeight = 414;
            // The profile and the grade list load concurrently, and LoadingDataOperateInfo keeps
            // the 加载中 overlay up over the combined task.
            return LoadingDataOperateInfo(Task.WhenAll(LoadUserDetailInfo(), LoadGradeList()), "加载中");
        }

        /// <summary>
        /// 处理提示消息
        /// </summary>
        /// <param name="message"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public Task HandleAsync(ModifyUserInfoTran message, CancellationToken cancellationToken)
        {
            if (message != null)
            {
                // Each message applies only one field: a non-empty Mobile wins, and any NickName
                // in the same message is ignored.
                if (!string.IsNullOrEmpty(message.Mobile))
                {
                    UserMobile = message.Mobile;
                }
                else if (!string.IsNullOrEmpty(message.NickName))
                {
                    UserNickName = message.NickName;
                }
            }
            // The handler does no asynchronous work and returns a one-millisecond delay as its
            // task.
            return Task.Delay(1);
        }

        /// <summary>
        /// 清理数据
        /// </summary>
        /// <returns></returns>
        private async Task ClearDBInfo()
        {
            //清理数据
            var appConfig = await AppDBContext.Instance.GetEntityByWhere<AppConfigTable>(p => p.UserId == AppConfigDataInfo.UserId);
            // All cleanup, including dropping the user database, happens only when an
            // AppConfigTable row exists for the current user; otherwise the globals and the user
            // database are left as they are.
            if (appConfig != null)
            {
                // The auto-login and activation flags are turned off and saved to the app database
                // before the in-memory globals are reset.
                appConfig.IsAutoLogin = false;
                appConfig.IsActivate = false;
                await AppDBContext.Instance.UpdateEntity(appConfig);
                //清理全局数据
                AppConfigDataInfo.CourseId = 0;
                AppConfigDataInfo.CourseName = string.Empty;
                AppConfigDataInfo.CourseImage = string.Empty;
                AppConfigDataInfo.DownloadDirectory = string.Empty;
                AppConfigDataInfo.ReviewEngine = IntPtr.Zero;
                AppConfigDataInfo.AudioContentFontSize = 0;
                AppConfigDataInfo.AudioContentShowType = 0;
                AppConfigDataInfo.AudioContentSpeed = 0;

                // UserId is reset only after the lookup above has used it, and the user database
                // is dropped last.
                AppConfigDataInfo.UserId = 0;
                AppConfigDataInfo.UserName = string.Empty;
                AppConfigDataInfo.DataDecryptKey = string.Empty;
                AppConfigDataInfo.DataToken = string.Empty;
                //清理个人数据
                await UserDBContext.Instance.DropDataBase();
            }
        }

        /// <summary>
        /// 加载年级信息
        /// </summary>
        /// <returns></returns>
        private async Task LoadGradeList()
        {
            const int showType = 1;
            var resLevel = await DataHandle(() => UserService.ServiceInstance.GetLevelDataInfo(showType, true), true);
            // A missing Data or LevelList, or an empty list, leaves GradeList and
            // CurrentGradeIndex as they were.
            if (resLevel.Data?.LevelList?.Count > 0)
            {
                GradeList = resLevel.Data.LevelList.Select(p => new GradeLevelInfo { GradeId = p.LevelId, GradeName = p.LevelName }).ToBindableCollection();
                // With no user level info the search value is -1, so FindIndex returns -1, which
                // SelectedGrade treats as no selection; an unmatched level id gives -1 the same
                // way.
                CurrentGradeIndex = GradeList.FindIndex(p => p.GradeId == (resLevel.Data.UserLevelInfo?.LevelId ?? -1));
            }
        }


        /// <summary>
        /// 设置学习程度
        /// </summary>
        private void SetStudyLevel()
        {
            // Maps the global grade id to display text: 0 gives 学龄前, 1 to 5 give 一 to 五年级, and any
            // other value, 6 included, gives 六年级.
            if (AppConfigDataInfo.UserGradeId == 0)
            {
                PlaceGradeText = "学龄前";
                return;
            }
            PlaceGradeText = $"{(AppConfigDataInfo.UserGradeId == 1 ? "一" : AppConfigDataInfo.UserGradeId == 2 ? "二" : AppConfigDataInfo.UserGradeId == 3 ? "三" : AppConfigDataInfo.UserGradeId == 4 ? "四" : AppConfigDataInfo.UserGradeId == 5 ? "五" : "六")}年级";
        }

        /// <summary>
        /// 加载用户基本信息
        /// </summary>
        private async Task LoadUserDetailInfo()
        {
            // Reads the cached profile from the local user database rather than the server; with
            // no row for the current id, every bound field stays unset.
            var user = await UserDBContext.Instance.GetEntityByWhere<UserInfoTable>(p => p.UserId == AppConfigDataInfo.UserId);
            if (user != null)
            {
                await Task.Delay(300);
                UserHeadImage = user.UserHeadImage;
                UserNickName = user.UserName;
                // A stored mobile is decrypted and then passed to PhoneNumberEncipher with 3 and 7
                // for display; an empty value shows 未绑定.
                UserMobile = string.IsNullOrEmpty(user.UserMobile) ?
                    "未绑定" : CommonHelper.PhoneNumberEncipher(Common.DecryptString(0, user.UserMobile, false), 3, 7);
                // VIP status comes from the global AppConfigDataInfo flag, not from the user row.
                UserIsVIPText = AppConfigDataInfo.UserIsVIP ? "VIP会员" : "普通会员";
                //学龄
                SetStudyLevel();
            }
        }
    }
}
