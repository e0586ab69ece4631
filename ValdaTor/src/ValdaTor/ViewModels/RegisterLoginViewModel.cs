/*
 * Signs the user in, or registers them, with a phone number and an SMS verification code.
 * GetValidCode checks the number, asks for a code, and uses the returned code to decide whether
 * the user is new, which affects later validation and which service call RegisterUser makes. The
 * text-change handlers keep FinishOpacity at 1 or 0.5, and RegisterUser treats FinishOpacity == 1
 * as its enable flag. Loading masks and error prompts go through PrepVM, which must be assigned
 * before RegisterUser runs. After a successful call, RegisterOperate loads the active local config
 * row, sets the user id and download folder, and moves to the main window.
 */
using QuaroDor;
using RenraVex;
using RenraVex.Tables;
using RaldaVel;
using Serilog;
using ShaneControl.Common;
using ShaneControl.Controls;
using ShaneControl.DataBase;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Window = System.Windows.Window;

namespace ValdaTor.ViewModels
{
    public class RegisterLoginViewModel : ViewModelBase
    {
        #region "属性..."

        public PrepareViewModel PrepVM { get; set; }

        /// <summary>
        /// Created only while a countdown is running and set back to null when the countdown ends,
        /// so a second request cannot start a second timer.
        /// </summary>
        private DispatcherTimer timer;
        private string mobileErrorText;

        public string MobileErrorText
        {
            get => mobileErrorText;
            set => Set(ref mobileErrorText, value);
        }

        private bool isShowMobileError;

        public bool IsShowMobileError
        {
            get => isShowMobileError;
            set => Set(ref isShowMobileError, value);
        }

        private double keepTimeOpacity;

        public double KeepTimeOpacity
        {
            get => keepTimeOpacity;
            set => Set(ref keepTimeOpacity, value);
        }

        private double finishOpacity;

        public double FinishOpacity
        {
            get => finishOpacity;
            set => Set(ref finishOpacity, value);
        }

        private bool isEnableMobile;

        public bool IsEnableMobile
        {
            get => isEnableMobile;
            set => Set(ref isEnableMobile, value);
        }

        private string countDownText;

        public string CountDownText
        {
            get => countDownText;
            set => Set(ref countDownText, value);
        }

        private bool isCanSendCode;

        public bool IsCanSendCode
        {
            get => isCanSendCode;
            set => Set(ref isCanSendCode, value);
        }

        private bool isNewCustomer;

        /// <summary>
        /// 是否初次注册
        /// </summary>
        public bool IsNewCustomer
        {
            get => isNewCustomer;
            set => Set(ref isNewCustomer, value);
        }

        private string password;

        public string Password
        {
            get => password;
            set => Set(ref password, value);
        }

        private string validCode;

        /// <summary>
        /// 验证码
        /// </summary>
        public string ValidCode
        {
            get => validCode;
            set => Set(ref validCode, value);
        }

        private string mobile;

        /// <summary>
        /// 手机号码
        /// </summary>
        public string Mobile
        {
            get => mobile;
            set => Set(ref mobile, value);
        }

        #endregion 

        /// <summary>
        /// 用户注册或登录
        /// </summary>
        public async Task RegisterUser()
        {
            // Used as the enable flag: the handlers set it to exactly 1 only when the inputs pass
            // their checks.
            if (FinishOpacity == 1)
            {
                PrepVM.LoadingText = IsNewCustomer ? "注册中..." : "登录中...";
                PrepVM.IsShowLoadingMask = true;

                // Registration sends the phone number and code as typed, while login trims both.
                // Type 3 is the code-based login, per the inline comment.
                var (newCustomer, message) = IsNewCustomer ? //是新用户
                    await UserService.ServiceInstance.UserRegister(Mobile, ValidCode, Password) :
                    await UserService.ServiceInstance.UserLogin(new UserLoginPara()
                    {
                        Mobile = Mobile.Trim(),
                        LoginCode = ValidCode.Trim(),
                        Type = 3//验证码方式登录
                    }, true);

                await RegisterOperate((newCustomer, message));

                // Runs after RegisterOperate has returned, including after it has moved to the
                // main window.
                PrepVM.IsShowLoadingMask = false;
                PrepVM.LoadingText = "";
            }
        }

