namespace RenraVex
{
    /// <summary>
    /// 单词下一关卡传递
    /// </summary>
    public class ReciteWordLevelTran
    {
        /// <summary>
        /// 获取或设置是否完成下一关卡
        /// </summary>
        public bool IsNextLevel { get; set; }

        /// <summary>
        /// 获取或设置是否完成
        /// </summary>
        public bool IsFinishLevel { get; set; }

        /// <summary>
        /// 获取或设置需要移动到下一个关卡id
        /// </summary>
        public int LevelId { get; set; }

        /// <summary>
        /// 获取或设置关卡得到的生花数量
        /// </summary>
        public int LevelFlower { get; set; }

        /// <summary>
        /// This marks that the finished level was a review level.
        /// </summary>
        public bool IsReview { get; set; }
    }
}
