/*
 * Wraps a ProgramCommentInfo with display values for a course review: preformatted comment and
 * reply dates, a praise icon path, a reply flag, a praise count and whether to show that count.
 * Setters use Set, so assigning a different CommentInfo raises a change for that property. Changes
 * made inside the wrapped object raise no PropertyChanged from this wrapper.
 */
using Caliburn.Micro;

namespace RenraVex
{
    /// <summary>
    /// 课程评价实体扩展
    /// </summary>
    public class ProgramCommentInfoEx : PropertyChangedBase
    {
        #region 属性成员
        private ProgramCommentInfo commentInfo;
        /// <summary>
        /// 评论信息
        /// </summary>
        public ProgramCommentInfo CommentInfo
        {
            get { return commentInfo; }
            set { Set(ref commentInfo, value); }
        }

        /// <summary>
        /// The dates are strings already formatted for display; this class does not parse or format
        /// them.
        /// </summary>
        private string commentDate;
        /// <summary>
        /// 评论日期
        /// </summary>
        public string CommentDate
        {
            get { return commentDate; }
            set { Set(ref commentDate, value); }
        }

        private string commentReplyDate;
        /// <summary>
        /// 评论回复日期
        /// </summary>
        public string CommentReplyDate
        {
            get { return commentReplyDate; }
            set { Set(ref commentReplyDate, value); }
        }

        private string isPraiseImgUrl;
        /// <summary>
        /// 是否点赞图标地址
        /// </summary>
        public string IsPraiseImgUrl
        {
            get { return isPraiseImgUrl; }
            set { Set(ref isPraiseImgUrl, value); }
        }

        private bool isExistsReply;
        /// <summary>
        /// 是否已经存在回复
        /// </summary>
        public bool IsExistsReply
        {
            get { return isExistsReply; }
            set { Set(ref isExistsReply, value); }
        }

        /// <summary>
        /// PraiseNum is held apart from CommentInfo, so a view that shows it reads this copy, and
        /// updating the count must set it here.
        /// </summary>
        private int praiseNum;
        /// <summary>
        /// 点赞的数量(当有回复的时候用这个！)
        /// </summary>
        public int PraiseNum
        {
            get { return praiseNum; }
            set { Set(ref praiseNum, value); }
        }

        private bool isShowPraiseNum;
        /// <summary>
        /// 是否显示点赞数量
        /// </summary>
        public bool IsShowPraiseNum
        {
            get { return isShowPraiseNum; }
            set { Set(ref isShowPraiseNum, value); }
        }
        #endregion
    }
}
