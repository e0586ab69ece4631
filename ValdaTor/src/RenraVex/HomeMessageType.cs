namespace RenraVex
{
    /// <summary>
    /// 主页消息类型
    /// </summary>
    public enum HomeMessageType
    {
        /// <summary>
        /// 返回
        /// </summary>
        Back = 0,
        /// <summary>
        /// 修改手机号
        /// </summary>
        ModifyMobile = 1,
        /// <summary>
        /// 修改昵称
        /// </summary>
        ModifyNickName = 2,
        /// <summary>
        /// 修改密码
        /// </summary>
        ModifyPassword = 3,
        /// <summary>
        /// 下载管理
        /// </summary>
        DownloadManger = 4,
        /// <summary>
        /// 是否播放音频故事版-控制宠物的转动和音量
        /// </summary>
        IsPlayAudioStoryboard = 5,
        /// <summary>
        /// 给课程单元用的
        /// </summary>
        CourseUnit = 6,
        /// <summary>
        /// 绘本列表
        /// </summary>
        PictureBookList = 7,

    }
}
