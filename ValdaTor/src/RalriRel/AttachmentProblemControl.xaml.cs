/*
 * Shows a two-column matching exercise on a canvas. Left items and a possibly shuffled copy of the
 * right items are laid out in rows, and the user links them by clicking one item on each side.
 * Loading, or setting IsReset to true, clears the canvas and all per-item link state, then
 * rebuilds the rows; when IsShowAnswer is set, it replays a stored answer by simulating the
 * clicks. Each click records an anchor point on the item's border, and SetAttachmentLine uses the
 * selectLeft and selectRight flags to decide whether to highlight the item or complete a pair in
 * AttachmentLineOperate. A pair draws a Line tagged with the left item's Id, stores that Id in the
 * right item's SelectedNo and removes any earlier line on either side. Once every item is linked,
 * lines and result marks are coloured by whether each right item's Id equals its SelectedNo, and
 * AttachmentResultCompleted is raised.
 */
using QuaroDor;
using RenraVex;
using ShaneControl.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Windows.UI.Xaml.Media;

namespace RalriRel
{
    /// <summary>
    /// 连线题用户控件
    /// </summary>
    public partial class AttachmentProblemControl : UserControl
    {
        #region 属性
        /// <summary>
        /// 左数据集合
        /// </summary>
        public static readonly DependencyProperty LeftDataListProperty =
            DependencyProperty.Register("LeftDataList", typeof(Caliburn.Micro.BindableCollection<AttachmentProblemItemInfo>), typeof(AttachmentProblemControl), new PropertyMetadata(null));
        /// <summary>
        /// Rows are built from this list in order, and the loader returns early when it is null or
        /// empty. Each item's Id becomes the tag of its result mark and of any line drawn from it.
        /// </summary>
        public Caliburn.Micro.BindableCollection<AttachmentProblemItemInfo> LeftDataList
        {
            get { return (Caliburn.Micro.BindableCollection<AttachmentProblemItemInfo>)GetValue(LeftDataListProperty); }
            set { SetValue(LeftDataListProperty, value); }
        }

        /// <summary>
        /// 右数据集合
        /// </summary>
        public static readonly DependencyProperty RightDataListProperty =
            DependencyProperty.Register("RightDataList", typeof(Caliburn.Micro.BindableCollection<AttachmentProblemItemInfo>), typeof(AttachmentProblemControl), new PropertyMetadata(null));
        /// <summary>
        /// Shown in the order chosen by the loader. The loader reads one right item per left row,
        /// so it needs at least as many items as LeftDataList.
        /// </summary>
        public Caliburn.Micro.BindableCollection<AttachmentProblemItemInfo> RightDataList
        {
            get { return (Caliburn.Micro.BindableCollection<AttachmentProblemItemInfo>)GetValue(RightDataListProperty); }
            set { SetValue(RightDataListProperty, value); }
        }

        /// <summary>
        /// 附件类形
        /// </summary>
        public static readonly DependencyProperty AttachmentTypeProperty =
            DependencyProperty.Register("AttachmentType", typeof(int), typeof(AttachmentProblemControl), new PropertyMetadata(1));
        public int AttachmentType
        {
            get { return (int)GetValue(AttachmentTypeProperty); }
            set { SetValue(AttachmentTypeProperty, value); }
        }

        /// <summary>
        /// 题目科目（1全科2语文3数学）
        /// </summary>
        public static readonly DependencyProperty TopicSubjectTypeProperty =
            DependencyProperty.Register("TopicSubjectType", typeof(int), typeof(AttachmentProblemControl), new PropertyMetadata(0));
        /// <summary>
        /// Picks the course id added to the shuffle seed: 1, 2 and 3 select CourseId,
        /// ChineseCourseId and MathsCourseId, and any other value adds 0.
        /// </summary>
        public int TopicSubjectType
        {
            get => (int)GetValue(TopicSubjectTypeProperty);
            set => SetValue(TopicSubjectTypeProperty, value);
        }

        /// <summary>
        /// 题目Id
        /// </summary>
        public static readonly DependencyProperty TopicIdProperty =
            DependencyProperty.Register("TopicId", typeof(int), typeof(AttachmentProblemControl), new PropertyMetadata(0));
        /// <summary>
        /// Multiplied by 10000 in the shuffle seed, so the same topic and subject give the same
        /// right-column order on every rebuild.
        /// </summary>
        public int TopicId
        {
            get => (int)GetValue(TopicIdProperty);
            set => SetValue(TopicIdProperty, value);
        }

