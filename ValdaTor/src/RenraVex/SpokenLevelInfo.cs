/*
 * Defines the JSON models for spoken-level practice: a detail payload listing sessions with
 * per-session scores, three sentence shapes read for a session, a testing catalogue of banner
 * items and units, and the upload log with its result entries. Reading flows down through nesting:
 * SpokenLevelDetailDataInfo holds SpokenLevelSessionInfo items, each carrying one
 * SpokenLevelSessionScoreInfo, and SpokenLevelTestingUnitDataInfo holds both banner and unit
 * lists. Most models share bookid, unitid and imgid keys. Read-side ints ignore JSON nulls and
 * fall back to 0, while the upload types have no such setting.
 */
namespace RenraVex
{
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json;

    /// <summary>
    /// Sentence record with its list of contact words. ContactWords stays null when contact_words
    /// is absent; an empty array gives an empty list.
    /// </summary>
    public class SpokenLevelContactQuestionSentenceInfo
    {
        [JsonProperty("bookid", NullValueHandling = NullValueHandling.Ignore)]
        public int BookId { get; set; }

        [JsonProperty("unitid", NullValueHandling = NullValueHandling.Ignore)]
        public int UnitId { get; set; }

        [JsonProperty("imgid", NullValueHandling = NullValueHandling.Ignore)]
        public int ImgId { get; set; }

        [JsonProperty("sentence_id", NullValueHandling = NullValueHandling.Ignore)]
        public int SentenceId { get; set; }

        [JsonProperty("en")]
        public string SentenceEnglish { get; set; }

        [JsonProperty("cn")]
        public string SentenceChinese { get; set; }

        /// <summary>
        /// start and end are plain ints. A missing or null key leaves 0, so a zero span may mean
        /// the data was absent rather than a real range.
        /// </summary>
        [JsonProperty("start", NullValueHandling = NullValueHandling.Ignore)]
        public int StartTime { get; set; }

        [JsonProperty("end", NullValueHandling = NullValueHandling.Ignore)]
        public int EndTime { get; set; }

        [JsonProperty("is_heavy", NullValueHandling = NullValueHandling.Ignore)]
        public int IsHeavy { get; set; }

        [JsonProperty("contact_words")]
        public List<string> ContactWords { get; set; }

        /// <summary>
        /// The wire key is roleiconv, with a trailing v, and must stay spelled that way for the
        /// value to bind.
        /// </summary>
        [JsonProperty("roleiconv")]
        public string RoleIcon { get; set; }

        [JsonProperty("rolename")]
        public string RoleName { get; set; }
    }

    /// <summary>
    /// Top-level detail payload. TotalLevel and Finish read as 0 when their keys are null or
    /// missing.
    /// </summary>
    public class SpokenLevelDetailDataInfo
    {
        [JsonProperty("sortname")]
        public string SortName { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("subhead")]
        public string SubHead { get; set; }

        [JsonProperty("total_level", NullValueHandling = NullValueHandling.Ignore)]
        public int TotalLevel { get; set; }

        [JsonProperty("finish", NullValueHandling = NullValueHandling.Ignore)]
        public int Finish { get; set; }

        /// <summary>
        /// The key is img_list, yet each entry is a whole SpokenLevelSessionInfo record.
        /// </summary>
        [JsonProperty("img_list")]
        public List<SpokenLevelSessionInfo> SessionList { get; set; }
    }

    /// <summary>
    /// Shares the layout of the contact-question sentence, with two differences. Its English and
    /// Chinese text come from heavy_en and heavy_cn rather than en and cn, and it carries two
    /// filling strings instead of a word list.
    /// </summary>
    public class SpokenLevelFocusRepeatSentenceInfo
    {
        [JsonProperty("bookid", NullValueHandling = NullValueHandling.Ignore)]
        public int BookId { get; set; }

        [JsonProperty("unitid", NullValueHandling = NullValueHandling.Ignore)]
        public int UnitId { get; set; }

        [JsonProperty("imgid", NullValueHandling = NullValueHandling.Ignore)]
        public int ImgId { get; set; }

        [JsonProperty("sentence_id", NullValueHandling = NullValueHandling.Ignore)]
        public int SentenceId { get; set; }

        [JsonProperty("heavy_en")]
        public string SentenceEnglish { get; set; }

        [JsonProperty("heavy_cn")]
        public string SentenceChinese { get; set; }

        [JsonProperty("start", NullValueHandling = NullValueHandling.Ignore)]
        public int StartTime { get; set; }

        [JsonProperty("end", NullValueHandling = NullValueHandling.Ignore)]
        public int EndTime { get; set; }

        [JsonProperty("filling_one")]
        public string FillingOne { get; set; }

        [JsonProperty("filling_two")]
        public string FillingTwo { get; set; }

        [JsonProperty("roleiconv")]
        public string RoleIcon { get; set; }

        [JsonProperty("rolename")]
        public string RoleName { get; set; }
    }

