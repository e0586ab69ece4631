/*
 * Turns a randomly drawn topic type and one word row into a LevelWordTopicInfo practice item.
 * Parse copies the word's text, UK pronunciation and voice, picture and example sentences, and
 * decrypts the short meaning with the keys from AppConfigDataInfo. It then fills extra fields by
 * TopicType band: 1–3 get a recording path, 4–9 get one shuffled option list, and 10–14 get
 * spelling data. The three option builders share one pattern: join words to sections, keep the
 * section type that matches the review flag, then take the correct word plus up to three random
 * others, shuffle them and letter them.
 */
using Caliburn.Micro;
using QuaroDor;
using RenraVex.Tables;
using ShaneControl.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace RenraVex
{
    /// <summary>
    /// 随机生成的图鉴习题信息
    /// </summary>
    public class WordRandomTopicInfo : RandomObject
    {
        /// <summary>
        /// 这道题目的类型
        /// </summary>
        public int TopicType { get; set; }

    }

    public static class ModelExtension
    {
        /// <summary>
        /// Returns null when info is null; otherwise it first creates the per-user recording
        /// folder, even for topic types that never use it. The dtWords and dtWsec arguments are
        /// only read for types 4–9.
        /// </summary>
        public static LevelWordTopicInfo Parse(this WordRandomTopicInfo info, CourseWordsTable word, string defaultRecPath = @"ReciteWord\",
            IEnumerable<CourseWordsTable> dtWords = null,
            IEnumerable<CourseWordsSectionTable> dtWsec = null,
            bool isReviewLevel = false)
        {
            if (info != null)
            {
                // Example: with BaseDirectory ...\AllUser, UserId 42 and the default argument this
                // gives ...\AllUser\42\Record\ReciteWord\.
                string saveRecPath = Path.Combine(AppConfigDataInfo.GetSpokenTestRecordPath(), defaultRecPath);
                if (!Directory.Exists(saveRecPath))
                {
                    // CreateDirectory also creates any missing parents, such as the Record folder.
                    Directory.CreateDirectory(saveRecPath);
                }

                // Trim is applied to the word and both sentences, but not to the pronunciation,
                // voice or picture fields.
                LevelWordTopicInfo newTopic = new LevelWordTopicInfo()
                {
                    TopicType = info.TopicType,
                    WordId = word.WordId,
                    Word = word.Word.Trim(),
                    Pronounce = word.UKPronunciation,
                    Meaning = Common.DecryptString(AppConfigDataInfo.DataDecryptPassword, AppConfigDataInfo.DataDecryptIvSign, word.ShortMeaning, true, true),
                    Voice = word.UKVoice,
                    WImage = word.Picture,
                    SentenceEn = word.EnContent.Trim(),
                    SentenceCn = word.CnContent.Trim(),
                    SenetenceVoice = word.SentenceVoice,
                };

                // Values outside 1–14, such as 0, fall through every band, so the topic keeps only
                // the fields set above. For 1–3 the record path is built by plain string
                // concatenation, so it relies on saveRecPath ending in a separator: with the
                // default, word "apple" gives ...\ReciteWord\apple.
                if (info.TopicType > 0 && info.TopicType <= 3)
                {
                    // 跟读
                    newTopic.RecordPath = saveRecPath + $"{word.Word}";
                }
                else if (info.TopicType > 3 && info.TopicType <= 9)
                {
                    // 选择题目
                    if (info.TopicType == 6)
                    {
                        // 显示例句挖掉单词
                        newTopic.SentenceEn = word.EnContent.Replace(word.Word.ToLower(), "________").Replace(word.Word.ToUpper(), "________").Replace(word.Word.ToTitleCase(), "________");
                    }

                    // For type 6 the sentence was blanked just above in lower, upper and
                    // ToTitleCase forms, so "Apples are red" with word "apple" becomes "________s
                    // are red". Each builder returns null unless the type is in its own set
                    // (meaning 4 and 7, word 5, 6 and 9, picture 8), so each choice type gets
                    // exactly one list and the other two stay null through ?.
                    newTopic.MeanOptionList = GetMeaningOptionList(word.WordId, newTopic.TopicType, dtWords, dtWsec, isReviewLevel)?.ToBindableCollection();
                    newTopic.WordOptionList = GetWordOptionList(word.WordId, newTopic.TopicType, dtWords, dtWsec, isReviewLevel)?.ToBindableCollection();
                    newTopic.PictureOptionList = GetPictureOptionList(word.WordId, newTopic.TopicType, dtWords, dtWsec, isReviewLevel)?.ToBindableCollection();

                    // Only choice topics are made selectable here; follow-read and spelling topics
                    // keep the default.
                    newTopic.IsEnableSelected = true;
                }
                else if (info.TopicType > 9 && info.TopicType <= 14)
                {
                    // 拼写
                    newTopic.SpellModel = word.LetterSpell.Trim().ToLower();
                    // Type 10 spells against the trimmed English sentence, and 11–14 against the
                    // trimmed word; SpellModel holds the lower-cased letter spelling.
                    newTopic.SpellSentence = info.TopicType == 10 ? word.EnContent.Trim() : word.Word.Trim();
                }

                return newTopic;
            }

            return null;
        }

        /// <summary>
        /// 获取图片选项
        /// </summary>
        /// <param name="id">单词编号</param>
        /// <param name="type">类型</param>
        /// <returns></returns>
        static IEnumerable<PraciteOptionInfo> GetPictureOptionList(int id, int type, IEnumerable<CourseWordsTable> dtWords, IEnumerable<CourseWordsSectionTable> dtWsec, bool isReviewLevel)
        {
            // Only type 8 produces picture options; every other type returns null.
            if (new int[] { 8 }.Contains(type))
            {
                List<(string, byte[])> oList = new List<(string, byte[])>();
                // Cross-joins every word with every section and keeps words whose SectionId
                // matches a section of type 1 for review levels or type 0 otherwise, and whose
                // IsPicture is 1. The query is deferred, so each later Count or ElementAt runs it
                // again.
                var lists = dtWords.SelectMany(p => dtWsec, (p, q) => new { p, q })
                   .Where(a => (a.p.SectionId == a.q.Id && a.q.Type == (isReviewLevel ? 1 : 0) && a.p.IsPicture == 1))
                   .Select(a => a.p);

                // SingleOrDefault yields null when the word is not in the filtered set, and the
                // method then returns null; two matching rows, for example if the word's section
                // Id appears twice, throw InvalidOperationException.
                var correctWordInfo = lists?.SingleOrDefault(p => p.WordId == id);
                if (correctWordInfo != null)
                {
                    oList.Add((correctWordInfo.Word, correctWordInfo.Picture));
                    // Excluding by WordId keeps the correct word out of the distractors, though
                    // another word with the same text or picture can still appear.
                    lists = lists.Where(p => p.WordId != id);

                    #region 取其它的三个单词
                    var oIndex = Enumerable.Range(0, lists.Count());
                    // Ordering by fresh Guids shuffles the indices; Take(3) then picks up to three
                    // distinct distractors, or fewer when the filtered set has fewer than three
                    // other words, so a topic can end up with 1–4 options.
                    var newIndex = oIndex.OrderBy(p => Guid.NewGuid());
                    newIndex.Take(3)
                        .ForEach(i =>
                    {
                        oList.Add((lists.ElementAt(i).Word, lists.ElementAt(i).Picture));
                    });
                    #endregion

                    var index = Enumerable.Range(0, oList.Count);
                    var returnIndex = index.OrderBy(p => Guid.NewGuid());
                    // The entries are shuffled again and lettered by output position: 0 is A, 1 is
                    // B, 2 is C, and anything later is D. Example: oList [correct, x, y, z] with
                    // order [2,0,3,1] yields A=y, B=correct, C=z, D=x. Because the sequence is
                    // deferred, every enumeration reshuffles, so it must be enumerated only once.
                    return returnIndex.Select((p, i) => new PraciteOptionInfo()
                    {
                        Letter = i == 0 ? "A" : i == 1 ? "B" : i == 2 ? "C" : "D",
                        Content = oList.ElementAtOrDefault(p).Item1,
                        ImageBytes = oList.ElementAtOrDefault(p).Item2,
                        SelectedBackground = "Transparent",
                        SelectedBorderThickness = "0",
                    });

                }
            }

            return null;
        }

        /// <summary>
        /// 获取单词选项
        /// </summary>
        /// <param name="id">单词编号</param>
        /// <param name="type">类型</param>
        /// <returns></returns>
        static IEnumerable<PraciteOptionInfo> GetWordOptionList(int id, int type, IEnumerable<CourseWordsTable> dtWords, IEnumerable<CourseWordsSectionTable> dtWsec, bool isReviewLevel)
        {
            // Types 5, 6 and 9 get word options; the filter is the same section-type join as in
            // the picture builder, but without the IsPicture check.
            if (new int[] { 5,6,9 }.Contains(type))
            {
                List<string> oList = new List<string>();

                var lists = dtWords.SelectMany(p => dtWsec, (p, q) => new { p, q })
                    .Where(a => (a.p.SectionId == a.q.Id && a.q.Type == (isReviewLevel ? 1 : 0)))
                    .Select(a => a.p);


                var correctWordInfo = lists?.SingleOrDefault(p => p.WordId == id);
                if (correctWordInfo != null)
                {
                    oList.Add(correctWordInfo.Word);
                    lists = lists.Where(p => p.WordId != id);

                    #region 取其它的三个单词
                    var oIndex = Enumerable.Range(0, lists.Count());
                    var newIndex = oIndex.OrderBy(p => Guid.NewGuid());
                    newIndex.Take(3)
                        .ForEach(i =>
                    {
                        // Only the word text is kept, so these options carry no image.
                        oList.Add(lists.ElementAt(i).Word);
                    });
                    #endregion

                    var index = Enumerable.Range(0, oList.Count);
                    var returnIndex = index.OrderBy(p => Guid.NewGuid());
                    return returnIndex.Select((p, i) => new PraciteOptionInfo()
                    {
                        Letter = i == 0 ? "A" : i == 1 ? "B" : i == 2 ? "C" : "D",
                        Content = oList.ElementAtOrDefault(p),
                        SelectedBackground = "Transparent",
                        SelectedBorderThickness = "0",
                    });

                }

            }

            return null;
        }

        /// <summary>
        /// 获取意思选项
        /// </summary>
        /// <param name="id">单词编号</param>
        /// <param name="type">类型</param>
        /// <returns></returns>
        static IEnumerable<PraciteOptionInfo> GetMeaningOptionList(int id, int type, IEnumerable<CourseWordsTable> dtWords, IEnumerable<CourseWordsSectionTable> dtWsec, bool isReviewLevel)
        {
            // Types 4 and 7 get meaning options, built from the same section-type join.
            if (new int[] { 4, 7 }.Contains(type))
            {
                List<string> oList = new List<string>();
                var lists = dtWords.SelectMany(p => dtWsec, (p, q) => new { p, q })
                   .Where(a => (a.p.SectionId == a.q.Id && a.q.Type == (isReviewLevel ? 1 : 0)))
                   .Select(a => a.p);

                var correctWordInfo = lists?.SingleOrDefault(p => p.WordId == id);
                if (correctWordInfo != null)
                {
                    // The correct meaning and each distractor are decrypted with the same password
                    // and IV sign as in Parse, so the option text matches the Meaning shown on the
                    // topic.
                    oList.Add(Common.DecryptString(AppConfigDataInfo.DataDecryptPassword, AppConfigDataInfo.DataDecryptIvSign, correctWordInfo.ShortMeaning, true, true));
                    lists = lists.Where(p => p.WordId != id);

                    #region 取其它的三个单词
                    var oIndex = Enumerable.Range(0, lists.Count());
                    var newIndex = oIndex.OrderBy(p => Guid.NewGuid());
                    newIndex.Take(3)
                        .ForEach(i =>
                    {
                        oList.Add(Common.DecryptString(AppConfigDataInfo.DataDecryptPassword, AppConfigDataInfo.DataDecryptIvSign, lists.ElementAt(i).ShortMeaning, true, true));
                    });
                    #endregion

                    var index = Enumerable.Range(0, oList.Count);
                    var returnIndex = index.OrderBy(p => Guid.NewGuid());
                    return returnIndex.Select((p, i) => new PraciteOptionInfo()
                    {
                        Letter = i == 0 ? "A" : i == 1 ? "B" : i == 2 ? "C" : "D",
                        Content = oList.ElementAtOrDefault(p),
                        SelectedBackground = "Transparent",
                        SelectedBorderThickness = "0",
                    });

                }
            }

            return null;
        }
    }

}
