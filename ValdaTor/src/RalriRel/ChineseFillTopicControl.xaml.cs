/*
 * Renders a fill-in-the-blank question as a TextBlock of text Runs with an answer TextBox template
 * placed at each blank, and grades the filled-in answers. A rebuild runs when IsCurrentTopic turns
 * true, or when MyFillAnswer is reset to an empty string outside the answer page. CurrentTopicOp
 * clears the old inlines, lets SetTopicInfo split FillTopicInfo and create the boxes, hooks the
 * parent window's mouse-up, and then calls JudgeResult. JudgeResult focuses the first empty box;
 * once every box is filled it shows gdMask, colours each box and raises FillResultCompleted.
 * TopicKeyDown moves back with Backspace and grades on Enter, Tab or Space.
 */
using QuaroDor;
using ShaneControl.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Windows.UI.Xaml.Media;

namespace RalriRel
{
    /// <summary>
    /// ChineseFillTopicControl.xaml 的交互逻辑
    /// </summary>
    public partial class ChineseFillTopicControl : UserControl
    {
        /// <summary>
        /// Blank boxes in the order they appear in the question; each Tag holds that blank's
        /// expected answer. It is null until CurrentTopicOp first runs and is replaced on every
        /// rebuild.
        /// </summary>
        private List<TextBox> txtList;

        /// <summary>
        ///填空题
        /// </summary>
        public static readonly DependencyProperty TypeProperty =
            DependencyProperty.Register("Type", typeof(int), typeof(ChineseFillTopicControl), new PropertyMetadata(0));

        /// <summary>
        ///题目信息
        /// </summary>
        public static readonly DependencyProperty FillTopicInfoProperty =
            DependencyProperty.Register("FillTopicInfo", typeof(string), typeof(ChineseFillTopicControl), new PropertyMetadata(null));

        /// <summary>
        /// 填空答案
        /// </summary>
        public static readonly DependencyProperty FillAnswerProperty =
            DependencyProperty.Register("FillAnswer", typeof(string), typeof(ChineseFillTopicControl), new PropertyMetadata(null));

        /// <summary>
        /// 是否为当前答题
        /// </summary>
        public static readonly DependencyProperty IsCurrentTopicProperty =
            DependencyProperty.Register("IsCurrentTopic", typeof(bool), typeof(ChineseFillTopicControl), new PropertyMetadata(false, OnIsCurrentTopicChanged));

        /// <summary>
        /// /是否为解答页答案
        /// </summary>
        public static readonly DependencyProperty IsAnswerTopicProperty =
            DependencyProperty.Register("IsAnswerTopic", typeof(bool), typeof(ChineseFillTopicControl), new PropertyMetadata(false));

        /// <summary>
        /// 我的填空题答案
        /// </summary>
        public static readonly DependencyProperty MyFillAnswerProperty =
            DependencyProperty.Register("MyFillAnswer", typeof(string), typeof(ChineseFillTopicControl), new PropertyMetadata(null, OnMyFillAnswerChanged));

        /// <summary>
        /// Window whose MouseLeftButtonUp is subscribed, kept so the handler can be removed before
        /// it is attached again or after grading.
        /// </summary>
        private Window view;
        private bool isFirst = true;
        public ChineseFillTopicControl()
        {
            InitializeComponent();
        }
        public string MyFillAnswer
        {
            get { return (string)GetValue(MyFillAnswerProperty); }
            set { SetValue(MyFillAnswerProperty, value); }
        }


        private static async void OnMyFillAnswerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = d as ChineseFillTopicControl;
            var str = e.NewValue as string;
            // Only an exact empty string counts here; null is ignored, so clearing the saved
            // answer triggers a fresh attempt.
            if (str != null && string.IsNullOrEmpty(str))//回滚
            {
                if (!view.IsAnswerTopic)//不是答案
                {
                    view.gdMask.Visibility = Visibility.Collapsed;
                    await view.CurrentTopicOp();
                }
            }
        }

        public bool IsAnswerTopic
        {
            get { return (bool)GetValue(IsAnswerTopicProperty); }
            set { SetValue(IsAnswerTopicProperty, value); }
        }

        public bool IsCurrentTopic
        {
            get { return (bool)GetValue(IsCurrentTopicProperty); }
            set { SetValue(IsCurrentTopicProperty, value); }
        }

        public string FillAnswer
        {
            get { return (string)GetValue(FillAnswerProperty); }
            set { SetValue(FillAnswerProperty, value); }
        }

        public string FillTopicInfo
        {
            get { return (string)GetValue(FillTopicInfoProperty); }
            set { SetValue(FillTopicInfoProperty, value); }
        }

        public int Type
        {
            get { return (int)GetValue(TypeProperty); }
            set { SetValue(TypeProperty, value); }
        }

        public event EventHandler<FillResultEventArgs> FillResultCompleted;

