namespace RaldaVel.Background
{
    /// <summary>
    /// 下载状态，以 int 存于 UserAritcleTable.DownloadStatus（5 为已下载完成）
    /// </summary>
    public enum DownloadStatus
    {
        None = 0,
        Waiting = 1,
        Downloading = 2,
        Pause = 3,
        Fail = 4,
        Completed = 5,
        Failed = Fail,
        Downloaded = Completed
    }

    /// <summary>
    /// 下载文件类型：音频存为 .mp3，视频存为 .mp4
    /// </summary>
    public enum DownloadFileType
    {
        Audio = 1,
        Video = 2
    }
}
