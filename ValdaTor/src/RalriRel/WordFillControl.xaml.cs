/*
 * Builds and grades a fill-in-the-blank exercise inside a WPF control, in one of two layouts
 * chosen by IsSentenceFill. In sentence dictation, each blank word is a RichTextBox colored
 * character by character as it is typed. Otherwise, the '_' marks of a topic text become inline
 * TextBoxes. The first Loaded, or IsCurrentTopic turning true after it, runs CurrentTopicOp: it
 * rebuilds the blank lists through SetTopicInfo and SetFillControl, hooks left-button release on
 * the host window, and calls JudgeResult. JudgeResult sits behind Enter, Tab, Space, window clicks
 * and completed words: it focuses the first empty blank, or once none is empty it grades all
 * blanks and raises FillResultCompleted with (answer, typed, correct) tuples.
 */
using QuaroDor;
using RenraVex;
using RaldaVel;
using ShaneControl.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Windows.UI.Xaml.Media;

namespace RalriRel
{
    /// <summary>
    /// 填空题控件
    /// </summary>
    public partial class WordFillControl
    {
        #region 依赖属性
        /// <summary>
        /// 是否为句子听写
        /// </summary>
        public static readonly DependencyProperty IsSentenceFillProperty = DependencyProperty.Register("IsSentenceFill", typeof(bool), typeof(WordFillControl), new PropertyMetadata(false));

        public bool IsSentenceFill
        {
            get { return (bool)GetValue(IsSentenceFillProperty); }
            set { SetValue(IsSentenceFillProperty, value); }
        }

        /// <summary>
        /// 填空题题目
        /// </summary>
        public static readonly DependencyProperty FillTopicInfoProperty = DependencyProperty.Register("FillTopicInfo", typeof(string), typeof(WordFillControl), new PropertyMetadata(default(string)));

        /// <summary>
        /// In the non-sentence layout each '_' marks a blank; SetTopicInfo writes space padding
        /// back into this property, and type 9 grading splits it on newlines. In sentence layout it
        /// is split into words on spaces.
        /// </summary>
        public string FillTopicInfo
        {
            get { return (string)GetValue(FillTopicInfoProperty); }
            set { SetValue(FillTopicInfoProperty, value); }
        }

        /// <summary>
        /// 真实答案
        /// </summary>
        public static readonly DependencyProperty FillAnswerProperty = DependencyProperty.Register("FillAnswer", typeof(string), typeof(WordFillControl), new PropertyMetadata(default(string)));

        /// <summary>
        /// Split on spaces and matched to blanks by position, so each blank's answer is one
        /// space-free token. Sentence layout builds nothing while it is empty; when it equals
        /// FillTopicInfo, every word passing ValidateEnglishLetter becomes a blank.
        /// </summary>
        public string FillAnswer
        {
            get { return (string)GetValue(FillAnswerProperty); }
            set { SetValue(FillAnswerProperty, value); }
        }

        /// <summary>
        /// 填空题提示
        /// </summary>
        public static readonly DependencyProperty FillPromptInfoProperty = DependencyProperty.Register("FillPromptInfo", typeof(string), typeof(WordFillControl), new PropertyMetadata(default(string)));

        /// <summary>
        /// FillPromptClick treats '|' like a space and shows the token at the index of the last
        /// focused sentence blank.
        /// </summary>
        public string FillPromptInfo
        {
            get { return (string)GetValue(FillPromptInfoProperty); }
            set { SetValue(FillPromptInfoProperty, value); }
        }

        /// <summary>
        /// 题目类型
        /// </summary>
        public static readonly DependencyProperty FillTopicTypeProperty = DependencyProperty.Register("FillTopicType", typeof(Int32), typeof(WordFillControl), new PropertyMetadata(0));

        /// <summary>
        /// Only the values 9 and 40 change behavior here: 40 restricts keys and adds a grid margin,
        /// 9 grades the blanks line by line.
        /// </summary>
        public int FillTopicType
        {
            get { return (int)GetValue(FillTopicTypeProperty); }
            set { SetValue(FillTopicTypeProperty, value); }
        }

        /// <summary>
        /// 是否当前题目(初始化时)
        /// </summary>
        public static readonly DependencyProperty IsCurrentTopicProperty = DependencyProperty.Register("IsCurrentTopic", typeof(bool), typeof(WordFillControl), new PropertyMetadata(false, OnIsCurrentTopicChanged));