    /// <summary>
    /// Adds guide_top_id and guide_id to the sentence keys, the same guide keys carried by
    /// SpokenLevelSessionInfo.
    /// </summary>
    public class SpokenLevelRolePlaySentenceInfo
    {
        [JsonProperty("bookid", NullValueHandling = NullValueHandling.Ignore)]
        public int BookId { get; set; }

        [JsonProperty("unitid", NullValueHandling = NullValueHandling.Ignore)]
        public int UnitId { get; set; }

        [JsonProperty("imgid", NullValueHandling = NullValueHandling.Ignore)]
        public int ImgId { get; set; }

        [JsonProperty("guide_top_id", NullValueHandling = NullValueHandling.Ignore)]
        public int GuideTopId { get; set; }

        [JsonProperty("guide_id", NullValueHandling = NullValueHandling.Ignore)]
        public int GuideId { get; set; }

        [JsonProperty("en")]
        public string SentenceEnglish { get; set; }

        [JsonProperty("cn")]
        public string SentenceChinese { get; set; }

        [JsonProperty("start", NullValueHandling = NullValueHandling.Ignore)]
        public int StartTime { get; set; }

        [JsonProperty("end", NullValueHandling = NullValueHandling.Ignore)]
        public int EndTime { get; set; }

        [JsonProperty("roleiconv")]
        public string RoleIcon { get; set; }

        [JsonProperty("rolename")]
        public string RoleName { get; set; }

        [JsonProperty("sentence_id", NullValueHandling = NullValueHandling.Ignore)]
        public int SentenceId { get; set; }
    }

    /// <summary>
    /// One session entry. ScoreInfo is null when img_score_info is missing or null, so code reading
    /// ScoreInfo.RolePlay must check it first.
    /// </summary>
    public class SpokenLevelSessionInfo
    {
        [JsonProperty("imgid", NullValueHandling = NullValueHandling.Ignore)]
        public int ImgId { get; set; }

        [JsonProperty("bookid", NullValueHandling = NullValueHandling.Ignore)]
        public int BookId { get; set; }

        [JsonProperty("unitid", NullValueHandling = NullValueHandling.Ignore)]
        public int UnitId { get; set; }

        [JsonProperty("guide_top_id", NullValueHandling = NullValueHandling.Ignore)]
        public int GuideTopId { get; set; }

        [JsonProperty("guide_id", NullValueHandling = NullValueHandling.Ignore)]
        public int GuideId { get; set; }

        [JsonProperty("img_name")]
        public string ImgName { get; set; }

        [JsonProperty("sub_title")]
        public string SubTitle { get; set; }

        [JsonProperty("img_thumb")]
        public string ImgThumb { get; set; }

        [JsonProperty("back_thumb")]
        public string BackThumb { get; set; }

        [JsonProperty("img_mp3")]
        public string ImgMP3 { get; set; }

        [JsonProperty("img_people", NullValueHandling = NullValueHandling.Ignore)]
        public int ImgPeople { get; set; }

        [JsonProperty("img_score_info")]
        public SpokenLevelSessionScoreInfo ScoreInfo { get; set; }
    }

    /// <summary>
    /// Holds one int per practice kind; each defaults to 0 when its key is null or absent.
    /// </summary>
    public class SpokenLevelSessionScoreInfo
    {
        [JsonProperty("role_play", NullValueHandling = NullValueHandling.Ignore)]
        public int RolePlay { get; set; }

        [JsonProperty("key_repeat", NullValueHandling = NullValueHandling.Ignore)]
        public int KeyRepeat { get; set; }

        [JsonProperty("contact_qna", NullValueHandling = NullValueHandling.Ignore)]
        public int ContactQna { get; set; }
    }

    /// <summary>
    /// Banner item from the testing catalogue. Each int ignores JSON nulls and reads as 0 in that
    /// case.
    /// </summary>
    public class SpokenLevelTestingTopItemInfo
    {
        [JsonProperty("banner_id", NullValueHandling = NullValueHandling.Ignore)]
        public int BannerId { get; set; }

        [JsonProperty("num", NullValueHandling = NullValueHandling.Ignore)]
        public int Num { get; set; }

        [JsonProperty("banner")]
        public string Banner { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }

        [JsonProperty("type", NullValueHandling = NullValueHandling.Ignore)]
        public int Type { get; set; }

        [JsonProperty("catid", NullValueHandling = NullValueHandling.Ignore)]
        public int CatId { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("lmpic")]
        public string Lmpic { get; set; }

        [JsonProperty("brand")]
        public string Brand { get; set; }

        [JsonProperty("weight", NullValueHandling = NullValueHandling.Ignore)]
        public int Weight { get; set; }

        /// <summary>
        /// Declared as a list of object, so Json.NET fills it with whatever it builds for an
        /// untyped target: JSON objects become JObject and numbers arrive as boxed values. Callers
        /// must test each entry's type before use.
        /// </summary>
        [JsonProperty("showcatids")]
        public List<Object> ShowCatIds { get; set; }

