/*
 * Builds a fill-in-the-blank sentence in which each "_" in TopicInfo becomes a blank, and each
 * "|"-separated entry of AnswerInfo becomes both a blank's expected value and a clickable option
 * in wpSelPanel. The Loaded handler builds both panels, may replay a stored answer by calling the
 * click handlers directly, and then calls SetLineFocus. Clicking an option fills the focused or
 * first empty blank. Clicking a filled blank undoes it, and clicking an empty one moves focus
 * there. A blank's StackPanel keeps its chosen value in DataContext, its focus flag in Tag, and
 * its expected value in Name after a leading "t"; once no blank is empty, SetLineFocus grades
 * them, raises MatchCompleted and shows gdMask.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using Caliburn.Micro;
using RenraVex;
using ShaneControl.Common;
using Windows.UI.Xaml.Media;
using Application = System.Windows.Application;
using Grid = System.Windows.Controls.Grid;
using Line = System.Windows.Shapes.Line;

namespace RalriRel
{
    /// <summary>
    /// MatchSentenceControl.xaml 的交互逻辑
    /// </summary>
    public partial class MatchSentenceControl
    {
        public MatchSentenceControl()
        {
            InitializeComponent();
            // Content is built only on Loaded, not in the constructor, so the dependency
            // properties have been set or bound by then.
            Loaded += MatchSortSentenceControlLoaded;
        }

        #region dependency properties

        public static readonly DependencyProperty TopicInfoProperty = DependencyProperty.Register
            ("TopicInfo", typeof(string), typeof(MatchSentenceControl), new PropertyMetadata(default(string)));

        public string TopicInfo
        {
            get { return (string) GetValue(TopicInfoProperty); }
            set { SetValue(TopicInfoProperty, value); }
        }

        /// <summary>
        /// Expected answers, one per blank in order; the Loaded handler splits this without a null
        /// check, so it must be set whenever TopicInfo is.
        /// </summary>
        public static readonly DependencyProperty AnswerInfoProperty = DependencyProperty.Register
            ("AnswerInfo", typeof(string), typeof(MatchSentenceControl), new PropertyMetadata(default(string)));

        public string AnswerInfo
        {
            get { return (string) GetValue(AnswerInfoProperty); }
            set { SetValue(AnswerInfoProperty, value); }
        }

        public static readonly DependencyProperty TopicSubjectTypeProperty = DependencyProperty.Register
            ("TopicSubjectType", typeof(int), typeof(MatchSentenceControl), new PropertyMetadata(default(int)));

        public int TopicSubjectType
        {
            get { return (int) GetValue(TopicSubjectTypeProperty); }
            set { SetValue(TopicSubjectTypeProperty, value); }
        }

        /// <summary>
        /// TopicType 7 uses OptionList records as options; 11 and 15 use the sorted answers and the
        /// sort item template; other values add option items with no data context assigned here.
        /// </summary>
        public static readonly DependencyProperty TopicTypeProperty = DependencyProperty.Register
            ("TopicType", typeof(int), typeof(MatchSentenceControl), new PropertyMetadata(default(int)));

        public int TopicType
        {
            get { return (int) GetValue(TopicTypeProperty); }
            set { SetValue(TopicTypeProperty, value); }
        }

        /// <summary>
        /// Read only for TopicType 7 and indexed in step with the answer count, so it needs at
        /// least as many entries as AnswerInfo has.
        /// </summary>
        public static readonly DependencyProperty OptionListProperty = DependencyProperty.Register
            ("OptionList", typeof(BindableCollection<PraciteOptionInfo>), typeof(MatchSentenceControl), new PropertyMetadata(default(BindableCollection<PraciteOptionInfo>)));

        public BindableCollection<PraciteOptionInfo> OptionList
        {
            get { return (BindableCollection<PraciteOptionInfo>)GetValue(OptionListProperty); }
            set { SetValue(OptionListProperty, value); }
        }

        /// <summary>
        /// Stored answer, separated by spaces, replayed into the blanks on load when IsAnswerTopic
        /// is set.
        /// </summary>
        public static readonly DependencyProperty MatchAnswerInfoProperty = DependencyProperty.Register
            ("MatchAnswerInfo", typeof(string), typeof(MatchSentenceControl), new PropertyMetadata(default(string)));

        public string MatchAnswerInfo
        {
            get { return (string) GetValue(MatchAnswerInfoProperty); }
            set { SetValue(MatchAnswerInfoProperty, value); }
        }

        /// <summary>
        /// 是否是题目作为答案的泪絮
        /// </summary>
        public static readonly DependencyProperty IsAnswerTopicProperty = DependencyProperty.Register
            ("IsAnswerTopic", typeof(bool), typeof(MatchSentenceControl), new PropertyMetadata(default(bool)));

        /// <summary>
        /// When true, option clicks fill the first empty blank rather than the focused one, "1"/"A"
        /// gets no special treatment, and MatchAnswerInfo is replayed.
        /// </summary>
        public bool IsAnswerTopic
        {
            get { return (bool) GetValue(IsAnswerTopicProperty); }
            set { SetValue(IsAnswerTopicProperty, value); }
        }

        #endregion

        #region event handles

        private static void OnIsResetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only a change to true rebuilds; the value must return to false before another reset
            // can fire, since setting the same value raises no change.
            if (e.NewValue is bool && (bool) e.NewValue)
            {
                var s = d as MatchSentenceControl;
                s.gdMask.Visibility = Visibility.Collapsed;
                s.MatchSortSentenceControlLoaded(s, null);
            }
        }

        public static readonly DependencyProperty IsResetProperty = DependencyProperty.Register
            ("IsReset", typeof(bool), typeof(MatchSentenceControl), new PropertyMetadata(false, OnIsResetChanged));

        public bool IsReset
        {
            get { return (bool)GetValue(IsResetProperty); }
            set { SetValue(IsResetProperty, value); }
        }

        /// <summary>
        /// 完成匹配事件
        /// </summary>
        public event EventHandler<MatchSentenceResultEventArgs> MatchCompleted;

        /// <summary>
        /// 点击选项行进行匹配操作
        /// </summary>
        private void SelectedMatchMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // e is null when the Loaded handler replays a stored answer, so Handled is set only
            // for real clicks.
            if (e != null)
                e.Handled = true;

            if (sender is ListViewItem lvi && lvi.DataContext is PraciteOptionInfo op)
            {
                // A selected option is being taken back, so the search is for the blank holding
                // its Letter; otherwise the first blank with no value receives it. Border opacity
                // 1 marks a blank as filled, 0 as empty.
                var sPanel = tbTopic.Inlines.Where(p => p is InlineUIContainer).Select(p => (p as InlineUIContainer).Child as StackPanel).FirstOrDefault(p => lvi.IsSelected ? p.DataContext is string && (string)p.DataContext == op.Letter : p.DataContext == null);
                sPanel.GetFirstLogicalChildByType<Border>(true).Opacity = lvi.IsSelected ? 0 : 1;
                sPanel.DataContext = lvi.IsSelected ? null : op.Letter;

                // Both the ListViewItem and the bound option record are toggled so the visual and
                // the data agree.
                lvi.IsSelected = !lvi.IsSelected;
                op.IsSelected = !op.IsSelected;

                this.SetLineFocus();
            }
        }

        /// <summary>
        /// 点击选项行进行匹配操作
        /// </summary>
        private void SelectedNoMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (e != null)
                e.Handled = true;

            if (sender is ListViewItem lvi && lvi.DataContext is string n)
            {
                // Outside answer-topic mode and TopicSubjectType 2, the "1" and "A" items are
                // pre-filled and preselected on load, so clicks on them are ignored and they stay
                // locked.
                if (IsAnswerTopic || TopicSubjectType == 2 || !(new[] { "1", "A" }).Contains(n))
                {
                    // To fill, the target is the first empty blank in answer-topic mode, and
                    // otherwise the blank that SetLineFocus marked with Tag true; to clear, it is
                    // the blank whose value equals this item's text.
                    var sPanel = tbTopic.Inlines.Where(p => p is InlineUIContainer).Select(p => (p as InlineUIContainer).Child as StackPanel).FirstOrDefault(p => !lvi.IsSelected ? (IsAnswerTopic ? p.DataContext == null : p.Tag is bool && (bool)p.Tag) : p.DataContext is string && (string)p.DataContext == n);
                    sPanel.GetFirstLogicalChildByType<Border>(true).Opacity = lvi.IsSelected ? 0 : 1;

                    if (lvi.IsSelected)
                    {
                        sPanel.DataContext = null;
                    }
                    else
                    {
                        sPanel.DataContext = n;
                    }

                    // The border colour below follows the new state: SecondaryTextBrush for a used
                    // option, PrimaryBrush for a free one.
                    lvi.IsSelected = !lvi.IsSelected;

                    ((Grid)lvi.Content).GetFirstLogicalChildByType<Border>(true).Background = Application.Current.Resources[lvi.IsSelected ? "SecondaryTextBrush" : "PrimaryBrush"] as SolidColorBrush;

                    this.SetLineFocus();
                }
            }
        }

        private void MatchMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            if (sender is Border b)
            {
                // A filled blank is undone by clicking the option item that carries the same text,
                // which clears it; an empty blank just takes focus. The border inherits its
                // DataContext from the StackPanel.
                if (b.Opacity == 1 && b.DataContext is string sn)
                {
                    if (wpSelPanel.Children.ToObjectList().FirstOrDefault(p =>
                        (p is ListViewItem lviT && lviT.DataContext is string snT && snT == sn)) is ListViewItem lvi)
                        this.SelectedNoMouseLeftButtonUp(lvi, e);
                }
                else
                    this.SetLineFocus(b.Parent as StackPanel);
            }
        }

        /// <summary>
        /// 控件加载事件
        /// </summary>
        private void MatchSortSentenceControlLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Every load clears both panels first, so a reset rebuilds from the current property
            // values.
            if (!string.IsNullOrEmpty(TopicInfo))
            {
                tbTopic.Inlines.Clear();
                wpSelPanel.Children.Clear();

                // Split drops empty entries, so a trailing space keeps the blank after the final
                // "_": "I _ am _" becomes "I ", " am ", " " and yields two blanks instead of one.
                if (TopicInfo.LastOrDefault() == '_')
                    TopicInfo = $"{TopicInfo} ";

                // A blank is placed before every segment after the first, so there is one blank
                // fewer than segments, and blank i takes strAnswer[i - 1].
                var strTopicSubject = TopicInfo.Split(new string[] { "_" }, StringSplitOptions.RemoveEmptyEntries);
                var strAnswer = AnswerInfo.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
                var sortAnswer = strAnswer?.OrderBy(a => a);

                for (int i = 0; i < strTopicSubject.Length; i++)
                {
                    if (i > 0)
                    {
                        // Each blank is a fresh copy of MatchDataTemplate; a null DataContext
                        // means empty, and SetLineFocus strips the "t" from Name to recover the
                        // expected value.
                        var d = (Resources["MatchDataTemplate"] as DataTemplate).LoadContent() as StackPanel;

                        d.DataContext = null;
                        d.Name = $"t{strAnswer[i - 1]}";

                        // For sort topics outside answer-topic mode, the blank that expects "1" or
                        // "A" starts filled with its own value and a visible border.
                        if (TopicSubjectType != 2 && !IsAnswerTopic && new int[] { 11, 15 }.Contains(TopicType) &&
                            (new[] { "1", "A" }).Contains(strAnswer[i - 1]))
                        {
                            d.DataContext = strAnswer[i - 1];
                            d.GetFirstLogicalChildByType<Border>(true).Opacity = 1;
                        }

                        tbTopic.Inlines.Add(new InlineUIContainer { Child = d });
                    }

                    tbTopic.Inlines.Add(new Run { Text = strTopicSubject[i] });
                }

                for (int o = 0; o < strAnswer.Count(); o++)
                {
                    // An option is added only when the template's root is a ListViewItem.
                    if ((Resources[$"Match{(new int[] {11, 15}.Contains(TopicType) ? "Sort" : "")}SelectItemTemplate"] as DataTemplate).LoadContent() is ListViewItem lviSelect)
                    {
                        if (TopicType == 7)
                        {
                            if (OptionList?.Count > 0)
                            {
                                lviSelect.DataContext = OptionList[o];
                            }
                        }
                        else if (new int[] { 11, 15 }.Contains(TopicType))
                        {
                            // Sort options list the answers in OrderBy order rather than blank
                            // order.
                            lviSelect.DataContext = sortAnswer.ElementAtOrDefault(o);

                            // The first sorted option is shown as used, which matches the
                            // pre-filled "1" or "A" blank when that value sorts first.
                            if (TopicSubjectType != 2 && !IsAnswerTopic && o == 0)//正序判断、答案题目不处理
                            {
                                ((Grid)lviSelect.Content).GetFirstLogicalChildByType<Border>(true).Background = Application.Current.Resources["SecondaryTextBrush"] as SolidColorBrush;
                                lviSelect.IsSelected = true;
                            }
                        }

                        wpSelPanel.Children.Add(lviSelect);
                    }
                }

                // Forces a layout pass so the new blanks and items are laid out before the replay
                // below clicks them.
                UpdateLayout();

                // Passes in answer-topic mode, when DataContext is not a TestingTopicInfo, or when
                // that object's IsAnswerTopic is true; answers are replayed only when this
                // control's own IsAnswerTopic is set.
                if (!string.IsNullOrEmpty(MatchAnswerInfo) && (IsAnswerTopic || ((DataContext as TestingTopicInfo)?.IsAnswerTopic ?? true)))
                {
                    var lis = wpSelPanel.Children.ToObjectList().Select(l => l as ListViewItem);

                    var answerList = IsAnswerTopic ? MatchAnswerInfo.Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries) : new string[] { };

                    // Each answer goes through a click handler with null event args, and each fill
                    // takes the first empty blank, so "B C" puts B in blank 1 and C in blank 2.
                    for (int i = 0; i < answerList.Length; i++)
                    {
                        var item = answerList[i];
                        if (TopicType == 7)
                        {
                            SelectedMatchMouseLeftButtonUp(lis.SingleOrDefault(l => l.DataContext is PraciteOptionInfo po && po.Letter == item), null);
                        }
                        else
                        {
                            SelectedNoMouseLeftButtonUp(lis.SingleOrDefault(l => l.DataContext is string sn && sn == item), null);
                        }
                    }
                    // With nothing replayed, focus must still be placed; otherwise the last click
                    // handler has already called SetLineFocus.
                    if (answerList.Length == 0)
                        SetLineFocus();
                }
                else
                    SetLineFocus();
            }
        }

        private void SetLineFocus(StackPanel sPanel = null)
        {
            // Every call first clears Tag and resets the underline on all blanks, so afterwards at
            // most one blank carries focus.
            var spList = this.tbTopic.Inlines.Where(p => p is InlineUIContainer).Select(p => (p as InlineUIContainer).Child as StackPanel);
            spList.ForEach(p =>
            {
                p.Tag = false;
                p.GetFirstLogicalChildByType<Line>(true).Stroke = Application.Current.Resources["SecondaryTextBrush"] as SolidColorBrush;
            });

            if (sPanel == null)
            {
                sPanel = spList.FirstOrDefault(sp => sp.DataContext == null);
            }

            // When no blank was passed, a null line means no blank is empty, and the completion
            // branch runs.
            var line = sPanel?.GetFirstLogicalChildByType<Line>(true);
            if (line != null)
            {
                sPanel.Tag = true;
                line.Stroke = Application.Current.Resources["PrimaryBrush"] as SolidColorBrush;
            }
            else
            {
                // Each result is (Name without "t", chosen value, match); a blank named "tB"
                // holding "C" yields ("B", "C", false) and turns red. The Select is lazy, so this
                // colouring happens only when ToList runs below.
                var rList = (spList != null ?
                                spList.Select(p =>
                                {
                                    var sub = p.Name.Substring(1);
                                    var ans = p.DataContext.ToString();
                                    if (sub != ans)
                                        p.GetFirstLogicalChildByType<Border>(true).Background = new SolidColorBrush(Colors.Red);

                                    return (sub, ans, sub == ans);
                                }) : null);

                // Only the option records are cleared on completion; the item and blank visuals
                // stay as they are.
                if (this.TopicType == 7)
                {
                    this.wpSelPanel.Children.ForEach(p =>
                    {
                        if (p is ListViewItem lvi && lvi.DataContext is PraciteOptionInfo po)
                        {
                            po.IsSelected = false;
                        }
                    });
                }

                // Because of ?., the argument, and with it the grading above, is evaluated only
                // when MatchCompleted has a handler.
                MatchCompleted?.Invoke(this, new MatchSentenceResultEventArgs(rList.ToList()));
                // The mask stays visible until IsReset changes to true.
                gdMask.Visibility = Visibility.Visible;
            }
        }

        #endregion
    }

    /// <summary>
    /// Carries one tuple per blank, in sentence order: expected value, chosen value and whether the
    /// two match.
    /// </summary>
    public class MatchSentenceResultEventArgs: EventArgs
    {
        public List<(string subject, string Content, bool IsCorrect)> ResultList { get; set; }

        public MatchSentenceResultEventArgs(List<(string subject, string Content, bool IsCorrect)> l)
        {
            ResultList = l;
        }
    }
}