        private void ViewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            JudgeResult();
        }

        /// <summary>
        /// Acts only when the value becomes true; switching to false does nothing.
        /// </summary>
        private async static void OnIsCurrentTopicChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var newValue = e.NewValue;
            if (newValue is bool state && state)
            {
                var view = d as ChineseFillTopicControl;
                await view.CurrentTopicOp();
            }
        }

        /// <summary>
        /// 当前题
        /// </summary>
        private async Task CurrentTopicOp()
        {
            // A new list and cleared inlines keep a repeated call from adding a second set of
            // boxes.
            txtList = new List<TextBox>();
            tbTopic.Inlines.Clear();
            // SetTopicInfo is async void and not awaited, and it adds its boxes only after its own
            // 50 ms delay. They are in txtList only once that delay has passed, which is before
            // the 150 ms wait below ends.
            SetTopicInfo();
            this.UpdateLayout();
            Keyboard.ClearFocus();
            if (view != null)
                view.MouseLeftButtonUp -= ViewMouseLeftButtonUp;
            // Unhooks the previously found window and hooks the current one, so each click on the
            // window grades at most once.
            view = VisualTreeHelperExtensions.GetParentByType<Window>(this, "");
            if (view != null)
                view.MouseLeftButtonUp += ViewMouseLeftButtonUp;
            await Task.Delay(150);
            // On a fresh question this focuses the first blank.
            JudgeResult();
        }

        /// <summary>
        /// 处理填空题
        /// </summary>
        private async void SetTopicInfo()
        {
            // With no question text txtList stays empty, and JudgeResult then finds no empty box,
            // so it shows the mask and reports an empty result list.
            if (string.IsNullOrEmpty(FillTopicInfo)) return;
            #region 添加填空验证
            // Makes sure there is at least one underscore and that the text neither starts nor
            // ends with one. For example, "天_" becomes "天_ ". The padded text is written back to
            // the property.
            if (!FillTopicInfo.Contains('_'))
                FillTopicInfo = $"{FillTopicInfo}_ ";
            else
            {
                if (FillTopicInfo.First() == '_')
                    FillTopicInfo = " " + FillTopicInfo;
                if (FillTopicInfo.Last() == '_')
                    FillTopicInfo = $"{FillTopicInfo} ";
            }
            #endregion


            tbTopic.Visibility = Visibility.Visible;
            // Answers are separated by '|', e.g. "春|秋" gives ["春","秋"]. ansList[count] is read
            // once per blank, so there must be at least as many answers as blanks.
            var ansList = FillAnswer.Trim().Split(new[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
            var isFiveSplit = false;
            string[] tbList;
            // Type 16 splits on runs of letters, including accented pinyin, or on single
            // underscores. Its answers are space separated and cut to their first CJK character,
            // e.g. "chūn春 qiū秋" gives ["春","秋"].
            if (Type == 16)
            {
                tbList = QuaroDor.Common.SplitString(FillTopicInfo, @"((?is)[a-zà-ǜ]+)|_").ToArray();
                ansList = FillAnswer.Trim().Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries).Select(p => Regex.Match(p, @"[一-龥]").Value).ToArray();
            }
            else
            {
                // The first pattern that matches decides the split: "(_____pinyin)", then
                // "_____pinyin", then five underscores, and finally four underscores.
                if (QuaroDor.Common.IsMatchString(FillTopicInfo.Trim(), @"(\(_____(?is)[a-zà-ǜ]+\))"))
                    tbList = QuaroDor.Common.SplitString(FillTopicInfo.Trim(), @"(\(_____(?is)[a-zà-ǜ]+\))").ToArray();
                else if (QuaroDor.Common.IsMatchString(FillTopicInfo.Trim(), @"(_____(?is)[a-zà-ǜ]+)"))
                    tbList = QuaroDor.Common.SplitString(FillTopicInfo.Replace("|", "    ").Trim(), @"(_____(?is)[a-zà-ǜ]+)").ToArray();
                else if (QuaroDor.Common.IsMatchString(FillTopicInfo.Trim(), @"(_____)"))
                {
                    tbList = QuaroDor.Common.SplitString(FillTopicInfo.Trim(), @"(_____)").ToArray();
                    // With a plain five-underscore split, only pieces that contain five
                    // underscores become blanks.
                    isFiveSplit = true;
                }
                else
                    tbList = QuaroDor.Common.SplitString(FillTopicInfo.Trim(), @"(____)").ToArray();
            }

            await Task.Delay(50);
            // On the answer page, the saved answer, split on spaces, pre-fills the boxes in order.
            var ansArr = IsAnswerTopic ? MyFillAnswer?.Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries) : null;
            int count = 0;
            for (int i = 0; i < tbList.Length; i++)
            {
                // A piece becomes a blank if it holds five underscores in five-split mode.
                // Otherwise it becomes a blank if it contains letters or four underscores.
                if ((isFiveSplit && tbList[i].Contains("_____")) || (!isFiveSplit && (QuaroDor.Common.IsMatchString(tbList[i], "(?is)[a-zà-ǜ]+") || tbList[i].Contains("____"))))
                {
                    var grid = (Resources["DictateDataTemplate"] as DataTemplate).LoadContent() as Grid;
                    var txtWord = grid.FindName("txtWord") as TextBox;
                    var txtPY = grid.FindName("txtPY") as TextBlock;
                    // The piece's own text is shown above the box only for Type 16.
                    txtPY.Text = tbList[i];
                    txtPY.Visibility = Type == 16 ? Visibility.Visible : Visibility.Collapsed;
                    // Pieces such as "_____hua" also show their letter part separately.
                    var isPart = QuaroDor.Common.IsMatchString(tbList[i], @"(_____(?is)[a-zà-ǜ]+)");
                    if (isPart)
                    {
                        var txtPartPY = grid.FindName("txtPartPY") as TextBlock;
                        txtPartPY.Visibility = Visibility.Visible;
                        txtPartPY.Text = Regex.Match(tbList[i], @"(?is)[a-zà-ǜ]+").Value;
                    }
                    // With no saved answers the comparison with null is false and the box gets "".
                    // Boxes beyond the saved answers get " ". For example, with 2 saved answers
                    // the third box (Count 2 > 1) gets a space, which JudgeResult does not treat
                    // as empty.
                    txtWord.Text = txtList.Count > (ansArr?.Count() - 1) ? " " : ansArr?[txtList.Count] ?? "";
                    // Width scales with UTF-8 bytes, and a CJK character is 3 bytes. For Type 16,
                    // "春" gives 3*12+10 = 46. For other types, "秋" gives 3*10 = 30, or 20 per byte
                    // when the helper accepts the answer as English letters.
                    var charCount = Encoding.UTF8.GetByteCount(ansList[count]);
                    txtWord.Width = Type == 16 ? charCount * 12 + 10 : (isPart ? (charCount * 12 + 14) : (CommonHelper.ValidateEnglishLetter(ansList[count])) ? (charCount * 20) : (charCount * 10));
                    // MaxLength is the answer's character count, so "春" allows one character.
                    txtWord.MaxLength = ansList[count].Length;
                    txtWord.Tag = ansList[count];
                    txtWord.Name = $"txt{count}";
                    tbTopic.Inlines.Add(grid);
                    txtList.Add(txtWord);

                    ++count;
                }
                else
                    tbTopic.Inlines.Add(new Run { Text = tbList[i].Replace("\n", "\n\n") });
            }
        }

        private void JudgeResult()
        {
            // Returning here skips the unhook at the end, so clicks on the window keep re-running
            // this until every blank is filled.
            var t = txtList.FirstOrDefault(p => string.IsNullOrEmpty(p.Text));
            if (t != null)
            {
                t.Focus();
                return;
            }
            else
            {
                gdMask.Visibility = Visibility.Visible;
                Keyboard.ClearFocus();
                List<(string, string, bool)> list = new List<(string, string, bool)>();
                txtList.ForEach(p =>
                {
                    // Exact, case-sensitive comparison after trimming both sides.
                    var flag = p.Text.Trim() == p.Tag.ToString().Trim();
                    // Green for a correct entry, red for a wrong one.
                    p.Foreground = new SolidColorBrush(flag ? "#FF00D47A".StringToHexStringToColor() : "#FFFF3300".StringToHexStringToColor());
                    list.Add((p.Tag.ToString().Trim(), p.Text.Trim(), flag));
                });
                // Each tuple is (expected answer, entered text, correct).
                FillResultCompleted?.Invoke(this, new FillResultEventArgs(list));
            }
            if (view != null)
                view.MouseLeftButtonUp -= ViewMouseLeftButtonUp;
        }

        /// <summary>
        /// 同一行输入处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TopicKeyDown(object sender, KeyEventArgs e)
        {
            if (new List<Key> { Key.Back, Key.Enter, Key.Tab, Key.Space }.Contains(e.Key))
            {
                if (Key.Back == e.Key)
                {
                    var index = txtList.FindIndex(p => string.IsNullOrEmpty(p.Text));
                    // index becomes the box before the first empty one. If the current box still
                    // has text, or there is no earlier box, the method returns without handling
                    // the key, so Backspace deletes as usual.
                    if (!string.IsNullOrEmpty((sender as TextBox).Text) || (index = index - 1) < 0)
                        return;
                    txtList[index].Focus();
                }
                else if (Key.Enter == e.Key || Key.Tab == e.Key || Key.Space == e.Key)
                    JudgeResult();
                // Marks the key handled, so Enter, Tab and Space neither type nor move focus, and
                // Backspace doesn't act on the newly focused box.
                e.Handled = true;
            }
        }
    }
}
