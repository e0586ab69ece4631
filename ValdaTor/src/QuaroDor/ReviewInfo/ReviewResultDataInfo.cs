/*
 * Plain data shapes for two kinds of scoring reply. The engine result holds a total score and a
 * per-word overall score. The voice-service reply holds an overall score and per-sentence
 * pronunciation, fluency and integrity, each sentence with its own word scores. The classes only
 * hold values.
 */
using System;
using System.Collections.Generic;

namespace ReviewInfo
{
    /// <summary>
    /// 评测引擎结果
    /// </summary>
    public class ReviewResultDataInfo
    {
        public ReviewResultInfo ResultInfo { get; set; }
    }

    public class ReviewResultInfo
    {
        public Double TotalScore { get; set; }
        /// <summary>
        /// No default is set, so this stays null when a reply carries no word list.
        /// </summary>
        public List<ReviewWordInfo> WordList { get; set; }
    }

    public class ReviewWordInfo
    {
        public String Word { get; set; }
        public ReviewScoreInfo ScoreInfo { get; set; }
    }

    public class ReviewScoreInfo
    {
        public Double Overall { get; set; }
    }

    /// <summary>
    /// 语音评分服务（eval/mp3）的应答
    /// </summary>
    public class HivoiceVoiceReviewDataInfo
    {
        public HivoiceReviewResultInfo ResultInfo { get; set; }
    }

    public class HivoiceReviewResultInfo
    {
        public Double Score { get; set; }
        /// <summary>
        /// No default is set, so this stays null when a reply carries no sentences.
        /// </summary>
        public List<HivoiceReviewSentenceInfo> SentenceList { get; set; }
    }

    public class HivoiceReviewSentenceInfo
    {
        public Double Pronunciation { get; set; }
        public Double Fluency { get; set; }
        public Double Integrity { get; set; }
        public List<HivoiceReviewWordInfo> WordList { get; set; }
    }

    public class HivoiceReviewWordInfo
    {
        public String Text { get; set; }
        public Double Score { get; set; }
    }
}