        /// <summary>
        /// 获取验证码
        /// </summary>
        public async Task GetValidCode()
        {
            if (IsEnableMobile)
            {
                // Does the full number check here; PhoneChanged only checks the length.
                if (!CommonHelper.ValidateMobilePhone(Mobile))
                {
                    MobileErrorText = "手机号码不正确";
                    IsShowMobileError = true;
                    return;
                }
                LoadingOperate("发送中");
                var (code, message) = await UserService.ServiceInstance.SendValidateCode(Mobile, 2);
                LoadingOperate("");
                // The returned code "50009" marks the user as new. That case starts the countdown
                // even if the message has no "成功".
                IsNewCustomer = code == "50009";
                if (IsNewCustomer || message.Contains("成功"))
                {
                    IsEnableMobile = false;
                    KeepTimeOpacity = 0.5;
                    // Shows the current count before the first tick, which is 59 on a fresh
                    // countdown.
                    CountDownText = string.Format("{0}s", countDownSenconds);

                    if (timer == null)
                    {
                        timer = CommonHelper.CreateTimeKeeping(() =>
                        {
                            // Each tick lowers the count by one and shows it (59, then 58, and so
                            // on). The tick after "1s" is shown resets the count to 59, enables
                            // the phone box again and drops the timer.
                            if (countDownSenconds <= 1)
                            {
                                IsEnableMobile = true;
                                KeepTimeOpacity = 1;
                                CountDownText = "获取验证码";
                                countDownSenconds = 59;

                                timer?.Stop();
                                timer = null;
                            }
                            else
                            {
                                CountDownText = string.Format("{0}s", --countDownSenconds);
                            }
                        }, 1, false);
                    }
                }
            }
        }

        /// <summary>
        /// 改变密码
        /// </summary>
        public void PasswordChanged()
            => FinishOpacity = !string.IsNullOrEmpty(ValidCode) && !string.IsNullOrEmpty(Password) && Password.Length >= 6 && IsCanSendCode ? 1 : 0.5;

        /// <summary>
        /// 验证码文本改变事件
        /// </summary>
        public void ValidCodeChanged(TextChangedEventArgs e)
        {
            // Reads the code from the text box that raised the event, not from ValidCode. If the
            // source is not an SCTextBox, nothing is recalculated.
            var scVC = e?.Source as SCTextBox;

            if (scVC != null)
            {
                if (IsNewCustomer)
                {
                    // New users register with a password, so they also need the 6-character
                    // password. Returning users need only the code and a phone number of valid
                    // length.
                    FinishOpacity = !string.IsNullOrEmpty(scVC.Text) && !string.IsNullOrEmpty(Password) && Password.Length >= 6 && IsCanSendCode ? 1 : 0.5;
                }
                else
                {
                    FinishOpacity = !string.IsNullOrEmpty(scVC.Text) && IsCanSendCode ? 1 : 0.5;
                }
            }
        }

        /// <summary>
        /// 手机号码改变
        /// </summary>
        public void PhoneChanged(TextChangedEventArgs e)
        {
            IsShowMobileError = false;
            var scValicode = e?.Source as SCTextBox;
            if (scValicode != null)
            {
                // Checks length only (at least 11 characters). It does not recompute
                // FinishOpacity, so that value changes only on the next code or password edit.
                IsCanSendCode = scValicode.Text.Length >= 11;
            }
        }

        protected override Task OnInitialize()
        {
            CountDownText = "获取验证码";
            IsEnableMobile = true;

            FinishOpacity = 0.5;
            KeepTimeOpacity = 1;

            return base.OnInitialize();
        }

        /// <summary>
        /// 注册之后的通用操作
        /// </summary>
        private async Task RegisterOperate((bool, string) tur)
        {
            // Success needs both a true flag and a message containing "成功". A true flag with any
            // other message does nothing, and the user stays on this view.
            if (tur.Item1)
            {
                if (tur.Item2.Contains("成功"))
                {
                    var model = await AppDBContext.Instance.GetEntityByWhere<AppConfigTable>(p => p.IsActivate);

                    // Without an active config row, the user id falls back to 0 and the download
                    // folder becomes BaseDirectory\0.
                    AppConfigDataInfo.UserId = model?.UserId ?? 0;
                    AppConfigDataInfo.DownloadDirectory = !string.IsNullOrEmpty(model?.FileSavePath) ? model?.FileSavePath : Path.Combine(AppConfigDataInfo.BaseDirectory, $"{AppConfigDataInfo.UserId}");

                    await NavigationToWindow(new MainViewModel(), false);
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(tur.Item2))
                {
                    PrepVM.PromptText = tur.Item2;
                    PrepVM.IsNotifyPrompt = true;
                }
                else
                {
                    // Used when the failure has no message from the service to show.
                    NotifyInfo("注册失败");
                }
            }
        }

        /// <summary>
        /// Seconds left on the resend countdown. It is reset to 59 by the timer callback once the
        /// count reaches 1.
        /// </summary>
        private int countDownSenconds = 59;
    }
}
