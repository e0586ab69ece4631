/*
 * Binds a phone number, or changes the one already bound. GetValidCode checks the new number, asks
 * the service for a code, and on success starts a countdown. During the countdown the code button
 * is disabled and dimmed; when it ends, the button is restored. The change handlers recompute
 * FinishOpacity from the code, the password and IsCanSendCode. SubmitInfo sends the number,
 * password and code to BindUserInfo. On a reply containing "成功", it stores an encrypted copy of
 * the number locally, publishes the plain number in a ModifyUserInfoTran, and navigates back. It
 * always shows the reply.
 */
using Caliburn.Micro;
using QuaroDor;
using RenraVex;
using RenraVex.Tables;
using RaldaVel;
using static RaldaVel.UserService;
using ShaneControl.Common;
using ShaneControl.Controls;
using ShaneControl.DataBase;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace ValdaTor.ViewModels
{
    /// <summary>
    /// 修改/绑定手机号视图模型
    /// </summary>
    public class ModifyPhoneViewModel : ViewModelBase
    {
        /// <summary>
        /// 倒计时事件
        /// </summary>
        private DispatcherTimer timer;
        /// <summary>
        /// Shared between GetValidCode and the timer callback; it is reset to 59 when the countdown
        /// finishes, so every new countdown starts from 59.
        /// </summary>
        private int countDownSenconds = 59;

        #region 类相关属性
        /// <summary>
        /// 0.5 while the countdown runs and 1 when a code can be requested again.
        /// </summary>
        private double keepTimeOpacity;
        /// <summary>
        /// 保持时间的透明度
        /// </summary>
        public double KeepTimeOpacity
        {
            get
            {
                return keepTimeOpacity;
            }
            set
            {
                Set(ref keepTimeOpacity, value);
            }
        }

        private double finishOpacity;
        /// <summary>
        /// 完成按钮透明度
        /// </summary>
        public double FinishOpacity
        {
            get
            {
                return finishOpacity;
            }
            set
            {
                Set(ref finishOpacity, value);
            }
        }

        /// <summary>
        /// False during a countdown. GetValidCode does nothing while it is false, so repeated
        /// clicks don't send another code until the countdown ends.
        /// </summary>
        private bool isEnableMobile;
        /// <summary>
        /// 是否启用手机号
        /// </summary>
        public bool IsEnableMobile
        {
            get
            {
                return isEnableMobile;
            }
            set
            {
                Set(ref isEnableMobile, value);
            }
        }

        private string countDownText;
        /// <summary>
        /// 倒计时文本
        /// </summary>
        public string CountDownText
        {
            get
            {
                return countDownText;
            }
            set
            {
                Set(ref countDownText, value);
            }
        }

        /// <summary>
        /// Reflects only the length of the number text (at least 11 characters); the full format
        /// check happens in GetValidCode.
        /// </summary>
        private bool isCanSendCode;
        /// <summary>
        /// 是否能发送验证码
        /// </summary>
        public bool IsCanSendCode
        {
            get
            {
                return isCanSendCode;
            }
            set
            {
                Set(ref isCanSendCode, value);
            }
        }

        private string validCode;
        /// <summary>
        /// 验证码
        /// </summary>
        public string ValidCode
        {
            get
            {
                return validCode;
            }
            set
            {
                Set(ref validCode, value);
            }
        }

        private string password;
        /// <summary>
        /// 密码
        /// </summary>
        public string Password
        {
            get
            {
                return password;
            }
            set
            {
                Set(ref password, value);
            }
        }

        private string newMobile;
        /// <summary>
        /// 新手机号
        /// </summary>
        public string NewMobile
        {
            get
            {
                return newMobile;
            }
            set
            {
                Set(ref newMobile, value);
            }
        }

        private string mobile;
        /// <summary>
        /// 当前手机号
        /// </summary>
        public string Mobile
        {
            get
            {
                return mobile;
            }
            set
            {
                Set(ref mobile, value);
            }
        }
        #endregion
        #region 点击事件

        /// <summary>
        /// 提交修改验手机号
        /// </summary>
        /// <returns></returns>
        public async Task SubmitInfo()
        {
            if (FinishOpacity == 1)
            {
                // The last argument is true when Mobile holds anything other than "未绑定", that is,
                // when a number is already bound and this is a change rather than a first binding.
                string res = await ServiceInstance.BindUserInfo(NewMobile, Password, ValidCode, 2, Mobile != "未绑定");
                if (res?.Contains("成功") ?? false)
                {
                    UserInfoTable userInfoTable = await DBExtension.GetEntityByWhere<UserInfoTable>(UserDBContext.Instance, p => p.UserId == AppConfigDataInfo.UserId);
                    if (userInfoTable != null)
                    {
                        // The local row gets the number after passing it through
                        // QuaroDor.Common.EncryptString, while the published event below carries
                        // NewMobile as typed.
                        userInfoTable.UserMobile = QuaroDor.Common.EncryptString(0, NewMobile, false);
                        await DBExtension.UpdateEntity<UserInfoTable>(UserDBContext.Instance, userInfoTable);
                        await EventAggregator.PublishOnUIThreadAsync(new ModifyUserInfoTran() { Mobile = NewMobile });
                        await BackPage();
                    }
                }
                // Runs after the success path too, so the reply is shown even after navigating
                // back; a null or empty reply gets a default failure message.
                NotifyInfo(string.IsNullOrEmpty(res) ? "绑定手机号失败" : res);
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
                // An invalid number stops here with a notification and no service call and no
                // countdown.
                if (!CommonHelper.ValidateMobilePhone(NewMobile))
                {
                    NotifyInfo("请输入正确的手机号");
                    return;
                }
                LoadingOperate("发送中");
                var valueTuple = await ServiceInstance.SendValidateCode(NewMobile, 4);
                LoadingOperate("");
                // The reply message in Item2 is shown whatever it says, and whether the countdown
                // starts depends only on it containing "成功".
                NotifyInfo(valueTuple.Item2);
                if (valueTuple.Item2.Contains("成功"))
                {
                    IsEnableMobile = false;
                    KeepTimeOpacity = 0.5;
                    // Shows the starting value straight away, "59s" on a fresh countdown, before
                    // the callback first runs.
                    CountDownText = $"{countDownSenconds}s";
                    // A timer is created only when none exists; the callback sets the field back
                    // to null when it ends, so the next successful send creates a fresh one.
                    if (timer == null)
                    {
                        timer = CommonHelper.CreateTimeKeeping(() =>
                        {
                            // Trace: the counter starts at 59, and each callback run
                            // pre-decrements and shows the value, 58s down to 1s. When the counter
                            // has reached 1, the else branch restores the button instead of
                            // showing 0s.
                            if (countDownSenconds > 1)
                            {
                                CountDownText = $"{--countDownSenconds}s";
                            }
                            else
                            {
                                IsEnableMobile = true;
                                KeepTimeOpacity = 1;
                                CountDownText = "获取验证码";
                                countDownSenconds = 59;
                                // Stops the timer and drops the reference, so the callback no
                                // longer runs and the null check above allows a new timer.
                                timer?.Stop();
                                timer = null;
                            }
                        }, 1, false);
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// 验证码发生变化
        /// </summary>
        /// <param name="e"></param>
        public void ValidCodeChanged(TextChangedEventArgs e)
        {
            if ((e?.Source as SCTextBox) is SCTextBox textBox)
            {
                // Uses the text from the event for the code field, together with the Password and
                // IsCanSendCode properties.
                FinishOpacity = !string.IsNullOrEmpty(textBox.Text) && !string.IsNullOrEmpty(Password) && IsCanSendCode ? 1 : 0.5;
            }
        }

        /// <summary>
        /// 手机号改变
        /// </summary>
        /// <param name="e"></param>
        public void PhoneChanged(TextChangedEventArgs e)
        {
            if ((e?.Source as SCTextBox) is SCTextBox textBox)
            {
                // A 10-character entry keeps this false, which blocks submit even when the code
                // and password are filled.
                IsCanSendCode = textBox.Text.Length >= 11;
                FinishOpacity = !string.IsNullOrEmpty(ValidCode) && !string.IsNullOrEmpty(Password) && IsCanSendCode ? 1 : 0.5;
            }
        }

        /// <summary>
        /// 密码发生改变
        /// </summary>
        public void PasswordChanged()
        {
            // Unlike the other two handlers, this one also checks NewMobile directly; the result
            // still depends on IsCanSendCode from the last PhoneChanged.
            FinishOpacity = !string.IsNullOrEmpty(Password) && !string.IsNullOrEmpty(ValidCode) && !string.IsNullOrEmpty(NewMobile) && IsCanSendCode ? 1 : 0.5;
        }

        /// <summary>
        /// 界面初始化
        /// </summary>
        /// <returns></returns>
        protected override Task OnInitialize()
        {
            // The initial state matches the end of a countdown: button text, enabled input, full
            // code opacity, and a dimmed finish button.
            CountDownText = "获取验证码";
            IsEnableMobile = true;
            FinishOpacity = 0.5;
            KeepTimeOpacity = 1;
            return base.OnInitialize();
        }
    }
}
