/*
 * Rotates through a list of notice strings by writing them alternately into two text blocks, tb1
 * and tb2, each switch animated by one of two storyboard resources. Setting NoticeList puts its
 * first item straight into tb1. Each later change of SelectedIndex to a non-negative value writes
 * the selected item into the next block and starts the matching storyboard, and the shared
 * isTb1Show flag decides which block that is. Both blocks follow the control's Foreground and
 * FontSize through bindings made on load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Animation;

namespace RalriRel
{
    //公告切换事件处理
    public partial class NoticeInfoControl : UserControl
    {
        /// <summary>
        /// 当前选择的公告信息
        /// </summary>
        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        /// <summary>
        /// 选择的公告信息
        /// </summary>
        public IEnumerable<string> NoticeList
        {
            get => (IEnumerable<string>)GetValue(NoticeListProperty);
            set => SetValue(NoticeListProperty, value);
        }

        /// <summary>
        /// 当前选择的公告信息变化
        /// </summary>
        private static void OnSelectedIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Negative indexes and an unset or empty list are ignored. The default index 0 raises
            // no callback, so the first item comes from OnNoticeListChanged instead.
            if (e.NewValue is int selectedIndex)
            {
                var ctrl = d as NoticeInfoControl;
                if (selectedIndex > -1)
                {
                    if (ctrl.NoticeList?.Count() > 0)
                        ctrl.SwitchNotice();
                }
            }
        }

        /// <summary>
        /// 选择的公告信息
        /// </summary>
        private static void OnNoticeListChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only the first item is written, straight to tb1, and isTb1Show is left as it was.
            if (e.NewValue is IEnumerable<string> nlist && nlist?.Count() > 0)
                (d as NoticeInfoControl).tb1.Text = nlist.ElementAt(0);
        }

        /// <summary>
        /// Flips on every switch, starting false: false writes tb2 and starts
        /// SwitchTextStoryboard1, and true writes tb1 and starts SwitchTextStoryboard2.
        /// </summary>
        bool isTb1Show = false;

        /// <summary>
        /// 公告切换效果
        /// </summary>
        private void SwitchNotice()
        {
            // Switching is skipped while either named block is unavailable.
            if (tb1 != null && tb2 != null)
            {
                if (isTb1Show)
                {
                    // An index past the end of the list yields null from ElementAtOrDefault.
                    tb1.Text = NoticeList.ElementAtOrDefault(SelectedIndex);
                    var sb1 = Resources["SwitchTextStoryboard2"] as Storyboard;
                    sb1?.Begin();
                    isTb1Show = false;
                }
                else
                {
                    tb2.Text = NoticeList.ElementAtOrDefault(SelectedIndex);
                    var sb2 = Resources["SwitchTextStoryboard1"] as Storyboard;
                    sb2?.Begin();
                    isTb1Show = true;
                }
            }
        }

        public NoticeInfoControl()
        {
            InitializeComponent();
            Loaded += NoticeInfoControlLoaded;
        }

        private void NoticeInfoControlLoaded(object sender, RoutedEventArgs e)
        {
            // The bindings use the control as their source, so both blocks also follow later
            // changes to its Foreground and FontSize.
            tb1.SetBinding(TextBlock.ForegroundProperty, new Binding { Source = this, Path = new PropertyPath("Foreground") });
            tb1.SetBinding(TextBlock.FontSizeProperty, new Binding { Source = this, Path = new PropertyPath("FontSize") });
            tb2.SetBinding(TextBlock.ForegroundProperty, new Binding { Source = this, Path = new PropertyPath("Foreground") });
            tb2.SetBinding(TextBlock.FontSizeProperty, new Binding { Source = this, Path = new PropertyPath("FontSize") });
        }

        #region 依赖属性

        /// <summary>
        /// 当前选择的公告信息
        /// </summary>
        public static readonly DependencyProperty SelectedIndexProperty = DependencyProperty.Register("SelectedIndex",
               typeof(int), typeof(NoticeInfoControl), new PropertyMetadata(0, OnSelectedIndexChanged));

        /// <summary>
        /// 选择的公告信息
        /// </summary>
        public static readonly DependencyProperty NoticeListProperty = DependencyProperty.Register("NoticeList",
               typeof(IEnumerable<string>), typeof(NoticeInfoControl), new PropertyMetadata(null, OnNoticeListChanged));

        #endregion
    }
}
