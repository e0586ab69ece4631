/*
 * Plain settable container of a unit id, a chapter id and a chapter score that raises no change
 * notification.
 */
using Caliburn.Micro;

namespace RenraVex
{
    public class SpeakingTestTran
    {
        public int UnitId { get; set; }
        /// <summary>
        /// 视频id
        /// </summary>
        public int ChapterId { get; set; }

        /// <summary>
        /// 测试得分
        /// </summary>
        public int ChapterScore { get; set; }
    }
}
