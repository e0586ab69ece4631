namespace QuaroDor.ReviewInfo
{
    /// <summary>
    /// Each member maps to one core type string in ReviewManager.ReviewDataResult.
    /// </summary>
    public enum ReviewType
    {
        Word,       // 单词评测
        Sentence,   // 句子评测
        Paragraph,  // 段落评测
        Open        // 自由评测
    }
}