        /// <summary>
        /// Rebuilds only after the first Loaded has run (isFirst false); changes arriving earlier
        /// are handled once by WordFillControlLoaded.
        /// </summary>
        private async static void OnIsCurrentTopicChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is WordFillControl fillControl && !fillControl.isFirst && e.NewValue is bool isAns && isAns)
            {
                await fillControl.CurrentTopicOp();
            }
            else if (d is WordFillControl control && control.view != null && e.NewValue is bool cur && !cur)
            {
                // A topic that stops being current no longer runs JudgeResult on window clicks.
                control.view.MouseLeftButtonUp -= control.ViewMouseLeftButtonUp;
            }
        }

        public bool IsCurrentTopic
        {
            get { return (bool)GetValue(IsCurrentTopicProperty); }
            set { SetValue(IsCurrentTopicProperty, value); }
        }

        /// <summary>
        /// 是否回答题目(初始化时)
        /// </summary>
        public static readonly DependencyProperty IsAnswerTopicProperty = DependencyProperty.Register("IsAnswerTopic", typeof(bool), typeof(WordFillControl), new PropertyMetadata(false));

        /// <summary>
        /// When true, SetTopicInfo prefills the blanks from the space-separated MyFillAnswer; when
        /// false the saved answer is ignored.
        /// </summary>
        public bool IsAnswerTopic
        {
            get { return (bool)GetValue(IsAnswerTopicProperty); }
            set { SetValue(IsAnswerTopicProperty, value); }
        }

        /// <summary>
        /// 学员回复的结果
        /// </summary>
        public static readonly DependencyProperty MyFillAnswerProperty = DependencyProperty.Register("MyFillAnswer", typeof(string), typeof(WordFillControl), new PropertyMetadata(null, OnMyFillAnswerChanged));

        private async static void OnMyFillAnswerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Clearing the saved answer of an unanswered topic after the first load resets it: the
            // grading mask is hidden, the sentence items are cleared and CurrentTopicOp rebuilds
            // and refocuses. Non-empty values and answered topics change nothing here.
            if (d is WordFillControl fillControl && !fillControl.isFirst && !fillControl.IsAnswerTopic && string.IsNullOrEmpty(e.NewValue as string))
            {
                fillControl.gdMask.Visibility = Visibility.Collapsed;
                fillControl.icDictate.Items.Clear();
                await fillControl.CurrentTopicOp();
            }
        }

        public string MyFillAnswer
        {
            get { return (string)GetValue(MyFillAnswerProperty); }
            set { SetValue(MyFillAnswerProperty, value); }
        }

        /// <summary>
        /// 是否区分大小写
        /// </summary>
        public static readonly DependencyProperty IsMatchCaseProperty = DependencyProperty.Register("IsMatchCase", typeof(bool), typeof(WordFillControl), new PropertyMetadata(true));

        /// <summary>
        /// Defaults to true. It drives sentence-layout coloring, the completed-word check and
        /// sentence grading; non-sentence grading always compares exactly.
        /// </summary>
        public bool IsMatchCase
        {
            get { return (bool)GetValue(IsMatchCaseProperty); }
            set { SetValue(IsMatchCaseProperty, value); }
        }

        /// <summary>
        /// 是否显示音标提示
        /// </summary>
        public static readonly DependencyProperty ShowFillPromptVisibilityProperty = DependencyProperty.Register("ShowFillPromptVisibility", typeof(System.Windows.Visibility), typeof(WordFillControl), new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// Besides the prompt button, Visible makes sentence layout number the blanks and, after
        /// grading, show wrong-word markers and shift words up by 14.
        /// </summary>
        public System.Windows.Visibility ShowFillPromptVisibility
        {
            get { return (System.Windows.Visibility)GetValue(ShowFillPromptVisibilityProperty); }
            set { SetValue(ShowFillPromptVisibilityProperty, value); }
        }

        /// <summary>
        /// 是否显示中文大意
        /// </summary>
        public static readonly DependencyProperty ShowFillDescVisibilityProperty = DependencyProperty.Register("ShowFillDescVisibility", typeof(System.Windows.Visibility), typeof(WordFillControl), new PropertyMetadata(Visibility.Visible));

        public System.Windows.Visibility ShowFillDescVisibility
        {
            get { return (System.Windows.Visibility)GetValue(ShowFillDescVisibilityProperty); }
            set { SetValue(ShowFillDescVisibilityProperty, value); }
        }

        /// <summary>
        /// 题目中图片列表
        /// </summary>
        public static readonly DependencyProperty TopicImageListProperty = DependencyProperty.Register("TopicImageList", typeof(IEnumerable<TopicImageInfo>), typeof(WordFillControl), new PropertyMetadata(null));

        /// <summary>
        /// Consumed in order by the [img] markers of the non-sentence topic: the n-th marker shows
        /// the n-th entry, at most 350 wide.
        /// </summary>
        public IEnumerable<TopicImageInfo> TopicImageList
        {
            get { return (IEnumerable<TopicImageInfo>)GetValue(TopicImageListProperty); }
            set { SetValue(TopicImageListProperty, value); }
        }

        #endregion

        #region 事件
        /// <summary>
        /// Host window whose left-button release runs JudgeResult; set in CurrentTopicOp and
        /// unhooked on unload, after grading and when the topic stops being current.
        /// </summary>
        private Window view;
        private bool isCapsToggle;
        public event EventHandler<FillResultEventArgs> FillResultCompleted;
        public event EventHandler FillPromptClicked;
        public event EventHandler FillDescClicked;

        private void FillDescClick(object sender, RoutedEventArgs e) => this.FillDescClicked?.Invoke(sender, EventArgs.Empty);

        private void FillPromptClick(object sender, RoutedEventArgs e)
        {
            // The popup appears only after a sentence blank has had focus (rtxCIndex set) and
            // prompt text exists; FillPromptClicked is raised either way.
            if (rtxCIndex > -1 && rtxList?.Count > 0 && !string.IsNullOrEmpty(FillPromptInfo))
            {
                var prompts = FillPromptInfo.Replace("|", " ").Trim().Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                tbPrompt.Text = prompts[rtxCIndex];
                this.canvasPrompt.Visibility = Visibility.Visible;
                // Forces layout so rpPrompt reports the ActualWidth and ActualHeight used for
                // placement below.
                this.UpdateLayout();
                var point = rtxList[rtxCIndex].TransformToVisual(this).Transform(new Point());
                var rect = new Rect(point, new Size(rtxList[rtxCIndex].ActualWidth, rtxList[rtxCIndex].ActualHeight));
                // Centers the popup over the blank with its bottom on the blank's top. Example:
                // blank at left 100, width 60, popup width 80 gives left 100 + 30 - 40 = 90.
                double middleTopic = rect.Width / 2, middleDist = rpPrompt.ActualWidth / 2;

                Canvas.SetLeft(rpPrompt, rect.Left + middleTopic - middleDist);
                Canvas.SetTop(rpPrompt, rect.Top - rpPrompt.ActualHeight);
            }
            this.FillPromptClicked?.Invoke(sender, EventArgs.Empty);
        }

        /// <summary>
        /// Any left-button release on the window advances to the next empty blank or grades.
        /// </summary>
        private void ViewMouseLeftButtonUp(object sender, MouseButtonEventArgs e) => JudgeResult();

        /// <summary>
        /// Index in rtxList of the last focused sentence blank, -1 until one gets focus; chooses
        /// which prompt token is shown.
        /// </summary>
        private int rtxCIndex = -1;
        /// <summary>
        /// Runs for every sentence blank when any of them gets focus, and from JudgeResult before
        /// grading, to keep an orange '-' marker on unfinished words. The focused box loses its
        /// marker so typing continues after the real text; every other visible box whose text
        /// length differs from its answer gains one.
        /// </summary>
        private void TopicGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            this.canvasPrompt.Visibility = Visibility.Collapsed;
            if (rtxList?.Count > 0)
            {
                var rtx = sender as RichTextBox;
                var num = 0;
                foreach (var item in rtxList)
                {
                    // Blanks are matched by Name, which SetFillControl sets to rtxt plus the blank
                    // index.
                    if (item.Name == rtx.Name)
                    {
                        rtxCIndex = num;
                    }
                    var str = GetRichTextBoxText(item);
                    if (!string.IsNullOrEmpty(str))
                    {
                        // Runs can only be added to a Paragraph, so one is inserted at the start
                        // when the first block is not one.
                        if (!(item.Document.Blocks.FirstOrDefault() is Paragraph paragraph))
                        {
                            paragraph = new Paragraph();
                            item.Document.Blocks.InsertBefore(item.Document.Blocks.FirstOrDefault(), paragraph);
                        }
                        // Example: answer 'cat' with 'ca' typed shows 'ca-' while unfocused; when
                        // the box is focused again its last inline, the marker Run, is removed.
                        if (str.LastOrDefault() == '-' && item.IsFocused)
                        {
                            paragraph.Inlines.Remove(paragraph.Inlines.LastOrDefault());
                        }
                        else if (str.LastOrDefault() != '-' && item.Visibility == Visibility.Visible && str.Length != tbList[num].Text.Length)
                        {
                            // tbList[num] holds the answer word, so its length is the target
                            // length.
                            paragraph.Inlines.Add(new Run
                            {
                                Text = "-",
                                Foreground = new SolidColorBrush(ShaneControl.Common.CommonExtension.StringToHexStringToColor("#FFFF9900"))
                            });
                        }
                    }
                    num++;
                }
            }
        }

        /// <summary>
        /// Back, Enter, Tab and Space are taken over and marked handled at the end. Branches that
        /// return early skip that, so Back then deletes a character as usual.
        /// </summary>
        private void TopicKeyDown(object sender, KeyEventArgs e)
        {
            var searchKeys = new List<Key>() { Key.Back, Key.Enter, Key.Tab, Key.Space };
            if (searchKeys.Contains(e.Key))
            {
                if (e.Key == Key.Back)
                {
                    if (IsSentenceFill)
                    {
                        // A focused sentence blank that still has text keeps the normal Back; only
                        // an empty one moves focus back one blank, stopping at the first.
                        var index = rtxList.FindIndex(p => p.IsFocused); if (index > -1 && !string.IsNullOrEmpty(GetRichTextBoxText(rtxList[index]))) { return; }
                        // With no focused blank the index is -1, so the first blank gets focus.
                        var rtx = rtxList[index - 1 < 0 ? 0 : --index]; rtx.Focus();
                    }
                    else
                    {
                        switch (FillTopicType)
                        {
                            case 40:
                                if (string.IsNullOrEmpty((sender as TextBox).Text))
                                {
                                    // Type 40, from an empty box: focus goes to the box before the
                                    // first empty one, or to the first box when that index would
                                    // drop below zero.
                                    var index = txtList.FindIndex(p => string.IsNullOrEmpty(p.Text)); if ((index = --index) < 0) { index = 0; }
                                    txtList[index].Focus();
                                }
                                return;
                            default:
                                var i = txtList.FindIndex(p => string.IsNullOrEmpty(p.Text));
                                // Other types keep the normal Back in a non-empty box, or when the
                                // first empty box is box 0. Example: box 0 filled, boxes 1 and 2
                                // empty, Back in box 1 gives i = 1 and focus moves to box 0.
                                if (!string.IsNullOrEmpty((sender as TextBox).Text) || (i = --i) < 0) { return; }
                                txtList[i].Focus();
                                break;
                        }
                    }
                }
                else if (Key.Enter == e.Key || Key.Tab == e.Key || Key.Space == e.Key)
                {
                    // These keys never insert text; they move to the next empty blank or grade
                    // when none is left.
                    this.JudgeResult();
                }
                e.Handled = true;
            }
            else if (new[] { Key.Capital, Key.CapsLock }.Contains(e.Key))
            {
                isCapsToggle = Keyboard.IsKeyToggled(Key.Capital) || Keyboard.IsKeyToggled(Key.CapsLock);
            }
            else
            {
                if (FillTopicType == 40)
                {
                    // Type 40 accepts only top-row and keypad digits, period, decimal point, minus
                    // and subtract; any other key is swallowed.
                    if ((e.Key < Key.D0 || e.Key > Key.D9) &&
                        (e.Key < Key.NumPad0 || e.Key > Key.NumPad9) &&
                        e.Key != Key.OemPeriod && e.Key != Key.Decimal && e.Key != Key.OemMinus && e.Key != Key.Subtract) { e.Handled = true; return; }
                }
                if (FillTopicType == 40)
                {
                    // Shift blocks even the allowed keys, so the symbols on the digit keys cannot
                    // be typed.
                    if (Keyboard.Modifiers == ModifierKeys.Shift) { e.Handled = true; return; }
                }
            }
        }

        /// <summary>
        /// In sentence layout every typed character is added here as its own colored Run; setting
        /// e.Handled keeps the RichTextBox from inserting the text itself.
        /// </summary>
        private void TopicTextInput(object sender, TextCompositionEventArgs e)
        {
            if (IsSentenceFill)
            {
                if (sender is RichTextBox rtx)
                {
                    var str = GetRichTextBoxText(rtx);
                    if (!(rtx.Document.Blocks.FirstOrDefault() is Paragraph paragraph))
                    {
                        paragraph = new Paragraph();
                        rtx.Document.Blocks.InsertBefore(rtx.Document.Blocks.FirstOrDefault(), paragraph);
                    }
                    // A character is accepted only while the typed length is below the answer
                    // length held in Tag; input longer than one character fails TryParse and is
                    // dropped.
                    if (char.TryParse(e.Text, out var c) && str.Length < rtx.Tag.ToString().Length)
                    {
                        // Blue when it equals the answer character at the same position, red
                        // otherwise; with IsMatchCase off the answer is lowercased first. Example:
                        // answer 'Cat' with case on, typing 'c' gives red.
                        paragraph.Inlines.Add(new Run
                        {
                            Text = c.ToString(),
                            Foreground = new SolidColorBrush(ShaneControl.Common.CommonExtension.StringToHexStringToColor(c == (IsMatchCase ? (rtx.Tag.ToString()) : (rtx.Tag.ToString().ToLower()))[str.Length] ? "#FF1E78FF" : "#FFFF3300"))
                        });
                        // Moves the caret to the end so the next Run follows this one.
                        rtx.CaretPosition = rtx.Document.ContentEnd;
                    }
                    str = GetRichTextBoxText(rtx);
                    if (str.Length >= rtx.Tag.ToString().Length)
                    {
                        var num = rtxList.FindIndex(p => p.Name == rtx.Name);
                        // Once the word reaches full length and equals the answer, the
                        // correct-word TextBlock is shown, the box collapses and JudgeResult moves
                        // on or grades.
                        if (num > -1 && (IsMatchCase ? tbList[num].Text == str : tbList[num].Text.ToLower() == str.ToLower()))
                        {
                            this.tbList[num].Opacity = 1;
                            rtx.Visibility = Visibility.Collapsed;
                            this.JudgeResult();
                        }
                    }
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Detaches from the host window so its clicks stop calling into an unloaded control.
        /// </summary>
        private void WordFillControlUnloaded(object sender, RoutedEventArgs e)
        {
            if (this.view != null)
            {
                this.view.MouseLeftButtonUp -= ViewMouseLeftButtonUp;
            }
        }

        /// <summary>
        /// Binds the button visibilities to this control's properties and hooks their clicks.
        /// </summary>
        private async void WordFillControlLoaded(object sender, RoutedEventArgs e)
        {
            this.scbtnPrompt.SetBinding(UIElement.VisibilityProperty, new Binding { Source = this, Path = new PropertyPath(nameof(this.ShowFillPromptVisibility)) });
            this.scbtnDesc.SetBinding(UIElement.VisibilityProperty, new Binding { Source = this, Path = new PropertyPath(nameof(this.ShowFillDescVisibility)) });
            this.scbtnPrompt.Click += FillPromptClick;
            this.scbtnDesc.Click += FillDescClick;
            // A topic already current at first load is built here; afterwards isFirst is false and
            // the property callbacks handle rebuilds.
            if (isFirst && IsCurrentTopic) await this.CurrentTopicOp();
            isFirst = false;
        }
        #endregion

        #region 方法
        /// <summary>
        /// Non-sentence blanks in topic order; each Tag is the expected answer.
        /// </summary>
        private List<TextBox> txtList;
        /// <summary>
        /// Sentence blanks in order; Tag holds the answer word, Name is rtxt plus the index.
        /// </summary>
        private List<RichTextBox> rtxList;
        /// <summary>
        /// Sentence words that are not blanks; given the same margin shift as blanks after grading.
        /// </summary>
        private List<TextBlock> tbDefList;
        /// <summary>
        /// Correct-word TextBlocks, parallel to rtxList by index; their Text is compared with what
        /// was typed.
        /// </summary>
        private List<TextBlock> tbList;
        /// <summary>
        /// True until the first Loaded finishes; the property callbacks do nothing while it is set.
        /// </summary>
        private bool isFirst = true;
        public WordFillControl()
        {
            InitializeComponent();
            Loaded += WordFillControlLoaded;
            Unloaded += WordFillControlUnloaded;
        }

        /// <summary>
        /// Prefills a sentence blank with a saved answer, one Run per character colored like live
        /// typing, then appends the orange '-' marker when the lengths differ. Does nothing when
        /// either string is null or empty.
        /// </summary>
        private void SetRichTextBoxText(RichTextBox rtx, string ans, string myAns)
        {
            if (rtx != null && !string.IsNullOrEmpty(ans) && !string.IsNullOrEmpty(myAns))
            {
                if (!(rtx.Document.Blocks.FirstOrDefault() is Paragraph paragraph))
                {
                    paragraph = new Paragraph();
                    rtx.Document.Blocks.InsertBefore(rtx.Document.Blocks.FirstOrDefault(), paragraph);
                }
                for (int i = 0; i < myAns.Length; i++)
                {
                    paragraph.Inlines.Add(new Run
                    {
                        Text = myAns[i].ToString(),
                        Foreground = new SolidColorBrush(ShaneControl.Common.CommonExtension.StringToHexStringToColor((myAns[i].ToString()) == (IsMatchCase ? ans[i].ToString() : ans[i].ToString().ToLower()) ? "#FF1E78FF" : "#FFFF3300"))
                    });
                }
                if (ans.Length != myAns.Length)
                {
                    paragraph.Inlines.Add(new Run
                    {
                        Text = "-",
                        Foreground = new SolidColorBrush(ShaneControl.Common.CommonExtension.StringToHexStringToColor("#FFFF9900"))
                    });
                }
            }
        }

        private string GetRichTextBoxText(RichTextBox rtx)
        {
            if (rtx != null)
            {
                var textRange = new TextRange(rtx.Document.ContentStart, rtx.Document.ContentEnd);
                // Covers the whole document and trims, so the paragraph's trailing line break is
                // not counted; a null box gives an empty string.
                return textRange.Text.Trim();
            }
            return "";
        }

        /// <summary>
        /// Shared advance-or-grade step: while any blank is empty it only moves focus there;
        /// grading happens only once every blank has text.
        /// </summary>
        private async void JudgeResult()
        {
            if (IsSentenceFill)
            {
                var rtxt = this.rtxList.FirstOrDefault(p => string.IsNullOrEmpty(GetRichTextBoxText(p)));
                if (rtxt != null)
                {
                    // The first empty sentence blank gets focus after 400 ms.
                    await Task.Delay(400);
                    rtxt.Focus();
                }
                else
                {
                    // Adds the '-' marker to every unfinished word before locking the boxes;
                    // passing the last box also leaves rtxCIndex on it.
                    TopicGotKeyboardFocus(rtxList.LastOrDefault(), null);
                    // The mask covers the blanks so graded input cannot be changed.
                    this.gdMask.Visibility = Visibility.Visible; Keyboard.ClearFocus();
                    var FillResult = new List<(string, string, bool)>();
                    this.rtxList.ForEach((p, i) =>
                    {
                        // The trailing "-" length marker is stripped before comparing. This
                        // comparison follows IsMatchCase.
                        var myAns = GetRichTextBoxText(p)?.Trim('-');
                        var ans = p.Tag.ToString().Trim();
                        var isRight = IsMatchCase ? myAns == ans : string.Equals(myAns, ans, StringComparison.OrdinalIgnoreCase);
                        FillResult.Add((ans, myAns, isRight));
                        if (this.ShowFillPromptVisibility == Visibility.Visible)
                        {
                            // With prompts visible, a wrong word shows its bdWordNo marker and
                            // returns early, skipping the margin shift; right words move up by 14.
                            if ((p.Parent as Grid)?.FindName("bdWordNo") is Border bdWordNo && !isRight)
                            {
                                bdWordNo.Visibility = Visibility.Visible;
                                return;
                            }
                        }
                        if (this.ShowFillPromptVisibility == Visibility.Visible)
                        {
                            this.tbList[i].Margin = new Thickness(0, -14, 0, 0);
                        }
                    });
                    if (this.ShowFillPromptVisibility == Visibility.Visible)
                    {
                        // Non-blank words get the same shift as the right words, so the line stays
                        // aligned.
                        this.tbDefList?.ForEach(p =>
                        {
                            p.VerticalAlignment = VerticalAlignment.Center;
                            p.Margin = new Thickness(0, -14, 0, 0);
                        });
                    }
                    //委托
                    this.FillResultCompleted?.Invoke(this, new FillResultEventArgs(FillResult));
                    // Grading is finished; window clicks stop calling JudgeResult until
                    // CurrentTopicOp hooks them again.
                    if (this.view != null)
                    {
                        this.view.MouseLeftButtonUp -= ViewMouseLeftButtonUp;
                    }
                }
            }
            else
            {
                // Non-sentence layout: focus the first box with no text; a box holding only a
                // space counts as filled.
                var tbox = this.txtList.FirstOrDefault(p => string.IsNullOrEmpty(p.Text));
                if (tbox != null)
                {
                    tbox.Focus();
                }
                else
                {
                    this.gdMask.Visibility = Visibility.Visible; Keyboard.ClearFocus();
                    var FillResult = new List<(string, string, bool)>();
                    if (FillTopicType == 9)
                    {
                        // Counts the blanks on each line so txtList can be graded line by line;
                        // lines without '_' count 0 and are skipped below.
                        var tiTopic = FillTopicInfo.Split(new[] { "\n" }, StringSplitOptions.RemoveEmptyEntries).Select(s =>
                        {
                            if (s.Contains("_"))
                            {
                                var tiSig = s.Split(new[] { "_" }, StringSplitOptions.RemoveEmptyEntries);
                                // Blanks per line are the gaps between split parts, plus one for a
                                // trailing "_". For "a_b_c", the split gives three parts and the
                                // count is 2. A line starting with "_" adds
                                // one.
                                int count = tiSig.Length - 1 + (s.Last() == '_' ? 1 : 0);
                                if (s.First() != '_') return count;
                                else return count + 1;
                            }
                            return 0;
                        });
                        // Running offset into txtList: each line with blanks takes its count of
                        // boxes starting here.
                        var skip = 0;
                        tiTopic.Where(n => n > 0).ForEach(n =>
                        {
                            var ans = "";
                            var myAns = "";
                            txtList.Skip(skip).Take(n).ForEach(p =>
                            {
                                // Both sides get a leading space before the exact comparison, so
                                // the strings in the tuples start with a space.
                                ans = " " + p.Tag.ToString().Trim();
                                myAns = " " + p.Text.Trim();
                                var istrue = ans == myAns;
                                p.Foreground = new SolidColorBrush(istrue ? Colors.Green : Colors.Red);
                                FillResult.Add((ans, myAns, istrue));
                            }); ; skip += n;
                        });
                    }
                    else
                    {
                        txtList.ForEach(p =>
                        {
                            // Trimmed, exact and case-sensitive whatever IsMatchCase says; the box
                            // turns green or red.
                            var istrue = p.Text.Trim() == p.Tag.ToString().Trim();
                            p.Foreground = new SolidColorBrush(ShaneControl.Common.CommonExtension.StringToHexStringToColor(istrue ? "#FF00D47A" : "#FFFF3300"));
                            FillResult.Add((p.Tag.ToString().Trim(), p.Text.Trim(), istrue));
                        });
                    }
                    //委托
                    this.FillResultCompleted?.Invoke(this, new FillResultEventArgs(FillResult));
                    if (this.view != null)
                    {
                        this.view.MouseLeftButtonUp -= ViewMouseLeftButtonUp;
                    }
                }
            }
        }

        private void SetSymbolAndText(string str)
        {
            // Newlines become the two-character text backslash-n so the splitter returns them as
            // separate items, each of which becomes a newline Run.
            foreach (var text in QuaroDor.Common.SplitString(str.Replace("\n", "\\n"), @"(\\n)"))
            {
                if (text == "\\n")
                {
                    this.tbTopic.Inlines.Add(new Run { Text = "\n" });
                }
                else
                {
                    // Splits each line on the LaTeX pattern; matching pieces become images, the
                    // rest plain Runs.
                    var texts = QuaroDor.Common.SplitString(text, @"(" + LaTeXManager.ManagerInstance.Patten + ")");
                    foreach (var s in texts)
                    {
                        if (LaTeXManager.ManagerInstance.IsLaTeXString(s))
                        {
                            var (img, isNew) = LaTeXManager.ManagerInstance.GetImageSource(s);
                            var grid = new Grid();
                            // Height is 35.8% of the pixel height for isNew images, otherwise 48.
                            // Height minus 19, clamped to 0..14, is used as top margin and
                            // negative bottom margin to lower the image in the line. Example:
                            // pixel height 100 gives height 35 and offset 16, clamped to 14.
                            int height = isNew ? (int)(img.PixelHeight * 0.358) : 48, tbh = (height - 19);
                            grid.Children.Add(new Image
                            {
                                Source = img,
                                Stretch = Stretch.Uniform,
                                Height = height,
                                VerticalAlignment = VerticalAlignment.Bottom,
                                Margin = new Thickness(4, tbh > 14 ? 14 : tbh < 0 ? 0 : tbh, 4, tbh > 14 ? -14 : tbh < 0 ? 0 : -tbh)
                            });
                            this.tbTopic.Inlines.Add(grid);
                        }
                        else
                        {
                            this.tbTopic.Inlines.Add(new Run { Text = s });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds sentence blank i from SentenceDictateDataTemplate, prefilled from myAns, which may
        /// be null.
        /// </summary>
        private void SetFillControl(string ans, int i, string myAns)
        {
            if (IsSentenceFill)
            {
                var grid = this.Resources["SentenceDictateDataTemplate"].TryCast<DataTemplate>().LoadContent().TryCast<Grid>();
                var rtxWord = grid.FindName("rtxtWord").TryCast<RichTextBox>();
                this.SetRichTextBoxText(rtxWord, ans, myAns);
                var textLength = Encoding.UTF8.GetByteCount(ans);
                // Width grows with the answer's UTF-8 byte count: 'cat' is 3 bytes, so 3 * 12 + 20
                // = 56; non-ASCII letters take several bytes each and widen the box.
                rtxWord.Width = (textLength * 12) + 20; rtxWord.Tag = ans;
                rtxWord.Name = string.Format("rtxt{0}", i);
                if (this.ShowFillPromptVisibility == Visibility.Visible)
                {
                    // The visible number is one-based.
                    var tbWordNo = grid.FindName("txtWordNo").TryCast<TextBlock>();
                    if (tbWordNo != null)
                        tbWordNo.Text = (i + 1).ToString();
                }
                this.icDictate.Items.Add(grid);
                this.rtxList.Add(rtxWord);
                var tbRightWord = grid.FindName("tbRightWord").TryCast<TextBlock>();
                // Holds the answer that TopicTextInput and TopicGotKeyboardFocus compare against;
                // Tag is the one-based blank number.
                tbRightWord.Name = $"tb{i}"; tbRightWord.Tag = i + 1; tbRightWord.Text = ans;
                this.tbList.Add(tbRightWord);
                // A saved answer that already matches shows the correct word at once and hides the
                // box.
                if (IsMatchCase ? (ans == myAns) : (ans.ToLower() == myAns?.ToLower()))
                {
                    tbRightWord.Opacity = 1;
                    rtxWord.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                var grid = this.Resources["DictateDataTemplate"].TryCast<DataTemplate>().LoadContent().TryCast<Grid>();
                var txtWord = grid.FindName("txtWord").TryCast<TextBox>();
                txtWord.Text = myAns;
                var textLength = Encoding.UTF8.GetByteCount(ans);
                txtWord.Width = (textLength * 12) + 20;
                txtWord.MaxLength = ans.Length + (FillTopicType == 9 ? 0 : 1); txtWord.Tag = ans;
                txtWord.Name = string.Format("txt{0}", i);
                this.icDictate.Items.Add(grid);
                this.txtList.Add(txtWord);
            }
        }

        /// <summary>
        /// Builds the topic: sentence layout fills icDictate with blanks and plain words; the other
        /// layout fills tbTopic with text, images and inline TextBoxes.
        /// </summary>
        private void SetTopicInfo()
        {
            if (IsSentenceFill)
            {
                if (!string.IsNullOrEmpty(this.FillAnswer))
                {
                    this.icDictate.Visibility = Visibility.Visible;
                    var isEqu = true;
                    var splits = FillTopicInfo.ReplaceAssignFormatString(true).Trim().Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                    string[] splits_ans = null;
                    // When topic and answer differ, only topic words that also appear in the
                    // answer word list become blanks.
                    if (FillTopicInfo != FillAnswer)
                    {
                        isEqu = false;
                        splits_ans = FillAnswer.ReplaceAssignFormatString(true).Trim().Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                    }
                    // Saved words are taken one per blank, in blank order, through idx_my.
                    var splits_my = IsAnswerTopic ? MyFillAnswer?.Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries) : null;
                    int idx = 0, idx_my = 0;
                    foreach (var str in splits)
                    {
                        if ((isEqu && str.ValidateEnglishLetter()) || (splits_ans != null && splits_ans.Contains(str)))
                        {
                            this.SetFillControl(str, idx++, splits_my != null ? splits_my[idx_my++] : null);
                        }
                        else
                        {
                            // Words that are not blanks are shown as plain text from
                            // UnDictateDataTemplate.
                            var grid = this.Resources["UnDictateDataTemplate"].TryCast<DataTemplate>().LoadContent().TryCast<Grid>();
                            var txtTop = grid.FindName("txtTop").TryCast<TextBlock>();
                            txtTop.Text = str; this.icDictate.Items.Add(grid); this.tbDefList.Add(txtTop);
                        }
                    }
                }
            }
            else
            {
                // An empty topic builds nothing, and txtList stays empty.
                if (string.IsNullOrEmpty(FillTopicInfo)) return;
                // Without any '_' one blank is added at the end. A leading or trailing '_' gets a
                // space beside it so the split below keeps a part there. Example: '_ is a cat_'
                // becomes ' _ is a cat_ '.
                if (!FillTopicInfo.Contains('_')) FillTopicInfo += "_ ";
                else
                {
                    if (FillTopicInfo.First() == '_') FillTopicInfo = " " + FillTopicInfo;
                    if (FillTopicInfo.Last() == '_') FillTopicInfo += " ";
                }
                this.tbTopic.Visibility = Visibility.Visible;
                // Parts between '_' marks; the padded example gives three parts and so two blanks.
                var splits = FillTopicInfo.Split(new[] { "_" }, StringSplitOptions.RemoveEmptyEntries);
                // Answer tokens are matched to blanks by index i.
                var splits_ans = FillAnswer.Trim().Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                var splits_my = IsAnswerTopic ? MyFillAnswer?.Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries) : null;
                var index = 0;
                for (int i = 0; i < splits.Length; i++)
                {
                    // [img] markers become images only when TopicImageList has entries; index
                    // counts images across all parts.
                    if (splits[i].Contains(@"[img]") && this.TopicImageList?.Count() > 0)
                    {
                        QuaroDor.Common.SplitString(splits[i], @"(\[img\])")?.ForEach(p =>
                        {
                            if (p == @"[img]")
                            {
                                this.tbTopic.Inlines.Add(new System.Windows.Documents.InlineUIContainer
                                {
                                    Child = new System.Windows.Controls.Image
                                    {
                                        Name = $"img{index}",
                                        Source = new BitmapImage(new Uri(this.TopicImageList.ElementAt(index).ImgUrl, UriKind.RelativeOrAbsolute)),
                                        Stretch = Stretch.Uniform,
                                        Width = this.TopicImageList.ElementAt(index).ImgWidth > 350 ? 350 : this.TopicImageList.ElementAt(index).ImgWidth
                                    }
                                }); index++;
                            }
                            else this.SetSymbolAndText(p);
                        });
                    }
                    else
                    {
                        this.SetSymbolAndText(splits[i]);
                    }
                    // A TextBox goes after every part except the last, giving one blank per gap.
                    if (i < splits.Length - 1)
                    {
                        var grid = this.Resources["DictateDataTemplate"].TryCast<DataTemplate>().LoadContent().TryCast<Grid>();
                        var txtWord = grid.FindName("txtWord").TryCast<TextBox>();
                        // With no saved answers the box starts empty. When there are fewer saved
                        // words than blanks, the extra boxes get a single space, which JudgeResult
                        // does not treat as empty.
                        txtWord.Text = i > (splits_my?.Count() - 1 ?? null) ? " " : splits_my?[i] ?? "";
                        var textLength = Encoding.UTF8.GetByteCount(splits_ans[i]);
                        txtWord.Width = (textLength * 12) + 20;
                        // MaxLength is the answer's character count, while width uses its byte
                        // count.
                        txtWord.MaxLength = splits_ans[i].Length; txtWord.Tag = splits_ans[i];
                        txtWord.Name = string.Format("txt{0}", i);
                        if (FillTopicType == 40)
                        {
                            grid.Margin = new Thickness(4, 0, 4, -6);
                        }
                        this.tbTopic.Inlines.Add(grid);
                        this.txtList.Add(txtWord);
                    }
                }
            }
        }

        /// <summary>
        /// Resets and rebuilds the blanks for the current mode, rehooks the window, then runs
        /// JudgeResult to place focus.
        /// </summary>
        private async Task CurrentTopicOp()
        {
            if (IsSentenceFill)
            {
                this.rtxList = new List<RichTextBox>();
                this.tbList = new List<TextBlock>();
                this.tbDefList = new List<TextBlock>();
                this.icDictate.Items.Clear();
            }
            else
            {
                this.txtList = new List<TextBox>();
                this.tbTopic.Inlines.Clear();
            }
            this.SetTopicInfo();
            this.UpdateLayout();
            Keyboard.ClearFocus();
            // Unhooking first keeps a repeated call from subscribing the handler twice.
            if (view != null) view.MouseLeftButtonUp -= ViewMouseLeftButtonUp;
            view = this.GetParentByType<Window>();
            if (view != null) view.MouseLeftButtonUp += ViewMouseLeftButtonUp;
            // After 150 ms JudgeResult focuses the first empty blank, or grades at once when saved
            // answers already fill every blank.
            await Task.Delay(150);
            this.JudgeResult();
        }
        #endregion
    }
}
