/*
 * Runs a WPF letter-picking spelling exercise. On the first Loaded event, LoadWordSpellInfo fills
 * tbContent with inline blanks for SpellWord, or for the underscores of SpellModel when TopicType
 * is 14, plus a delete button and the surrounding text. It also binds icLetter to a shuffled pool
 * of the word's letters, padded with other letters. Clicking a pool letter writes it into the next
 * blank and appends it to selectedText, and the delete button undoes the last letter. Both
 * handlers find blanks by selectedText.Length, so the string and the filled blanks must stay in
 * step. When every blank is filled, the blanks and pool are hidden, the word is shown in green or
 * red, and WordSpellCompleted is raised with the boolean result.
 */
using QuaroDor;
using Newtonsoft.Json;
using ShaneControl;
using ShaneControl.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Windows.UI.Xaml.Media;

namespace RalriRel
{
    /// <summary>
    /// WordSpellControl.xaml 的交互逻辑
    /// </summary>
    public partial class WordSpellControl : UserControl
    {
        /// <summary>
        /// These properties are registered with only a default value and no change callback, so
        /// setting them after the first Loaded event does not rebuild the content; they must be set
        /// before the control loads.
        /// </summary>
        public static readonly DependencyProperty OriginalTextProperty =
            DependencyProperty.Register(
            "OriginalText",
            typeof(string),
            typeof(WordSpellControl),
            new PropertyMetadata(null));

        public static readonly DependencyProperty TranslationTextProperty =
            DependencyProperty.Register(
            "TranslationText",
            typeof(string),
            typeof(WordSpellControl),
            new PropertyMetadata(null));

        public static readonly DependencyProperty SpellWordProperty =
            DependencyProperty.Register(
            "SpellWord",
            typeof(string),
            typeof(WordSpellControl),
            new PropertyMetadata(null));

        public static readonly DependencyProperty SpellModelProperty =
            DependencyProperty.Register(
            "SpellModel",
            typeof(string),
            typeof(WordSpellControl),
            new PropertyMetadata(null));

        public static readonly DependencyProperty TopicTypeProperty =
            DependencyProperty.Register(
            "TopicType",
            typeof(int),
            typeof(WordSpellControl),
            new PropertyMetadata(0));

        public static readonly DependencyProperty IsSwitchTopicInfoProperty =
            DependencyProperty.Register(
            "IsSwitchTopicInfo",
            typeof(bool),
            typeof(WordSpellControl),
            new PropertyMetadata(false));

        /// <summary>
        /// 是否切换了题目信息显示类型
        /// </summary>
        public bool IsSwitchTopicInfo
        {
            get { return (bool)GetValue(IsSwitchTopicInfoProperty); }
            set { SetValue(IsSwitchTopicInfoProperty, value); }
        }

        /// <summary>
        /// 题目类型
        /// </summary>
        public int TopicType
        {
            get { return (int)GetValue(TopicTypeProperty); }
            set { SetValue(TopicTypeProperty, value); }
        }

        /// <summary>
        /// 题目正确拼写单词模板
        /// </summary>
        public string SpellModel
        {
            get { return (string)GetValue(SpellModelProperty); }
            set { SetValue(SpellModelProperty, value); }
        }

        /// <summary>
        /// 题目正确拼写单词
        /// </summary>
        public string SpellWord
        {
            get { return (string)GetValue(SpellWordProperty); }
            set { SetValue(SpellWordProperty, value); }
        }

        /// <summary>
        /// 翻译
        /// </summary>
        public string TranslationText
        {
            get { return (string)GetValue(TranslationTextProperty); }
            set { SetValue(TranslationTextProperty, value); }
        }

        /// <summary>
        /// 原文
        /// </summary>
        public string OriginalText
        {
            get { return (string)GetValue(OriginalTextProperty); }
            set { SetValue(OriginalTextProperty, value); }
        }

        /// <summary>
        /// Raised once per finished attempt, with a boxed bool that is true when the spelling
        /// matched, ignoring case.
        /// </summary>
        public event EventHandler<object> WordSpellCompleted;

        /// <summary>
        /// Guards against Loaded firing again (for example on re-entering the visual tree), which
        /// would otherwise append a second copy of every inline to tbContent.
        /// </summary>
        private bool isLoaded = false;

