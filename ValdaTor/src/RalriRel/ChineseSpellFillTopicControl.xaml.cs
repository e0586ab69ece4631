/*
 * Builds a Chinese fill-in-the-blank exercise from a list of topic items, lays out text and input
 * boxes in wpFill, and grades the typed answers. Setting IsCurrentTopic to true, or setting
 * MyFillAnswer to an empty string on a non-answer topic, runs CurrentTopicOp. CurrentTopicOp
 * rebuilds txtList and the layout through SetTopicInfoContent, then calls JudgeResult. JudgeResult
 * also runs on Enter, Tab or Space and on a left mouse-up in the hosting window. It focuses the
 * first empty box until every box is filled, then colors each box, raises FillResultCompleted and
 * detaches the window handler.
 */
using Caliburn.Micro;
using QuaroDor;
using RenraVex;
using ShaneControl.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Windows.UI.Xaml.Media;

namespace RalriRel
{
    public partial class ChineseSpellFillTopicControl : UserControl
    {
        /// <summary>
        /// Input boxes created for the blanks, in layout order. CurrentTopicOp rebuilds it, and its
        /// order drives backspace navigation, the saved-answer fill and the order of the result
        /// list.
        /// </summary>
        List<TextBox> txtList;
        /// <summary>
        /// Window whose left mouse-up triggers grading; it is kept so the handler can be detached
        /// when grading finishes or the topic is rebuilt.
        /// </summary>
        Window view;

        public static readonly DependencyProperty TopicInfoListProperty = DependencyProperty.Register("TopicInfoList", typeof(BindableCollection<TopicDetailDataInfo>), typeof(ChineseSpellFillTopicControl), new PropertyMetadata(null));
        /// <summary>
        /// In answer mode this holds space-separated saved answers, one per box in order.
        /// </summary>
        public static readonly DependencyProperty MyFillAnswerProperty = DependencyProperty.Register("MyFillAnswer", typeof(string), typeof(ChineseSpellFillTopicControl), new PropertyMetadata(null, OnMyFillAnswerChanged));
        public static readonly DependencyProperty IsAnswerTopicProperty = DependencyProperty.Register("IsAnswerTopic", typeof(bool), typeof(ChineseSpellFillTopicControl), new PropertyMetadata(false));
        public static readonly DependencyProperty IsCurrentTopicProperty = DependencyProperty.Register("IsCurrentTopic", typeof(bool), typeof(ChineseSpellFillTopicControl), new PropertyMetadata(false, OnIsCurrentTopicChanged));

        public ChineseSpellFillTopicControl()
        {
            InitializeComponent();
        }

        public bool IsCurrentTopic { get => (bool)GetValue(IsCurrentTopicProperty); set => SetValue(IsCurrentTopicProperty, value); }

        public bool IsAnswerTopic { get => (bool)GetValue(IsAnswerTopicProperty); set => SetValue(IsAnswerTopicProperty, value); }

        public string? MyFillAnswer { get => (string?)GetValue(MyFillAnswerProperty); set => SetValue(MyFillAnswerProperty, value); }

        public BindableCollection<TopicDetailDataInfo>? TopicInfoList { get => (BindableCollection<TopicDetailDataInfo>?)GetValue(TopicInfoListProperty); set => SetValue(TopicInfoListProperty, value); }

