/*
 * Hosts another view model inside one page. ShowViewModel must be set before initialization. On
 * initialization the host navigates to it and names the current window after the active item's
 * DisplayName, without the text up to the last dot and without the last five characters.
 */
using Caliburn.Micro;
using RenraVex;
using System;
using System.Threading.Tasks;

namespace ValdaTor.ViewModels
{
    /// <summary>
    /// 其他内容视图模型
    /// </summary>
    public class OtherContentViewModel : ViewModelBase
    {
        #region 类相关属性
        private ViewModelBase showViewModel;

        /// <summary>
        /// 展示的视图模型
        /// </summary>
        public ViewModelBase ShowViewModel
        {
            get
            {
                return showViewModel;
            }
            set
            {
                Set(ref showViewModel, value);
            }
        }

        private string title;

        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                Set(ref title, value);
            }
        }
        #endregion

        /// <summary>
        /// 界面初始化
        /// </summary>
        /// <returns></returns>
        protected override async Task OnInitialize()
        {
            // Navigating first makes ShowViewModel the ActiveItem, whose DisplayName is read
            // below.
            await NavigationToView(ShowViewModel, false);
            // Example: for DisplayName "A.B.ModifyPhoneViewModel", startIndex points just past the
            // last dot, and the length of 15 drops the final five characters, giving
            // "ModifyPhoneView".
            int startIndex = ActiveItem.DisplayName.LastIndexOf('.') + 1;
            int length = ActiveItem.DisplayName.Length - startIndex - 5;
            CurrentWindow.Name = ActiveItem.DisplayName.Substring(startIndex, length);
        }
    }
}
