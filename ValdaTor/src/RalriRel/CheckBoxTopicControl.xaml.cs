/*
 * Runs a choice quiz in which each entry of TopicTitleList is a group of letter options. The user
 * picks one option per group, either by clicking or through a saved space-separated MyAnswer that
 * is replayed on load. Each pick goes through SetSelectedPYInfo, which highlights it, stores the
 * letter on its group and compares it with the group's Answer. Once every group holds an answer,
 * the mask is shown, wrong groups get a red border and CheckBoxResultCompleted reports all groups
 * in list order. Setting IsResetTopic to true hides the mask and clears every answer and
 * highlight.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Caliburn.Micro;
using RenraVex;
using ShaneControl.Common;

namespace RalriRel
{
    /// <summary>
    /// 对错题的的用户控件的逻辑代码
    /// </summary>
    public sealed partial class CheckBoxTopicControl
    {
        #region 公开属性
        /// <summary>
        /// 多组词汇的列表
        /// </summary>
        public static readonly DependencyProperty TopicTitleListProperty =
            DependencyProperty.Register("TopicTitleList", typeof(BindableCollection<TopicDetailDataInfo>),
                typeof(CheckBoxTopicControl), new PropertyMetadata(null));
        /// <summary>
        /// 是、否回答题目
        /// </summary>
        public static readonly DependencyProperty IsAnswerTopicProperty =
            DependencyProperty.Register("IsAnswerTopic", typeof(bool),
                typeof(CheckBoxTopicControl), new PropertyMetadata(false));

        /// <summary>
        /// 我的回答
        /// </summary>
        public static readonly DependencyProperty MyAnswerProperty =
            DependencyProperty.Register("MyAnswer", typeof(string),
                typeof(CheckBoxTopicControl), new PropertyMetadata(null));
        /// <summary>
        /// 是、否重置题目
        /// <para>为真时，清除所有回答并重新启用控件</para>
        /// </summary>
        public static readonly DependencyProperty IsResetTopicProperty =
            DependencyProperty.Register("IsResetTopic", typeof(bool),
                typeof(CheckBoxTopicControl), new PropertyMetadata(false, OnIsResetTopicChanged));
        /// <summary>
        /// 多组词汇的列表
        /// </summary>
        public BindableCollection<TopicDetailDataInfo> TopicTitleList { get => (BindableCollection<TopicDetailDataInfo>)GetValue(TopicTitleListProperty); set => SetValue(TopicTitleListProperty, value); }
        /// <summary>
        /// 是、否回答题目
        /// </summary>
        public bool IsAnswerTopic
        {
            get => (bool)GetValue(IsAnswerTopicProperty);
            set => SetValue(IsAnswerTopicProperty, value);
        }
        /// <summary>
        /// 我的回答
        /// </summary>
        public string MyAnswer { get => (string)GetValue(MyAnswerProperty); set => SetValue(MyAnswerProperty, value); }
        /// <summary>
        /// 是、否重置题目
        /// <para>为真时，清除所有回答并重新启用控件</para>
        /// </summary>
        public bool IsResetTopic
        {
            get => (bool)GetValue(IsResetTopicProperty);
            set => SetValue(IsResetTopicProperty, value);
        }
        #endregion

        /// <summary>
        /// 构造函数
        /// 【公开】
        /// </summary>
        public CheckBoxTopicControl()
        {
            InitializeComponent();
            // Setup is deferred to Loaded; WPF can raise Loaded again when the control re-enters
            // the visual tree, which reruns the binding and the answer replay.
            Loaded += CheckBoxTopicControlLoaded;
        }

        /// <summary>
        /// 属性'是、否重置题目'的属性修改选择事件回调
        /// 【私有】
        /// </summary>
        /// <param name="d">调用者</param>
        /// <param name="e">参数</param>
        private static void OnIsResetTopicChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only a change to true resets; because the callback runs only when the value changes,
            // a second reset needs IsResetTopic to go back to false first.
            if (e.NewValue is bool b && b)
            {
                // The cast succeeds because the property is registered for this control type.
                var ctrl = d as CheckBoxTopicControl;

                ctrl!.gdMask.Visibility = Visibility.Collapsed;

                ctrl.TopicTitleList.ForEach(p =>
                {
                    p.ErrorBorderLineColor = "White";
                    p.MyAnswer = "";
                    p.IsCorrect = false;

                    // Groups without options are skipped; opacity 0 unhighlights every option.
                    p.PinYinList?.ForEach(py => py.SelectedOpacity = 0);
                });
            }
        }

        /// <summary>
        /// 题目正确或错误
        /// </summary>
        public event EventHandler<CheckBoxResultEventArgs> CheckBoxResultCompleted;
        /// <summary>
        /// 选项的点击事件
        /// 【私有】
        /// </summary>
        /// <param name="sender">调用者</param>
        /// <param name="e">参数</param>
        private void SelectedPinYinItemMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Marking the routed event handled stops it bubbling to parent elements.
            if (e != null) e.Handled = true;

            // Clicks on anything other than a Grid bound to a TopicPinYinInfo are ignored.
            if ((sender as Grid)?.DataContext is TopicPinYinInfo info)
                SetSelectedPYInfo(info);
        }

        /// <summary>
        /// 控件的加载完成事件
        /// </summary>
        /// <param name="sender">调用者</param>
        /// <param name="e">参数</param>
        private async void CheckBoxTopicControlLoaded(object sender, RoutedEventArgs e)
        {
            // Binding to the dependency property, rather than copying its value, lets a later
            // replacement of TopicTitleList refresh the item list.
            icList.SetBinding(ItemsControl.ItemsSourceProperty, new Binding { Source = this, Path = new PropertyPath("TopicTitleList") });

            // 是回答题
            // 根据回答结果，设置每个选项框
            if (IsAnswerTopic && !string.IsNullOrEmpty(MyAnswer))
            {
                // 等待数据源绑定
                await Task.Delay(50);

                // The i-th space-separated token belongs to the i-th group: with MyAnswer "b d",
                // group 0 gets b and group 1 gets d.
                MyAnswer.Split(' ').ForEach((a, i) =>
                {
                    // A token with no matching option leaves its group unanswered; SingleOrDefault
                    // throws if a group holds the same letter twice.
                    var pyInfo = TopicTitleList[i].PinYinList!.SingleOrDefault(p => p.Letter == a);
                    if (pyInfo != null) SetSelectedPYInfo(pyInfo);
                });
            }
        }

        /// <summary>
        /// <para>选中的字母</para>
        /// <para>设置选项具体参数</para>
        /// 【私有】<para>用于一般</para>
        /// </summary>
        /// <param name="pyInfo">选项实例</param>
        private void SetSelectedPYInfo(TopicPinYinInfo pyInfo)
        {
            // Clearing the whole group first keeps exactly one highlighted option per group;
            // DetailIndex must be the group's position in TopicTitleList.
            TopicTitleList[pyInfo.DetailIndex].PinYinList!.ForEach(p => p.SelectedOpacity = 0);
            pyInfo.SelectedOpacity = 1;

            TopicTitleList[pyInfo.DetailIndex].MyAnswer = pyInfo.Letter;
            // Plain string equality, so case and spacing count: Answer "A" with pick "a" is wrong.
            TopicTitleList[pyInfo.DetailIndex].IsCorrect = TopicTitleList[pyInfo.DetailIndex].Answer == TopicTitleList[pyInfo.DetailIndex].MyAnswer;

            // 把所有组的题目都选完了
            if (TopicTitleList.Count(p => string.IsNullOrEmpty(p.MyAnswer)) <= 0)
            {
                // 对错结果
                gdMask.Visibility = Visibility.Visible;
                // Correct groups keep the white border that reset also uses, and wrong ones turn
                // red; this block and the event below run again on any later pick while every
                // group stays answered.
                TopicTitleList.ForEach(p => p.ErrorBorderLineColor = p.IsCorrect ? "White" : "#FFFF3300");

                // 事件回调
                CheckBoxResultCompleted?.Invoke(this,
                    new CheckBoxResultEventArgs(TopicTitleList
                        .Select(p => (p.Answer, p.MyAnswer, p.IsCorrect))?.ToList()));
            }
        }
    }
}
