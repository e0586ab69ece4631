/*
 * Drives a WPF word-fill exercise. The question text is cut into plain segments and blanks, and
 * each blank gets a hidden answer chip and a visible "(      )" placeholder. The word options are
 * drawn as clickable chips in wpOp. Clicking a blank selects it and shows only the options whose
 * Tag matches that blank's chip Tag. Clicking an option moves its word into the selected blank and
 * moves on to the next empty blank, and clicking a filled blank gives its word back. Once no
 * placeholder is left, each blank is checked against the '|'-separated FillAnswer key and
 * OptionFillResultCompleted is raised.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Caliburn.Micro;
using QuaroDor;
using RenraVex;
using ShaneControl.Common;
using Windows.UI.Xaml.Media;

namespace RalriRel
{
    /// <summary>
    /// ChineseOptionWordFillControl.xaml 的交互逻辑
    /// </summary>
    public partial class ChineseOptionWordFillControl
    {
        /// <summary>
        /// Answer chips, one per blank in topic order; index i here and in tbFillList always refers
        /// to the same blank. A visible chip means the blank is filled, and its TextBlock child
        /// holds the placed word.
        /// </summary>
        List<Border> bdFillList;
        /// <summary>
        /// Placeholders, one per blank; a visible one means the blank is still empty. A Tag of true
        /// marks the selected blank that FillButtonMouseLeftButtonUp fills.
        /// </summary>
        List<TextBlock> tbFillList;
        /// <summary>
        /// Index of the blank last clicked; it keeps its old value when WordMouseLeftButtonUp gets
        /// a sender that is neither a Grid nor a StackPanel.
        /// </summary>
        int currentIndex = -1;

        /// <summary>
        /// Type has no change callback, so it should be set before TopicText, TopicInfoList or
        /// OptionList, whose rebuilds read it. It picks the split pattern, the option and blank
        /// tags, the '/' alternatives of type 13, the '|' replay split of type 14 and the
        /// TopicInfoList layout of type 3.
        /// </summary>
        public static readonly DependencyProperty TypeProperty = DependencyProperty.Register(nameof(Type), typeof(int), typeof(ChineseOptionWordFillControl), new PropertyMetadata(0));

        public static readonly DependencyProperty TopicTextProperty =
            DependencyProperty.Register(nameof(TopicText), typeof(string), typeof(ChineseOptionWordFillControl), new PropertyMetadata(null, OnTopicTextChanged));

        public static readonly DependencyProperty OptionListProperty =
            DependencyProperty.Register(nameof(OptionList), typeof(BindableCollection<string>), typeof(ChineseOptionWordFillControl), new PropertyMetadata(null, OnOptionListChanged));

        public static readonly DependencyProperty TopicInfoListProperty =
            DependencyProperty.Register(nameof(TopicInfoList), typeof(BindableCollection<TopicDetailDataInfo>), typeof(ChineseOptionWordFillControl), new PropertyMetadata(null, OnTopicInfoListChanged));

        public static readonly DependencyProperty FillAnswerProperty =
            DependencyProperty.Register(nameof(FillAnswer), typeof(string), typeof(ChineseOptionWordFillControl), new PropertyMetadata(null));

        public static readonly DependencyProperty IsAnswerTopicProperty =
            DependencyProperty.Register(nameof(IsAnswerTopic), typeof(bool), typeof(ChineseOptionWordFillControl), new PropertyMetadata(false));

        public static readonly DependencyProperty OptionAnswerInfoProperty =
            DependencyProperty.Register(nameof(OptionAnswerInfo), typeof(string), typeof(ChineseOptionWordFillControl), new PropertyMetadata(null));

        public static readonly DependencyProperty IsResetTopicProperty =
            DependencyProperty.Register(nameof(IsResetTopic), typeof(bool), typeof(ChineseOptionWordFillControl), new PropertyMetadata(false, OnIsResetTopicChanged));

        public ChineseOptionWordFillControl()
        {
            InitializeComponent();
        }

        #region DependencyProperty
        /// <summary>
        /// 重置题目
        /// </summary>
        public bool IsResetTopic
        {
            get => (bool)GetValue(IsResetTopicProperty);
            set => SetValue(IsResetTopicProperty, value);
        }

        /// <summary>
        /// 选词答案
        /// </summary>
        public string OptionAnswerInfo
        {
            get => (string)GetValue(OptionAnswerInfoProperty);
            set => SetValue(OptionAnswerInfoProperty, value);
        }

        /// <summary>
        /// 解析题目
        /// </summary>
        public bool IsAnswerTopic
        {
            get => (bool)GetValue(IsAnswerTopicProperty);
            set => SetValue(IsAnswerTopicProperty, value);
        }

        /// <summary>
        /// 选中的选词答案
        /// </summary>
        public string FillAnswer
        {
            get => (string)GetValue(FillAnswerProperty);
            set => SetValue(FillAnswerProperty, value);
        }

        public BindableCollection<TopicDetailDataInfo> TopicInfoList
        {
            get => (BindableCollection<TopicDetailDataInfo>)GetValue(TopicInfoListProperty);
            set => SetValue(TopicInfoListProperty, value);
        }

        public BindableCollection<string> OptionList
        {
            get => (BindableCollection<string>)GetValue(OptionListProperty);

            set => SetValue(OptionListProperty, value);
        }

        /// <summary>
        /// 题目
        /// </summary>
        public string TopicText
        {
            get => (string)GetValue(TopicTextProperty);
            set => SetValue(TopicTextProperty, value);
        }

        /// <summary>
        /// 类型
        /// </summary>
        public int Type
        {
            get => (int)GetValue(TypeProperty);
            set => SetValue(TypeProperty, value);
        }

        /// <summary>
        /// Only a change to true rebuilds the options and then the topic, which restores the option
        /// panel hidden at completion. The value has to go back to false and then to true again for
        /// another reset.
        /// </summary>
        private static async void OnIsResetTopicChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is bool b && b)
            {
                var control = d as ChineseOptionWordFillControl;
                control.wpOp.Visibility = Visibility.Visible;
                control.SetOptionList();
                await control.SetTopicInfo();
            }
        }

        /// <summary>
        /// Any non-null new collection rebuilds the option chips; SetOptionList itself does nothing
        /// for an empty one, so the old chips stay.
        /// </summary>
        private static void OnOptionListChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as ChineseOptionWordFillControl;
            if (e.NewValue is BindableCollection<string> list)
            {
                control.SetOptionList();
            }
        }

        /// <summary>
        /// Only a non-empty list rebuilds the topic; the list feeds the type 3 layout.
        /// </summary>
        private static async void OnTopicInfoListChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as ChineseOptionWordFillControl;
            if (e.NewValue is BindableCollection<TopicDetailDataInfo> list && list?.Count > 0)
            {
                await control.SetTopicInfo();
            }
        }

        /// <summary>
        /// Type 3 builds from TopicInfoList, so text changes are ignored there, and null or empty
        /// text never triggers a rebuild.
        /// </summary>
        private static async void OnTopicTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as ChineseOptionWordFillControl;
            if (e.NewValue is string str && !string.IsNullOrEmpty(str) && control.Type != 3)
            {
                await control.SetTopicInfo();
            }
        }
        #endregion

        /// <summary>
        /// 添加选词
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FillButtonMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Option chips are disabled once every required use of their word is placed, so clicks
            // on them do nothing.
            if (sender is Border border && border.IsEnabled)
            {
                // The target is the blank whose placeholder Tag is true, set by
                // WordMouseLeftButtonUp or by the answer replay in SetTopicInfo.
                var index = tbFillList.FindIndex(p => Convert.ToBoolean(p.Tag));

                bdFillList[index].Visibility = Visibility.Visible;

                if (!string.IsNullOrEmpty(FillAnswer))
                {
                    var fillAnswerList = FillAnswer.Split("|", StringSplitOptions.RemoveEmptyEntries);
                    if (border.Child is TextBlock tbSel)
                    {
                        // optionCount is how many blanks may hold this word. Example: key "a|b|a"
                        // with word "a" gives 2, so the chip stays enabled after the first
                        // placement. A word missing from the key, or any word in type 13, gives 1.
                        var optionCount = Type == 13 || !fillAnswerList.Contains(tbSel.Text) ? 1 : fillAnswerList.Count(p => p == tbSel.Text);
                        bdFillList[index].Child = new TextBlock() { Text = tbSel.Text, Foreground = tbSel.Foreground, FontSize = 16 };
                        // fillCount already includes the chip just filled; when it reaches
                        // optionCount the option chip is greyed and disabled.
                        var fillCount = bdFillList.Count(p => ((p.Child as TextBlock)?.Text == tbSel.Text));
                        if (optionCount == fillCount)
                        {
                            tbSel.Foreground = new SolidColorBrush(CommonExtension.StringToHexStringToColor("#FF5E676E"));
                            border.Background = new SolidColorBrush(CommonExtension.StringToHexStringToColor("#FFF7F8FB"));
                            border.IsEnabled = false;
                        }
                    }
                }

                // Hiding and deselecting the placeholder makes the blank count as filled in the
                // search below.
                tbFillList[index].Tag = false;
                tbFillList[index].Visibility = Visibility.Hidden;
                tbFillList[index].Foreground = new SolidColorBrush(CommonExtension.StringToHexStringToColor("#FF5E676E"));

                // The next target is the first empty blank in topic order, which may come before
                // the one just filled.
                var nextIndex = tbFillList.FindIndex(p => p.Visibility == Visibility.Visible);
                if (nextIndex <= -1)
                {
                    // All blanks are filled: the mask covers the question and the options are
                    // hidden until SetTopicInfo runs again.
                    gdMask.Visibility = Visibility.Visible;

                    wpOp.Visibility = Visibility.Hidden;
                    // The placed words follow bdFillList order; a chip without a TextBlock child
                    // gives null.
                    var optionAnswerList = bdFillList.Select(p => (p.Child as TextBlock)?.Text);
                    var fillAnswerList = FillAnswer.Split('|', StringSplitOptions.RemoveEmptyEntries);
                    var valueTuples = new List<(string, string, bool)>();
                    for (int idx = 0; idx < tbFillList.Count; idx++)
                    {
                        // Key entries are matched to blanks by position. Example for type 13: key
                        // "big/large" with placed "large" expects "large" and shows green, while
                        // placed "huge" expects "big" and shows red.
                        string fillAnswer = fillAnswerList[idx];

                        if (Type == 13)
                        {
                            // For type 13 a key entry may list alternatives separated by '/'. If
                            // the learner's word is among them, it becomes the expected answer.
                            // Otherwise the key's first alternative is used as the expected answer.
                            fillAnswer = fillAnswer.Split('/').Contains(optionAnswerList.ElementAtOrDefault(idx)) ? optionAnswerList.ElementAtOrDefault(idx) : fillAnswer.Split('/').FirstOrDefault();
                        }
                        // Setting Text to null empties the placeholder's "(      )" content, so
                        // the runs below replace it instead of following it.
                        tbFillList[idx].Text = null;
                        tbFillList[idx].Inlines.Add(new Run() { Text = "( " });
                        tbFillList[idx].Inlines.Add(new Run() { Text = optionAnswerList.ElementAtOrDefault(idx), Foreground = new SolidColorBrush(optionAnswerList.ElementAtOrDefault(idx) == fillAnswer ? CommonExtension.StringToHexStringToColor("#FF00CC66") : CommonExtension.StringToHexStringToColor("#FFFF3300")) });
                        tbFillList[idx].Inlines.Add(new Run() { Text = " )" });
                        tbFillList[idx].Visibility = Visibility.Visible;
                        // The placeholder now reads "( word )" in green or red and takes the place
                        // of the hidden chip.
                        bdFillList[idx].Visibility = Visibility.Hidden;

                        // Each tuple holds the expected word, the placed word and whether they are
                        // equal, in blank order.
                        valueTuples.Add((fillAnswer, optionAnswerList.ElementAtOrDefault(idx), optionAnswerList.ElementAtOrDefault(idx) == fillAnswer));
                    }
                    OptionFillResultCompleted?.Invoke(this, new FillResultEventArgs(valueTuples));
                   
                }
                else
                {
                    // Selecting the next blank through its container gives the same highlight and
                    // option filtering as a click by the user.
                    WordMouseLeftButtonUp(bdFillList[nextIndex].Parent, null);
                }
            }
        }

        /// <summary>
        /// Raised once the last blank is filled, with one tuple per blank.
        /// </summary>
        public event EventHandler<FillResultEventArgs> OptionFillResultCompleted;

        /// <summary>
        /// 题目
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WordMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // e is null when this is called from code; only real clicks are marked handled.
            if (e != null)
            {
                e.Handled = true;
            }

            // A Grid carries the index of its single blank in Tag; a type 3 StackPanel carries the
            // index of its first blank.
            if (sender is Grid grid)
            {
                currentIndex = Convert.ToInt32(grid.Tag);
            }
            else if (sender is StackPanel sp)
            {
                currentIndex = Convert.ToInt32(sp.Tag);
            }

            if (currentIndex > -1)
            {
                // Every placeholder is reset to grey and deselected, so at most one blank stays
                // selected afterwards.
                tbFillList.ForEach(p =>
                {
                    p.Foreground = new SolidColorBrush(CommonExtension.StringToHexStringToColor("#FF5E676E"));
                    p.Tag = false;
                });

                // For an empty blank, the blank is selected and only option chips whose Tag text
                // equals the blank chip's Tag text are shown. Example: chip tag "2" shows only
                // words from the second OptionList entry, while chip tag "0" against option tags
                // of 0 shows every option.
                if (tbFillList[currentIndex].Visibility == Visibility.Visible)
                {
                    tbFillList[currentIndex].Foreground = new SolidColorBrush(CommonExtension.StringToHexStringToColor("#FF00CC66"));
                    tbFillList[currentIndex].Tag = true;

                    var result = wpOp.GetLogicalChildrenByType<Border>(true);
                    result?.ForEach(p =>
                    {
                        p.Visibility = Visibility.Hidden;
                    });

                    var border = result?.Where(p => p.Tag.ToString() == bdFillList[currentIndex].Tag.ToString());
                    border?.ForEach(p =>
                    {
                        p.Visibility = Visibility.Visible;
                    });
                }
                else if (bdFillList[currentIndex].Visibility == Visibility.Visible)
                {
                    // For a filled blank, the first disabled option chip with the same Tag and the
                    // same word is re-enabled and turned green again, which gives the word back.
                    foreach (Border border in wpOp.Children)
                    {
                        if (!border.IsEnabled && border.Tag.ToString() == bdFillList[currentIndex].Tag.ToString())
                        {
                            if (border.Child is TextBlock tbOp)
                            {
                                if (bdFillList[currentIndex].Child is TextBlock tbFill)
                                {
                                    if (tbOp.Text == tbFill.Text)
                                    {
                                        tbOp.Foreground = new SolidColorBrush(Colors.White);
                                        border.Background = new SolidColorBrush(CommonExtension.StringToHexStringToColor("#FF00CC66"));
                                        border.IsEnabled = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    // Clearing the chip and showing the placeholder empties the blank. The
                    // recursive call then takes the first branch and selects it, so the recursion
                    // goes only one level deep.
                    bdFillList[currentIndex].Visibility = Visibility.Hidden;
                    bdFillList[currentIndex].Child = null;
                    tbFillList[currentIndex].Visibility = Visibility.Visible;

                    WordMouseLeftButtonUp(tbFillList[currentIndex].Parent, null);
                }
            }
        }

        #region MyRegion
        /// <summary>
        /// Each OptionList entry holds '|'-separated words, and all words from one entry share its
        /// 1-based position as Tag. Types 3, 12, 13 and 14 tag every word 0. Example: ["a|b","c"]
        /// gives a and b tag 1 and c tag 2. Chips start hidden until a blank is selected.
        /// </summary>
        private void SetOptionList()
        {
            if (OptionList?.Count > 0)
            {
                wpOp.Children.Clear();

                var tag = 1;
                OptionList?.ForEach(p =>
                {
                    p.Split('|', StringSplitOptions.RemoveEmptyEntries).ForEach(s =>
                    {
                        var border = new Border()
                        {
                            Background = new SolidColorBrush(CommonExtension.StringToHexStringToColor("#FF00CC66")),
                            Child = new TextBlock() { Text = s, Foreground = new SolidColorBrush(Colors.White), FontSize = 16 },
                            CornerRadius = new CornerRadius(20),
                            Padding = new Thickness(24, 8, 24, 8),
                            Margin = new Thickness(9),
                            Tag = new[] { 3, 12, 13, 14 }.Contains(Type) ? 0 : tag,
                            Visibility = Visibility.Hidden
                        };
                        border.MouseLeftButtonUp += FillButtonMouseLeftButtonUp;
                        wpOp.Children.Add(border);
                    });
                    tag++;
                });
            }
        }

        /// <summary>
        /// Starting new lists and clearing the inlines throws away the blanks and indexes of any
        /// earlier build. This method may run several times as the properties change.
        /// </summary>
        private async Task SetTopicInfo()
        {
            gdMask.Visibility = Visibility.Hidden;

            bdFillList = new List<Border>();
            tbFillList = new List<TextBlock>();
            tbTopic.Inlines.Clear();

            // A type 13 blank is a run of five underscores. For the other types a blank is a half-
            // or full-width bracket holding underscores, such as "(__2__)". Newlines become
            // segments of their own.
            var patten = Type == 13 ? @"(_____|\n)" : @"([\(\（]_*.*?_*[\)\）]|\n)";
            if (Type == 3)
            {
                // Type 3 renders each TopicInfoList item through the
                // AnalyseWordContentDataTemplate resource and splits its title on '|'. The part at
                // position 0 goes into gdFill0 and every later part into gdFill1.
                TopicInfoList.ForEach(p =>
                {
                    if ((Resources["AnalyseWordContentDataTemplate"] as DataTemplate).LoadContent() is Border border)
                    {
                        var gdFill0 = border.FindName("gdFill0") as Grid;
                        var gdFill1 = border.FindName("gdFill1") as Grid;
                        p.TitleInfo.Title.Split('|').ForEach((p, fill) =>
                        {
                            // The panel's Tag is the index its first blank will get, so a click on
                            // the panel selects that blank.
                            var sp = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Center, Tag = bdFillList.Count };
                            p.SplitString(patten).ForEach(c =>
                            {
                                // Here only half-width brackets with underscores on both sides
                                // become blanks. Their chips are tagged "0", which matches the
                                // option tags of 0 given to type 3.
                                if (c.IsMatchString(@"(\(_.*?_\))"))
                                {
                                    var bdSel = new Border()
                                    {
                                        Name = $"bdSel{fill}",
                                        Background = new SolidColorBrush(CommonExtension.StringToHexStringToColor("#FF00CC66")),
                                        VerticalAlignment = VerticalAlignment.Top,
                                        CornerRadius = new CornerRadius(20),
                                        Padding = new Thickness(24, 8, 24, 0),
                                        Margin = new Thickness(0, 0, 0, 8),
                                        Visibility = Visibility.Hidden,
                                        Height = 38,
                                        Tag = "0",
                                    };

                                    var tbFill = new TextBlock() { Name = $"tbFill{fill}", Text = "(      )", Visibility = Visibility.Visible };

                                    sp.Children.Add(bdSel);
                                    sp.Children.Add(tbFill);

                                    bdFillList.Add(bdSel);
                                    tbFillList.Add(tbFill);
                                }
                                else
                                {
                                    sp.Children.Add(new Border() { Child = new TextBlock() { Text = c }, VerticalAlignment = VerticalAlignment.Center });
                                }
                            });

                            if (fill == 0)
                            {
                                gdFill0.Children.Add(sp);
                            }
                            else
                            {
                                gdFill1.Children.Add(sp);
                            }
                            sp.MouseLeftButtonUp += WordMouseLeftButtonUp;
                        });
                        tbTopic.Inlines.Add(border);
                    }
                });
            }
            else
            {
                // Blanks become Grids tagged with a running blank index. "\n" segments become line
                // breaks, and any other text becomes a plain inline block.
                var patternList = TopicText.SplitString(patten);
                var tag = 0;
                foreach (var p in patternList)
                {
                    // This test needs underscores on both sides of the bracket, so a bracket
                    // segment without them is shown as text.
                    if (p.IsMatchString(Type == 13 ? @"(_____)" : @"([\(\（]_+.*?_+[\)\）])"))
                    {
                        var grid = new Grid
                        {
                            VerticalAlignment = VerticalAlignment.Top,
                            Margin = new Thickness(4, 0, 4, 0),
                            Cursor = Cursors.Hand,
                            Tag = tag
                        };

                        // For types 12, 13 and 14 the chip Tag is "0". For other types it is the
                        // blank text without "(__" and "__)", so "(__2__)" gives "2" and that
                        // blank shows the options tagged 2.
                        var bdSel = new Border()
                        {
                            Name = $"bdSel{tag}",
                            Background = new SolidColorBrush(CommonExtension.StringToHexStringToColor("#FF00CC66")),
                            VerticalAlignment = VerticalAlignment.Top,
                            CornerRadius = new CornerRadius(20),
                            Padding = new Thickness(24, 8, 24, 0),
                            Margin = new Thickness(0, 0, 0, 8),
                            Visibility = Visibility.Hidden,
                            Height = 38,
                            Tag = new[] { 12, 13, 14 }.Contains(Type) ? "0" : p.Replace("(__", "").Replace("__)", "")
                        };

                        var tbFill = new TextBlock() { Name = $"tbFill{tag}", Text = "(      )", Visibility = Visibility.Visible };

                        grid.Children.Add(bdSel);
                        grid.Children.Add(tbFill);

                        bdFillList.Add(bdSel);
                        tbFillList.Add(tbFill);

                        grid.MouseLeftButtonUp += WordMouseLeftButtonUp;

                        tbTopic.Inlines.Add(grid);

                        tag += 1;
                    }
                    else if (p == "\n")
                    {
                        tbTopic.Inlines.Add(new LineBreak());
                    }
                    else
                    {
                        tbTopic.Inlines.Add(new Border() { Child = new TextBlock() { Text = p }, VerticalAlignment = VerticalAlignment.Center });
                    }
                }
            }

            // The await hands the UI thread back for 50 ms before answers are replayed or the
            // first blank is selected.
            await Task.Delay(TimeSpan.FromMilliseconds(50));

            // Analysis mode replays the stored answers, split by '|' for type 14 and by spaces
            // otherwise. Blank i is selected and the option chip holding word i is passed to
            // FillButtonMouseLeftButtonUp as if it were clicked, which can end in the result
            // colouring and the event.
            if (IsAnswerTopic && !string.IsNullOrEmpty(OptionAnswerInfo))
            {
                OptionAnswerInfo.Split(Type == 14 ? '|' : ' ').ForEach((option, i) =>
                {
                    tbFillList[i].Tag = true;
                    FillButtonMouseLeftButtonUp(wpOp.GetLogicalChildrenByType<TextBlock>(true)?.SingleOrDefault(t => t.Text == option)?.Parent, null);
                });
            }
            else
            {
                // Otherwise the first blank is selected, ready for the first option click.
                WordMouseLeftButtonUp(bdFillList[0].Parent, null);
            }
        }
        #endregion

    }
}
