/*
 * Shows a sentence's words as a run of inline elements inside one text block. When the WordList
 * dependency property receives a non-empty sequence, the change callback reads the control's Tag
 * to pick an application-level data template. It then builds one Grid per word from that template,
 * binds the word to the grid and appends the grid to tbText's inlines. WordContentTemplate is a
 * separate dependency property that the callback does not read.
 */
using RenraVex;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace RalriRel
{
    /// <summary>
    /// 中文课内容列表控件
    /// </summary>
    public partial class ChineseContentListControl : UserControl
    {
        /// <summary>
        /// WordListProperty 单词展示
        /// </summary>
        public static readonly DependencyProperty WordListProperty =
          DependencyProperty.Register("WordList", typeof(IEnumerable<ChineseReadSentenceWordInfo>), typeof(ChineseContentListControl), new PropertyMetadata(null, new PropertyChangedCallback(OnWordListChanged)));

        /// <summary>
        /// WordContentTemplateProperty 单词展示模板
        /// </summary>
        public static readonly DependencyProperty WordContentTemplateProperty =
            DependencyProperty.Register("WordContentTemplate", typeof(DataTemplate), typeof(ChineseContentListControl), new PropertyMetadata(null));

        /// <summary>Initializes a new instance of the <see cref="ChineseContentListControl" /> class.</summary>
        public ChineseContentListControl()
        {
            InitializeComponent();

            Loaded += ChineseContentListControlLoaded;
        }

        /// <summary>
        /// Gets or sets the word content template.
        /// </summary>
        public DataTemplate WordContentTemplate
        {
            get { return (DataTemplate)GetValue(WordContentTemplateProperty); }
            set { SetValue(WordContentTemplateProperty, value); }
        }

        /// <summary>
        /// Gets or sets the WordList.
        /// </summary>
        public IEnumerable<ChineseReadSentenceWordInfo> WordList
        {
            get { return (IEnumerable<ChineseReadSentenceWordInfo>)GetValue(WordListProperty); }
            // Setting or binding a new value runs OnWordListChanged through the callback
            // registered with WordListProperty, and only when the stored value actually changes.
            set { SetValue(WordListProperty, value); }
        }

        /// <summary>
        /// OnWordListChanged 
        /// </summary>
        /// <param name="d">线参数</param>
        /// <param name="e">参数</param>
        private static void OnWordListChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Null, a sequence of another element type, or an empty sequence fails this test and
            // leaves the existing inlines untouched. Count() enumerates the sequence once before
            // the loop enumerates it again.
            if (e.NewValue is IEnumerable<ChineseReadSentenceWordInfo> infos && infos.Count() > 0)
            {
                if(d is ChineseContentListControl control)
                {
                    foreach (var item in infos)
                    {
                        string str = "";
                        // Tag must already hold its value when WordList changes, because it is
                        // read only here. "Prepare" and "ToPublish" map to two resource keys. Any
                        // other value, including null or a non-string Tag, leaves str empty, so
                        // the word is skipped.
                        switch (control.Tag as string)
                        {
                            case "Prepare":
                                str = "ChineseCourseReadPrepareWordListItemTemplate";
                                break;
                            case "ToPublish":
                                str = "ChineseCourseReadToPublishWordListItemTemplate";
                                break;
                            default:
                                break;
                        }

                        if (!string.IsNullOrEmpty(str))
                        {
                            // LoadContent builds a fresh visual tree from the template for each
                            // word. Only a Grid root is used, and its DataContext is set to the
                            // word so the template's bindings resolve against it.
                            if ((Application.Current.Resources[str] as DataTemplate).LoadContent() is Grid grid)
                            {
                                grid.DataContext = item;
                                // InlineCollection.Add wraps the grid in an InlineUIContainer, so
                                // the words flow and wrap like text inside the one text block.
                                control.tbText.Inlines.Add(grid);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>ChineseContentListControlLoaded</summary>
        /// <param name="sender">线参数</param>
        /// <param name="e">参数</param>
        private void ChineseContentListControlLoaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