        static async void OnMyFillAnswerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ChineseSpellFillTopicControl control)
            {
                // A null value fails this pattern, so only an empty string resets the topic; a
                // non-empty value does nothing here.
                if ((e.NewValue as string) is string data)
                {
                    if (string.IsNullOrEmpty(data))
                    {
                        // On an answer topic an empty answer changes nothing. Otherwise the mask
                        // is hidden and the layout is rebuilt with empty boxes, because answer
                        // stays null in SetTopicInfoContent.
                        if (!control.IsAnswerTopic)
                        {
                            control.gdMask.Visibility = Visibility.Hidden;
                            await control.CurrentTopicOp();
                        }
                    }
                }
            }
        }

        static async void OnIsCurrentTopicChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ChineseSpellFillTopicControl control)
            {
                // Only the change to true rebuilds; becoming false leaves the layout and any
                // results as they are.
                if (e.NewValue is bool isCurrent && isCurrent)
                {
                    await control.CurrentTopicOp();
                }
            }
        }

        public event EventHandler<FillResultEventArgs> FillResultCompleted;

        /// <summary>
        /// CurrentTopicOp attaches this to the hosting window, so a mouse-up anywhere in the window
        /// attempts grading.
        /// </summary>
        void ViewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            JudgeResult();
        }

        void TopicKeyDown(object sender, KeyEventArgs e)
        {
            // Only these keys are intercepted; every other key reaches the text box unchanged.
            var keys = new List<Key> { Key.Back, Key.Enter, Key.Tab, Key.Space };
            if (keys.Contains(e.Key))
            {
                if (Key.Back == e.Key)
                {
                    // Backspace in an empty box moves focus to the box just before the first empty
                    // one. Example: with boxes ["a","b","",""] and the caret in the third, index
                    // is 2 and box 1 gets focus. If the current box has text, or no earlier box
                    // exists (index 0, or -1 when none is empty), the method returns before
                    // e.Handled is set, so the text box handles the key itself.
                    var index = txtList.FindIndex(p => string.IsNullOrEmpty(p.Text));
                    if (!string.IsNullOrEmpty((sender as TextBox)!.Text) || (index = index - 1) < 0)
                        return;
                    txtList[index].Focus();
                }
                else if (Key.Enter == e.Key || Key.Tab == e.Key || Key.Space == e.Key)
                {
                    JudgeResult();
                }
                // Marking the key handled stops it from being processed further, so Space is not
                // typed and Tab does not move focus.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Grades only when every box has text. Otherwise it focuses the first empty box and stops,
        /// leaving the mask hidden and the window handler attached.
        /// </summary>
        void JudgeResult()
        {
            var txt = txtList.FirstOrDefault(p => string.IsNullOrEmpty(p.Text));
            if (txt != null)
            {
                txt.Focus();
                return;
            }
            // The mask covers the boxes and keyboard focus is removed once grading starts.
            gdMask.Visibility = Visibility.Visible;
            Keyboard.ClearFocus();
            List<(string title, string myAnswer, bool isRightSelect)> answerResult = new();
            txtList.ForEach(p =>
            {
                // A box is right when its trimmed text equals its trimmed Tag, the expected answer
                // set in SetTopicInfoContent; string == is an ordinal, case-sensitive comparison.
                // Right boxes turn green and wrong ones red.
                var result = p.Text.Trim() == p.Tag.ToString()!.Trim();
                p.Foreground = new SolidColorBrush(CommonExtension.StringToHexStringToColor(result ? "#FF00D47A" : "#FFFF3300"));

                // Each tuple is (expected, typed, right), in txtList order.
                answerResult.Add((p.Tag.ToString()!.Trim(), p.Text.Trim(), result));
            });

            // With no boxes at all, FirstOrDefault finds nothing, so grading proceeds and the
            // event carries an empty list.
            FillResultCompleted?.Invoke(this, new(answerResult));

            // Detaching stops later clicks from raising FillResultCompleted again until
            // CurrentTopicOp attaches the handler anew.
            if (view != null)
            {
                view.MouseLeftButtonUp -= ViewMouseLeftButtonUp;
            }
        }

        /// <summary>
        /// Appends controls to wpFill and boxes to txtList for every topic item, so CurrentTopicOp
        /// must clear both first. Items with KindType 1 are split on '|' into segments; all other
        /// items are split into tokens with a regular expression.
        /// </summary>
        void SetTopicInfoContent()
        {
            if (TopicInfoList?.Count > 0)
            {
                string[]? answer = null;
                // Saved answers are handed out by txtList.Count, so they run across all items in
                // order. Example: "ni hao" fills the first box with "ni" and the second with
                // "hao"; any further boxes stay empty.
                if (IsAnswerTopic && !string.IsNullOrEmpty(MyFillAnswer))
                    answer = MyFillAnswer.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                foreach (var item in TopicInfoList)
                {
                    if (item.KindType == 1)
                    {
                        // A 720-wide row holding the item's pinyin as a centered green label above
                        // its segments.
                        Grid pinYingGrid = new() { Width = 720d };
                        pinYingGrid.Children.Add(new Border
                        {
                            Background = new SolidColorBrush(CommonExtension.StringToHexStringToColor("#1A00CC66")),
                            Child = new TextBlock { Text = item.PinYinInfo!.PinYin, FontSize = 24d, Foreground = new SolidColorBrush(CommonExtension.StringToHexStringToColor("#FF0BA95C")), FontWeight = FontWeights.SemiBold, TextAlignment = TextAlignment.Center },
                            HorizontalAlignment = HorizontalAlignment.Center,
                            CornerRadius = new CornerRadius(4d),
                            Width = 100d,
                            Padding = new Thickness(0d, 3d, 0d, 3d),
                            Margin = new Thickness(0d, 10d, 0d, 10d)
                        });
                        wpFill.Children.Add(pinYingGrid);

                        // Each "(_____)" is first reduced to a single '_'. Each '|' piece of the
                        // title then becomes a bordered segment, matched by position to the '|'
                        // pieces of Answer.
                        var texts = item.TitleInfo!.Title!.Replace("(_____)", "_").Split('|', StringSplitOptions.RemoveEmptyEntries);
                        var answers = item.Answer!.Split('|', StringSplitOptions.RemoveEmptyEntries);
                        var index = 0;
                        foreach (var text in texts)
                        {
                            var stackPanel = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Center };
                            // Segments longer than two characters get the wider border.
                            var border = new Border { Width = text.Length > 2 ? 342d : 162d, Child = stackPanel, Margin = new(9d, 8d, 9d, 8d) };

                            // Splitting with None keeps empty pieces. Each empty piece becomes an
                            // input box and each non-empty piece a text block; for example, "_ab"
                            // gives ["", "ab"], a box followed by the text "ab".
                            var splitTexts = text.Split('_', StringSplitOptions.None);
                            for (int i = 0; i < splitTexts.Length; i++)
                            {
                                if (string.IsNullOrEmpty(splitTexts[i]))
                                {
                                    var grid = Resources["DictateDataTemplate"] as DataTemplate;
                                    var dataGrid = grid!.LoadContent() as Grid;
                                    dataGrid!.Width = 52d;
                                    dataGrid.Margin = index == 0 ? new Thickness(8d, 10d, 8d, 10d) : new Thickness(8d, 10d, 8d, 10d);
                                    var txtWord = dataGrid.FindName("txtWord") as TextBox;
                                    (dataGrid.FindName("txtPY") as TextBlock)!.Text = splitTexts[i];
                                    // When answer is null, the lifted comparison is false, so the
                                    // box starts empty.
                                    txtWord!.Text = txtList.Count < answer?.Length ? answer[txtList.Count] : null;
                                    // index counts segments, so every box in this segment takes
                                    // answers[index]. MaxLength caps input at that answer's
                                    // length.
                                    txtWord.MaxLength = answers[index].Length;
                                    txtWord.Tag = answers[index];
                                    txtWord.Name = $"txt{index}";
                                    stackPanel.Children.Add(dataGrid);
                                    txtList.Add(txtWord);
                                }
                                else
                                {
                                    // Each line break is doubled, leaving a blank line between
                                    // lines of text.
                                    stackPanel.Children.Add(new TextBlock { Text = splitTexts[i].Replace("\n", "\n\n"), FontSize = 18d, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Bottom, Margin = new Thickness(8d, 0d, 8d, 12d) });
                                }
                            }

                            wpFill.Children.Add(border);
                            index++;
                        }
                    }
                    else
                    {
                        // Tokens matching the letter pattern, which spans a to z plus the range à
                        // to ǜ, become boxes labelled with that token; any other token becomes a
                        // text block.
                        var splitTexts = Common.SplitString(item.TitleInfo!.Title!, "((?is)[a-zà-ǜ]+)|_|([一-龥])| ").ToArray();
                        var answers = item.Answer!.Split('|', StringSplitOptions.RemoveEmptyEntries);

                        var stackPanel = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Center };
                        // All tokens of this item share one border, which is wider when there are
                        // more than two tokens.
                        var border = new Border { Width = splitTexts.Length > 2 ? 342d : 162d, Child = stackPanel, Margin = new(9d, 8d, 9d, 8d) };
                        // Here index counts boxes only, so the n-th matching token takes the n-th
                        // '|' answer.
                        var index = 0;

                        for (int i = 0; i < splitTexts.Length; i++)
                        {
                            if (Common.IsMatchString(splitTexts[i], "(?is)[a-zà-ǜ]+"))
                            {
                                var grid = Resources["DictateDataTemplate"] as DataTemplate;
                                var dataGrid = grid!.LoadContent() as Grid;
                                dataGrid!.Width = 52d;
                                // Only a box that is the first token gets side margins; later
                                // boxes sit flush against their neighbours.
                                dataGrid.Margin = i == 0 ? new Thickness(8d, 10d, 8d, 10d) : new Thickness(0d, 10d, 0d, 10d);
                                var txtWord = dataGrid.FindName("txtWord") as TextBox;
                                (dataGrid.FindName("txtPY") as TextBlock)!.Text = splitTexts[i];
                                txtWord!.Text = txtList.Count < answer?.Length ? answer[txtList.Count] : null;

                                // Tokens longer than four letters widen the box from 52 to 55.
                                if (splitTexts[i].Length > 4)
                                {
                                    dataGrid.Width = 55;
                                }
                                txtWord.MaxLength = answers[index].Length;
                                txtWord.Tag = answers[index];
                                txtWord.Name = $"txt{index}";
                                stackPanel.Children.Add(dataGrid);
                                txtList.Add(txtWord);
                                index++;
                            }
                            else
                            {
                                stackPanel.Children.Add(new TextBlock { Text = splitTexts[i].Replace("\n", "\n\n"), FontSize = 18d, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = System.Windows.VerticalAlignment.Bottom, Margin = new Thickness(8d, 0d, 8d, 12d) });
                            }
                        }

                        wpFill.Children.Add(border);
                    }
                }
            }
        }

        /// <summary>
        /// Runs the steps in order: reset state, wait 50 ms, build, force layout, re-attach the
        /// window handler, wait 150 ms, then grade. Because JudgeResult focuses the first empty
        /// box, a fresh topic ends with its first box focused. An answer topic whose saved answers
        /// fill every box is graded at once.
        /// </summary>
        async Task CurrentTopicOp()
        {
            txtList = new List<TextBox>();
            wpFill.Children.Clear();
            await Task.Delay(50);
            SetTopicInfoContent();
            UpdateLayout();
            Keyboard.ClearFocus();

            if (view != null)
            {
                // Removing the old handler first keeps repeated rebuilds from stacking
                // subscriptions on one window.
                view.MouseLeftButtonUp -= ViewMouseLeftButtonUp;
            }
            // The handler is attached only when GetParentByType returns a Window; otherwise view
            // stays null and only keys trigger grading.
            if ((view = this.GetParentByType<Window>("")) != null)
            {
                view.MouseLeftButtonUp += ViewMouseLeftButtonUp;
            }

            await Task.Delay(150);

            JudgeResult();
        }
    }
}