        public WordSpellControl()
        {
            InitializeComponent();

            this.Loaded += WordSpellControlLoaded;
        }

        //删除单击
        private void DeleteLetterMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // selectedText mirrors the filled blanks, one char per blank, with a space for each
            // hidden space blank; nothing happens when it is empty.
            if (selectedText.Length > 0)
            {
                // Trailing spaces come from skipped space blanks; removing them makes Length - 1
                // point at the last blank that actually holds a letter.
                while (selectedText.Last() == ' ')
                {
                    selectedText = selectedText.TrimEnd();
                }

                // Collects the blank StackPanels hosted in tbContent's inline containers; the code
                // relies on their order matching the word's positions.
                var visibleStackPanelList = tbContent.GetVisualChildren().Where(p => p.GetVisualChildren().FirstOrDefault() is StackPanel).Select(p => p.GetVisualChildren().FirstOrDefault() as StackPanel);

                if (visibleStackPanelList != null && visibleStackPanelList.Count() > 0)
                {
                    // With the spaces trimmed, index Length - 1 is the most recently filled blank;
                    // e.g. "ap" selects blank 1, which shows "p".
                    var tagStackPanel = visibleStackPanelList.ElementAtOrDefault<StackPanel>(selectedText.Length - 1);

                    var tbLetter = tagStackPanel?.GetFirstLogicalChildByType<TextBlock>(true, "");

                    if (tbLetter != null)
                    {
                        // Each pool letter appears once in icLetter, so at most one disabled
                        // Border can carry the same letter as the blank.
                        var selectLetter = icLetter.GetLogicalChildrenByType<Border>(true)
                               .Where(p => p.IsEnabled == false)?.SingleOrDefault(p => p.GetFirstLogicalChildByType<TextBlock>(true, "").Text == tbLetter.Text);

                        if (selectLetter != null)
                        {
                            //状态可编辑
                            selectLetter.IsEnabled = true;
                            // Restores the light background used for a selectable letter, undoing
                            // the grey set when the letter was used up.
                            selectLetter.Background = new SolidColorBrush(CommonExtension.StringToHexStringToColor("#FFF5F5F5"));
                        }

                        //移除
                        selectedText = selectedText.Remove(selectedText.LastIndexOf(tbLetter.Text.FirstOrDefault()));

                        tbLetter.Text = "";
                    }
                }
            }
        }

        //字母单击
        string selectedText = "";
        /// <summary>
        /// Handles a click on a pool letter, whose DataContext is the char bound from the
        /// ItemsSource built in LoadWordSpellInfo.
        /// </summary>
        private void SelectedLetterMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var that = sender as Border;

