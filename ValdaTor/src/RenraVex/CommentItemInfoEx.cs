/*
 * Wraps a comment and its replies with the display state a view needs: formatted date, praise
 * colour and count, width and alignment, and flags for images, replies, deletion and location.
 * Every setter goes through Set, so changing one flag refreshes only bindings on that property.
 * SelectedReplyInfo is a separate reference and is not checked to be in ReplyList.
 */
using Caliburn.Micro;
using System.Windows;

namespace RenraVex
{
    /// <summary>
    /// 评论项及其显示状态
    /// </summary>
    public class CommentItemInfoEx : PropertyChangedBase
    {
        private CommentItemInfo commentInfo;
        public CommentItemInfo CommentInfo
        {
            get => commentInfo;
            set => Set(ref commentInfo, value);
        }

        private string commentDate;
        public string CommentDate
        {
            get => commentDate;
            set => Set(ref commentDate, value);
        }

        /// <summary>
        /// A colour kept as a string rather than a brush. Nothing here derives it from IsPraised,
        /// so the two can disagree if only one is set.
        /// </summary>
        private string praiseForeground;
        public string PraiseForeground
        {
            get => praiseForeground;
            set => Set(ref praiseForeground, value);
        }

        private double commentWidth;
        public double CommentWidth
        {
            get => commentWidth;
            set => Set(ref commentWidth, value);
        }

        /// <summary>
        /// Until it is set, this holds HorizontalAlignment.Left, which is the enum's zero value.
        /// </summary>
        private HorizontalAlignment commentHorizontal;
        public HorizontalAlignment CommentHorizontal
        {
            get => commentHorizontal;
            set => Set(ref commentHorizontal, value);
        }

        /// <summary>
        /// Separate from CommentInfo, so updating one does not change the other.
        /// </summary>
        private int praiseNum;
        public int PraiseNum
        {
            get => praiseNum;
            set => Set(ref praiseNum, value);
        }

        /// <summary>
        /// Independent of ReplyList.Count and of IsExistsMoreReply. For example, a ReplyList with 2
        /// items alongside ReplayMoreNum 5 is stored as given.
        /// </summary>
        private int replayMoreNum;
        public int ReplayMoreNum
        {
            get => replayMoreNum;
            set => Set(ref replayMoreNum, value);
        }

        private bool isExistsImage;
        public bool IsExistsImage
        {
            get => isExistsImage;
            set => Set(ref isExistsImage, value);
        }

        /// <summary>
        /// IsExistsReply, IsExistsMoreReply and IsExistsImage are plain flags. They are not
        /// computed from ReplyList or CommentInfo.
        /// </summary>
        private bool isExistsReply;
        public bool IsExistsReply
        {
            get => isExistsReply;
            set => Set(ref isExistsReply, value);
        }

        private bool isExistsMoreReply;
        public bool IsExistsMoreReply
        {
            get => isExistsMoreReply;
            set => Set(ref isExistsMoreReply, value);
        }

        private bool isPraised;
        public bool IsPraised
        {
            get => isPraised;
            set => Set(ref isPraised, value);
        }

        private bool isShowDelete;
        public bool IsShowDelete
        {
            get => isShowDelete;
            set => Set(ref isShowDelete, value);
        }

        private bool isShowLocation;
        public bool IsShowLocation
        {
            get => isShowLocation;
            set => Set(ref isShowLocation, value);
        }

        /// <summary>
        /// Null until assigned. Changes inside the collection raise only its own events; assigning
        /// a new collection raises PropertyChanged here.
        /// </summary>
        private BindableCollection<CommentReplyInfoEx> replyList;
        public BindableCollection<CommentReplyInfoEx> ReplyList
        {
            get => replyList;
            set => Set(ref replyList, value);
        }

        private CommentReplyInfoEx selectedReplyInfo;
        public CommentReplyInfoEx SelectedReplyInfo
        {
            get => selectedReplyInfo;
            set => Set(ref selectedReplyInfo, value);
        }
    }

    /// <summary>
    /// 评论回复项
    /// </summary>
    public class CommentReplyInfoEx : PropertyChangedBase
    {
        private CommentReplyInfo replyInfo;
        public CommentReplyInfo ReplyInfo
        {
            get => replyInfo;
            set => Set(ref replyInfo, value);
        }

        /// <summary>
        /// The only display flag on a reply. Setting it does not affect the parent comment.
        /// </summary>
        private bool isShowReplyOrther;
        public bool IsShowReplyOrther
        {
            get => isShowReplyOrther;
            set => Set(ref isShowReplyOrther, value);
        }
    }
}
