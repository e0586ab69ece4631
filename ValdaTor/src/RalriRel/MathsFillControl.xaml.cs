/*
 * Renders a fill-in-the-blank maths question inside tbTopic, lets the user fill each blank from an
 * external keypad, and grades the filled blanks against the standard answer. SetTopicInfo splits
 * the topic text at underscores into text, LaTeX images and pictures, puts a bordered blank
 * between consecutive segments and records each blank in bdList. Clicking a blank sets index and
 * raises PopupKeyboardChanged. Each new MathsInputString is drawn into the blank at index, and
 * JudgeResult then either selects the next empty blank or, once none is empty, colors every blank
 * and raises FillResultCompleted. CurrentTopicOp builds the blanks on the first load when the
 * control is the current topic, and again whenever IsCurrentTopic becomes true or MyFillAnswer is
 * cleared.
 */
using QuaroDor;
using RenraVex;
using ShaneControl.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace RalriRel
{
    /// <summary>
    /// 数字填空控件
    /// </summary>
    public partial class MathsFillControl : UserControl
    {
        /// <summary>
        /// Stays true until the first Loaded event, and while it is true changes to IsCurrentTopic
        /// and MyFillAnswer are ignored, so the load handler does the first build.
        /// </summary>
        private bool isFirst = true;

        /// <summary>
        /// 是否当前题目
        /// </summary>
        public bool IsCurrentTopic
        {
            get => (bool)GetValue(IsCurrentTopicProperty);
            set => SetValue(IsCurrentTopicProperty, value);
        }

        /// <summary>
        /// Mathkey的Path集合信息
        /// </summary>
        public IList<byte> MathsInputImageBytes
        {
            get => (IList<byte>)GetValue(MathsInputImageBytesProperty);
            set => SetValue(MathsInputImageBytesProperty, value);
        }

        /// <summary>
        /// 接收Mathkey传递的字符串
        /// </summary>
        public string MathsInputString
        {
            get => (string)GetValue(MathsInputStringProperty);
            set => SetValue(MathsInputStringProperty, value);
        }

        /// <summary>
        /// 是否取消题目填空作答
        /// </summary>
        public bool IsCancelAllFill
        {
            get => (bool)GetValue(IsCancelAllFillProperty);
            set => SetValue(IsCancelAllFillProperty, value);
        }

        /// <summary>
        /// 题目配图
        /// </summary>
        public IEnumerable<TopicImageInfo> TopicImageList
        {
            get => (IEnumerable<TopicImageInfo>)GetValue(TopicImageListProperty);
            set => SetValue(TopicImageListProperty, value);
        }

        /// <summary>
        /// 回显填空题的作答数据
        /// </summary>
        public string MyFillAnswer
        {
            get => (string)GetValue(MyFillAnswerProperty);
            set => SetValue(MyFillAnswerProperty, value);
        }

        /// <summary>
        /// 是否答案集题目【此处的答案集题目不是批改题目的答案集，而是作为对批改题目答案集内容的二次作答】
        /// </summary>
        public bool IsAnswerTopic
        {
            get => (bool)GetValue(IsAnswerTopicProperty);
            set => SetValue(IsAnswerTopicProperty, value);
        }

        /// <summary>
        /// 填空题标准答案
        /// </summary>
        public string FillAnswer
        {
            get => (string)GetValue(FillAnswerProperty);
            set => SetValue(FillAnswerProperty, value);
        }

        /// <summary>
        /// 填空题题目信息
        /// </summary>
        public string FillTopicInfo
        {
            get => (string)GetValue(FillTopicInfoProperty);
            set => SetValue(FillTopicInfoProperty, value);
        }

        /// <summary>
        /// 当前题目值改变
        /// </summary>
        private static void OnIsCurrentTopicChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var mf = d as MathsFillControl;
            // Rebuilds only on a change to true after the first load; a change to false leaves the
            // rendered blanks as they are.
            if (!mf.isFirst && e.NewValue is bool isCurrentTopic && isCurrentTopic)
                mf.CurrentTopicOp();
        }

        /// <summary>
        /// Mathkey输入字符串值改变
        /// </summary>
        private static void OnMathsInputStringChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var mf = d as MathsFillControl;
            string str = e.NewValue as string;
            if (!string.IsNullOrEmpty(str))
            {
                // Input equal to the single listed token skips drawing but still re-judges; any
                // other non-empty input is drawn into the selected blank first, and empty or null
                // input does nothing at all.
                if (new string[] { "或", }.Contains(str))
                {
                    _ = mf.MathsInputImageBytes;
                }
                else
                    mf.InputLateImage(str);
                // Judging after each input moves the selection to the next empty blank, so blanks
                // fill in order without clicking, and grading runs only once the last blank is
                // filled.
                mf.JudgeResult();
            }
        }

        /// <summary>
        /// 是否取消全部输入，退出FillControl
        /// </summary>
        private static void OnIsCancelAllFillChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var mf = d as MathsFillControl;
            // Only a change to true clears the highlight; ClearBorder tolerates bdList still being
            // null before the first build.
            if (e.NewValue is bool isCancelAllFill && isCancelAllFill)
                mf.ClearBorder();
        }

        /// <summary>
        /// 我的作答值改变
        /// </summary>
        private static void OnMyFillAnswerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var mf = d as MathsFillControl;
            // Only an empty string resets, because null fails the type test, and only on a
            // non-answer-set topic after the first load: the mask is hidden and the blanks are
            // rebuilt empty, since SetTopicInfo reads MyFillAnswer only for answer-set topics.
            if (!mf.isFirst && e.NewValue is string fillAnswer && !mf.IsAnswerTopic && string.IsNullOrEmpty(fillAnswer))
            {
                mf.gdMask.Visibility = Visibility.Collapsed;
                mf.CurrentTopicOp();
            }
        }

        /// <summary>
        /// 获取判题结果
        /// </summary>
        public event EventHandler<FillResultEventArgs> FillResultCompleted;

        /// <summary>
        /// 是否弹出Mathkey控件
        /// </summary>
        public event EventHandler<MathsInputEventArgs> PopupKeyboardChanged;

        public MathsFillControl()
        {
            InitializeComponent();
            // The first build waits for Loaded; see MathsFillControlLoaded.
            Loaded += MathsFillControlLoaded;
        }

        /// <summary>
        /// Blanks in display order; entry k is named bdk, so a blank's name doubles as its list
        /// position.
        /// </summary>
        List<Border> bdList;
        /// <summary>
        /// Position of the selected blank, the number in its bdN name; InputLateImage writes into
        /// the blank with this position.
        /// </summary>
        int index = 0;

        /// <summary>
        /// 鼠标左键弹起事件
        /// </summary>
        private void FillMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var bd = sender as Border;
            if (bd != null)
            {
                ClearBorder();
                // The border name carries its position: bd3 gives index 3.
                index = Convert.ToInt32(bd.Name.Replace("bd", ""));
                // The highlight is set after ClearBorder, so only this blank stays marked.
                bd.BorderBrush = Application.Current.Resources["PrimaryBrush"] as Brush;
                // Asks the host to show the keypad; e is never read, which lets JudgeResult call
                // this with null to select a blank from code.
                PopupKeyboardChanged?.Invoke(this, new MathsInputEventArgs(true));
            }
        }

        /// <summary>
        /// 当前题目操作
        /// </summary>
        private void CurrentTopicOp()
        {
            // Resets the selection and replaces bdList and the inlines, so a rebuild keeps no
            // blanks from an earlier build.
            index = 0;
            bdList = new List<Border>();
            tbTopic.Inlines.Clear();
            SetTopicInfo();
            // Judging right after the build selects the first empty blank, or grades at once when
            // every blank was restored from MyFillAnswer.
            JudgeResult();
        }

        /// <summary>
        /// 加载完成
        /// </summary>
        private void MathsFillControlLoaded(object sender, RoutedEventArgs e)
        {
            // Later Loaded events, such as after the control is reattached, do not rebuild,
            // because isFirst is cleared after the first one.
            if (isFirst && IsCurrentTopic)
                CurrentTopicOp();
            isFirst = false;
        }

        /// <summary>
        /// 判断是否答案
        /// </summary>
        private void JudgeResult()
        {
            // A blank counts as empty while it has no Child; InputLateImage sets one only for
            // non-empty input.
            var bd = bdList.FirstOrDefault(p => p.Child == null);
            if (bd != null)
            {
                FillMouseLeftButtonUp(bd, null);
                return;
            }
            // All blanks are filled: the selection highlight is dropped and gdMask is shown before
            // grading.
            ClearBorder();
            gdMask.Visibility = Visibility.Visible;
            var ansResultList = new List<(string, string, bool)>();
            // Splitting on "$ " leaves every entry but the last without its closing $, so "$3$
            // $4$" gives "$3" and "$4$". Entries are matched to blanks by position, so FillAnswer
            // must be non-null and hold at least one entry per blank.
            var ansList = FillAnswer.Trim().Split(new string[] { "$ " }, StringSplitOptions.RemoveEmptyEntries);
            // For each blank and its position, the blank's Tag, which holds the raw keypad input,
            // is wrapped in $ and compared with each accepted alternative, with "\pm " collapsed
            // to "\pm" on both sides. The blank's image is then redrawn from its Tag in one color
            // for a match and another for a mismatch.
            bdList.ForEach((p, i) =>
            {
                // Restores the closing $: "$3" becomes "$3$", while "$4$" is kept as it is.
                ansList[i] = ansList[i].Trim().Last() == '$' ? ansList[i].Trim() : $"{ansList[i].Trim()}$";
                // Alternatives are separated by '/': "$3$/$-3$" splits into "$3$" and "$-3$", so a
                // Tag of 3 or -3 matches.
                var multiAnsList = ansList[i].Split('/');
                var isFlag = false;
                foreach (var t in multiAnsList)
                {
                    if ($"${p.Tag.ToString()?.Replace("\\pm ", "\\pm").Trim()}$" == t?.Replace("\\pm ", "\\pm").Trim())
                    {
                        isFlag = true;
                        break;
                    }
                }
                (var bitMain, var isImgAry) = QuaroDor.LaTeXManager.ManagerInstance.GetImageSource(p.Tag.ToString().Trim(), isFlag ? "#FF0BA95C" : "#FFFF3300");
                ((p.Child as Image).Source) = bitMain;
                // Each result holds the expected entry, the given input and whether any
                // alternative matched, in blank order.
                ansResultList.Add((ansList[i].Trim(), p.Tag.ToString().Trim(), isFlag));
            });
            // Raised only when no blank is empty; an empty bdList also reaches this point and
            // reports an empty result list.
            FillResultCompleted?.Invoke(this, new FillResultEventArgs(ansResultList));
        }

        #region 方法

        /// <summary>
        /// Mathkey输入后，更新显示
        /// </summary>
        private void InputLateImage(string str)
        {
            if (!string.IsNullOrEmpty(str))
            {
                // The selected blank is looked up by its name, not by its list position.
                var bd = bdList.FirstOrDefault(p => p.Name?.ToString() == $"bd{index}");
                if (bd != null)
                {
                    // The width is unset (NaN) so the border sizes itself to the new image;
                    // UpdateLayout measures it, and the width is then fixed at that size plus 12.
                    bd.Child = null;
                    bd.Width = double.NaN;
                    var img = CreateImageControl(str);
                    img.Margin = new Thickness(0, 0, 0, 4);
                    bd.Child = img;
                    // Tag keeps the raw input, which JudgeResult grades and redraws.
                    bd.Tag = str;
                    bd.UpdateLayout();
                    bd.Width = bd.ActualWidth + 12;
                }
            }
        }

        /// <summary>
        /// 清除边框选中效果
        /// </summary>
        private void ClearBorder() => bdList?.ForEach(p => p.BorderBrush =
            new SolidColorBrush("#FF26292C".StringToHexStringToColor()));

        /// <summary>
        /// 图片转图片控件
        /// </summary>
        private Image CreateImageControl(string s)
        {
            (var bitmapImage, bool isImgAry) = QuaroDor.LaTeXManager.ManagerInstance.GetImageSource(s, "");
            // Height is 0.358 of the bitmap's pixel height when GetImageSource flags it, otherwise
            // 48. The top margin is height minus 19, clamped to 0..14, and the bottom margin is
            // its negative, which shifts the image down without changing its layout height. Height
            // 48 gives 29, clamped to 14, so the margins are (4,14,4,-14); height 30 gives
            // (4,11,4,-11); height 10 gives no shift.
            var imgHeight = isImgAry ? (int)(bitmapImage.PixelHeight * 0.358) : 48;
            var imgMargin = imgHeight - 19;
            return new Image
            {
                Source = bitmapImage,
                Stretch = Stretch.Uniform,
                Height = imgHeight,
                VerticalAlignment = VerticalAlignment.Bottom,
                Margin = new Thickness(4, imgMargin > 14 ? 14 : imgMargin < 0 ? 0 : imgMargin, 4,
                imgMargin > 14 ? -14 : imgMargin < 0 ? 0 : -imgMargin)
            };
        }

        /// <summary>
        /// 设置题目信息
        /// </summary>
        private void SetTopicInfo()
        {
            // Empty topic text builds nothing, which leaves bdList empty.
            if (string.IsNullOrEmpty(FillTopicInfo))
                return;

            // The padding is written back to FillTopicInfo and puts every blank marker between two
            // segments: "x" becomes "x_ " with one trailing blank, "_x" becomes " _x" and "x_"
            // becomes "x_ ". A second call finds the text already padded and changes nothing.
            if (!FillTopicInfo.Contains('_'))
                FillTopicInfo += "_ ";
            else
            {
                if (FillTopicInfo.First() == '_')
                    FillTopicInfo = $" {FillTopicInfo}";
                if (FillTopicInfo.Last() == '_')
                    FillTopicInfo += " ";
            }
            // Empty pieces are dropped, so N segments yield N-1 blanks; for example "2+_=5" splits
            // into "2+" and "=5", with one blank between them.
            var infoList = FillTopicInfo.Split(new string[] { "_" }, StringSplitOptions.RemoveEmptyEntries);
            var ansList = FillAnswer.Trim().Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
            // Saved answers are restored only for answer-set topics; they are separated by spaces
            // and matched to blanks by position.
            var myAnsList = IsAnswerTopic ? MyFillAnswer?.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries) : null;
            // Counts picture markers across the whole topic, so the Nth marker shows the Nth
            // TopicImageList entry.
            var indexImg = 0;
            for (int i = 0; i < infoList.Length; i++)
            {
                // Markers are replaced only when pictures exist; otherwise the segment goes
                // through SetSymbolAndText unchanged.
                if (infoList[i].Contains("[img]") && TopicImageList?.Count() > 0)
                {
                    infoList[i].SplitString(@"(\[img\])")?.ForEach(p =>
                    {
                        if (p == "[img]")
                        {
                            // A picture wider than 350 is drawn 350 wide, and Uniform stretch
                            // keeps its aspect ratio.
                            tbTopic.Inlines.Add(new InlineUIContainer
                            {
                                Child = new Image
                                {
                                    Name = $"img{indexImg}",
                                    Source = new BitmapImage(new Uri(TopicImageList.ElementAt(indexImg).ImgUrl, UriKind.RelativeOrAbsolute)),
                                    Stretch = Stretch.Uniform,
                                    Width = TopicImageList.ElementAt(indexImg).ImgWidth > 350 ? 350 : TopicImageList.ElementAt(indexImg).ImgWidth
                                }
                            });
                            indexImg++;
                        }
                        else
                            SetSymbolAndText(p);
                    });
                }
                else
                    SetSymbolAndText(infoList[i]);
                // A blank follows every segment except the last.
                if (i < infoList.Length - 1)
                {
                    var bd = new Border
                    {
                        Name = $"bd{i}",
                        MinWidth = 64,
                        MinHeight = 32,
                        BorderThickness = new Thickness(0, 0, 0, 1),
                        BorderBrush = new SolidColorBrush("#FF26292C".StringToHexStringToColor()),
                        Background = new SolidColorBrush(Colors.Transparent),
                        Margin = new Thickness(2, 4, 2, -4)
                    };
                    // Clicking a blank selects it and asks the host for the keypad.
                    bd.MouseLeftButtonUp += FillMouseLeftButtonUp;
                    tbTopic.Inlines.Add(bd);
                    bdList.Add(bd);
                    // index points InputLateImage at this new blank; an empty answer leaves the
                    // blank empty.
                    index = i;
                    InputLateImage(myAnsList != null ? myAnsList[i] : "");
                }
            }
        }

        /// <summary>
        /// 面板设置符号和文字
        /// </summary>
        private void SetSymbolAndText(string str)
        {
            // Line breaks become a literal \n token so the split keeps them as separate pieces,
            // and each such piece is emitted as a Run holding a real newline.
            str.Replace("\n", "\\n").SplitString(@"(\\n)").ForEach(t =>
            {
                if (t == @"\n")
                    tbTopic.Inlines.Add(new Run()
                    {
                        Text = "\n"
                    });
                else
                {
                    // The remaining text is split on the LaTeX pattern; LaTeX pieces become images
                    // inside a Grid and the rest become plain runs.
                    t.SplitString($"({LaTeXManager.ManagerInstance.Patten})").ForEach(t2 =>
                    {
                        if (LaTeXManager.ManagerInstance.IsLaTeXString(t2))
                        {
                            var grd = new Grid();
                            grd.Children.Add(CreateImageControl(t2));
                            tbTopic.Inlines.Add(grd);
                        }
                        else
                        {
                            tbTopic.Inlines.Add(new Run()
                            {
                                Text = t2
                            });
                        }
                    });
                }
            });
        }

        #endregion

        #region 依赖属性

        /// <summary>
        /// 填空题题目信息
        /// </summary>
        public static readonly DependencyProperty FillTopicInfoProperty = DependencyProperty.Register("FillTopicInfo",
               typeof(string), typeof(MathsFillControl), new PropertyMetadata(null));

        /// <summary>
        /// 填空题标准答案
        /// </summary>
        public static readonly DependencyProperty FillAnswerProperty = DependencyProperty.Register("FillAnswer",
               typeof(string), typeof(MathsFillControl), new PropertyMetadata(null));

        /// <summary>
        /// 是否答案集题目【此处的答案集题目不是批改题目的答案集，而是作为对批改题目答案集内容的二次作答】
        /// </summary>
        public static readonly DependencyProperty IsAnswerTopicProperty = DependencyProperty.Register("IsAnswerTopic",
                typeof(bool), typeof(MathsFillControl), new PropertyMetadata(false));

        /// <summary>
        /// 回显填空题的作答数据
        /// </summary>
        public static readonly DependencyProperty MyFillAnswerProperty = DependencyProperty.Register("MyFillAnswer",
                typeof(string), typeof(MathsFillControl), new PropertyMetadata(null, OnMyFillAnswerChanged));

        /// <summary>
        /// 题目配图
        /// </summary>
        public static readonly DependencyProperty TopicImageListProperty = DependencyProperty.Register("TopicImageList",
                typeof(IEnumerable<TopicImageInfo>), typeof(MathsFillControl), new PropertyMetadata(null));

        /// <summary>
        /// 是否取消题目填空作答
        /// </summary>
        public static readonly DependencyProperty IsCancelAllFillProperty = DependencyProperty.Register("IsCancelAllFill",
                typeof(bool), typeof(MathsFillControl), new PropertyMetadata(false, OnIsCancelAllFillChanged));

        /// <summary>
        /// 接收Mathkey传递的字符串
        /// </summary>
        public static readonly DependencyProperty MathsInputStringProperty = DependencyProperty.Register("MathsInputString",
                typeof(string), typeof(MathsFillControl), new PropertyMetadata(null, OnMathsInputStringChanged));

        /// <summary>
        /// Mathkey的Path集合信息
        /// </summary>
        public static readonly DependencyProperty MathsInputImageBytesProperty = DependencyProperty.Register("MathsInputImageBytes",
                typeof(IList<byte>), typeof(MathsFillControl), new PropertyMetadata(null));

        /// <summary>
        /// 是否当前题目
        /// </summary>
        public static readonly DependencyProperty IsCurrentTopicProperty = DependencyProperty.Register("IsCurrentTopic",
                typeof(bool), typeof(MathsFillControl), new PropertyMetadata(false, OnIsCurrentTopicChanged));

        #endregion
    }

    /// <summary>
    /// Tells the host whether to show the keypad; MathsFillControl raises it only with true.
    /// </summary>
    public class MathsInputEventArgs : EventArgs
    {
        public bool IsPopupKeyboard { get; private set; }

        public MathsInputEventArgs(bool isPopup) => IsPopupKeyboard = isPopup;
    }
}
