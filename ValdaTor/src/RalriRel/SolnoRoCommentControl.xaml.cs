/*
 * Implements a WPF comment panel. It loads paged comments for the target given by CommentId and
 * CommentType. The user can publish a comment with up to two images, reply to a comment or to one
 * of its replies, praise, delete, expand replies and view an image enlarged. The Loaded handler
 * binds child elements to the control's own dependency properties, takes the view model from
 * DataContext and loads page 1; every service call and user notice afterwards goes through that
 * view model. One write panel serves both modes: the replyItem field, set by the reply handlers
 * and cleared when the panel closes, decides whether sending posts a reply or a new comment.
 * Paging state lives in pageIndex and pageCount, which LoadCommentList and the load-more handler
 * advance together, and a successful new comment resets them and reloads from page 1.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Caliburn.Micro;
using ShaneControl.Common;
using ShaneControl.Controls;
using QuaroDor;
using ValdaTor;
using RenraVex;
using RaldaVel;
using Microsoft.Win32;

namespace RalriRel
{
    /// <summary>
    /// SolnoRoCommentControl.xaml 的交互逻辑
    /// </summary>
    public partial class SolnoRoCommentControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// View model taken from DataContext in the Loaded handler; until then it is null, and
        /// every load, notice, loading indicator and service call below goes through it.
        /// </summary>
        private ViewModelBase vm;
        /// <summary>
        /// 评论ID
        /// </summary>
        public static readonly DependencyProperty CommentIdProperty =
            DependencyProperty.Register("CommentId", typeof(object), typeof(SolnoRoCommentControl), new PropertyMetadata(null));

        /// <summary>
        /// 评论类型（0：课程列表，1：学习方案，2：老中医，3：在线问诊，4：教学中心，5：复习大全）
        /// </summary>
        public static readonly DependencyProperty CommentTypeProperty =
            DependencyProperty.Register("CommentType", typeof(int), typeof(SolnoRoCommentControl), new PropertyMetadata(-1));

        /// <summary>
        /// 项的宽度
        /// </summary>
        public static readonly DependencyProperty ItemWidthProperty =
            DependencyProperty.Register("ItemWidth", typeof(double), typeof(SolnoRoCommentControl), new PropertyMetadata(double.NaN));

        /// <summary>
        /// 项的水平对齐位置
        /// </summary>
        public static readonly DependencyProperty ItemHorizontalAlignmentProperty =
            DependencyProperty.Register("ItemHorizontalAlignment", typeof(HorizontalAlignment), typeof(SolnoRoCommentControl),
                new PropertyMetadata(HorizontalAlignment.Stretch));

        /// <summary>
        /// 即将发布评论的水印
        /// </summary>
        public static readonly DependencyProperty CommentWatermarkProperty =
            DependencyProperty.Register("CommentWatermark", typeof(string), typeof(SolnoRoCommentControl), new PropertyMetadata(null));

        /// <summary>
        /// 遮罩的边距
        /// </summary>
        public static readonly DependencyProperty MaskMarginProperty =
            DependencyProperty.Register("MaskMargin", typeof(Thickness), typeof(SolnoRoCommentControl), new PropertyMetadata(new Thickness()));

        /// <summary>
        /// 是否发表评论
        /// </summary>
        public static readonly DependencyProperty IsPublishCommentProperty =
            DependencyProperty.Register("IsPublishComment", typeof(bool), typeof(SolnoRoCommentControl), new PropertyMetadata(false, OnIsPublishCommentChanged));

        /// <summary>
        /// Switches the shared write panel into publish mode when IsPublishComment becomes true.
        /// The score and description rows follow IsShowScore, the image row follows
        /// IsShowUploadImage, and the placeholder comes from CommentWatermark. A false value
        /// changes nothing, and WPF only raises this callback when the value actually changes, so
        /// assigning true while it is already true does not run it.
        /// </summary>
        private static void OnIsPublishCommentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is bool flag && flag)
            {
                // The callback is registered for this type only, so d is always this control.
                var control = d as SolnoRoCommentControl;
                control.gdScore.Visibility = control.IsShowScore ? Visibility.Visible : Visibility.Collapsed;
                control.tbDesc.Visibility = control.IsShowScore ? Visibility.Visible : Visibility.Collapsed;
                control.spUpImg.Visibility = control.IsShowUploadImage ? Visibility.Visible : Visibility.Collapsed;
                control.cmtTitle.Text = "发表评论";
                control.txtCmtContent.Placeholder = control.CommentWatermark;
                control.gdWriteComment.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 是否显示评分
        /// </summary>
        public static readonly DependencyProperty IsShowScoreProperty =
            DependencyProperty.Register("IsShowScore", typeof(bool), typeof(SolnoRoCommentControl), new PropertyMetadata(false));

        /// <summary>
        /// 是否显示上传图片
        /// </summary>
        public static readonly DependencyProperty IsShowUploadImageProperty =
            DependencyProperty.Register("IsShowUploadImage", typeof(bool), typeof(SolnoRoCommentControl), new PropertyMetadata(false));
         
        /// <summary>
        /// 头部内容
        /// </summary>
        public static readonly DependencyProperty HeaderContentProperty =
            DependencyProperty.Register("HeaderContent", typeof(object), typeof(SolnoRoCommentControl), new PropertyMetadata(null));

        /// <summary>
        /// 头部内容模板
        /// </summary>
        public static readonly DependencyProperty HeaderContentTemplateProperty =
            DependencyProperty.Register("HeaderContentTemplate", typeof(DataTemplate), typeof(SolnoRoCommentControl), new PropertyMetadata(null));

        /// <summary>
        /// 头部内容模板选择器
        /// </summary>
        public static readonly DependencyProperty HeaderContentTemlateSelectorProperty =
            DependencyProperty.Register("HeaderContentTemlateSelector", typeof(DataTemplateSelector), typeof(SolnoRoCommentControl), new PropertyMetadata(null));

        /// <summary>
        /// 没有评论列表时，默认图片的宽度
        /// </summary>
        public static readonly DependencyProperty NoListDefaultImgWidthProperty =
            DependencyProperty.Register("NoListDefaultImgWidth", typeof(double), typeof(SolnoRoCommentControl), new PropertyMetadata(240d));

        /// <summary>
        /// 列表内容图片的高度和宽度
        /// </summary>
        public static readonly DependencyProperty ListContentImageSizeProperty =
            DependencyProperty.Register("ListContentImageSize", typeof(double), typeof(SolnoRoCommentControl), new PropertyMetadata(120d));

        /// <summary>
        /// Backing field of CommentList; the Loaded handler creates a collection only when none was
        /// assigned beforehand.
        /// </summary>
        private BindableCollection<CommentItemInfoEx> commentList;

        /// <summary>
        /// Comment being replied to; non-null puts SendCommentClick on the reply path. Set by
        /// CommentReplyClick and ReplyInfoClick, cleared by CloseSendCommentClick.
        /// </summary>
        private CommentItemInfoEx replyItem;

        /// <summary>
        /// 1-based page number passed to the list request; LoadMoreCommentList advances it and a
        /// successful new comment resets it to 1.
        /// </summary>
        private int pageIndex = 1;
        /// <summary>
        /// Total pages reported by the server, stored only when page 1 loads and compared with
        /// pageIndex to mark the list fully loaded.
        /// </summary>
        private int pageCount;

        public SolnoRoCommentControl()
        {
            InitializeComponent();
            // Bindings and the first load wait for Loaded so that DataContext, the view model
            // source, is available.
            Loaded += SolnoRoCommentControlLoaded;
        }

        /// <summary>
        /// 评论列表
        /// </summary>
        public BindableCollection<CommentItemInfoEx> CommentList
        {
            get => commentList;
            set
            {
                // Raising PropertyChanged matters because lvExList.ItemsSource is bound to this
                // property with the control as source, so replacing the collection rebinds the
                // list.
                commentList = value;
                NotifyOfPropertyChange(nameof(CommentList));
            }
        }

        /// <summary>
        /// 列表图片的宽度，如果有两张图片，则两张图片的都是该值，如果只有一张图片，则图片的高度是该值的2倍，宽度是该值。
        /// </summary>
        public double ListContentImageSize
        {
            // Read only while LoadCommentList builds items, where it becomes both width and height
            // of every attachment image; changing it later does not resize items already loaded.
            get => (double)GetValue(ListContentImageSizeProperty);
            set { SetValue(ListContentImageSizeProperty, value); }
        }

        /// <summary>
        /// 没有评论列表时，默认图片的宽度
        /// </summary>
        public double NoListDefaultImgWidth
        {
            // Bound to imgNoList's width in the Loaded handler; default 240.
            get => (double)GetValue(NoListDefaultImgWidthProperty);
            set { SetValue(NoListDefaultImgWidthProperty, value); }
        }

        /// <summary>
        /// 头部内容模板选择器
        /// </summary>
        public DataTemplateSelector HeaderContentTemlateSelector
        {
            get => (DataTemplateSelector)GetValue(HeaderContentTemlateSelectorProperty);
            set { SetValue(HeaderContentTemlateSelectorProperty, value); }
        }

        /// <summary>
        /// 头部内容模板
        /// </summary>
        public DataTemplate HeaderContentTemplate
        {
            get => (DataTemplate)GetValue(HeaderContentTemplateProperty);
            set { SetValue(HeaderContentTemplateProperty, value); }
        }

        /// <summary>
        /// 头部内容
        /// </summary>
        public object HeaderContent
        {
            // Bound in the Loaded handler to both ccHeaderContent and the list header, together
            // with the template and template selector.
            get => GetValue(HeaderContentProperty);
            set { SetValue(HeaderContentProperty, value); }
        }

        /// <summary>
        /// 是否显示上传图片
        /// </summary>
        public bool IsShowUploadImage
        {
            // Read only by OnIsPublishCommentChanged; reply mode always hides the image row
            // regardless.
            get => (bool)GetValue(IsShowUploadImageProperty);
            set { SetValue(IsShowUploadImageProperty, value); }
        }

        /// <summary>
        /// 是否显示评分
        /// </summary>
        public bool IsShowScore
        {
            // Read only by OnIsPublishCommentChanged to show the score grid and description; reply
            // mode always hides them.
            get => (bool)GetValue(IsShowScoreProperty);
            set { SetValue(IsShowScoreProperty, value); }
        }

        /// <summary>
        /// 是否发表评论
        /// </summary>
        public bool IsPublishComment
        {
            // Setting it to true opens the write panel in publish mode through
            // OnIsPublishCommentChanged.
            get => (bool)GetValue(IsPublishCommentProperty);
            set { SetValue(IsPublishCommentProperty, value); }
        }

        /// <summary>
        /// 遮罩的边距
        /// </summary>
        public Thickness MaskMargin
        {
            // Bound to the margins of both the write panel and the enlarged-image mask.
            get => (Thickness)GetValue(MaskMarginProperty);
            set { SetValue(MaskMarginProperty, value); }
        }

        /// <summary>
        /// 即将发布评论的水印
        /// </summary>
        public string CommentWatermark
        {
            // Copied into the content placeholder each time publish mode opens.
            get => (string)GetValue(CommentWatermarkProperty);
            set { SetValue(CommentWatermarkProperty, value); }
        }

        /// <summary>
        /// 项的水平对齐位置
        /// </summary>
        public HorizontalAlignment ItemHorizontalAlignment
        {
            // Bound to the list bottom area and the empty-list panel, and copied into each item's
            // CommentHorizontal when a page loads.
            get => (HorizontalAlignment)GetValue(ItemHorizontalAlignmentProperty);
            set { SetValue(ItemHorizontalAlignmentProperty, value); }
        }

        /// <summary>
        /// 项的宽度
        /// </summary>
        public double ItemWidth
        {
            // The NaN default leaves WPF to size automatically; the value is bound to the list
            // bottom and empty-panel widths and copied into each item's CommentWidth at load time.
            get => (double)GetValue(ItemWidthProperty);
            set { SetValue(ItemWidthProperty, value); }
        }
      
        /// <summary>
        /// 评论类型（0：课程列表，1：学习方案，2：老中医，3：在线问诊，4：教学中心，5：复习大全，9：资料下载）
        /// </summary>
        public int CommentType
        {
            // Sent with CommentId in every list request and in every new comment; the default is
            // -1.
            get => (int)GetValue(CommentTypeProperty);
            set { SetValue(CommentTypeProperty, value); }
        }

        /// <summary>
        /// 评论ID
        /// </summary>
        public object CommentId
        {
            // Target of the list request and of new comments, and part of each uploaded image's
            // file name.
            get => GetValue(CommentIdProperty);
            set { SetValue(CommentIdProperty, value); }
        }

        /// <summary>
        /// Raised by NotifyOfPropertyChange for CommentList, which the code-behind binding on
        /// lvExList listens to.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 发送评论
        /// </summary>
        private async void SendCommentClick(object sender, RoutedEventArgs e)
        {
            // Reply mode: the text is sent as a reply and the image slots are ignored.
            if (replyItem != null)
            {
                // Missing text or text shorter than 2 characters is rejected before any request.
                if ((txtCmtContent.Text?.Length ?? 0) < 2)
                {
                    vm?.NotifyInfo("评论字数需要大于2字");
                    return;
                }

                vm?.LoadingOperate("回复中");
                // With no selected reply the request carries 0 as reply id and true as the last
                // flag; with a selected reply it carries that reply's ReplyId and false.
                var replyInfo = await vm?.DataHandle(() => CourseService.ServiceInstance.ReplyCommentRequestSubmit(this.replyItem.CommentInfo.CommentId, AppConfigDataInfo.UserName, this.txtCmtContent.Text, this.replyItem.SelectedReplyInfo == null ? 0 : this.replyItem.SelectedReplyInfo.ReplyInfo.ReplyId, this.replyItem.SelectedReplyInfo == null), true);

                if (replyInfo?.Data != null)
                {
                    // The first reply to a comment without replies needs a new collection, and
                    // IsExistsReply is set so the reply area shows.
                    if (this.replyItem.ReplyList == null)
                    {
                        this.replyItem.ReplyList = new BindableCollection<CommentReplyInfoEx>();
                        this.replyItem.IsExistsReply = true;
                    }

                    // The returned reply is appended locally instead of reloading the page;
                    // IsShowReplyOrther is true when the reply names a recipient.
                    this.replyItem.ReplyList.Add(new CommentReplyInfoEx { ReplyInfo = replyInfo.Data, IsShowReplyOrther = !string.IsNullOrEmpty(replyInfo.Data.TouserName) });
                    vm?.NotifyInfo("回复成功");
                    // Closing hides the panel, empties the text and both image slots, and clears
                    // replyItem, so the next open starts in publish mode.
                    CloseSendCommentClick(this.imgClose, null);
                }
                else
                {
                    vm?.NotifyInfo("回复失败");
                }

                // Clears the loading indicator after both success and failure.
                vm?.LoadingOperate("");
                return;
            }

            // Publish mode needs at least 4 characters; a 3-character comment, for example, stops
            // here.
            if ((txtCmtContent.Text?.Length ?? 0) < 4)
            {
                vm?.NotifyInfo("评论字数需要大于4字");
                return;
            }

            vm?.LoadingOperate("发表中");

            // AttachmentList starts empty so images can be appended in slot order.
            var request = new CommentRequestInfo
            {
                CommentTarget = this.CommentId,
                CommentType = this.CommentType,
                NickName = AppConfigDataInfo.UserName,
                Content = this.txtCmtContent.Text,
                AttachmentList = new List<CommentRequestAttachInfo>()
            };

            // Each chosen image is uploaded before the comment; any failed upload aborts the
            // publish, so no comment is sent with only part of its images.
            if (this.imgPath1.Source != null)
            {
                string attach1FilePath = await UploadImage(this.imgPath1.Source);

                if (string.IsNullOrEmpty(attach1FilePath))
                {
                    vm?.NotifyInfo("发表失败，请重新发表");
                    vm?.LoadingOperate("");
                    return;
                }

                // SortNum is the count before adding, so the first attached image gets 0 and the
                // second 1; with only slot 1 filled there is one attachment with SortNum 0.
                request.AttachmentList.Add(new CommentRequestAttachInfo { FilePath = attach1FilePath, SortNum = request.AttachmentList.Count, Extension = "jpg", ContentFlag = 2 });
            }

            if (this.imgPath2.Source != null)
            {
                string attach2FilePath = await UploadImage(this.imgPath2.Source);

                if (string.IsNullOrEmpty(attach2FilePath))
                {
                    vm?.NotifyInfo("发表失败，请重新发表");
                    vm?.LoadingOperate("");
                    return;
                }

                request.AttachmentList.Add(new CommentRequestAttachInfo { FilePath = attach2FilePath, SortNum = request.AttachmentList.Count, Extension = "jpg", ContentFlag = 2 });
            }

            // Reached only after every chosen image uploaded successfully.
            var commentInfo = await vm?.DataHandle(() => CourseService.ServiceInstance.WriteCommentRequestSubmit(request), true);

            if (commentInfo?.Data != null)
            {
                this.vm?.LoadingOperate("");
                CloseSendCommentClick(this.imgClose, null);
                // After a new comment the list is rebuilt: page reset to 1, the end-of-list marker
                // cleared and items removed, then page 1 is fetched again so the new comment
                // appears in server order.
                this.pageIndex = 1;
                this.lvExList.IsAllLoaded = false;
                this.CommentList?.Clear();

                await vm?.LoadingDataOperateInfo(LoadCommentList(), "加载中");
            }
            else
            {
                // On failure the panel stays open with its text and images, so the user can send
                // again.
                vm?.NotifyInfo("发表失败，请重新发表");
                vm?.LoadingOperate("");
            }
        }

        /// <summary>
        /// 删除双张图片
        /// </summary>
        private void DeleteTwoImageClick(object sender, MouseButtonEventArgs e)
        {
            // Empties slot 2 and shows its add placeholder again; the slot-2 container gdShowImg2
            // stays visible.
            this.imgPath2.Source = null;
            this.bdDel2.Visibility = Visibility.Collapsed;
            this.imgPath2.Visibility = Visibility.Collapsed;
            this.bdImg2.Visibility = Visibility.Visible;

        }

        /// <summary>
        /// 添加双张图片
        /// </summary>
        private void AddTwoImageClick(object sender, MouseButtonEventArgs e)
        {
            // Single-file picker limited to jpg, png and bmp; cancelling leaves the slot
            // unchanged.
            OpenFileDialog dialog = new OpenFileDialog { Multiselect = false, Title = "请选择图片", Filter = "图片文件(*.jpg,*.png,*.bmp)|*.jpg;*.png;*.bmp" };

            if (dialog.ShowDialog() == true)
            {
                this.bdImg2.Visibility = Visibility.Collapsed;
                this.imgPath2.Visibility = Visibility.Visible;
                // The image is loaded from the chosen path; UploadImage later converts this
                // BitmapImage into a stream.
                this.imgPath2.Source = new BitmapImage(new Uri(dialog.FileName));
                this.bdDel2.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 删除单张图片
        /// </summary>
        private void DeleteOneImageClick(object sender, MouseButtonEventArgs e)
        {
            // Without a second image, slot 1 is cleared and the slot-2 container hidden, returning
            // to the no-image state.
            if (this.imgPath2.Source == null)
            {
                this.gdShowImg2.Visibility = Visibility.Collapsed;
                this.imgPath1.Source = null;
                this.bdDel1.Visibility = Visibility.Collapsed;
                this.imgPath1.Visibility = Visibility.Collapsed;
                this.bdImg1.Visibility = Visibility.Visible;
            }
            else
            {
                // With a second image, it moves into slot 1 and slot 2 is cleared, so images stay
                // packed from the first slot; with A and B, deleting A leaves B in slot 1 and slot
                // 2 empty.
                this.imgPath1.Source = this.imgPath2.Source;
                DeleteTwoImageClick(this.bdDel2, e);
            }
        }

        /// <summary>
        /// 添加单张图片
        /// </summary>
        private void AddOneImageClick(object sender, MouseButtonEventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog { Multiselect = false, Title = "请选择图片", Filter = "图片文件(*.jpg,*.png,*.bmp)|*.jpg;*.png;*.bmp" };

            if (dialog.ShowDialog() == true)
            {
                this.bdImg1.Visibility = Visibility.Collapsed;
                this.imgPath1.Visibility = Visibility.Visible;
                this.imgPath1.Source = new BitmapImage(new Uri(dialog.FileName));
                this.bdDel1.Visibility = Visibility.Visible;
                // Slot 2 becomes available only after slot 1 holds an image, so slot 2 is never
                // filled while slot 1 is empty.
                this.gdShowImg2.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 关闭评论
        /// </summary>
        private void CloseSendCommentClick(object sender, MouseButtonEventArgs e)
        {
            // Shared by the close icon and by a successful send or reply.
            this.gdWriteComment.Visibility = Visibility.Collapsed;
            this.txtCmtContent.Text = null;

            if (this.imgPath2 != null)
            {
                // Slot 2 is cleared before slot 1 so that DeleteOneImageClick finds slot 2 empty
                // and takes its clearing branch; in the other order it would move the second image
                // into slot 1 and leave it there.
                DeleteTwoImageClick(this.bdDel2, e);
            }

            if (this.imgPath1 != null)
            {
                DeleteOneImageClick(this.bdDel1, e);
            }

            // Returns the panel to publish mode for the next open.
            this.replyItem = null;
        }

        /// <summary>
        /// 删除评论
        /// </summary>
        private async void DeleteCommentClick(object sender, MouseButtonEventArgs e)
        {
            // The delete icon's DataContext is the comment item it belongs to.
            var info = (sender as Image)?.DataContext as CommentItemInfoEx;

            if (info != null)
            {
                // The delete request runs on a pool thread inside the view model's loading
                // wrapper; only a true result removes the item locally.
                await vm?.LoadingDataOperateInfo(Task.Run(async () =>
                {
                    if (await CourseService.ServiceInstance.DeleteCommentInfo(info.CommentInfo.CommentId))
                    {
                        this.CommentList.Remove(info);
                    }
                    else
                    {
                        vm?.NotifyInfo("删除失败");
                    }
                }), "加载中");

                // The negated comparison is true for both a null and an empty list, and either
                // case swaps the list view for the empty-list placeholder.
                if (!(this.CommentList?.Count > 0))
                {
                    this.lvExList.Visibility = Visibility.Collapsed;
                    this.gdNoList.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// 评论有人回复
        /// </summary>
        private void CommentReplyClick(object sender, MouseButtonEventArgs e)
        {
            // Opens the shared panel in reply mode for the whole comment: score, description and
            // image rows are hidden, and clearing SelectedReplyInfo makes the send use reply id 0.
            var commentInfo = (sender as Image)?.DataContext as CommentItemInfoEx;

            if (commentInfo != null)
            {
                this.gdScore.Visibility = Visibility.Collapsed;
                this.tbDesc.Visibility = Visibility.Collapsed;
                this.spUpImg.Visibility = Visibility.Collapsed;
                this.cmtTitle.Text = "回复评论";
                this.txtCmtContent.Placeholder = "回复" + commentInfo.CommentInfo.NickName;
                commentInfo.SelectedReplyInfo = null;
                replyItem = commentInfo;
                this.gdWriteComment.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 评论有人赞
        /// </summary>
        private async void CommentPraiseClick(object sender, MouseButtonEventArgs e)
        {
            var info = (sender as Image)?.DataContext as CommentItemInfoEx;

            if (info != null)
            {
                // Only comments not yet praised (IsPraise other than 1) send a request, so a
                // repeated click does nothing.
                if (info.CommentInfo?.IsPraise != 1)
                {
                    await vm?.LoadingDataOperateInfo(Task.Run(async () =>
                    {
                        // A result of 0 is reported as failure and 1 updates the item; any other
                        // result changes nothing.
                        int praise = await CourseService.ServiceInstance.PraiseCommentRequestSubmit(info.CommentInfo.CommentId);
                        if (praise == 0)
                        {
                            vm?.NotifyInfo("赞失败");
                        }
                        else if (praise == 1)
                        {
                            // The count is derived from the loaded PraiseCount, so 5 becomes 6,
                            // and IsPraise is set to 1 so later clicks are skipped; the colour
                            // equals the praised colour used in LoadCommentList.
                            info.PraiseNum = info.CommentInfo.PraiseCount + 1;
                            info.IsPraised = true;
                            info.PraiseForeground = "#FFFF3300";
                            info.CommentInfo.IsPraise = 1;
                        }

                    }), "加载中");
                }
            }
        }

        /// <summary>
        /// 关闭大图
        /// </summary>
        private void CloseBigImageClick(object sender, MouseButtonEventArgs e)
        {
            // Hides the mask and resets the enlarged image's source.
            this.gdBigImageMask.Visibility = Visibility.Collapsed;
            this.imgBig.Source = "";
        }

        /// <summary>
        /// 图片大图片显示
        /// </summary>
        private void ImageClick(object sender, MouseButtonEventArgs e)
        {
            // Each attachment image's DataContext is its CommentAttachInfo, whose FileUrl is shown
            // in the full-size viewer.
            var info = (sender as SCImage)?.DataContext as CommentAttachInfo;

            if (info != null)
            {
                this.gdBigImageMask.Visibility = Visibility.Visible;
                this.imgBig.Source = info.FileUrl;
            }
        }

        /// <summary>
        /// 回复（回复人）
        /// </summary>
        private void ReplyInfoClick(object sender, MouseButtonEventArgs e)
        {
            // Reply to a reply: the clicked row's DataContext is the reply itself.
            var info = (sender as Grid)?.DataContext as CommentReplyInfoEx;

            if (info != null)
            {
                // Finds the comment that owns the clicked reply by ReplyId. Both SingleOrDefault
                // calls require that id to occur in only one loaded comment and only once within
                // it; otherwise they throw.
                CommentItemInfoEx commentItemInfo = this.CommentList?.SingleOrDefault(p => p.ReplyList?.SingleOrDefault(r => r.ReplyInfo.ReplyId == info.ReplyInfo.ReplyId) != null);

                if (commentItemInfo != null)
                {
                    this.gdScore.Visibility = Visibility.Collapsed;
                    this.tbDesc.Visibility = Visibility.Collapsed;
                    this.spUpImg.Visibility = Visibility.Collapsed;
                    this.cmtTitle.Text = "回复评论";
                    // The placeholder names the reply's author, and SelectedReplyInfo makes
                    // SendCommentClick pass this reply's id.
                    this.txtCmtContent.Placeholder = "回复" + info.ReplyInfo.NickName;
                    commentItemInfo.SelectedReplyInfo = info;
                    replyItem = commentItemInfo;
                    this.gdWriteComment.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// 评论有更多回复
        /// </summary>
        private async void MoreReplyClick(object sender, MouseButtonEventArgs e)
        {
            // The more-replies text's DataContext is the comment item.
            var commentInfo = (sender as TextBlock)?.DataContext as CommentItemInfoEx;

            if (commentInfo != null)
            {
                // Fetches the full comment detail, which carries its reply list.
                var info = await vm?.DataHandle(() => CourseService.ServiceInstance.GetCourseCommentDetailInfo(commentInfo.CommentInfo.CommentId), true);

                if (info?.Data?.ReplyList?.Count > 0)
                {
                    // Only replies whose ReplyId is not already shown are appended; shown ids 1
                    // and 2 with fetched 1 to 4 add 3 and 4. If the item has no reply collection,
                    // nothing is appended.
                    commentInfo.ReplyList?.AddRange(info.Data.ReplyList.Where(p => !commentInfo.ReplyList.Select(sr => sr.ReplyInfo.ReplyId).Contains(p.ReplyId)).Select(p => new CommentReplyInfoEx { ReplyInfo = p, IsShowReplyOrther = !string.IsNullOrEmpty(p.TouserName) }).ToList());
                    await Task.Delay(100);
                    // Hides the more-replies link once extra replies were returned; when none come
                    // back the link stays.
                    commentInfo.IsExistsMoreReply = false;
                }
            }
        }

        /// <summary>
        /// 加载更多评论列表
        /// </summary>
        private async void LoadMoreCommentList(object sender, EventArgs e)
        {
            // Marks the list as busy while the next page loads.
            lvExList.IsLoadingFinished = false;

            // The page advances only when items are already shown, so load-more on an empty list
            // requests page 1 again.
            if (this.CommentList?.Count > 0)
            {
                this.pageIndex++;
            }

            await LoadCommentList();

            // With pageCount 3, loading page 3 gives 3 >= 3 and the list reports everything
            // loaded; an empty list never sets this flag.
            if (this.CommentList?.Count > 0 && this.pageIndex >= this.pageCount)
            {
                lvExList.IsAllLoaded = true;
            }

            lvExList.IsLoadingFinished = true;
        }

        /// <summary>
        /// 控件加载后
        /// </summary>
        private async void SolnoRoCommentControlLoaded(object sender, RoutedEventArgs e)
        {
            // These bindings use this control as Source instead of DataContext, because
            // DataContext holds the view model.
            this.ccHeaderContent.SetBinding(ContentControl.ContentProperty, new Binding { Source = this, Path = new PropertyPath("HeaderContent") });
            this.ccHeaderContent.SetBinding(ContentControl.ContentTemplateProperty, new Binding { Source = this, Path = new PropertyPath("HeaderContentTemplate") });
            this.ccHeaderContent.SetBinding(ContentControl.ContentTemplateSelectorProperty, new Binding { Source = this, Path = new PropertyPath("HeaderContentTemlateSelector") });

            this.lvExList.SetBinding(SCListView.HeaderProperty, new Binding { Source = this, Path = new PropertyPath("HeaderContent") });
            this.lvExList.SetBinding(SCListView.HeaderTemplateProperty, new Binding { Source = this, Path = new PropertyPath("HeaderContentTemplate") });
            this.lvExList.SetBinding(SCListView.HeaderTemplateSelectorProperty, new Binding { Source = this, Path = new PropertyPath("HeaderContentTemlateSelector") });

            this.lvExList.SetBinding(SCListView.BottomShowHorizontalAlignmentProperty, new Binding { Source = this, Path = new PropertyPath("ItemHorizontalAlignment") });
            this.lvExList.SetBinding(SCListView.BootomWidthProperty, new Binding { Source = this, Path = new PropertyPath("ItemWidth") });
            // ItemsSource follows CommentList through the PropertyChanged event this control
            // raises.
            this.lvExList.SetBinding(ItemsControl.ItemsSourceProperty, new Binding { Source = this, Path = new PropertyPath("CommentList") });

            this.gdWriteComment.SetBinding(MarginProperty, new Binding { Source = this, Path = new PropertyPath("MaskMargin") });
            this.gdBigImageMask.SetBinding(MarginProperty, new Binding { Source = this, Path = new PropertyPath("MaskMargin") });

            this.spNoList.SetBinding(HorizontalAlignmentProperty, new Binding { Source = this, Path = new PropertyPath("ItemHorizontalAlignment") });
            this.spNoList.SetBinding(WidthProperty, new Binding { Source = this, Path = new PropertyPath("ItemWidth") });
            this.imgNoList.SetBinding(WidthProperty, new Binding { Source = this, Path = new PropertyPath("NoListDefaultImgWidth") });

            // Keeps a collection assigned before loading; otherwise starts an empty one.
            this.CommentList ??= new BindableCollection<CommentItemInfoEx>();
            // The view model must be read before the load below, which sends its request through
            // it.
            this.vm = DataContext as ViewModelBase;

            await vm?.LoadingDataOperateInfo(LoadCommentList(), "加载中");
        }

        /// <summary>
        /// Raises PropertyChanged for CommentList, the control's plain CLR property.
        /// </summary>
        private void NotifyOfPropertyChange(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// 上传图片
        /// </summary>
        private async Task<string> UploadImage(ImageSource source)
        {
            // A null source returns null, which SendCommentClick treats as a failed upload.
            if (source != null)
            {
                // The stream is rewound to position 0 so the upload reads the image from its
                // start.
                var imageStream = ImageHelper.ConverterImage(source as BitmapImage);
                imageStream.Seek(0, System.IO.SeekOrigin.Begin);

                // Name pattern: comment/{year}/{two-digit month}/{UserId}_{CommentId}_{Unix
                // time}_{4 random characters}.jpg; the time and random part vary the name between
                // uploads by the same user for the same target.
                var fileName = $"comment/{DateTime.Now.Year}/{DateTime.Now:MM}/{AppConfigDataInfo.UserId}_{this.CommentId}_{DateTime.Now.DateTimeToUnixTime(true)}_{CommonHelper.RandomGetCountString(4, false)}.jpg";

                // The returned path is what SendCommentClick stores in the attachment; null or
                // empty means failure.
                return await FileService.ServiceInstance.FileUpload(1, fileName, imageStream);
            }

            return null;
        }

        /// <summary>
        /// 加载评论列表
        /// </summary>
        private async Task LoadCommentList()
        {
            // Requests page pageIndex, 20 comments per page, for the current target and type.
            var info = await vm?.DataHandle(() => CourseService.ServiceInstance.GetCourseCommentList(this.CommentId, this.CommentType, this.pageIndex, 20), true);

            // An empty or failed page adds nothing and leaves pageCount and visibility unchanged.
            if (info?.Data?.Count > 0)
            {
                this.CommentList?.AddRange(info.Data.Select(p =>
                {
                    // Every attachment is sized to ListContentImageSize in both directions, 120 by
                    // 120 with the default.
                    p.Attachments?.ForEach(d =>
                    {
                        d.ImgHeight = d.ImgWidth = this.ListContentImageSize;
                    });

                    // IsExistsMoreReply compares the inline replies with the total ReplyNum: 3
                    // inline of 7 gives true and ReplayMoreNum 4. IsShowDelete is true only for
                    // the current user's own comments.
                    return new CommentItemInfoEx
                    {
                        CommentInfo = p,
                        CommentDate = p.DateLine.ToCalculateTime(),
                        ReplyList = p.ReplyList?.Select(r => new CommentReplyInfoEx { ReplyInfo = r, IsShowReplyOrther = !string.IsNullOrEmpty(r.TouserName) }).ToBindableCollection(),
                        IsExistsMoreReply = (p.ReplyList?.Count ?? 0) < p.ReplyNum,
                        ReplayMoreNum = p.ReplyNum - (p.ReplyList?.Count ?? 0),
                        IsShowLocation = !string.IsNullOrEmpty(p.LocationCity),
                        IsExistsImage = p.Attachments?.Count > 0,
                        IsExistsReply = p.ReplyList?.Count > 0,
                        IsPraised = p.IsPraise == 1,
                        PraiseNum = p.PraiseCount,
                        PraiseForeground = p.IsPraise == 1 ? "#FFFF3300" : "#FF5E676E",
                        IsShowDelete = p.Uid == AppConfigDataInfo.UserId,
                        CommentWidth = ItemWidth,
                        CommentHorizontal = ItemHorizontalAlignment
                    };
                }));

                // pageCount and the list visibility are set only from page 1; later pages just
                // append.
                if (this.pageIndex == 1)
                {
                    this.pageCount = info.PageCount;

                    if (this.CommentList?.Count > 0)
                    {
                        this.gdNoList.Visibility = Visibility.Collapsed;
                        this.lvExList.Visibility = Visibility.Visible;
                    }
                }
            }
        }
    }
}
