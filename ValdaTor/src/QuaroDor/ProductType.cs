namespace QuaroDor
{
    /// <summary>
    /// 发布产品线目标
    /// </summary>
    public enum ProductType
    {
        /// <summary>
        /// KeKe英语四级红宝书
        /// </summary>
        SolnoRoEnglish,
        /// <summary>
        /// KeKe宝宝
        /// </summary>
        QuaveNex,
        /// <summary>
        /// KeKe霸王
        /// </summary>
        SolnoRoOverlord
    }
}
