/*
 * Renders a question string into the tbContent element as a row of inline pieces, choosing a
 * layout from the control's other properties. Setting TopicText is the only trigger: its change
 * callback starts SetTopicTextShow. That method waits briefly, clears the inlines and then takes
 * one of three paths: the TopicType-specific layouts when TopicSubject is 2, image interleaving
 * when TopicImageList has items, or plain rendering. Most paths hand free text to
 * SetSymbolAndText, which turns LaTeX pieces into images and cuts other text into small wrapping
 * boxes. On Loaded the control binds tbContent's font size, foreground and alignment to its own
 * values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using QuaroDor;
using RenraVex;
using ShaneControl.Common;

namespace RalriRel
{
    /// <summary>
    /// TopicTitleContentControl.xaml 的交互逻辑
    /// </summary>
    public partial class TopicTitleContentControl : UserControl
    {
        /// <summary>
        /// 对齐方式
        /// </summary>
        public static readonly DependencyProperty TextAlignmentProperty = DependencyProperty.Register("TextAlignment", typeof(TextAlignment), typeof(TopicTitleContentControl), new PropertyMetadata(TextAlignment.Center));
        /// <summary>
        /// 题目内容
        /// </summary>
        public static readonly DependencyProperty TopicTextProperty = DependencyProperty.Register("TopicText", typeof(string), typeof(TopicTitleContentControl), new PropertyMetadata(null, OnTopicTextChanged));
        /// <summary>
        /// 题目的图片
        /// </summary>
        public static readonly DependencyProperty TopicImageListProperty = DependencyProperty.Register("TopicImageList", typeof(IEnumerable<TopicImageInfo>), typeof(TopicTitleContentControl), new PropertyMetadata(null));
        /// <summary>
        /// 题目的前置描述
        /// </summary>
        public static readonly DependencyProperty PremiseDescProperty = DependencyProperty.Register("PremiseDesc", typeof(string), typeof(TopicTitleContentControl), new PropertyMetadata(null));
        /// <summary>
        /// 前置描述前景色
        /// </summary>
        public static readonly DependencyProperty PremiseDescForegroundProperty = DependencyProperty.Register("PremiseDescForeground", typeof(Brush), typeof(TopicTitleContentControl), new PropertyMetadata(null));
        /// <summary>
        /// 问题内容
        /// </summary>
        public static readonly DependencyProperty QuestionTextProperty = DependencyProperty.Register("QuestionText", typeof(string), typeof(TopicTitleContentControl), new PropertyMetadata(null));
        /// <summary>
        /// 开题科目
        /// </summary>
        public static readonly DependencyProperty TopicSubjectProperty = DependencyProperty.Register("TopicSubject", typeof(int), typeof(TopicTitleContentControl), new PropertyMetadata(0));
        /// <summary>
        /// 题目类型
        /// 1-是组词题/2-写话题/3-选标题/4-选首尾/5-编句子  [暂无] /6-读短文(text)[暂无] /7-读短文(图片)[暂无] /8-抄写题[暂无]
        /// 9-看图写话[暂无] /10-概括课文主要内容题 /11-填空题[暂无] /12-简答题 /13-反义词/近义词
        /// </summary>
        public static readonly DependencyProperty TopicTypeProperty = DependencyProperty.Register("TopicType", typeof(int), typeof(TopicTitleContentControl), new PropertyMetadata(0));

        /// <summary>
        /// 题目题型
        /// </summary>
        public int TopicType
        {
            // Read only while TopicText is being rendered with TopicSubject equal to 2; changing
            // this value alone does not redraw, because only TopicText has a change callback.
            get => (int)GetValue(TopicTypeProperty);
            set => SetValue(TopicTypeProperty, value);
        }

        /// <summary>
        /// 开题科目
        /// </summary>
        public int TopicSubject
        {
            // Only the value 2 selects the TopicType layouts; any other value falls through to the
            // image path or the plain path.
            get => (int)GetValue(TopicSubjectProperty);
            set => SetValue(TopicSubjectProperty, value);
        }

        /// <summary>
        /// 问题内容
        /// </summary>
        public string QuestionText
        {
            // Used by type 3, as '/'-separated segments with (_____) placeholders, and by type 13,
            // as the prompt words.
            get => (string)GetValue(QuestionTextProperty);
            set => SetValue(QuestionTextProperty, value);
        }

        /// <summary>
        /// 前置描述前景色
        /// </summary>
        public Brush PremiseDescForeground
        {
            get => (Brush)GetValue(PremiseDescForegroundProperty);
            set => SetValue(PremiseDescForegroundProperty, value);
        }

        /// <summary>
        /// 前置描述
        /// </summary>
        public string PremiseDesc
        {
            // Besides being drawn as a semi-bold header, a non-empty value changes the formula
            // image colour and the vertical padding of text chunks in SetSymbolAndText.
            get => (string)GetValue(PremiseDescProperty);
            set => SetValue(PremiseDescProperty, value);
        }

        /// <summary>
        /// 题目的图片
        /// </summary>
        public IEnumerable<TopicImageInfo> TopicImageList
        {
            // Consumed in order by the [img] markers in TopicText; it is used only when
            // TopicSubject is not 2.
            get => (IEnumerable<TopicImageInfo>)GetValue(TopicImageListProperty);
            set => SetValue(TopicImageListProperty, value);
        }

        /// <summary>
        /// 题目信息
        /// </summary>
        public string TopicText
        {
            get => (string)GetValue(TopicTextProperty);
            set => SetValue(TopicTextProperty, value);
        }

        /// <summary>
        /// 对齐方式
        /// </summary>
        public TextAlignment TextAlignment
        {
            // Reaches tbContent through the binding made in the Loaded handler.
            get => (TextAlignment)GetValue(TextAlignmentProperty);
            set => SetValue(TextAlignmentProperty, value);
        }

        /// <summary>
        /// Runs on every TopicText change, but only a string new value triggers a redraw, so
        /// setting TopicText to null leaves the previous content on screen.
        /// </summary>
        private static void OnTopicTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is string)
            {
                (d as TopicTitleContentControl)?.SetTopicTextShow();
            }
        }

        public TopicTitleContentControl()
        {
            InitializeComponent();
            Loaded += TopicTitleContentControlLoaded;
        }

        /// <summary>
        /// Binds tbContent's FontSize, Foreground and TextAlignment to this control's values, so
        /// later changes on the control reach the inner text; a repeated Loaded event just replaces
        /// the same bindings.
        /// </summary>
        private void TopicTitleContentControlLoaded(object sender, RoutedEventArgs e)
        {
            var fontSizeBind = new Binding
            {
                Source = this,
                Path = new PropertyPath("FontSize")
            };
            tbContent.SetBinding(FontSizeProperty, fontSizeBind);
            var foregroundBind = new Binding
            {
                Source = this,
                Path = new PropertyPath("Foreground")
            };
            tbContent.SetBinding(ForegroundProperty, foregroundBind);
            var textAlignmentBind = new Binding
            {
                Source = this,
                Path = new PropertyPath("TextAlignment")
            };
            tbContent.SetBinding(TextBlock.TextAlignmentProperty, textAlignmentBind);
        }

        /// <summary>
        /// 设置题目字符串拆分并赋值
        /// </summary>
        /// <param name="str">题目字符串</param>
        private void SetSymbolAndText(string str)
        {
            // 判断字符串是否存在LaTeX公式
            if (LaTeXManager.ManagerInstance.IsLaTeXString(str) || str.Contains("\\neq"))
            {
                // 拆分换行
                foreach (var strN in Common.SplitString(str.Replace(@"\neq", @"\beq").Replace("\n", @"\n"), @"(\\n)"))
                {
                    // \neq is swapped for \beq before splitting because the split pattern matches
                    // the two characters \n, which would otherwise cut \neq apart. Real newline
                    // characters are first rewritten to that same two-character marker, so both
                    // kinds of line break arrive here and become a Run newline.
                    if (strN == @"\n")
                    {
                        tbContent.Inlines.Add(new Run { Text = "\n" });
                        continue;
                    }
                    // 拆分符号
                    foreach (var strS in Common.SplitString(strN, @"(" + LaTeXManager.ManagerInstance.Patten + ")"))
                    {
                        // 是否LaTeX公式
                        if (LaTeXManager.ManagerInstance.IsLaTeXString(strS))
                        {
                            // The \beq placeholder is turned back into \neq just before the piece
                            // goes to the image renderer, so the formula is drawn with its real
                            // command.
                            var temp = strS;
                            if (temp.Contains(@"\beq"))
                            {
                                temp = strS.Replace(@"\beq", @"\neq");
                            }
                            // 转图片
                            var (source, isFraction) = LaTeXManager.ManagerInstance.GetImageSource(temp, string.IsNullOrEmpty(PremiseDesc) ? "" : "#FF0BA95C");
                            // A fraction image is scaled to 0.358 of its pixel height, truncated
                            // (PixelHeight 100 gives 35); any other formula is fixed at 48. The
                            // colour argument is a fixed colour string only when PremiseDesc is
                            // set, otherwise empty.
                            var imgHeight = isFraction ? (int)(source.PixelHeight * 0.358) : 48;
                            var img = new Image
                            {
                                Source = source,
                                Stretch = Stretch.Uniform,
                                Height = imgHeight
                            };
                            // Vertical padding follows the height band: up to 20 gives top 0 and
                            // bottom 16, up to 36 gives 4 and 12, above that 16 and 2. A 48-high
                            // formula therefore gets (4,16,4,2) and a 35-high fraction gets
                            // (4,4,4,12). Adding a UIElement to Inlines wraps it in an
                            // InlineUIContainer.
                            tbContent.Inlines.Add(new Border
                            {
                                Child = img, Padding = new Thickness(4, imgHeight <= 20 ? 0 : imgHeight <= 36 ? 4 : 16, 4, imgHeight <= 20 ? 16 : imgHeight <= 36 ? 12 : 2)
                            });
                        }
                        else
                        {
                            // Non-formula text is cut into 5-character chunks, each in its own
                            // Border, so the line can wrap between chunks; a 12-character piece
                            // gives fractLength 3 and chunks of 5, 5 and 2 characters.
                            var fractLength = strS.Length / 5 + 1;
                            for (var i = 0; i < fractLength; i++)
                            {
                                // Only the last chunk gets 4 px side padding, so the chunks of one
                                // piece sit flush together. Vertical padding is 12 for a
                                // single-character piece or when PremiseDesc is set, and 16
                                // otherwise.
                                tbContent.Inlines.Add(new Border
                                {
                                    Child = new TextBlock
                                    {
                                        Text = strS.Substring(i * 5, i == fractLength - 1 ? strS.Length - (i * 5) : 5),
                                        TextWrapping = TextWrapping.Wrap
                                    },
                                    VerticalAlignment = VerticalAlignment.Center,
                                    Padding = new Thickness(i == fractLength - 1 ? 4 : 0, strS.Count() == 1 || !string.IsNullOrEmpty(PremiseDesc) ? 12 : 16, i == fractLength - 1 ? 4 : 0, strS.Count() == 1 || !string.IsNullOrEmpty(PremiseDesc) ? 12 : 16)
                                });
                            }
                        }
                    }
                }
            }
            else
            {
                // Without any formula, the whole string becomes one wrapping block, with each '|'
                // widened to four spaces.
                tbContent.Inlines.Add(new Border
                {
                    Child = new TextBlock { Text = str.Replace("|", "    "), TextWrapping = TextWrapping.Wrap },
                    VerticalAlignment = VerticalAlignment.Center,
                    Padding = new Thickness(4, 12, 4, 12)
                });
            }
        }

        /// <summary>
        /// 题目信息展示
        /// </summary>
        private async void SetTopicTextShow()
        {
            // Empty or null text returns early and leaves the current inlines untouched.
            if (string.IsNullOrEmpty(TopicText))
                return;
            // Because of the 100 ms wait, TopicSubject, TopicType, PremiseDesc, QuestionText and
            // TopicImageList are read after the delay, so values assigned within that time are
            // still used. Each call then clears and rebuilds every inline.
            await Task.Delay(100);
            tbContent.Inlines.Clear();
            // In this branch, a non-empty PremiseDesc becomes a semi-bold header followed by a
            // line break, placed before the type-specific content.
            if (TopicSubject == 2)
            {
                if(!string.IsNullOrEmpty(PremiseDesc))
                {
                    tbContent.Inlines.Add(new Border
                    {
                        Child = new TextBlock { Text = PremiseDesc, Foreground = PremiseDescForeground, FontWeight = FontWeights.SemiBold, TextWrapping = TextWrapping.Wrap },
                        VerticalAlignment = VerticalAlignment.Center,
                        Padding = new Thickness(0, 12, 0, 12)
                    });
                    tbContent.Inlines.Add(new LineBreak());
                }
                switch (TopicType)
                {
                    // 组词
                    case 1:
                        // Each space-separated token is split on its run of Latin letters, with
                        // the accented range included and case ignored. arrWord[1] is drawn on top
                        // at size 16 and arrWord[0] below it at size 20 in a shaded, rounded box,
                        // so every token must yield at least two pieces.
                        var wordStr = TopicText.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                        for (var i = 0; i < wordStr.Length; i++)
                        {
                            var topicSP = new StackPanel();
                            var arrWord = Common.SplitString(wordStr[i], "((?is)[a-zà-ǜ]+)").ToArray();
                            topicSP.Children.Add(new TextBlock
                            {
                                Text = arrWord[1],
                                FontSize = 16,
                                Foreground = new SolidColorBrush(CommonExtension.StringToHexStringToColor("#FF26292C")),
                                TextAlignment = TextAlignment.Center
                            });
                            topicSP.Children.Add(new Border
                            {
                                Child = new TextBlock
                                {
                                    Text = arrWord[0],
                                    FontSize = 20,
                                    Foreground = new SolidColorBrush(CommonExtension.StringToHexStringToColor("#FF00CC66"))
                                },
                                Background = new SolidColorBrush(CommonExtension.StringToHexStringToColor("#FFF7F8FB")),
                                Padding = new Thickness(10, 7, 10, 7),
                                CornerRadius = new CornerRadius(2)
                            });
                            tbContent.Inlines.Add(new Border
                            {
                                Child = topicSP,
                                VerticalAlignment = VerticalAlignment.Center,
                                Padding = new Thickness(10, 12, 10, 12)
                            });
                        }

                        break;
                    case 2:
                        var writeVal =@"\[(.*?)\]";
                        // Nothing is drawn for this type unless TopicText holds at least one
                        // bracketed group.
                        if (!Common.IsMatchString(TopicText, writeVal))
                            break;
                        var arrWrite = TopicText.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                        arrWrite?.ForEach(s =>
                        {
                            // Splitting a token on the bracket pattern yields its pieces, with
                            // bracketed ones losing their brackets; each piece gets a label with a
                            // 6 px dot underneath.
                            Common.SplitString(s, writeVal).ForEach(c =>
                            {
                                var topicSP = new StackPanel();
                                topicSP.Children.Add(new TextBlock
                                {
                                    Text = c,
                                    Foreground = new SolidColorBrush(CommonExtension.StringToHexStringToColor("#FF5E676E")),
                                    Margin = new Thickness(0, 4, 0, 4)
                                });
                                // The dot is visible only when "[" + piece + "]" equals the
                                // token's first bracket match, so in a token such as ab[c]d only
                                // the piece c is marked.
                                topicSP.Children.Add(new Ellipse
                                {
                                    Fill = new SolidColorBrush(CommonExtension.StringToHexStringToColor("#FF5E676E")),
                                    Width = 6,
                                    Height = 6,
                                    Opacity = Regex.Match(s, writeVal).Value == "[" + c + "]" ? 1 : 0
                                });
                                tbContent.Inlines.Add(new Border
                                {
                                    Child = topicSP,
                                    VerticalAlignment = VerticalAlignment.Center,
                                    Padding = new Thickness(0, 12, 0, 12)
                                });
                            });
                            // Four spaces separate consecutive tokens.
                            tbContent.Inlines.Add(new Run
                            {
                                Text = "    "
                            });
                        });
                        break;
                    // 选标题
                    case 3:
                        {
                            if (string.IsNullOrEmpty(QuestionText))
                                break;
                            // Answers are the '|' parts of TopicText, and question segments are
                            // the '/' parts of QuestionText. Each segment must split on '|' into
                            // at least two halves, and both halves have (_____) replaced by the
                            // same answer.
                            var ansAnlList = TopicText.Split('|', StringSplitOptions.RemoveEmptyEntries);
                            var index = 0;
                            QuestionText.Split('/', StringSplitOptions.RemoveEmptyEntries).ForEach((w, i) =>
                            {
                                var wArr = w.Split('|', StringSplitOptions.RemoveEmptyEntries);
                                tbContent.Inlines.Add(new Border
                                {
                                    Child = new TextBlock
                                    {
                                        Text = wArr[0].Replace("(_____)", ansAnlList[i + index]) + " - " +
                                               wArr[1].Replace("(_____)", ansAnlList[i + index]),
                                        FontSize = 16,
                                        TextWrapping = TextWrapping.Wrap
                                    },
                                    VerticalAlignment = VerticalAlignment.Center,
                                    Padding = new Thickness(8, 2, 8, 2)
                                });
                                // index rises together with i, so segment i uses answer 2*i:
                                // segments 0, 1 and 2 take answers 0, 2 and 4, and n segments need
                                // at least 2*n-1 answers.
                                index++;
                            });
                        }
                        break;
                    // 选首尾
                    case 4:
                        // This also removes the premise header added above, so type 4 shows
                        // nothing.
                        tbContent.Inlines.Clear();
                        break;
                    // 概括课文主要内容
                    case 10:
                    // 简答题
                    case 12:
                    // 常识问答
                    case 14:
                        // Each '|' part becomes a numbered paragraph: a|b shows as "1. a" and "2.
                        // b".
                        TopicText.Split('|', StringSplitOptions.RemoveEmptyEntries).ForEach((p, i) =>
                        {
                            tbContent.Inlines.Add(new Border
                            {
                                Child = new TextBlock
                                {
                                    Text = $"{i + 1}. {p}",
                                    TextWrapping = TextWrapping.Wrap
                                },
                                VerticalAlignment = VerticalAlignment.Center,
                                Padding = new Thickness(8, 12, 8, 12)
                            });
                        });
                        break;
                    // 反义词/近义词
                    case 13:
                        if (string.IsNullOrEmpty(QuestionText))
                            break;
                        // Blanks, newlines, spaces and 、 all act as separators, leaving only the
                        // prompt words; QuestionText "hot_____ big_____" gives hot and big.
                        var strOpCTList = QuestionText.Split(new[] { "_____", "\n", " ", "、" }, StringSplitOptions.RemoveEmptyEntries);
                        // A repeated answer is kept once, in first-seen order.
                        var opCTList = TopicText.Split('|', StringSplitOptions.RemoveEmptyEntries)
                            .GroupBy(p => p).Select(p => p.FirstOrDefault());
                        // Answer i pairs with prompt i, counted after duplicates are removed, and
                        // '/' alternatives are shown four spaces apart. With TopicText
                        // "cold|small/little", the rows read "hot cold" and "big small    little",
                        // each ending in a line break.
                        opCTList?.ForEach((p, i) =>
                        {
                            tbContent.Inlines.Add(new Border
                            {
                                Child = new TextBlock
                                {
                                    Text = strOpCTList[i] + " " + string.Join("    ", p.Split('/')),
                                    FontSize = 16,
                                    TextWrapping = TextWrapping.Wrap
                                },
                                VerticalAlignment = VerticalAlignment.Center,
                                Padding = new Thickness(4, 2, 4, 2)
                            });
                            tbContent.Inlines.Add(new LineBreak());
                        });
                        break;
                    // 拼词练习
                    case 16:
                        // Uses the same token split as type 1, but both lines keep the inherited
                        // styling and are centered.
                        var wordStr16 = TopicText.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                        for (var i = 0; i < wordStr16.Length; i++)
                        {
                            var topicSP = new StackPanel();
                            var arrWord = Common.SplitString(wordStr16[i], "((?is)[a-zà-ǜ]+)").ToArray();
                            topicSP.Children.Add(new TextBlock
                            {
                                Text = arrWord[1],
                                TextAlignment = TextAlignment.Center
                            });
                            topicSP.Children.Add(new TextBlock
                            {
                                Text = arrWord[0],
                                TextAlignment = TextAlignment.Center
                            });
                            tbContent.Inlines.Add(new Border
                            {
                                Child = topicSP,
                                VerticalAlignment = VerticalAlignment.Center,
                                Padding = new Thickness(4, 12, 4, 12)
                            });
                        }

                        break;
                    default:
                        // Any other type widens each space to four spaces before the general
                        // formula and text rendering.
                        SetSymbolAndText(TopicText.Replace(" ", "    "));
                        break;
                }
            }
            else if (TopicImageList?.Count() > 0)
            {
                tbContent.Inlines.Clear();
                // index counts the [img] markers seen so far, and marker k shows TopicImageList
                // item k, so the list needs at least as many items as there are markers. This
                // branch does not draw PremiseDesc.
                var index = 0;
                foreach (var strImg in Common.SplitString(TopicText, @"(\[img\])"))
                {
                    if (strImg == "[img]")
                    {
                        // Images are named img0, img1 and so on. Width is the item's ImgWidth
                        // capped at 350 (500 becomes 350, 200 stays 200), and the height follows
                        // from uniform stretch.
                        tbContent.Inlines.Add(new InlineUIContainer
                        {
                            Child = new Image
                            {
                                Name = $"img{index}",
                                Source = new BitmapImage(new Uri(TopicImageList.ElementAt(index).ImgUrl, UriKind.RelativeOrAbsolute)),
                                Stretch = Stretch.Uniform,
                                Width = TopicImageList.ElementAt(index).ImgWidth > 350 ? 350 : TopicImageList.ElementAt(index).ImgWidth
                            }
                        });
                        index++;
                    }
                    else
                    {
                        // Text between markers goes through the same formula and text renderer.
                        SetSymbolAndText(strImg);
                    }
                }
            }
            else
            {
                // Here the premise header, if any, sits directly before the text with no line
                // break.
                if (!string.IsNullOrEmpty(PremiseDesc))
                {
                    tbContent.Inlines.Add(new Border
                    {
                        Child = new TextBlock { Text = PremiseDesc, Foreground = PremiseDescForeground, FontWeight = FontWeights.SemiBold, TextWrapping = TextWrapping.Wrap },
                        VerticalAlignment = VerticalAlignment.Center,
                        Padding = new Thickness(0, 12, 0, 12)
                    });
                }
                SetSymbolAndText(TopicText);
                // 重置图片内边距
                if (tbContent.Inlines.Count == 1)
                {
                    // When the text produced exactly one inline, its sole Border (a formula image
                    // or one short text chunk) loses its padding; with a premise header there are
                    // two or more inlines, so the padding is kept.
                    if (tbContent.Inlines.FirstInline is InlineUIContainer container)
                    {
                        if (container.Child is Border border)
                        {
                            border.Padding = new Thickness(0);
                        }
                    }
                }
            }
        }
    }
}
