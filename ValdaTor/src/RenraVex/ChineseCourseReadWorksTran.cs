/*
 * A plain flag carrier whose auto-property raises no change notification.
 */
namespace RenraVex
{
    /// <summary>
    /// 跟读作品列表消息
    /// </summary>
    public class ChineseCourseReadWorksTran
    {
        public bool IsRefreshData { get; set; }
    }
}
