/*
 * Lets the user change their password using three fields: the current password, the new one, and a
 * confirmation. Each field's change handler recomputes FinishOpacity with the same rule. The
 * current password must be non-empty, and the new and confirmation entries must each have at least
 * 6 characters. SubmitInfo acts only when FinishOpacity is 1 and both new entries match. It shows
 * a loading overlay around the service call, then reads the reply text. A reply containing "密码错误"
 * flags the current password, and one containing "成功" navigates back. The reply is then always
 * shown as a notification.
 */
using Caliburn.Micro;
using QuaroDor;
using RenraVex;
using RaldaVel;
using static RaldaVel.UserService;
using ShaneControl.Common;
using ShaneControl.Controls;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace ValdaTor.ViewModels
{
    /// <summary>
    /// 修改密码视图模型
    /// </summary>
    public class ModifyPasswordViewModel : ViewModelBase
    {
        #region 类相关属性
        /// <summary>
        /// 1 means every field meets the rule and submit is allowed; 0.5 means it is dimmed and
        /// SubmitInfo ignores clicks.
        /// </summary>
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
        /// Set only at submit, when the new and confirmation passwords differ; cleared whenever the
        /// confirmation is edited.
        /// </summary>
        private bool isShowVerifyPwdError;
        /// <summary>
        /// 是否显示确认密码错误
        /// </summary>
        public bool IsShowVerifyPwdError
        {
            get
            {
                return isShowVerifyPwdError;
            }
            set
            {
                Set(ref isShowVerifyPwdError, value);
            }
        }

        /// <summary>
        /// Unlike the confirmation error, this one updates live while the new password is under 6
        /// characters.
        /// </summary>
        private bool isShowNewPasswordError;
        /// <summary>
        /// 是否显示新密码错误
        /// </summary>
        public bool IsShowNewPasswordError
        {
            get
            {
                return isShowNewPasswordError;
            }
            set
            {
                Set(ref isShowNewPasswordError, value);
            }
        }

        /// <summary>
        /// Raised when the server reply contains "密码错误" and cleared when the current password is
        /// edited.
        /// </summary>
        private bool isShowPasswordError;
        /// <summary>
        /// 密码是否显示密码错误
        /// </summary>
        public bool IsShowPasswordError
        {
            get
            {
                return isShowPasswordError;
            }
            set
            {
                Set(ref isShowPasswordError, value);
            }
        }

        private string verifyPassword;
        /// <summary>
        /// 确认密码
        /// </summary>
        public string VerifyPassword
        {
            get
            {
                return verifyPassword;
            }
            set
            {
                Set(ref verifyPassword, value);
            }
        }

        private string newPassword;
        /// <summary>
        /// 新密码
        /// </summary>
        public string NewPassword
        {
            get
            {
                return newPassword;
            }
            set
            {
                Set(ref newPassword, value);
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
        #endregion
        #region 点击事件

        /// <summary>
        /// 提交修改密码
        /// </summary>
        /// <returns></returns>
        public async Task SubmitInfo()
        {
            if (FinishOpacity == 1)
            {
                // Ordinal string comparison, so a mismatch in case or whitespace counts as
                // different and the service is not called.
                IsShowVerifyPwdError = NewPassword!= VerifyPassword;
                if (!IsShowVerifyPwdError)
                {
                    // The overlay is cleared by passing an empty string once the call returns.
                    LoadingOperate("处理中");
                    string res = await ServiceInstance.ModifyUserPassword(Password, NewPassword);
                    LoadingOperate("");
                    // The "密码错误" check comes before "成功", so a reply containing both flags the
                    // password and does not navigate.
                    if (res?.Contains("密码错误") ?? false)
                    {
                        IsShowPasswordError = true;
                    }
                    else if (res?.Contains("成功") ?? false)
                    {
                        await BackPage();
                    }
                    // Runs after either branch, including after navigating back; a null or empty
                    // reply is replaced with a default failure message.
                    NotifyInfo(string.IsNullOrEmpty(res) ? "修改密码失败" : res);
                }
            }
        }
        #endregion
        /// <summary>
        /// 确认密码发生变化
        /// </summary>
        public void VerifyPasswordChanged()
        {
            IsShowVerifyPwdError = false;
            // Example: Password "a", new "abcdef", confirmation "abcde" gives a confirmation
            // length of 5, so opacity stays 0.5.
            FinishOpacity = (!string.IsNullOrEmpty(VerifyPassword) && VerifyPassword.Length >= 6 && !string.IsNullOrEmpty(Password) && !string.IsNullOrEmpty(NewPassword) && NewPassword.Length >= 6) ? 1 : 0.5;
        }

        /// <summary>
        /// 新密码发生变化
        /// </summary>
        public void NewPasswordChanged()
        {
            // Shows the error as soon as the new password is shorter than 6 characters. The
            // opacity rule below is the same as in the other two handlers.
            IsShowNewPasswordError = NewPassword.Length < 6;
            FinishOpacity = (!string.IsNullOrEmpty(NewPassword) && NewPassword.Length >= 6 && !string.IsNullOrEmpty(Password) && !string.IsNullOrEmpty(VerifyPassword) && VerifyPassword.Length >= 6) ? 1 : 0.5;
        }
        /// <summary>
        /// 密码发生变化
        /// </summary>
        public void PasswordChanged()
        {
            // Editing the current password hides a previous wrong-password error from the server.
            IsShowPasswordError = false;
            FinishOpacity = (!string.IsNullOrEmpty(Password) && !string.IsNullOrEmpty(NewPassword) && NewPassword.Length >= 6 && !string.IsNullOrEmpty(VerifyPassword) && VerifyPassword.Length >= 6) ? 1 : 0.5;
        }

        /// <summary>
        /// 界面初始化
        /// </summary>
        /// <returns></returns>
        protected override Task OnInitialize()
        {
            // Starts dimmed until all three fields satisfy the rule.
            FinishOpacity = 0.5;
            return base.OnInitialize();
        }
    }
}