        /// <summary>
        /// 显示答案按钮
        /// </summary>
        public static readonly DependencyProperty IsShowAnswerProperty =
            DependencyProperty.Register("IsShowAnswer", typeof(bool), typeof(AttachmentProblemControl), new PropertyMetadata(false));
        /// <summary>
        /// When true and AnswerNoList has entries, the loader replays the stored links after
        /// building the rows.
        /// </summary>
        public bool IsShowAnswer
        {
            get { return (bool)GetValue(IsShowAnswerProperty); }
            set { SetValue(IsShowAnswerProperty, value); }
        }

        /// <summary>
        /// 答案序号列表
        /// </summary>
        public static readonly DependencyProperty AnswerNoListProperty =
            DependencyProperty.Register("AnswerNoList", typeof(List<int>), typeof(AttachmentProblemControl), new PropertyMetadata(null));
        /// <summary>
        /// Read by position: entry i becomes the SelectedNo of the i-th displayed right item and is
        /// then used as a 1-based row number in the left column.
        /// </summary>
        public List<int> AnswerNoList
        {
            get { return (List<int>)GetValue(AnswerNoListProperty); }
            set { SetValue(AnswerNoListProperty, value); }
        }

        /// <summary>
        /// 是否乱序排序
        /// </summary>
        public static readonly DependencyProperty IsUpsetSortProperty =
            DependencyProperty.Register("IsUpsetSort", typeof(bool), typeof(AttachmentProblemControl), new PropertyMetadata(false));
        /// <summary>
        /// When false, the right column keeps the order of RightDataList.
        /// </summary>
        public bool IsUpsetSort
        {
            get { return (bool)GetValue(IsUpsetSortProperty); }
            set { SetValue(IsUpsetSortProperty, value); }
        }

        /// <summary>
        /// 是否需要重置
        /// </summary>
        public static readonly DependencyProperty IsResetProperty =
            DependencyProperty.Register("IsReset", typeof(bool), typeof(AttachmentProblemControl), new PropertyMetadata(false, new PropertyChangedCallback(OnIsResetChanged)));
        /// <summary>
        /// Besides triggering a rebuild through OnIsResetChanged, a true value makes the loader
        /// skip recomputing the canvas height.
        /// </summary>
        public bool IsReset
        {
            get { return (bool)GetValue(IsResetProperty); }
            set { SetValue(IsResetProperty, value); }
        }

        /// <summary>
        /// 属性改变，重新加载连线题
        /// </summary>
        private static void OnIsResetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback runs only when the value changes, and only a change to true rebuilds.
            // Setting true again while it is already true does nothing, so it has to go back to
            // false before another reset.
            if ((bool)e.NewValue == true)
            {
                AttachmentProblemControl uc = d as AttachmentProblemControl;
                // Hides the mask that AttachmentLineOperate shows once every item is linked.
                uc.gdMask.Visibility = Visibility.Collapsed;
                uc.AttachmentProblemControlLoaded(uc, null);
            }
        }
        #endregion

        #region 属性
        /// <summary>
        /// 选择的连线
        /// </summary>
        private List<ListViewItem> lviList;

        /// <summary>
        /// 连线题结果事件
        /// </summary>
        public event EventHandler<AttachmentProblemResultEventArgs> AttachmentResultCompleted;

        /// <summary>
        /// 是否选中的左边
        /// </summary>
        private bool selectLeft;

        /// <summary>
        /// 是否选中的右边
        /// </summary>
        private bool selectRight;
        #endregion

        #region 构造
        public AttachmentProblemControl()
        {
            InitializeComponent();
            // Rows are built on Loaded because the layout reads canvas.ActualWidth and the
            // control's ActualHeight.
            Loaded += AttachmentProblemControlLoaded;
        }
        #endregion

