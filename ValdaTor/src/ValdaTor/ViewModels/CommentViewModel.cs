/*
 * Holds the bindable state of a comment panel: whether it is shown, whether image upload and a
 * score are offered, the watermark text, and the comment's type, id and title. Each property
 * writes through Set so that bound views are notified of changes. WriteComment pulses
 * IsShowComment to signal a bound view, and leaves the flag false afterwards.
 */
using RaldaVel;
using System.Threading.Tasks;
using Caliburn.Micro;
#pragma warning disable  CS1998

namespace ValdaTor.ViewModels
{
    public class CommentViewModel : ViewModelBase
    {
        /// <summary>
        /// 是否显示评论
        /// </summary>
        private bool isShowComment;

        /// <summary>
        /// 是否显示评论
        /// </summary>
        public bool IsShowComment
        {
            get { return isShowComment; }
            set { Set(ref isShowComment, value); }
        }

        /// <summary>
        /// 显示上传图片
        /// </summary>
        private bool showUploadImage;

        /// <summary>
        /// 显示上传图片
        /// </summary>
        public bool ShowUploadImage
        {
            get { return showUploadImage; }
            set { Set(ref showUploadImage, value); }
        }

        /// <summary>
        /// 显示分数
        /// </summary>
        private bool showScore;

        /// <summary>
        /// 显示分数
        /// </summary>
        public bool ShowScore
        {
            get { return showScore; }
            set { Set(ref showScore, value); }
        }

        /// <summary>
        /// 说明文字
        /// </summary>
        private string watermarkText;

        /// <summary>
        ///说明文字
        /// </summary>
        public string WatermarkText
        {
            get { return watermarkText; }
            set { Set(ref watermarkText, value); }
        }

        /// <summary>
        /// 评论类型
        /// </summary>
        private int commentType;

        /// <summary>
        ///  评论类型
        /// </summary>
        public int CommentType
        {
            // CommentType is a plain int. Its values get their meaning only from the code that
            // sets and reads it.
            get { return commentType; }
            set { Set(ref commentType, value); }
        }

        /// <summary>
        /// 评论id
        /// </summary>
        private int commentId;

        /// <summary>
        /// 评论id
        /// </summary>
        public int CommentId
        {
            get { return commentId; }
            set
            {
                Set(ref commentId, value);
            }
        }

        /// <summary>
        /// 评论标题
        /// </summary>
        private string commentTitle;

        /// <summary>
        /// 评论标题
        /// </summary>
        public string CommentTitle
        {
            get { return commentTitle; }
            set { Set(ref commentTitle, value); }
        }

        /// <summary>
        /// 评论
        /// </summary>
        public void WriteComment()
        {
            // Setting true and then false gives a bound view a brief rise and fall of
            // IsShowComment instead of a lasting state. The flag ends false, so the next call can
            // signal again.
            this.IsShowComment = true;
            this.IsShowComment = false;
        }

        protected override Task OnInitialize()
        {
            // Only runs the base initialization. No comment data is loaded here, so the properties
            // keep whatever values the creator assigned.
            return base.OnInitialize();
        }

    }
}
