namespace RalriRel
{
    /// <summary>
    /// Values are Four 0, Three 1, Two 2, so the numeric value falls as the row span grows and must
    /// not be used as a row count.
    /// </summary>
    public enum MediaLineNum
    {
        /// <summary>
        /// 占满四行
        /// </summary>
        Four,
        /// <summary>
        /// 占三行
        /// </summary>
        Three,
        /// <summary>
        /// 占两行
        /// </summary>
        Two
    }
}
