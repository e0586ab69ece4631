/*
 * Lets the user change their display name. AccountChanged turns the finish button on or off
 * through FinishOpacity, and SubmitInfo only acts when that value is exactly 1. On submit, the
 * name is trimmed and checked for length, then sent to the user service. If the reply contains
 * "成功", the local user row is updated, a ModifyUserInfoTran carrying the new name is published,
 * and the page navigates back. Any reply is then shown as a notification.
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
    /// 修改账号视图模型
    /// </summary>
    public class ModifyAccountViewModel : ViewModelBase
    {
        #region 类相关属性
        /// <summary>
        /// Works as both a visual dim and an enabled flag: 1 means ready, 0.5 means not ready, and
        /// SubmitInfo tests for exactly 1.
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

        private bool isShowNickNameError;
        /// <summary>
        /// 昵称昵称是否显示错误
        /// </summary>
        public bool IsShowNickNameError
        {
            get
            {
                return isShowNickNameError;
            }
            set
            {
                Set(ref isShowNickNameError, value);
            }
        }

        private string newNickName;
        /// <summary>
        /// 新昵称
        /// </summary>
        public string NewNickName
        {
            get
            {
                return newNickName;
            }
            set
            {
                Set(ref newNickName, value);
            }
        }

        private string nickName;
        /// <summary>
        /// 昵称
        /// </summary>
        public string NickName
        {
            get
            {
                return nickName;
            }
            set
            {
                Set(ref nickName, value);
            }
        }
        #endregion
        #region 点击事件

        /// <summary>
        /// 提交修改用户名
        /// </summary>
        /// <returns></returns>
        public async Task SubmitInfo()
        {
            if (FinishOpacity == 1)
            {
                // Trimming comes before the length check, so "  ab  " becomes "ab" (length 2),
                // shows the error, and skips the service call.
                NewNickName=NewNickName.Trim();
                // Allowed range is 4 to 20 characters inclusive, after trimming.
                IsShowNickNameError = NewNickName.Length < 4 || NewNickName.Length > 20;
                if (!IsShowNickNameError)
                {
                    string res = await ServiceInstance.ModifyUserName(NewNickName);
                    // A null reply counts as failure through the ?? false fallback.
                    if (res?.Contains("成功") ?? false)
                    {
                        UserInfoTable userInfoTable = await DBExtension.GetEntityByWhere<UserInfoTable>(UserDBContext.Instance, p => p.UserId == AppConfigDataInfo.UserId);
                        // If no local row matches the current UserId, no event is published and
                        // the page stays open, even though the server reported success.
                        if (userInfoTable!=null)
                        {
                            userInfoTable.UserName = NewNickName;
                            await DBExtension.UpdateEntity<UserInfoTable>(UserDBContext.Instance, userInfoTable);
                            await EventAggregator.PublishOnUIThreadAsync(new ModifyUserInfoTran() { NickName = NewNickName });
                            await BackPage();
                        }
                    }
                    // Runs after the success path as well, so the server's reply is shown even
                    // after navigating back; a null or empty reply is replaced with a default
                    // failure text.
                    NotifyInfo(string.IsNullOrEmpty(res) ? "修改用户名失败" : res);
                }
            }
        }
        #endregion
        /// <summary>
        /// 账号发生变化
        /// </summary>
        /// <param name="e"></param>
        public void AccountChanged(TextChangedEventArgs e)
        {
            // Only events raised by an SCTextBox are handled; any other source leaves the state
            // untouched.
            if ((e?.Source as SCTextBox) is SCTextBox textBox)
            {
                // Editing hides the previous length error. The button only needs non-empty text
                // here, and the 4 to 20 rule is enforced at submit.
                IsShowNickNameError = false;
                FinishOpacity = !string.IsNullOrEmpty(textBox.Text) ? 1 : 0.5;
            }
        }

        /// <summary>
        /// 界面初始化
        /// </summary>
        /// <returns></returns>
        protected override Task OnInitialize()
        {
            // Starts dimmed, so SubmitInfo does nothing until text has been typed.
            FinishOpacity = 0.5;
            return base.OnInitialize();
        }
    }
}
