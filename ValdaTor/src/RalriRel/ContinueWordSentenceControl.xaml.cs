/*
 * Builds a word-ordering exercise: the topic sentence is split into blank slots in wpPanel and the
 * same words are shuffled into clickable items in wpSelPanel. Clicking an unselected item puts its
 * word into the first empty slot, and clicking a selected item or a filled slot takes the word
 * back out. Each filled slot keeps the WordNo of the item that filled it, which tells repeated
 * words apart. When the last slot is filled, the control grades every slot, shows the mask and
 * raises ContinueWordSentenceCompleted. Setup runs once on Loaded, and again on any later non-null
 * TopicSentence change.
 */
using RenraVex;
using ShaneControl.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace RalriRel
{
    /// <summary>
    /// ContinueWordSentenceControl.xaml 시 톁쩌알
    /// </summary>
    public partial class ContinueWordSentenceControl : UserControl
    {
        #region [Property]
        /// <summary>
        /// Changing this rebuilds the exercise through OnTopicSentenceChanged, but only after the
        /// first Loaded has run.
        /// </summary>
        public static readonly DependencyProperty TopicSentenceProperty = DependencyProperty.Register(nameof(TopicSentence), typeof(string), typeof(ContinueWordSentenceControl), new PropertyMetadata(null, OnTopicSentenceChanged));
        /// <summary>
        /// Space-separated words that SetContinueWordSentence replays as clicks when IsAnswerTopic
        /// is true; it is read only during setup.
        /// </summary>
        public static readonly DependencyProperty AnswerSentenceProperty = DependencyProperty.Register(nameof(AnswerSentence), typeof(string), typeof(ContinueWordSentenceControl), new PropertyMetadata(null));
        public static readonly DependencyProperty IsAnswerTopicProperty = DependencyProperty.Register(nameof(IsAnswerTopic), typeof(bool), typeof(ContinueWordSentenceControl), new PropertyMetadata(false));
        /// <summary>
        /// The callback copies the value onto btnClear, so the default Visible matches the button
        /// until the property is first set.
        /// </summary>
        public static readonly DependencyProperty ClearButtonVisibilityProperty = DependencyProperty.Register(nameof(ClearButtonVisibility), typeof(Visibility), typeof(ContinueWordSentenceControl), new PropertyMetadata(Visibility.Visible, OnClearButtonVisibilityChanged));

        public Visibility ClearButtonVisibility
        {
            get { return (Visibility)GetValue(ClearButtonVisibilityProperty); }
            set { SetValue(ClearButtonVisibilityProperty, value); }
        }
        public bool IsAnswerTopic
        {
            get { return (bool)GetValue(IsAnswerTopicProperty); }
            set { SetValue(IsAnswerTopicProperty, value); }
        }
        public String AnswerSentence
        {
            get { return (string)GetValue(AnswerSentenceProperty); }
            set { SetValue(AnswerSentenceProperty, value); }
        }
        public string TopicSentence
        {
            get { return (string)GetValue(TopicSentenceProperty); }
            set { SetValue(TopicSentenceProperty, value); }
        }
        #endregion

        #region [Event]
        /// <summary>
        /// Raised only from SelectedWordClick, once the last empty slot has been filled.
        /// </summary>
        public event EventHandler<ContinueWordSentenceResultEventArgs> ContinueWordSentenceCompleted;
        #endregion

        #region [Viriable]
        /// <summary>
        /// Holds TopicSentence after ReplaceAssignFormatString; SetContinueWordSentence splits this
        /// string, not the raw property, into words.
        /// </summary>
        private string sentence = null;
        #endregion

        #region [Constructor]
        public ContinueWordSentenceControl()
        {
            InitializeComponent();

            // Setup waits for Loaded so the template parts exist and the measured widths are
            // valid.
            this.Loaded += new RoutedEventHandler(ContinueWordSentenceControlLoaded);
        }
        #endregion

        #region [Method]
        private static void OnClearButtonVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The pattern match skips any value that is not a Visibility, leaving the button
            // unchanged.
            if (e.NewValue is Visibility v)
            {
                (d as ContinueWordSentenceControl).btnClear.Visibility = v;
            }
        }

        /// <summary>
        /// 쨌쫫역퉁절즊綠
        /// </summary>
        private void ClearClick(object sender, RoutedEventArgs e)
        {
            // 鞫얜뱻繩쫽쯨돟닛
            var childList = wpSelPanel.Children.ToObjectList()
                .Where(p =>
                {
                    // Keeps only items whose info is currently selected, that is, words now placed
                    // in a slot.
                    if (p is ListViewItem lvi)
                    {
                        if (lvi.DataContext is ContinueWordSentenceControlInfo info)
                        {
                            return info.IsSelected;
                        }
                    }
                    return false;
                })
                .Select(p => p as ListViewItem);

            if (childList != null && childList.Count() > 0)
            {
                // Each selected item goes through the normal deselect path with a null event, so
                // its slot is emptied exactly as if the user had clicked it.
                childList.ForEach((lvi) =>
                {
                    SelectedWordClick(lvi, null);
                });
            }
        }

        /// <summary>
        /// 鞫얜뱻힗뻐숚
        /// </summary>
        private void CancelWordClick(object sender, MouseButtonEventArgs e)
        {
            // The sender is a slot Grid; its info's InputWord and WordNo name the item that filled
            // it.
            if (sender is Grid g)
            {
                if (g.DataContext is ContinueWordSentenceControlInfo info)
                {
                    var lvi = wpSelPanel.Children.ToObjectList().SingleOrDefault(p =>
                    {
                        if (p is ListViewItem item)
                        {
                            if (item.DataContext is ContinueWordSentenceControlInfo p_info)
                            {
                                // Matching on WordNo as well as the word picks the right item when
                                // the sentence repeats a word. An empty slot has WordNo 0, and
                                // items are numbered from 1, so clicking an empty slot finds
                                // nothing.
                                if (p_info.CorrentWord == info.InputWord && p_info.WordNo == info.WordNo)
                                {
                                    return true;
                                }
                            }
                        }
                        return false;
                    }) as ListViewItem;
                    // The click is forwarded as a click on the matching item, which is selected,
                    // so it goes down the deselect branch.
                    if (lvi != null)
                    {
                        SelectedWordClick(lvi, e);
                    }
                }
            }
        }

        /// <summary>
        /// 쩍홍렷쫽쯨
        /// </summary>
        private void SelectedWordClick(object sender, MouseButtonEventArgs e)
        {
            // Stops the mouse event from bubbling further; calls made from code pass null and skip
            // this.
            if (e != null)
                e.Handled = true;

            if (sender is ListViewItem lvi)
            {
                if (lvi.DataContext is ContinueWordSentenceControlInfo info)
                {
                    // This is a lazy query over the slot Grids. Each time it runs it yields the
                    // same info objects, so changes made through it stay on the slots.
                    var continueWordSentenceControlInfoList = wpPanel.Children.ToObjectList().Select(c => (c as Grid)?.DataContext as ContinueWordSentenceControlInfo);
                    // A selected item is already in a slot, so this branch removes it; the else
                    // branch places an unselected one.
                    if (info.IsSelected)
                    {
                        // Finds the slot this item filled, by word and by WordNo.
                        var current = continueWordSentenceControlInfoList?.SingleOrDefault(p => p.InputWord == info.CorrentWord && p.WordNo == info.WordNo);
                        if (current != null)
                        {
                            current.WordNo = 0;
                            current.WordOpacity = 0;
                            current.IsShowWord = true;
                            current.InputWord = null;
                            // The item is marked unselected only if its slot was found and
                            // cleared.
                            info.IsSelected = !info.IsSelected;
                        }
                        // Exactly one slot, the first empty one, is marked as wanting input, which
                        // keeps the input cursor on the leftmost gap.
                        continueWordSentenceControlInfoList?.ForEach(p =>
                        {
                            p.IsWantInput = false;
                        });
                        var continueWordSentenceControlNull = continueWordSentenceControlInfoList?.FirstOrDefault(p => string.IsNullOrEmpty(p.InputWord));
                        if (continueWordSentenceControlNull != null)
                        {
                            continueWordSentenceControlNull.IsWantInput = true;
                        }
                        // The first empty slot has its width set back to its tbText width, since a
                        // filled slot is sized to the placed word.
                        var gd = wpPanel.Children.ToObjectList().FirstOrDefault(p =>
                        {
                            if (p is Grid itemGrid)
                            {
                                if (itemGrid.DataContext is ContinueWordSentenceControlInfo itemInfo)
                                {
                                    return string.IsNullOrEmpty(itemInfo.InputWord);
                                }
                            }
                            return false;
                        }) as Grid;
                        if (gd != null)
                        {
                            var tb = gd.FindName("tbText") as TextBlock;
                            if (tb != null)
                            {
                                gd.Width = tb.ActualWidth;
                            }
                        }
                    }
                    else
                    {
                        // Words always go into the leftmost empty slot, whichever slot was emptied
                        // last.
                        var continueWordSentenceControlInfo = continueWordSentenceControlInfoList?.FirstOrDefault(p => string.IsNullOrEmpty(p.InputWord));
                        if (continueWordSentenceControlInfo != null)
                        {
                            continueWordSentenceControlInfo.WordOpacity = 1;
                            continueWordSentenceControlInfo.IsShowWord = false;
                            continueWordSentenceControlInfo.InputWord = info.CorrentWord;
                            continueWordSentenceControlInfo.IsWantInput = false;
                            info.IsSelected = !info.IsSelected;
                            // Filled slots already carry a WordNo of 1 or more, so the only slot
                            // with this word and WordNo 0 is the one just filled.
                            var gd = wpPanel.Children.ToObjectList().FirstOrDefault(p =>
                            {
                                if (p is Grid itemGrid)
                                {
                                    if (itemGrid.DataContext is ContinueWordSentenceControlInfo itemInfo)
                                    {
                                        if (itemInfo.InputWord == info.CorrentWord)
                                        {
                                            return itemInfo.WordNo <= 0;
                                        }
                                    }
                                }
                                return false;
                            }) as Grid;
                            if (gd != null)
                            {
                                // tbRoot is used as a measuring block: setting its text and
                                // forcing layout gives the word's width for sizing the slot.
                                tbRoot.Text = info.CorrentWord;
                                tbRoot.UpdateLayout();
                                gd.Width = tbRoot.ActualWidth;

                                (gd.DataContext as ContinueWordSentenceControlInfo).WordNo = info.WordNo;
                            }

                            // If another empty slot exists, the cursor moves there and the
                            // exercise keeps waiting. Grading below runs only when every slot is
                            // filled.
                            continueWordSentenceControlInfo = continueWordSentenceControlInfoList?.FirstOrDefault(p => string.IsNullOrEmpty(p.InputWord));
                            if (continueWordSentenceControlInfo != null)
                            {
                                continueWordSentenceControlInfo.IsWantInput = true;
                                return;
                            }
                            //쌈웩競뻣뇰랙
                            wpSelPanel.Visibility = Visibility.Collapsed;
                            // The selection panel is hidden and the mask shown, so no more words
                            // can be chosen after grading.
                            gdMask.Visibility = Visibility.Visible;
                            continueWordSentenceControlInfoList?.ForEach(p =>
                            {
                                // A slot is correct only when its word equals the word at that
                                // position in the topic sentence.
                                p.IsCorrect = p.InputWord == p.CorrentWord;
                                p.IsShowWord = true;
                                p.IsShowInputWord = !p.IsCorrect;
                                // Brushes come from application resources; a missing key gives a
                                // null brush.
                                p.InputTextForeground = Application.Current.Resources[p.IsCorrect ? "SentenceCorrectForeground" : "TextErrorForeground"] as SolidColorBrush;
                                p.IsShowErrorLine = !p.IsCorrect;
                                if (!p.IsCorrect)
                                {
                                    // Finds this slot's Grid by its correct word and WordNo to
                                    // widen it for the extra text shown on a wrong slot.
                                    var pGd = wpPanel.Children.ToObjectList().SingleOrDefault(wp =>
                                    {
                                        if (wp is Grid wpGrid)
                                        {
                                            if (wpGrid.DataContext is ContinueWordSentenceControlInfo wpInfo)
                                            {
                                                if (wpInfo.CorrentWord == p.CorrentWord)
                                                {
                                                    return wpInfo.WordNo == p.WordNo;
                                                }
                                            }
                                        }
                                        return false;
                                    }) as Grid;
                                    if (pGd != null)
                                    {
                                        var tb = pGd.FindName("tbText") as TextBlock;
                                        if (tb != null)
                                        {
                                            tb.Margin = new Thickness(4, 0, 0, 0);
                                            // The width grows by tbText's width plus 6, and tbText
                                            // moves right by 4. Wrong slots show both words, so
                                            // both need room.
                                            pGd.Width = pGd.Width + tb.ActualWidth + 6;
                                        }
                                    }
                                }
                            });
                            // The list gives the placed words in sentence order. IsCorrect is true
                            // only when no slot is wrong.
                            ContinueWordSentenceCompleted?.Invoke(this, new ContinueWordSentenceResultEventArgs(continueWordSentenceControlInfoList.Select(p => p.InputWord).ToList(), continueWordSentenceControlInfoList.Count(p => !p.IsCorrect) <= 0));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Set to false after the first Loaded. Until then TopicSentence changes are ignored,
        /// because Loaded will read the current value.
        /// </summary>
        bool isFirst = true;
        /// <summary>
        /// Loaded can fire again, for example when the control is reattached, so the guard stops
        /// the user's progress from being rebuilt.
        /// </summary>
        private void ContinueWordSentenceControlLoaded(object sender, RoutedEventArgs e)
        {
            if (isFirst)
            {
                SetContinueWordSentence();
                isFirst = false;
            }
        }

        private static void OnTopicSentenceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var c = (d as ContinueWordSentenceControl);
            if (!c.isFirst)
            {
                // A null new value leaves the current exercise in place.
                if (e.NewValue is string s)
                {
                    c.SetContinueWordSentence();
                }
            }
        }

        private void SetContinueWordSentence()
        {
            // A null or empty topic leaves the panels as they are. The wpPanel check covers a call
            // made before the template parts exist.
            if (!string.IsNullOrEmpty(TopicSentence) && wpPanel != null)
            {
                // Clearing both panels and resetting the mask and selection visibility brings back
                // a state where nothing has been answered yet.
                wpPanel.Children.Clear();
                wpSelPanel.Children.Clear();
                wpSelPanel.Visibility = Visibility.Visible;
                gdMask.Visibility = Visibility.Collapsed;
                sentence = TopicSentence.ReplaceAssignFormatString();
                // Splits on single spaces and drops empties, so "I  like cats" gives three words
                // and three slots.
                var senList = sentence.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                // The first slot starts wanting input, and every slot starts blank with WordNo 0.
                senList?.ForEach((p, i) =>
                {
                    var info = new ContinueWordSentenceControlInfo()
                    {
                        CorrentWord = p,
                        WordOpacity = 0,
                        IsShowWord = true,
                        IsWantInput = i == 0,
                        IsShowInputWord = true,
                        InputTextForeground = Application.Current.Resources["PrimaryTextBrush"] as SolidColorBrush,
                    };
                    var gd = (this.Resources["WordItemDataTemplate"] as DataTemplate).LoadContent() as Grid;
                    if (gd != null)
                    {
                        gd.DataContext = info;
                        wpPanel.Children.Add(gd);
                        // Layout is forced after each add so tbText has a measured ActualWidth
                        // before the Grid width is set from it.
                        wpPanel.UpdateLayout();
                        var tb = gd.FindName("tbText") as TextBlock;
                        if (tb != null)
                        {
                            gd.Width = tb.ActualWidth;
                        }
                    }

                });

                Enumerable.Range(0, senList.Count())
                    .OrderBy(p => Guid.NewGuid())
                    .Select(i => senList.ElementAtOrDefault(i))
                    .ForEach((p, i) =>
                    {
                        var info = new ContinueWordSentenceControlInfo() { CorrentWord = p, WordNo = i + 1 };
                        var lvi = (this.Resources["WordSelectItemTemplate"] as DataTemplate).LoadContent() as ListViewItem;
                        if (lvi != null)
                        {
                            lvi.DataContext = info;
                            wpSelPanel.Children.Add(lvi);
                        }
                    });

                // Replays a saved answer by simulating clicks in answer order. This can fill every
                // slot and raise the completed event during setup.
                if (IsAnswerTopic && !string.IsNullOrEmpty(AnswerSentence))
                {
                    var answerSenList = AnswerSentence.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < answerSenList.Length; i++)
                    {
                        string item = answerSenList[i];
                        // Takes the first matching item not yet selected, so repeated words use
                        // separate items.
                        var lvi = wpSelPanel.Children.ToObjectList().FirstOrDefault(p =>
                         {
                             if (p is ListViewItem listItem)
                             {
                                 if (listItem.DataContext is ContinueWordSentenceControlInfo info)
                                 {
                                     if (info.CorrentWord == item)
                                     {
                                         return !info.IsSelected;
                                     }
                                 }
                             }
                             return false;
                         });
                        // If no item matches, lvi is null and SelectedWordClick does nothing for
                        // that word.
                        SelectedWordClick(lvi, null);
                    }
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// 옌간쌈웩써뺏삿혤姦렴
    /// </summary>
    public class ContinueWordSentenceResultEventArgs : EventArgs
    {
        /// <summary>
        /// 렷홍죗깊
        /// </summary>
        public List<string> AnswerWordList { get; }

        /// <summary>
        /// 角뤠攣횅
        /// </summary>
        public bool IsCorrect { get; }
        /// <summary>
        /// 뭐芚변鑒
        /// </summary>
        /// <param name="list">렷흙돨죗깊죗깊</param>
        /// <param name="isCorr">角뤠攣횅</param>
        public ContinueWordSentenceResultEventArgs(List<string> list, bool isCorr)
        {
            // The list is stored as given, not copied.
            this.AnswerWordList = list;
            this.IsCorrect = isCorr;
        }
    }
}
