/*
 * Backs a login screen: it holds the user name, password, auto-login choice and per-field error
 * text that the view binds to, and turns a login request into navigation. Login runs when called
 * directly or through EnterLogin on the Enter key. It first validates the fields with
 * CheckUserInfo, then calls the user service on a worker thread. On success it loads the active
 * app configuration row into AppConfigDataInfo before opening the main window; on failure it shows
 * the service message or a network hint. The leave handlers reset the error state that validation
 * sets, and OnInitialize seeds the title and turns auto-login on.
 */
using Caliburn.Micro;
using RenraVex;
using RenraVex.Tables;
using RaldaVel;
using ShaneControl.DataBase;
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace ValdaTor.ViewModels
{
    public class LoginViewModel : ViewModelBase
    {
        #region  属性
        private string passwordError;

        /// <summary>
        /// 密码提示
        /// </summary>
        public string PasswordError
        {
            get { return passwordError; }
            set { Set(ref passwordError, value); }
        }


        private bool isPasswordError;

        /// <summary>
        /// 是否是密码错误
        /// </summary>
        public bool IsPasswordError
        {
            get { return isPasswordError; }
            set { Set(ref isPasswordError, value); }
        }


        private string textError;

        /// <summary>
        /// 用户名提示
        /// </summary>
        public string TextError
        {
            get { return textError; }
            set { Set(ref textError, value); }
        }


        private bool isTextError;

        /// <summary>
        /// 是否是用户名错误
        /// </summary>
        public bool IsTextError
        {
            get { return isTextError; }
            set { Set(ref isTextError, value); }
        }


        private bool isAutoLogin;

        /// <summary>
        /// 是否自动登录
        /// </summary>
        public bool IsAutoLogin
        {
            get { return isAutoLogin; }
            set { Set(ref isAutoLogin, value); }
        }


        private string loginPassword;

        /// <summary>
        /// 密码
        /// </summary>
        public string LoginPassword
        {
            get { return loginPassword; }
            set { Set(ref loginPassword, value); }
        }


        private string loginName;

        /// <summary>
        /// 用户名
        /// </summary>
        public string LoginName
        {
            get { return loginName; }
            set { Set(ref loginName, value); }
        }


        private string loginTitle;


        public string LoginTitle
        {
            get { return loginTitle; }
            set { Set(ref loginTitle, value); }
        } 
        #endregion


        /// <summary>
        /// 找回密码
        /// </summary>
        /// <returns></returns>
        public async Task RetrievePassword()
        {
            await NavigationToView(new RetrievePasswordViewModel(), false);
        }

        /// <summary>
        /// 注册
        /// </summary>
        /// <returns></returns>
        public async Task RegisterNewUser()
        {
            // Parent is cast with as, so PrepVM is null when this screen's parent is not a
            // PrepareViewModel.
            await NavigationToView(new RegisterLoginViewModel { PrepVM = Parent as PrepareViewModel }, false);
        }

        /// <summary>
        /// 切换到登录
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public async Task EnterLogin(KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Marking the key handled stops the Enter press from being processed further by
                // other handlers before the login starts.
                e.Handled = true;
                await Login();
            };
        }

        /// <summary>
        /// 登录
        /// </summary>
        /// <returns></returns>
        public async Task Login()
        {
          
            // The reset at the end of the method sits outside the if, so a failed validation
            // clears this loading text as well.
            LoadingOperate("登录中");
            if (CheckUserInfo())
            {
                bool IsSuccess = false;
                string Msg = "";
                // The service call runs on a thread-pool thread and writes its result tuple into
                // the locals, which are read only after the await completes. Name and password are
                // trimmed only here, after CheckUserInfo has checked the untrimmed values.
                await Task.Run(async () =>
                {
                    (IsSuccess, Msg) = await UserService.ServiceInstance.UserLogin(new RenraVex.UserLoginPara() { UserName = LoginName.Trim(), Password = LoginPassword.Trim() }, IsAutoLogin);
                });

                if (IsSuccess)
                {
                    // Reads the configuration row flagged as activated; result is null when no
                    // such row exists, and the lines below fall back for that case.
                    var result = await AppDBContext.Instance.GetEntityByWhere<AppConfigTable>(p => p.IsActivate);
                    AppConfigDataInfo.UserId = result?.UserId ?? 0;
                    // With no saved path the folder falls back to one per user under the base
                    // directory, e.g. UserId 42 gives Path.Combine(BaseDirectory, "42"); with no
                    // row at all UserId is 0 and the folder name is "0".
                    AppConfigDataInfo.DownloadDirectory = !string.IsNullOrEmpty(result?.FileSavePath) ? result?.FileSavePath : System.IO.Path.Combine(AppConfigDataInfo.BaseDirectory, $"{AppConfigDataInfo.UserId}");
                    await NavigationToWindow(new MainViewModel(), false);
                }
                else
                {
                    // An empty message from the service is replaced by the network/proxy hint.
                    NotifyInfo((string.IsNullOrEmpty(Msg) ? "请检查网络,或者是否使用代理" : Msg));
                }
              
            }
          
            LoadingOperate("");
        }

        /// <summary>
        /// 密码错误清理
        /// </summary>
        public void PasswordLeaveOperate()
        {
            // Clears the flag and text that CheckUserInfo sets for an empty password.
            IsPasswordError = false;
            PasswordError = "";
        }

        /// <summary>
        /// 用户名错误清理
        /// </summary>
        public void TextLeaveOperate()
        {
            // Clears the flag and text that CheckUserInfo sets for an empty user name.
            IsTextError = false;
            TextError = "";
        }

        protected override Task OnInitialize()
        {
            LoginTitle = $"可可宝贝";
            // Auto-login starts checked and is passed to UserLogin as its second argument.
            IsAutoLogin = true;
            return base.OnInitialize();
        }

        #region 私有


        /// <summary>
        /// 校验输入用户信息
        /// </summary>
        /// <returns></returns>
        private bool CheckUserInfo()
        {
            // Checks stop at the first empty field, so at most one error is raised per attempt,
            // user name first; null and "" both count as empty, whitespace-only input does not.
            if (string.IsNullOrEmpty(LoginName))
            {
                IsTextError = true;
                TextError = "请输入用户名";

                return false;
            }
            if (string.IsNullOrEmpty(LoginPassword))
            {
                IsPasswordError = true;
                PasswordError = "请输入密码";
                return false;
            }
            return true;
        }


        #endregion
    }
}
