using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenraVex
{
    /// <summary>
    /// 评论附件数据类
    /// </summary>
    public class CommentAttachInfo
    {
        /// <summary>
        /// 文件路径
        /// </summary>
        [JsonProperty(PropertyName = "fileurl")]
        public string FileUrl { get; set; }

        /// <summary>
        /// 类型1为多媒体
        /// </summary>
        [JsonProperty(PropertyName = "contentflag", NullValueHandling = NullValueHandling.Ignore)]
        public int ContentFlag { get; set; }
        /// <summary>
        /// 多媒体文件的长度
        /// </summary>
        [JsonProperty(PropertyName = "timelen", NullValueHandling = NullValueHandling.Ignore)]
        public int TimeLen { get; set; }
        /// <summary>
        /// 附件排序
        /// </summary>
        [JsonProperty(PropertyName = "sortnum", NullValueHandling = NullValueHandling.Ignore)]
        public int SortNum { get; set; }

        /// <summary>
        /// 图片宽度
        /// </summary>
        public double ImgWidth { get; set; }

        /// <summary>
        /// 图片高度  
        /// </summary>
        public double ImgHeight { get; set; }
    }

    /// <summary>
    /// 评论评论数据类
    /// </summary>
    public class CommentItemInfo
    {
        /// <summary>
        /// 评论ID
        /// </summary>
        [JsonProperty(PropertyName = "comment_id", NullValueHandling = NullValueHandling.Ignore)]
        public int CommentId { get; set; }

        /// <summary>
        /// 用户ID
        /// </summary>
        [JsonProperty(PropertyName = "uid", NullValueHandling = NullValueHandling.Ignore)]
        public int Uid { get; set; }
        /// <summary>
        /// 评论用户
        /// </summary>
        [JsonProperty(PropertyName = "username")]
        public string NickName { get; set; }

        /// <summary>
        /// 删除标记
        /// </summary>
        [JsonProperty(PropertyName = "delete_flag", NullValueHandling = NullValueHandling.Ignore)]
        public int DeleteFlag { get; set; }

        /// <summary>
        /// 评论文字
        /// </summary>
        [JsonProperty(PropertyName = "message")]
        public string Content { get; set; }

        /// <summary>
        /// 评论用户地址
        /// </summary>
        [JsonProperty(PropertyName = "location")]
        public string LocationCity { get; set; }
        /// <summary>
        /// 评论点击率
        /// </summary>
        [JsonProperty(PropertyName = "clickrate", NullValueHandling = NullValueHandling.Ignore)]
        public int ClickRate { get; set; }

        /// <summary>
        /// 评论是否点赞
        /// </summary>
        [JsonProperty(PropertyName = "ispraise", NullValueHandling = NullValueHandling.Ignore)]
        public int IsPraise { get; set; }

        /// <summary>
        /// 评论日期
        /// </summary>
        [JsonProperty(PropertyName = "dateline", NullValueHandling = NullValueHandling.Ignore)]
        public long DateLine { get; set; }

        /// <summary>
        /// 附件
        /// </summary>
        [JsonProperty(PropertyName = "attachments")]
        public List<CommentAttachInfo> Attachments { get; set; }

        /// <summary>
        /// 评论点赞数组
        /// </summary>
        [JsonProperty(PropertyName = "praiselist")]
        public List<CommentPraiseInfo> PraiseList { get; set; }
        /// <summary>
        /// 评论点赞计数
        /// </summary>
        [JsonProperty(PropertyName = "praisecount", NullValueHandling = NullValueHandling.Ignore)]
        public int PraiseCount { get; set; }
        /// <summary>
        /// 评论用户头像
        /// </summary>
        [JsonProperty(PropertyName = "icon")]
        public string UserHead { get; set; }
        /// <summary>
        /// 评论用户等级
        /// </summary>
        [JsonProperty(PropertyName = "level", NullValueHandling = NullValueHandling.Ignore)]
        public int Level { get; set; }

        /// <summary>
        /// 评论回复计数
        /// </summary>
        [JsonProperty(PropertyName = "replynum", NullValueHandling = NullValueHandling.Ignore)]
        public int ReplyNum { get; set; }

        /// <summary>
        /// 手机来源类型
        /// </summary>
        [JsonProperty(PropertyName = "mobiletype")]
        public string MobileType { get; set; }

        /// <summary>
        /// 回复列表
        /// </summary>
        [JsonProperty(PropertyName = "reply")]
        public List<CommentReplyInfo> ReplyList { get; set; }
    }

    /// <summary>
    /// 评论点赞信息
    /// </summary>
    public class CommentPraiseInfo
    {
        /// <summary>
        /// 点赞用户ID
        /// </summary>
        [JsonProperty(PropertyName = "uid", NullValueHandling = NullValueHandling.Ignore)]
        public int Uid { get; set; }
        /// <summary>
        /// 点赞用户名称
        /// </summary>
        [JsonProperty(PropertyName = "username")]
        public string NickName { get; set; }
        /// <summary>
        /// 点赞用户头像
        /// </summary>
        [JsonProperty(PropertyName = "icon")]
        public string Icon { get; set; }

    }


    /// <summary>
    /// 回复评论信息
    /// </summary>
    public class CommentReplyInfo
    {
        /// <summary>
        /// 回复ID
        /// </summary>
        [JsonProperty(PropertyName = "replyid", NullValueHandling = NullValueHandling.Ignore)]
        public int ReplyId { get; set; }

        /// <summary>
        /// 回复内容
        /// </summary>
        [JsonProperty(PropertyName = "message")]
        public string Content { get; set; }

        /// <summary>
        /// 回复人
        /// </summary>
        [JsonProperty(PropertyName = "uid", NullValueHandling = NullValueHandling.Ignore)]
        public int Uid { get; set; }

        /// <summary>
        /// 回复人名称
        /// </summary>
        [JsonProperty(PropertyName = "username")]
        public string NickName { get; set; }

        /// <summary>
        /// 回复人的头像
        /// </summary>
        [JsonProperty(PropertyName = "icon")]
        public string UserHead { get; set; }

        /// <summary>
        /// 被回复人
        /// </summary>
        [JsonProperty(PropertyName = "touid", NullValueHandling = NullValueHandling.Ignore)]
        public int TouId { get; set; }

        /// <summary>
        /// 被回复人名称
        /// </summary>
        [JsonProperty(PropertyName = "tousername")]
        public string TouserName { get; set; }

        /// <summary>
        /// 被回复人头像
        /// </summary>
        [JsonProperty(PropertyName = "toicon")]
        public string ToIcon { get; set; }

        /// <summary>
        /// 回复用户等级
        /// </summary>
        [JsonProperty(PropertyName = "level", NullValueHandling = NullValueHandling.Ignore)]
        public int Level { get; set; }

        /// <summary>
        /// 类型1为多媒体
        /// </summary>
        [JsonProperty(PropertyName = "contentflag", NullValueHandling = NullValueHandling.Ignore)]
        public int ContentFlag { get; set; }

        /// <summary>
        /// 多媒体文件url
        /// </summary>
        [JsonProperty(PropertyName = "fileurl")]
        public string FileUrl { get; set; }

        /// <summary>
        /// 用户评星
        /// </summary>
        [JsonProperty(PropertyName = "grade", NullValueHandling = NullValueHandling.Ignore)]
        public int Grade { get; set; }

        /// <summary>
        /// 删除标记
        /// </summary>
        [JsonProperty(PropertyName = "delete_flag", NullValueHandling = NullValueHandling.Ignore)]
        public int DeleteFlag { get; set; }

        /// <summary>
        /// 多媒体文件的长度
        /// </summary>
        [JsonProperty(PropertyName = "timelen", NullValueHandling = NullValueHandling.Ignore)]
        public int TimeLen { get; set; }
    }
}