        [JsonProperty("is_book", NullValueHandling = NullValueHandling.Ignore)]
        public int IsBook { get; set; }

        [JsonProperty("sort_order", NullValueHandling = NullValueHandling.Ignore)]
        public int SortOrder { get; set; }

        [JsonProperty("click_count", NullValueHandling = NullValueHandling.Ignore)]
        public int ClickCount { get; set; }

        [JsonProperty("banner_type_id", NullValueHandling = NullValueHandling.Ignore)]
        public int BannerTypeId { get; set; }

        [JsonProperty("display", NullValueHandling = NullValueHandling.Ignore)]
        public int Display { get; set; }

        [JsonProperty("is_web", NullValueHandling = NullValueHandling.Ignore)]
        public int IsWeb { get; set; }

        [JsonProperty("from_type", NullValueHandling = NullValueHandling.Ignore)]
        public int FromType { get; set; }

        [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
        public int Id { get; set; }

        [JsonProperty("brand_type")]
        public string BrandType { get; set; }
    }

    /// <summary>
    /// Catalogue root. TopList and UnitList are null when top_figure or unit_lists are absent.
    /// </summary>
    public class SpokenLevelTestingUnitDataInfo
    {
        [JsonProperty("course_name")]
        public string CourseName { get; set; }

        [JsonProperty("comment_cnt", NullValueHandling = NullValueHandling.Ignore)]
        public int CommentCnt { get; set; }

        [JsonProperty("book_people", NullValueHandling = NullValueHandling.Ignore)]
        public int BookPeople { get; set; }

        [JsonProperty("edition_type", NullValueHandling = NullValueHandling.Ignore)]
        public int EditionType { get; set; }

        [JsonProperty("unit_lists_name")]
        public string UnitListsName { get; set; }

        /// <summary>
        /// top_figure entries are banner items, not units; units come from unit_lists below.
        /// </summary>
        [JsonProperty("top_figure")]
        public List<SpokenLevelTestingTopItemInfo> TopList { get; set; }

        [JsonProperty("unit_lists")]
        public List<SpokenLevelTestingUnitItemInfo> UnitList { get; set; }
    }

    public class SpokenLevelTestingUnitItemInfo
    {
        [JsonProperty("unitid", NullValueHandling = NullValueHandling.Ignore)]
        public int UnitId { get; set; }

        [JsonProperty("bookid", NullValueHandling = NullValueHandling.Ignore)]
        public int BookId { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("subhead")]
        public string SubHead { get; set; }

        [JsonProperty("unit_people", NullValueHandling = NullValueHandling.Ignore)]
        public int UnitPeople { get; set; }

        [JsonProperty("unit_thumb")]
        public string UnitThumb { get; set; }
    }

    /// <summary>
    /// Log built and sent after a level. Its ints have no null handling, so writing emits every key
    /// and a null list goes out as null. Reading a JSON null into any int here would throw.
    /// </summary>
    public class SpokenLevelUploadLogInfo
    {
        [JsonProperty("all_point")]
        public int AllPoint { get; set; }

        [JsonProperty("point")]
        public int Point { get; set; }

        [JsonProperty("imgid")]
        public int ImgId { get; set; }

        [JsonProperty("used_time")]
        public int UsedTime { get; set; }

        /// <summary>
        /// The wire key is sentenceinfoes; the property is named SentenceList.
        /// </summary>
        [JsonProperty("sentenceinfoes")]
        public List<SpokenLevelUploadSentenceInfo> SentenceList { get; set; }

        [JsonProperty("unitid")]
        public int UnitId { get; set; }

        [JsonProperty("guide_top_id")]
        public int GuideTopId { get; set; }

        [JsonProperty("guide_id")]
        public int GuideId { get; set; }

        [JsonProperty("bookid")]
        public int BookId { get; set; }

        /// <summary>
        /// ab_point and ba_point are independent int keys written alongside point and all_point;
        /// nothing in this class derives one from another.
        /// </summary>
        [JsonProperty("ab_point")]
        public int ABPoint { get; set; }

        [JsonProperty("exam_type")]
        public int ExamType { get; set; }

        [JsonProperty("ba_point")]
        public int BAPoint { get; set; }

        /// <summary>
        /// Without a JsonProperty attribute, Json.NET still serializes this public property under
        /// the key IsUpload by default, so it goes out with the log unless serializer settings or a
        /// contract resolver exclude it.
        /// </summary>
        public bool IsUpload { get; set; }
    }

    /// <summary>
    /// Result entry for an upload. score, is_join, end and start must be numbers or absent, since a
    /// JSON null in any of them makes reading fail.
    /// </summary>
    public class SpokenLevelUploadResultInfo
    {
        [JsonProperty("value")]
        public string Value { get; set; }

        [JsonProperty("score")]
        public int Score { get; set; }

        [JsonProperty("is_join")]
        public int IsJoin { get; set; }

        [JsonProperty("end")]
        public int End { get; set; }

        [JsonProperty("start")]
        public int Start { get; set; }
    }
}
