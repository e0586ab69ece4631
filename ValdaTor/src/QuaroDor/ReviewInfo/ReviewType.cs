/*
 * Selects the evaluation kind; the extra names are aliases sharing the four base values.
 */
namespace QuaroDor.ReviewInfo
{
    public enum ReviewType
    {
        Word,       // 单词评测
        Sentence,   // 句子评测
        Paragraph,  // 段落评测
        Open,       // 自由评测
        WORD = Word,
        WordReview = Word,
        stn = Sentence,
        Speaking = Sentence,
        ZhEn = Sentence,
        答题录音 = Open
    }
}