        #region 文字鼠标抬起（连线题选项）
        /// <summary>
        /// 文字鼠标抬起（连线题选项）
        /// </summary>
        private void TextMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // e is null when the loader replays an answer.
            if (e != null)
            {
                e.Handled = true;
            }
            if (!(sender is ListViewItem lvi))
            {
                return;
            }
            // Clicking an item that is already selected has no effect.
            if (lvi.IsSelected)
            {
                return;
            }
            if (!(lvi.DataContext is AttachmentProblemItemInfo info))
            {
                return;
            }
            // Tag is 1 for left items and 2 for right items, as set by the loader.
            var lviType = (int)lvi.Tag;
            var offsetX = lviType == 1 ? 2 : lviType == 2 ? -6 : 0;
            if (!(lvi.GetFirstLogicalChildByType<Border>(true) is Border b))
            {
                return;
            }
            // Converts the border's top-left corner into canvas coordinates, the space in which
            // the lines are drawn.
            var tp = b.TransformToVisual(canvas).Transform(new Point(0, 0));
            // The anchor is the border's vertical middle: the right edge plus 2 for a left item,
            // the left edge minus 6 for a right item. Example: a left border at (0, 96) sized 100
            // by 80 gives (102, 136), and a right border at (500, 96) gives (494, 136).
            info.LinePoint = lviType == 1 ? new Point(tp.X + b.ActualWidth + offsetX, tp.Y + b.ActualHeight / 2) : new Point(tp.X + offsetX, tp.Y + b.ActualHeight / 2);
            // Selection bookkeeping and line drawing are shared with ImageMouseLeftButtonUp.
            SetAttachmentLine(lvi);
        }
        #endregion

        #region 图片鼠标抬起（连线题选项）
        /// <summary>
        /// 图片鼠标抬起（连线题选项）
        /// </summary>
        private void ImageMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            if (!(sender is ListViewItem lvi))
            {
                return;
            }
            if (lvi.IsSelected)
            {
                return;
            }
            if (!(lvi.DataContext is AttachmentProblemItemInfo info))
            {
                return;
            }
            var lviType = (int)lvi.Tag;
            var offsetX = lviType == 1 ? 2 : lviType == 2 ? -6 : 0;
            var b = lvi.GetFirstLogicalChildByType<Border>(true);
            if (b == null)
            {
                return;
            }
            // Anchor point computed the same way as in TextMouseLeftButtonUp, so text and image
            // items line up.
            var tp = b.TransformToVisual(canvas).Transform(new Point(0, 0));
            info.LinePoint = lviType == 1 ? new Point(tp.X + b.ActualWidth + offsetX, tp.Y + b.ActualHeight / 2) : new Point(tp.X + offsetX, tp.Y + b.ActualHeight / 2);
            SetAttachmentLine(lvi);
        }
        #endregion

        #region 当连线题模块加载完毕
        /// <summary>
        /// 当连线题模块加载完毕
        /// </summary>
        private void AttachmentProblemControlLoaded(object sender, RoutedEventArgs e)
        {
            // Nothing is built until both lists have items. The method runs again on each Loaded
            // and on each reset to true.
            if (!(LeftDataList?.Count > 0))
            {
                return;
            }
            if (!(RightDataList?.Count > 0))
            {
                return;
            }
            // Removes old rows, lines and result marks, and drops any half-made selection.
            canvas.Children.Clear();
            selectLeft = false;
            selectRight = false;
            // Resets the link state stored on the item objects, because the same objects are
            // reused across rebuilds.
            LeftDataList.ForEach(p =>
            {
                p.IsLine = false;
                p.IsSelected = false;
                p.LinePoint = new Point();
            });
            RightDataList.ForEach(p =>
            {
                p.IsLine = false;
                p.IsSelected = false;
                p.SelectedNo = 0;
                p.LinePoint = new Point();
            });
            // Builds a permutation of right-list indices. Without shuffling, rValue equals
            // list.Count, which gives 0, 1, 2 and so on. With shuffling, draws repeat until every
            // index appears once; with three items, the draws 2, 2, 0, 1 give [2, 0, 1].
            var list = new List<int>();
            // Seed example: TopicId 12 with TopicSubjectType 2 gives 120000 plus ChineseCourseId,
            // which makes the shuffle repeatable for one topic.
            var r = new Random(TopicId * 10000 + (TopicSubjectType == 1 ? AppConfigDataInfo.CourseId : TopicSubjectType == 2 ? AppConfigDataInfo.ChineseCourseId : TopicSubjectType == 3 ? AppConfigDataInfo.MathsCourseId : 0));
            while (list.Count < RightDataList.Count)
            {
                var rValue = list.Count;
                if (IsUpsetSort)
                    rValue = r.Next(0, RightDataList.Count);
                if (!list.Contains(rValue))
                {
                    list.Add(rValue);
                }
            }
            // Holds the same item objects as RightDataList, in display order.
            var upsetList = list.Select(p => RightDataList[p])?.ToBindableCollection();
            // Filled row by row, left item then right item, so both sides share one list that the
            // selection code filters by Tag.
            lviList = new List<ListViewItem>();
            for (var i = 0; i < LeftDataList.Count; i++)
            {
                //添加结果标识
                var resultGrid = (Resources["ResultItemDataTemplate"] as DataTemplate).LoadContent() as Grid;
                // Tagged with the left item's Id so AttachmentLineOperate can find this row's
                // mark. It sits 16 units left of the left column.
                resultGrid.Tag = LeftDataList[i].Id;
                canvas.Children.Add(resultGrid);
                Canvas.SetLeft(resultGrid, -16);
                // Rows are 96 units apart.
                Canvas.SetTop(resultGrid, i * 96);

                //添加左边选项
                var lvi = (Resources[LeftDataList[i].IsImage ? "ImageItemDataTemplate" : "TextItemDataTemplate"] as DataTemplate).LoadContent() as ListViewItem;
                if (LeftDataList[i].IsImage)
                {
                    if (lvi.FindName("imgPic") is Image img)
                    {
                        img.Source = new BitmapImage(new Uri(LeftDataList[i].ImageUrl));
                    }
                }
                else if (lvi.FindName("tbText") is TextBlock tb)
                {
                    tb.Text = LeftDataList[i].Text;
                }
                LeftDataList[i].IsSelected = false;
                lvi.DataContext = LeftDataList[i];
                // Tag 1 marks a left item for the click handlers, the selection filters and the
                // answer replay.
                lvi.Tag = 1;
                canvas.Children.Add(lvi);
                Canvas.SetLeft(lvi, 0);
                Canvas.SetTop(lvi, i * 96);
                lviList.Add(lvi);

                //添加右边选项
                var lvi1 = (Resources[upsetList[i].IsImage ? "ImageItemDataTemplate" : "TextItemDataTemplate"] as DataTemplate).LoadContent() as ListViewItem;
                if (upsetList[i].IsImage)
                {
                    if (lvi1.FindName("imgPic") is Image img1)
                    {
                        img1.Source = new BitmapImage(new Uri(upsetList[i].ImageUrl));
                    }
                }
                else if (lvi1.FindName("tbText") is TextBlock tb1)
                {
                    tb1.Text = upsetList[i].Text;
                }
                upsetList[i].IsSelected = false;
                lvi1.DataContext = upsetList[i];
                lvi1.Tag = 2;
                canvas.Children.Add(lvi1);
                // The right column sits 110 units from the canvas's right edge, so it depends on
                // the canvas already having its width.
                Canvas.SetLeft(lvi1, canvas.ActualWidth - 110);
                Canvas.SetTop(lvi1, i * 96);
                lviList.Add(lvi1);
            }
            // Height depends only on a row count of 4, 5 or 6 and on whether the gdRoot ancestor
            // is wider than 920. Example: 5 rows with ActualHeight 700 give 540 in a wide root and
            // 760 in a narrow one; other counts keep ActualHeight.
            if (this.GetParentByType<Grid>("gdRoot") is Grid root)
            {
                if (!IsReset)
                {
                    if (root.ActualWidth > 920)
                    {
                        canvas.Height = ActualHeight - (LeftDataList.Count == 5 ? 160 : LeftDataList.Count == 6 ? 40 : LeftDataList.Count == 4 ? 240 : 0);
                    }
                    else
                    {
                        canvas.Height = ActualHeight + (LeftDataList.Count == 5 ? 60 : LeftDataList.Count == 6 ? 160 : LeftDataList.Count == 4 ? -40 : 0);
                    }
                }
            }
            // The rest replays a stored answer.
            if (!IsShowAnswer)
            {
                return;
            }
            if (!(AnswerNoList?.Count > 0))
            {
                return;
            }
            // Forces layout so the simulated clicks read real positions and sizes for the new
            // borders.
            UpdateLayout();
            // Stores the saved answer on each displayed right item before its click is simulated.
            AnswerNoList.ForEach((p, i) => upsetList[i].SelectedNo = p);
            // Collapses every result-mark grid, so in replay the correct or error images shown
            // later stay hidden.
            canvas.Children.ToObjectList().Where(p => p is Grid).ForEach(p => (p as Grid).Visibility = Visibility.Collapsed);
            var lLviList = canvas.Children.ToObjectList().Where(p => (p is ListViewItem x) && x.Tag.ToString() == "1").Select(p => p as ListViewItem).ToList();
            // For each right item, clicks it and then the left item in row SelectedNo (1-based);
            // the second click completes the pair through SetAttachmentLine. A SelectedNo of 0 or
            // beyond the last row finds no left item, leaving the right item pending.
            canvas.Children.ToObjectList().Where(p => (p is ListViewItem y) && y.Tag.ToString() == "2").Select(p => p as ListViewItem).ToList().ForEach(p =>
            {
                if (p.DataContext is AttachmentProblemItemInfo info)
                {
                    if (info.IsImage)
                    {
                        ImageMouseLeftButtonUp(p, null);
                    }
                    else
                    {
                        TextMouseLeftButtonUp(p, null);
                    }
                    var nextItem = lLviList.ElementAtOrDefault(info.SelectedNo - 1);
                    if (nextItem is null)
                    {
                        return;
                    }
                    if ((nextItem.DataContext as AttachmentProblemItemInfo).IsImage)
                    {
                        ImageMouseLeftButtonUp(nextItem, null);
                        return;
                    }
                    TextMouseLeftButtonUp(nextItem, null);
                }
            });
        }
        #endregion

        #region 清理中间的线
        /// <summary>
        /// 清理中间的线
        /// </summary>
        /// <param name="LInfo">左选项</param>
        /// <param name="rInfo">右选项</param>
        private void ClearAttachmentLine(AttachmentProblemItemInfo LInfo, AttachmentProblemItemInfo rInfo)
        {
            //清理左边的线
            if (canvas.Children.Where(p => p is Line l && l.Tag is int tg && tg == LInfo.Id)?.Cast<Line>()?.FirstOrDefault() is Line lL)
            {
                // Lines carry their left item's Id, so this finds the left item's existing link.
                // The right item that held that link loses its SelectedNo, leaving each left item
                // with at most one line.
                canvas.Children.Remove(lL);
                if (lviList.SingleOrDefault(p => p.Tag is int tag && tag == 2 && (p.DataContext as AttachmentProblemItemInfo).SelectedNo == LInfo.Id)?.DataContext is AttachmentProblemItemInfo rItem)
                {
                    rItem.IsLine = false;
                    rItem.SelectedNo = 0;
                }
            }
            //清理右边的线
            if (canvas.Children.Where(p => p is Line l && l.Tag is int tg && tg == rInfo.SelectedNo)?.Cast<Line>()?.FirstOrDefault() is Line lR)
            {
                // rInfo.SelectedNo still holds the Id of the left item this right item was linked
                // to, because it is reassigned only after this call. That line is removed and that
                // left item is marked unlinked.
                canvas.Children.Remove(lR);
                if (lviList.SingleOrDefault(p => p.Tag is int tag && tag == 1 && (p.DataContext as AttachmentProblemItemInfo).Id == rInfo.SelectedNo)?.DataContext is AttachmentProblemItemInfo lItem)
                {
                    lItem.IsLine = false;
                }
            }
            // Both new partners start unlinked, and AttachmentLineOperate sets them again after
            // drawing.
            LInfo.IsLine = false;
            rInfo.IsLine = false;
            rInfo.SelectedNo = 0;
        }
        #endregion

        #region 连线
        /// <summary>
        /// 连线
        /// </summary>
        private void AttachmentLineOperate()
        {
            //一次连线结束
            var selectedList = lviList.Where(p => p.IsSelected);
            // Pairs only when exactly two ListViewItems are selected, one on each side. The
            // completion check below runs on every call.
            if ((selectedList != null) && (selectedList.Count() == 2))
            {
                var left = selectedList.SingleOrDefault(p => p.Tag is int tag && tag == 1)?.DataContext as AttachmentProblemItemInfo;
                if (left != null)
                {
                    var right = selectedList.SingleOrDefault(p => p.Tag is int tag && tag == 2)?.DataContext as AttachmentProblemItemInfo;
                    if (right != null)
                    {
                        //清理上个连线题
                        ClearAttachmentLine(left, right);
                        //画线
                        var newLine = new Line()
                        {
                            X1 = left.LinePoint.X,
                            X2 = right.LinePoint.X,
                            Y1 = left.LinePoint.Y,
                            Y2 = right.LinePoint.Y,
                            Stroke = Application.Current.Resources["PrimaryTextBrush"] as SolidColorBrush,
                            StrokeThickness = 2,
                            Stretch = Stretch.Fill,
                            Tag = left.Id
                        };
                        // Stretch.Fill moves the line's geometry to the element's own origin, so
                        // the line is placed at the smaller X and smaller Y of its two end points.
                        canvas.Children.Add(newLine);
                        Canvas.SetLeft(newLine, left.LinePoint.X < right.LinePoint.X ? left.LinePoint.X : right.LinePoint.X);
                        Canvas.SetTop(newLine, left.LinePoint.Y < right.LinePoint.Y ? left.LinePoint.Y : right.LinePoint.Y);
                        //设置左右已选中
                        right.SelectedNo = left.Id;
                        // IsSelected on the item data marks the item as paired, which differs from
                        // the ListViewItem selection cleared below.
                        left.IsSelected = true;
                        right.IsSelected = true;
                        left.IsLine = true;
                        right.IsLine = true;
                        // Both flags are cleared so the next click starts a new pair.
                        selectLeft = false;
                        selectRight = false;
                        // Deselects the two ListViewItems and restores the normal border, so the
                        // click handlers do not ignore a later click on either item.
                        selectedList.ForEach(p => 
                        {
                            p.IsSelected = false;
                            (p.Content as Border).BorderBrush = Application.Current.Resources["SecondaryTextBrush"] as SolidColorBrush;
                        });
                    }
                }
            }
            //判断是否完成
            if (lviList?.Count(p => p.DataContext is AttachmentProblemItemInfo pInfo && pInfo.IsLine) == lviList.Count())
            {
                // Reached when every item has IsLine set; the mask is shown and the attempt is
                // scored.
                gdMask.Visibility = Visibility.Visible;
                var lineList = canvas.GetLogicalChildrenByType<Line>(true);
                var resList = canvas.GetLogicalChildrenByType<Grid>(true);
                var resultList = new List<(int correctNo, int selectedNo, bool isRight)>();
                lviList.Where(p => p.Tag is int tag && tag == 2).Select(p => p.DataContext as AttachmentProblemItemInfo)?.ForEach(p => 
                {
                    // Correct when the right item's Id equals the Id of the left item it is linked
                    // to.
                    var isRight = p.SelectedNo == p.Id;
                    // The line and the result mark are both found by the linked left Id, and the
                    // mark sits on that left item's row.
                    Line line = lineList?.SingleOrDefault(l => l.Tag is int tag && tag == p.SelectedNo);
                    if (line != null)
                    {
                        line.Stroke = isRight ? Application.Current.Resources["PrimaryBrush"] as SolidColorBrush : new SolidColorBrush(Colors.Red);
                        var rl = resList?.SingleOrDefault(g => g.Tag is int tag && tag == p.SelectedNo)?.GetFirstLogicalChildByType<Image>(true, isRight ? "imgCorrect" : "imgError");
                        if (rl != null)
                            rl.Visibility = Visibility.Visible;
                        // Results are collected only for right items whose line was found, in
                        // right-column order.
                        resultList.Add((p.CorrectNo, p.SelectedNo, isRight));
                    }
                });
                // Raised on each completion, including when a replayed answer links every item.
                AttachmentResultCompleted?.Invoke(this, new AttachmentProblemResultEventArgs(resultList));
            }
        }
        #endregion

        #region 清理已选中的
        /// <summary>
        /// 清理已选中的
        /// </summary>
        private void ClearItemSelected(Func<ListViewItem, bool> predicate)
        {
            // Deselects the matching items and resets their border, keeping at most one pending
            // item per side.
            lviList.Where(predicate)?.ForEach(p => 
            {
                p.IsSelected = false;
                (p.Content as Border).BorderBrush = Application.Current.Resources["SecondaryTextBrush"] as SolidColorBrush;
            });
        }
        #endregion

        #region 连接连线
        /// <summary>
        /// 连接连线
        /// </summary>
        private void SetAttachmentLine(ListViewItem lvi)
        {
            // Items without an int Tag are ignored.
            if (lvi?.Tag is int lviType)
            {
                // A left click with no right item pending replaces any pending left item; the next
                // branch does the same for right clicks.
                if (lviType == 1 && !selectRight)
                {
                    ClearItemSelected(p => p.Tag is int tag && tag == 1);
                    selectLeft = true;
                    lvi.IsSelected = true;
                    (lvi.Content as Border).BorderBrush = Application.Current.Resources["PrimaryBrush"] as SolidColorBrush;
                }
                else if (lviType == 2 && !selectLeft)
                {
                    ClearItemSelected(p => p.Tag is int tag && tag == 2);
                    selectRight = true;
                    lvi.IsSelected = true;
                    (lvi.Content as Border).BorderBrush = Application.Current.Resources["PrimaryBrush"] as SolidColorBrush;
                }
                else
                {
                    // Reached when the other side already has a pending item, so this click
                    // completes a pair.
                    lvi.IsSelected = true;
                    AttachmentLineOperate();
                }                
            }
        }
        #endregion
    }
}