            if (that != null)
            {
                var dc = that.DataContext;

                if (dc is char)
                {
                    //选中字母
                    char c = (char)dc;

                    //待选字母
                    var visibleStackPanelList = tbContent.GetVisualChildren().Where(p => p.GetVisualChildren().FirstOrDefault() is StackPanel).Select(p => p.GetVisualChildren().FirstOrDefault() as StackPanel);

                    if (visibleStackPanelList != null && visibleStackPanelList.Count() > 0)
                    {
                        // The next blank to fill sits at index selectedText.Length.
                        var tagStackPanel = visibleStackPanelList.ElementAtOrDefault<StackPanel>(selectedText.Length);

                        var ifEmptyString = tagStackPanel?.Tag?.ToString();

                        //如果待选字母是空格，则跳过，继续跳到下一个字母
                        int ifEmptyInt;
                        // Space blanks are tagged -1 in LoadWordSpellInfo; a space is recorded and
                        // the handler re-enters with the same letter, so it lands in the following
                        // blank.
                        if (int.TryParse(ifEmptyString, out ifEmptyInt) && ifEmptyInt == -1)
                        {
                            selectedText += " ";

                            SelectedLetterMouseLeftButtonUp(sender, e);

                            return;
                        }

                        // Same index as above, now known not to be a space blank.
                        var tagStackPanelWithDataBinding = visibleStackPanelList.ElementAtOrDefault<StackPanel>(selectedText.Length);

                        var tbLetter = tagStackPanelWithDataBinding?.GetFirstLogicalChildByType<TextBlock>(true, "");

                        if (tbLetter != null)
                        {
                            tbLetter.Text = c.ToString();

                            selectedText += c.ToString();

                            //移除可选列表的已选字母（过滤有相同的字母），如果选择大写的字母，则移除小写的相同字母。。。
                            if (SpellWord.ToLower().Count(p => p == c) == selectedText.ToLower().Count(p => p == c) || !SpellWord.Contains(c))
                            {
                                // The letter is greyed out once it has been used as often as it
                                // occurs in SpellWord (case-insensitive), or at once if SpellWord
                                // lacks it; e.g. for "apple" the first 'p' leaves it enabled, the
                                // second disables it.
                                that.IsEnabled = false;
                                that.Background = new SolidColorBrush(CommonExtension.StringToHexStringToColor("#FF999999"));
                            }
                        }

                        // For type 14, Replace("__", "") leaves only the fixed letters of the
                        // template, so "a__p__e" (3 fixed) plus 2 picks equals "apple".Length 5;
                        // otherwise the picks, including recorded spaces, must match the word
                        // length.
                        if (TopicType == 14 ? SpellWord.Length == SpellModel.Replace("__", "").Length + selectedText.Length :
                            SpellWord.Length == selectedText.Length)
                        {
                            //显示拼写结果
                            bool resultView = false;

                            // Completion hides the pool, the blanks, the delete button, any
                            // trailing text block and, for type 14, the fixed template letters,
                            // then reveals tbWord in their place.
                            icLetter.Visibility = Visibility.Collapsed;

                            visibleStackPanelList.ForEach(p => p.Visibility = Visibility.Collapsed);

                            var tbWordView = tbContent.GetVisualChildren().Where(p => p.GetVisualChildren().FirstOrDefault() is Border).Select(p => p.GetVisualChildren().FirstOrDefault() as Border).SingleOrDefault(p => p.Tag?.ToString() == "Back");

                            if (tbWordView != null)
                            {
                                tbWordView.Visibility = Visibility.Collapsed;
                            }

                            var tbEndPointView = tbContent.GetVisualChildren().Where(p => p.GetVisualChildren().FirstOrDefault() is TextBlock).Select(p => p.GetVisualChildren().FirstOrDefault() as TextBlock).SingleOrDefault(p => p.Name == "tbEndPoint");

                            if (tbEndPointView != null)
                            {
                                tbEndPointView.Visibility = Visibility.Collapsed;
                            }

                            if (TopicType == 14)
                            {
                                tbContent.GetVisualChildren().Where(p => p.GetVisualChildren().FirstOrDefault() is TextBlock).Select(p => p.GetVisualChildren().FirstOrDefault() as TextBlock)
                                   .Where(p => p.Tag?.ToString() == "default")?.ForEach(p => p.Visibility = Visibility.Collapsed);
                            }

                            var tbWord = tbContent.GetVisualChildren().Where(p => p.GetVisualChildren().FirstOrDefault() is TextBlock).Select(p => p.GetVisualChildren().FirstOrDefault() as TextBlock).SingleOrDefault(p => p.Name == "tbWord");

                            if (tbWord != null)
                            {
                                //拼写结果处理
                                tbWord.Visibility = Visibility.Visible;
                                var showResultSpellWord = "";

                                if (TopicType == 14)
                                {
                                    var index = 0;
                                    // Fills each single underscore of the collapsed template with
                                    // the picks in order; e.g. "a_p_e" with picks "pl" yields
                                    // "apple".
                                    SpellModel.Replace("__", "_")?.ForEach(s =>
                                    {
                                        if (s == '_' && index < selectedText.Length)
                                        {
                                            s = selectedText[index];
                                            index++;
                                        }

                                        showResultSpellWord += s.ToString();
                                    });
                                }
                                else
                                {
                                    showResultSpellWord = selectedText;
                                }

                                // Compared ignoring case; a correct answer keeps tbWord's original
                                // text, while a wrong one shows the attempt in lower case.
                                resultView = SpellWord.ToLower() == showResultSpellWord.ToLower();

                                if (!resultView)
                                {
                                    tbWord.Text = showResultSpellWord.ToLower();
                                }
                                // Green signals a match and red a miss; the event is then raised
                                // with the result, and selectedText is reset even though the
                                // blanks keep their letters.
                                tbWord.Foreground = new SolidColorBrush(!resultView ? Colors.Red : CommonExtension.StringToHexStringToColor("#FF00BA6B"));
                            }

                            //触发选择拼写结果
                            this.WordSpellCompleted?.Invoke(this, resultView);

                            //每次选择后清空
                            selectedText = "";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the content only on the first Loaded event, so that the dependency properties
        /// have been set first.
        /// </summary>
        private void WordSpellControlLoaded(object sender, RoutedEventArgs e)
        {
            if (!isLoaded)
            {
                isLoaded = true;
                this.LoadWordSpellInfo();
            }
        }

        /// <summary>
        /// 切换控件原文展示（显示对应题目类型原文提示）
        /// </summary>
        private void UIShowControl()
        {
            // Types 11 to 14 hide the translation and center the exercise, type 10 shows the
            // translation, and any other type leaves the layout as declared in XAML.
            switch (TopicType)
            {
                case 11:
                case 12:
                case 13:
                case 14:
                    {
                        tbCnContent.Visibility = Visibility.Collapsed;
                        tbContent.HorizontalAlignment = HorizontalAlignment.Center;
                    }; break;

                case 10:
                    {
                        tbCnContent.Visibility = Visibility.Visible;
                    }; break;
            }
        }

        /// <summary>
        /// 切换控件展示（展示原文、译文、随机字母）
        /// </summary>
        private void LoadWordSpellInfo()
        {
            // Without OriginalText or SpellWord no content and no letter pool are built.
            if (!string.IsNullOrEmpty(OriginalText) && !string.IsNullOrEmpty(SpellWord))
            {
                //切换控件原文展示（显示对应题目类型原文提示）
                this.UIShowControl();

                List<char> newLetterList = new List<char>();

                // Type 14 builds blanks from SpellModel, where each "__" marks one missing letter
                // and every other char is shown as fixed text.
                if (TopicType == 14)
                {
                    //原文
                    tbContent.Inlines.Add(new InlineUIContainer
                    {
                        Child = new TextBlock { Name = "tbWord", Text = SpellWord, Visibility = Visibility.Collapsed, Margin = new Thickness(4, -16, 4, 0) }
                    });

                    //占位
                    SpellModel.Replace("__", "_")?.ForEach((s, i) =>
                    {
                        // Tag holds the char index in the collapsed template; the click handlers
                        // locate blanks by position rather than by this tag.
                        if (s == '_')
                        {
                            var stackPanelUI = this.Resources["SpellWordDataItemTemplate"] as DataTemplate;

                            if (stackPanelUI?.LoadContent() is StackPanel stackPanel)
                            {
                                stackPanel.Tag = i;

                                tbContent.Inlines.Add(new InlineUIContainer
                                {
                                    Child = stackPanel
                                });
                            }
                        }
                        else
                        {
                            // Fixed letters are tagged "default" so completion can hide them when
                            // tbWord is revealed.
                            tbContent.Inlines.Add(new InlineUIContainer
                            {
                                Child = new TextBlock { Tag = "default", Text = s.ToString(), Margin = new Thickness(4, -16, 4, 0) },
                            });
                        }
                    });

                    //删除
                    var delUI = this.Resources["SpellWordDelDataItemTemplate"] as DataTemplate;

                    // The delete button is tagged "Back" so completion can find and hide it.
                    if (delUI?.LoadContent() is Border border)
                    {
                        border.Tag = "Back";

                        tbContent.Inlines.Add(new InlineUIContainer
                        {
                            Child = border
                        });
                    }
                }
                else
                {
                    //原文添加RWord标识
                    var showResult = CommonHelper.ReplaceAssignWordString(OriginalText, SpellWord, "RWord");

                    // SpellWord occurrences in OriginalText are marked "RWord" by the helper, the
                    // formatted text is split on single spaces, and the markers are turned back
                    // into SpellWord so each word becomes its own text block.
                    var showResultStrArr = CommonHelper.ReplaceAssignFormatString(showResult, true).Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);

                    for (int i = 0; i < showResultStrArr.Length; i++)
                    {
                        if (showResultStrArr[i] == "RWord")
                        {
                            showResultStrArr[i] = SpellWord;
                        }
                    }

                    // When the whole original is the spelling word, the split is redone on double
                    // spaces, so a multi-word answer stays one token instead of being cut at its
                    // inner spaces.
                    if (showResult == SpellWord)
                    {
                        showResultStrArr = showResult.Split(new string[] { "  " }, StringSplitOptions.RemoveEmptyEntries);
                    }

                    var wordBuilt = false;

                    foreach (var s in showResultStrArr)
                    {
                        //获取单词首次出现位置
                        var index = OriginalText.ToLower().IndexOf(SpellWord.ToLower());

                        // Only the first token equal to SpellWord, ignoring case, becomes the
                        // hidden answer; later repeats stay as plain visible text.
                        var isWord = !wordBuilt && s.ToLower().Equals(SpellWord.ToLower());

                        tbContent.Inlines.Add(new InlineUIContainer
                        {
                            Child = new TextBlock { Name = isWord ? "tbWord" : "", Text = isWord && index > -1 ? OriginalText.Substring(index, s.Length) : s, Visibility = isWord ? Visibility.Collapsed : Visibility.Visible, Margin = new Thickness(6, -16, 6, 0) }
                        });

                        if (isWord)
                        {
                            wordBuilt = true;

                            // For the answer token this yields a single empty entry, so exactly
                            // one run of blanks and one delete button follow the hidden answer.
                            var strArr = s.ToLower() == SpellWord.ToLower() ? new string[] { "" } : s.Split(new string[] { SpellWord, SpellWord.ToLower(), SpellWord.ToUpper(), SpellWord.ToTitleCase() }, StringSplitOptions.None);

                            foreach (var item in strArr)
                            {
                                if (string.IsNullOrEmpty(item))
                                {
                                    //占位
                                    SpellWord?.ForEach((w, i) =>
                                    {
                                        var stackPanelUI = this.Resources["SpellWordDataItemTemplate"] as DataTemplate;

                                        if (stackPanelUI?.LoadContent() is StackPanel stackPanel)
                                        {
                                            // Tag holds the char position; a space gets -1 and
                                            // zero opacity, so it keeps its width while the click
                                            // handler skips over it.
                                            stackPanel.Tag = i;

                                            if (w == ' ')
                                            {
                                                stackPanel.Tag = -1;
                                                stackPanel.Opacity = 0;
                                            }

                                            tbContent.Inlines.Add(new InlineUIContainer
                                            {
                                                Child = stackPanel
                                            });
                                        }
                                    });

                                    //删除
                                    var delUI = this.Resources["SpellWordDelDataItemTemplate"] as DataTemplate;

                                    if (delUI?.LoadContent() is Border border)
                                    {
                                        border.Tag = "Back";

                                        tbContent.Inlines.Add(new InlineUIContainer
                                        {
                                            Child = border
                                        });
                                    }
                                }
                                else
                                {
                                    tbContent.Inlines.Add(new InlineUIContainer
                                    {
                                        Child = new TextBlock { Name = "tbEndPoint", Text = item, Margin = new Thickness(0, -16, 0, 0) }
                                    });
                                }
                            }
                        }
                    }

                    //原文译文
                    tbCnContent.Text = TranslationText;
                }

                //重新加载布局，防止不更新的现象
                tbContent.UpdateLayout();

                //随机字母
                //原文乱序
                newLetterList = new List<char>();

                // The distinct lowercase letters of the word, spaces removed; e.g. "apple" gives
                // a, p, l, e.
                var letterTemp = SpellWord.Replace(" ", "").ToLower().Select(w => w).GroupBy(w => w).Select(w => w.Key);

                var exceptTemp = letterList.Except(letterTemp);

                // Picks random filler letters so the pool totals 15; "apple" has 4 distinct
                // letters, so 11 of the remaining 22 are chosen; with more than 15 distinct
                // letters, Take gets a negative count and no filler is added.
                var randomIndexTemp = Enumerable.Range(0, exceptTemp.Count()).OrderBy(l => Guid.NewGuid()).Take(15 - letterTemp.Count());

                newLetterList.AddRange(letterTemp);

                foreach (var r in randomIndexTemp)
                {
                    // Each r is a distinct index below the count of remaining letters, so every
                    // filler letter is unique and differs from the word's letters.
                    newLetterList.Add(exceptTemp.ElementAtOrDefault(r));
                }

                //随机选择
                icLetter.ItemsSource = newLetterList.OrderBy(l => Guid.NewGuid()).ToBindableCollection();
            }
        }

        /// <summary>
        /// Source of filler letters; it is lower case only, which matches the lower-cased word
        /// letters used in the pool.
        /// </summary>
        string letterList = "abcdefghijklmnopqrstuvwxyz";
    }
}
