/*
 * Drives a password-reset screen in which the user enters a phone number, requests a verification
 * code, types a new password twice and submits. The text-change handlers clear error flags and
 * recompute FinishOpacity after each edit. FinishOpacity also acts as the readiness gate:
 * SubmitInfo calls the service only when it equals 1. GetValidCode checks the number, asks
 * UserService to send a code and, on a success message, locks the phone inputs and starts a
 * countdown timer that unlocks them again. OnInitialize sets the starting label, opacities and
 * enabled state.
 */
using RenraVex;
using RaldaVel;
using ShaneControl.Common;
using ShaneControl.Controls;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace ValdaTor.ViewModels
{
    public class RetrievePasswordViewModel : ViewModelBase
    {
        /// <summary>
        /// 验证码倒计时
        /// </summary>
        private int countDownSenconds = 59;

        /// <summary>
        /// 计时器
        /// </summary>
        private DispatcherTimer timer;

        /// <summary>
        /// 是否显示密码错误信息
        /// </summary>
        private bool isShowVerifyPwdError;
        public bool IsShowVerifyPwdError
        {
            get { return isShowVerifyPwdError; }
            set
            {
                Set(ref isShowVerifyPwdError, value);
            }
        }

        /// <summary>
        /// 是否显示密码错误信息
        /// </summary>
        private bool isShowPasswordError;
        public bool IsShowPasswordError
        {
            get { return isShowPasswordError; }
            set
            {
                Set(ref isShowPasswordError, value);
            }
        }
        /// <summary>
        /// 验证码错误
        /// </summary>
        private bool isShowCodeError;
        public bool IsShowCodeError
        {
            get { return isShowCodeError; }
            set
            {
                Set(ref isShowCodeError, value);
            }
        }

        /// <summary>
        /// 手机号错误信息
        /// </summary>
        private string mobileErrorText;
        public string MobileErrorText
        {
            get { return mobileErrorText; }
            set
            {
                Set(ref mobileErrorText, value);
            }
        }

        /// <summary>
        /// 是否显示手机错误信息
        /// </summary>
        private bool isShowMobileError;
        public bool IsShowMobileError
        {
            get { return isShowMobileError; }
            set
            {
                Set(ref isShowMobileError, value);
            }
        }

        /// <summary>
        /// 倒计时透明度
        /// </summary>
        private double keepTimeOpacity;
        public double KeepTimeOpacity
        {
            get { return keepTimeOpacity; }
            set
            {
                Set(ref keepTimeOpacity, value);
            }
        }
        /// <summary>
        /// 完成按钮透明度
        /// </summary>
        private double finishOpacity;
        /// <summary>
        /// Only 0.5 and 1 are ever assigned to this property, so the exact comparison with 1 in
        /// SubmitInfo is reliable.
        /// </summary>
        public double FinishOpacity
        {
            get { return finishOpacity; }
            set
            {
                Set(ref finishOpacity, value);
            }
        }
        /// <summary>
        /// 是否激活手机号码、验证码、下一步按钮
        /// </summary>
        private bool isEnableMobile;
        /// <summary>
        /// While this is false during the countdown, GetValidCode does nothing, so repeated clicks
        /// cannot send another code.
        /// </summary>
        public bool IsEnableMobile
        {
            get { return isEnableMobile; }
            set
            {
                Set(ref isEnableMobile, value);
            }
        }

        /// <summary>
        /// 获取验证码Title
        /// </summary>
        private string countDownText;
        public string CountDownText
        {
            get { return countDownText; }
            set
            {
                Set(ref countDownText, value);
            }
        }

        /// <summary>
        /// 是否开启发送验证码
        /// </summary>
        private bool isCanSendCode;
        /// <summary>
        /// PhoneChanged sets this once the phone box holds at least 11 characters, and every
        /// FinishOpacity calculation also requires it before the finish button counts as ready.
        /// </summary>
        public bool IsCanSendCode
        {
            get { return isCanSendCode; }
            set
            {
                Set(ref isCanSendCode, value);
            }
        }

        /// <summary>
        /// 确认密码
        /// </summary>
        private string verifyPassword;
        public string VerifyPassword
        {
            get { return verifyPassword; }
            set
            {
                Set(ref verifyPassword, value);
            }
        }

        /// <summary>
        /// 密码
        /// </summary>
        private string password;
        public string Password
        {
            get { return password; }
            set
            {
                Set(ref password, value);
            }
        }
        /// <summary>
        /// 验证码
        /// </summary>
        private string validCode;
        public string ValidCode
        {
            get { return validCode; }
            set
            {
                Set(ref validCode, value);
            }
        }
        /// <summary>
        /// 手机号
        /// </summary>
        private string mobile;
        public string Mobile
        {
            get { return mobile; }
            set
            {
                Set(ref mobile, value);
            }
        }

        /// <summary>
        /// 提交信息
        /// </summary>
        /// <returns></returns>
        public async Task SubmitInfo()
        {
            // Proceeds only when the change handlers last judged every field complete; otherwise
            // the call silently does nothing.
            if (FinishOpacity == 1)
            {
                // The two passwords are compared here, before any request, because the change
                // handlers only check length and never whether the passwords match.
                IsShowVerifyPwdError = Password != VerifyPassword;
                if (IsShowVerifyPwdError) return;

                // Sends the phone number, the received code and the new password to the reset
                // request; the reply comes back as a plain message string.
                var data = await UserService.ServiceInstance.RetrievePasswordResetting(new RetrievePasswordPara()
                {
                    Password = Password,
                    Mobile = Mobile,
                    MobileCode = ValidCode,
                    Flag = "2"
                });
                // The verification-code check runs first and only flags the code field. A success
                // message is shown, kept on screen for one second, and then the page navigates
                // back. Any other reply leaves the screen unchanged.
                if (data.Contains("验证码"))
                    IsShowCodeError = true;
                else if (data.Contains("成功"))
                {
                    NotifyInfo(data);
                    await Task.Delay(1000);
                    await BackPageOperate();
                }
            }
        }

        /// <summary>
        /// 获取验证码
        /// </summary>
        /// <returns></returns>
        public async Task GetValidCode()
        {
            if (IsEnableMobile)
            {
                // Clears any earlier error first, so a number that is now valid no longer shows
                // the old message.
                IsShowMobileError = false;
                if (!CommonHelper.ValidateMobilePhone(Mobile))
                {
                    MobileErrorText = "该手机号码不正确";
                    IsShowMobileError = true;
                    return;
                }
                // LoadingOperate is called with a label before the request and again once it
                // returns, around the send.
                LoadingOperate("发送中");
                (string code, string msg) = await UserService.ServiceInstance.SendValidateCode(this.Mobile, 3);
                LoadingOperate("");
                // When the service returns code "50009", the not-registered message is shown under
                // the phone field and no notification or countdown follows.
                if (code == "50009")
                {
                    MobileErrorText = "该手机号码未注册";
                    IsShowMobileError = true;
                    return;
                }
                // Every other reply is shown to the user, but the countdown starts only when the
                // message reports success.
                NotifyInfo(msg);
                if (msg.Contains("成功"))
                {
                    // Locks the phone, code and next inputs, dims the countdown label to 0.5 and
                    // shows the starting count, e.g. "59s".
                    IsEnableMobile = false;
                    KeepTimeOpacity = 0.5;
                    CountDownText = $"{countDownSenconds}s";
                    // The guard keeps only one timer alive. The callback sets the field back to
                    // null when it finishes, so the next successful send creates a fresh timer.
                    if (timer == null)
                        timer = CommonHelper.CreateTimeKeeping(() =>
                        {
                            // Each tick pre-decrements the count and shows the new value, so the
                            // label runs 58s, 57s, … 1s. On the tick after "1s", the inputs are
                            // unlocked, the label is restored, the count is reset to 59, and the
                            // timer is stopped and released.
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
                                CountDownText = $"{--countDownSenconds}s";
                        }, 1, false);
                }
            }
        }

        /// <summary>
        /// 再次输入密码更改时
        /// </summary>
        public void VerifyPasswordChanged()
        {
            // The readiness rule needs a non-empty code, both passwords at least 6 characters
            // long, and IsCanSendCode. For example, passwords of 6 and 5 characters give 0.5.
            IsShowVerifyPwdError = false;
            FinishOpacity = string.IsNullOrEmpty(ValidCode) || string.IsNullOrEmpty(Password) || Password.Length < 6 || string.IsNullOrEmpty(VerifyPassword) || VerifyPassword.Length < 6 || !IsCanSendCode ? 0.5 : 1;
        }

        /// <summary>
        /// 密码更改时
        /// </summary>
        public void PasswordChanged()
        {
            // Shows the length error as soon as the password is shorter than 6 characters, then
            // applies the same readiness rule as the other handlers.
            IsShowPasswordError = Password.Length < 6;
            FinishOpacity = string.IsNullOrEmpty(Password) || Password.Length < 6 || string.IsNullOrEmpty(ValidCode) || string.IsNullOrEmpty(VerifyPassword) || VerifyPassword.Length < 6 || !IsCanSendCode ? 0.5 : 1;
        }

        /// <summary>
        /// 验证码更改时
        /// </summary>
        /// <param name="e"></param>
        public void ValidCodeChanged(TextChangedEventArgs e)
        {
            // Reads the code from the event's source text box rather than from ValidCode; events
            // from any other source are ignored.
            if (e?.Source is SCTextBox textBox)
            {
                IsShowCodeError = false;
                FinishOpacity = string.IsNullOrEmpty(textBox.Text) || string.IsNullOrEmpty(Password) || Password.Length < 6 || string.IsNullOrEmpty(VerifyPassword) || VerifyPassword.Length < 6 || !IsCanSendCode ? 0.5 : 1;
            }
        }

        /// <summary>
        /// 电话号码更改时
        /// </summary>
        /// <param name="e"></param>
        public void PhoneChanged(TextChangedEventArgs e)
        {
            if (e?.Source is SCTextBox textBox)
            {
                IsShowMobileError = false;
                // Only the length is checked here; GetValidCode validates the actual phone format.
                IsCanSendCode = textBox.Text.Length >= 11;
            }
        }

        protected override Task OnInitialize()
        {
            // Starts with the request-code label, the phone inputs enabled, the finish button
            // dimmed to 0.5 and the countdown label fully opaque.
            CountDownText = "获取验证码";
            IsEnableMobile = true;
            FinishOpacity = 0.5;
            KeepTimeOpacity = 1;
            return base.OnInitialize();
        }
    }
}
