/*
 * Wraps remote course endpoints as async methods on one shared instance: English, Chinese and
 * maths lessons, spoken and listening tests, word drills, picture books, rankings, praise and
 * comments. Almost every method builds a JObject of request fields and passes it, with an endpoint
 * name string, to the inherited GetDataResult. It then returns the typed DataResponse as is, or
 * reduces it to a bool, string, int list or tuple. Most boolean results depend on Code being
 * exactly the string "200". A few methods rewrite media URLs onto the hosts held by
 * ServiceReqInfo. GetAudioScoreInfo instead posts a local audio file with custom headers to an
 * external speech evaluation URL through GetResponseStringByPost.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RenraVex;
using Newtonsoft.Json.Linq;

namespace RaldaVel
{
    /// <summary>
    /// 课程服务
    /// </summary>
    public class CourseService : ServiceBase
    {
        /// <summary>
        /// 获取语文课程电子书列表
        /// </summary>
        /// <param name="kId"></param>
        /// <param name="pIndex"></param>
        /// <param name="pSize"></param>
        /// <returns></returns>
        public async Task<DataResponse<List<SyncLessonItemInfo>>> GetChineseSyncCourseList(int kId, int pIndex, int pSize = 20)
        {
            // kId goes out as kind_id, together with PageIndex and PageSize (default 20). The
            // paging values are forwarded unchanged, so the caller must use whatever page base the
            // server expects.
            return await GetDataResult<List<SyncLessonItemInfo>, JObject>(new JObject
            {
                ["kind_id"] = kId,
                ["PageIndex"] = pIndex,
                ["PageSize"] = pSize,
            }, "v9_news_getspecialmenulist");
        }

        /// <summary>
        /// 设置语文课程朗读作品点赞
        /// </summary>
        /// <param name="lId"></param>
        /// <returns></returns>
        public async Task<bool> SetChineseCourseReadWorksPraise(string lId)
        {
            // The id stays a string and is not parsed, so any text the caller holds is forwarded
            // under key id exactly as given.
            var para = new JObject();
            para["id"] = lId;

            // The response body is read as a loose JObject and then ignored. The result is true
            // only when a response exists and its Code is exactly "200". A null response, "201" or
            // " 200" all give false.
            return (await GetDataResult<JObject, JObject>(para, "yuwen_settextreadpraise"))?.Code == "200";
        }

        /// <summary>
        /// 获取语文课程朗读排行
        /// </summary>
        /// <param name="chpId"></param>
        /// <returns></returns>
        public async Task<DataResponse<ChineseCourseReadRankDetailInfo>> GetChineseCourseReadRankInfo(int chpId)
        {
            // chpId is sent under two_unit_id. The DataResponse is returned untouched, so the
            // caller must handle both a null result and a non-200 Code.
            return await GetDataResult<ChineseCourseReadRankDetailInfo, JObject>(new JObject
            {
                ["two_unit_id"] = chpId
            }, "yuwen_textreadexamsort");
        }

        /// <summary>
        /// 获取语文课程朗读作品详情
        /// </summary>
        /// <param name="lId"></param>
        /// <returns></returns>
        public async Task<DataResponse<ChineseCourseReadWorkDetailInfo>> GetChineseCourseReadWorkDetailInfo(string lId)
        {
            // Sends the work id under the same key, id, that SetChineseCourseReadWorksPraise uses
            // for praising a reading work.
            return await GetDataResult<ChineseCourseReadWorkDetailInfo, JObject>(new JObject
            {
                ["id"] = lId
            }, "yuwen_gettextreadexamloginfo");
        }

        /// <summary>
        /// 获取我的语文朗读作品列表
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public async Task<DataResponse<List<ChineseCourseReadMyWorksItemInfo>>> GetChineseCourseReadMyWorksList(int pageIndex, int pageSize = 20)
        {
            // Only the paging values are sent here; no user, book or chapter id is part of the
            // request fields.
            return await GetDataResult<List<ChineseCourseReadMyWorksItemInfo>, JObject>(new JObject
            {
                ["PageIndex"] = pageIndex,
                ["PageSize"] = pageSize,
            }, "yuwen_getmytextreadexam");
        }

        /// <summary>
        /// 上传语文课程朗读成绩
        /// </summary>
        /// <param name="logs"></param>
        /// <returns></returns>
        public async Task<DataResponse<List<string>>> UploadChineseCourseReadScoreInfo(List<ChineseReadScoreLogInfo> logs)
        {
            // The whole list is serialized by JArray.FromObject under logs. This method has no
            // empty-list guard, unlike SetSynchroTestingDataInfo, so an empty list still makes a
            // request with logs set to an empty array.
            return await GetDataResult<List<string>, JObject>(new JObject
            {
                ["logs"] = JArray.FromObject(logs)
            }, "yuwen_settextreadlog");
        }

        /// <summary>
        /// 获取语课程朗读内容数据
        /// </summary>
        /// <param name="chpId"></param>
        /// <returns></returns>
        public async Task<DataResponse<ChineseCourseReadContentDataInfo>> GetChineseCourseReadContentDataInfo(int chpId)
        {
            // chpId is sent as two_unit_id, the same key GetChineseCourseReadRankInfo uses for its
            // chapter argument.
            return await GetDataResult<ChineseCourseReadContentDataInfo, JObject>(new JObject
            {
                ["two_unit_id"] = chpId
            }, "yuwen_getunittextreadinfo");
        }

        /// <summary>
        /// 获取语文课程朗读数据
        /// </summary>
        /// <param name="bId"></param>
        /// <param name="pIndex"></param>
        /// <param name="pSize"></param>
        /// <returns></returns>
        public async Task<DataResponse<ChineseCourseReadUnitDataInfo>> GetChineseCourseReadUnitDataInfo(int bId, int pIndex, int pSize = 20)
        {
            // bId travels as book_id (with an underscore), together with PageIndex and PageSize
            // (default 20).
            return await GetDataResult<ChineseCourseReadUnitDataInfo, JObject>(new JObject
            {
                ["book_id"] = bId,
                ["PageIndex"] = pIndex,
                ["PageSize"] = pSize
            }, "yuwen_gettextreadlist");
        }

        /// <summary>
        /// 上传口语考试日志
        /// </summary>
        /// <param name="logList"></param>
        /// <returns></returns>
        public async Task<DataResponse<List<TestingUpResultInfo>>> UploadSpokenLevelTestingLogInfo(List<SpokenLevelUploadLogInfo> logList)
        {
            // Serializes every log under logs and returns the per-item TestingUpResultInfo list. A
            // null or empty list is not filtered out before the request is built.
            return await GetDataResult<List<TestingUpResultInfo>, JObject>(new JObject
            {
                ["logs"] = JArray.FromObject(logList)
            }, "text_read_setunitrepeatuplog");
        }

        /// <summary>
        /// 获取口语测试情景问答数据
        /// </summary>
        /// <param name="bId"></param>
        /// <param name="iId"></param>
        /// <returns></returns>
        public async Task<DataResponse<List<SpokenLevelContactQuestionSentenceInfo>>> GetSpokenLevelTestingContactQuestionInfo(int bId, int iId)
        {
            // bId and iId go out as bookid and imgid, without underscores, whereas several other
            // endpoints in this class expect book_id. The key spelling belongs to each endpoint
            // and must not be normalised.
            return await GetDataResult<List<SpokenLevelContactQuestionSentenceInfo>, JObject>(new JObject
            {
                ["bookid"] = bId,
                ["imgid"] = iId
            }, "text_read_getkouyuupcontactinfo");
        }

        /// <summary>
        /// 获取口语测试重点复读数据
        /// </summary>
        /// <param name="bId"></param>
        /// <param name="iId"></param>
        /// <returns></returns>
        public async Task<DataResponse<List<SpokenLevelFocusRepeatSentenceInfo>>> GetSpokenLevelTestingFocusRepeatInfo(int bId, int iId)
        {
            // Same request shape as GetSpokenLevelTestingContactQuestionInfo, with bookid and
            // imgid; only the endpoint name and the sentence type of the result differ.
            return await GetDataResult<List<SpokenLevelFocusRepeatSentenceInfo>, JObject>(new JObject
            {
                ["bookid"] = bId,
                ["imgid"] = iId
            }, "text_read_getkouyuuprepeatinfo");
        }

        /// <summary>
        /// 获取口语测试角色朗读数据
        /// </summary>
        /// <param name="bId"></param>
        /// <param name="iId"></param>
        /// <returns></returns>
        public async Task<DataResponse<List<SpokenLevelRolePlaySentenceInfo>>> GetSpokenLevelTestingRolePlayInfo(int bId, int iId)
        {
            // Same bookid/imgid pair again; the role-play variant is chosen solely by the endpoint
            // string.
            return await GetDataResult<List<SpokenLevelRolePlaySentenceInfo>, JObject>(new JObject
            {
                ["bookid"] = bId,
                ["imgid"] = iId
            }, "text_read_getkouyuuproleinfo");
        }

        /// <summary>
        /// 获取口语课测试排行
        /// </summary>
        /// <param name="bId"></param>
        /// <param name="iId"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public async Task<DataResponse<BookRankDataInfo>> GetSpokenLevelTestingRankInfo(int bId, int iId, int type)
        {
            // Unlike GetListenExamRankInfo, where the caller's type becomes searchtype, here type
            // is sent as exam_type and searchtype is fixed at 5. Changing either mapping changes
            // which ranking the server computes.
            return await GetDataResult<BookRankDataInfo, JObject>(new JObject
            {
                ["bookid"] = bId,
                ["imgid"] = iId,
                ["exam_type"] = type,
                ["searchtype"] = 5
            }, "text_read_kouyuupexamsort");
        }

        /// <summary>
        /// 获取口语详情数据
        /// </summary>
        /// <param name="bId"></param>
        /// <param name="uId"></param>
        /// <returns></returns>
        public async Task<DataResponse<SpokenLevelDetailDataInfo>> GetSpokenLevelTestingUnitDetailInfo(int bId, int uId)
        {
            // uId goes out as unitid, again without an underscore, next to bookid.
            return await GetDataResult<SpokenLevelDetailDataInfo, JObject>(new JObject
            {
                ["bookid"] = bId,
                ["unitid"] = uId
            }, "text_read_getkouyuupimglist");
        }

        /// <summary>
        /// 获取口语列表
        /// </summary>
        /// <param name="bId"></param>
        /// <returns></returns>
        public async Task<DataResponse<SpokenLevelTestingUnitDataInfo>> GetSpokenLevelTestingUnitList(int bId)
        {
            // Only the book id is sent, as bookid; the unit list comes back inside one
            // SpokenLevelTestingUnitDataInfo object rather than as a bare list.
            return await GetDataResult<SpokenLevelTestingUnitDataInfo, JObject>(new JObject
            {
                ["bookid"] = bId
            }, "text_read_getkouyuupindex");
        }

        /// <summary>
        /// 获取章节口语排行
        /// </summary>
        /// <param name="bId"></param>
        /// <param name="chpId"></param>
        /// <returns></returns>
        public async Task<DataResponse<SpeakRankDetailInfo>> GetChapterSpeakingRankInfo(int bId, int chpId)
        {
            // This endpoint uses the underscored keys book_id and unit_id, and the chapter
            // argument chpId is what fills unit_id.
            return await GetDataResult<SpeakRankDetailInfo, JObject>(new JObject
            {
                ["book_id"] = bId,
                ["unit_id"] = chpId
            }, "text_read_getuserunitrepeatsort");
        }

        /// <summary>
        /// 获取动态列表
        /// </summary>
        /// <param name="pIndex"></param>
        /// <param name="pSize"></param>
        /// <returns></returns>
        public async Task<DataResponse<List<CourseDynamicInfo>>> GetCourseDynamicInfoList(int pIndex, int pSize = 20)
        {
            // Only paging is sent; PageSize defaults to 20 and PageIndex is forwarded unchanged.
            return await GetDataResult<List<CourseDynamicInfo>, JObject>(new JObject
            {
                ["PageIndex"] = pIndex,
                ["PageSize"] = pSize
            }, "text_read_gethuihuadynamiclist");
        }
        /// <summary>
        /// 赞作品成绩记录请求
        /// </summary>
        /// <param name="rId"></param>
        /// <returns></returns>
        public async Task<bool> PraiseRecordRequestSubmit(string rId)
        {
            // The record id is placed in a fresh JObject under id, mirroring
            // SetChineseCourseReadWorksPraise but aimed at the repeat-log praise endpoint.
            var para = new JObject();
            para["id"] = rId;

            // True only for a non-null response whose Code is exactly "200"; the returned body is
            // not examined.
            return (await GetDataResult<JObject, JObject>(para, "text_read_setrepeatlogpraise"))?.Code == "200";
        }

        /// <summary>
        /// 获取作品评语详情
        /// </summary>
        /// <param name="rId"></param>
        /// <returns></returns>
        public async Task<DataResponse<SpeakRecordDetailInfo>> GetRecordScoreDetailInfo(string rId)
        {
            // rId is forwarded as the string key id, with no parsing or validation before the
            // request.
            return await GetDataResult<SpeakRecordDetailInfo, JObject>(new JObject
            {
                ["id"] = rId
            }, "text_read_gethuihualoginfo");
        }

        /// <summary>
        /// 获取课程我的作品列表
        /// </summary>
        /// <param name="pIndex"></param>
        /// <param name="pSize"></param>
        /// <returns></returns>
        public async Task<DataResponse<List<CourseMyWorkInfo>>> GetMyCourseWorkInfoList(int pIndex, int pSize = 20)
        {
            // Paged list of the user's course works; PageSize defaults to 20.
            return await GetDataResult<List<CourseMyWorkInfo>, JObject>(new JObject
            {
                ["PageIndex"] = pIndex,
                ["PageSize"] = pSize
            }, "text_read_getuserrepeatlogs");
        }

        /// <summary>
        /// 获取课程口语测试成绩上报
        /// </summary>
        /// <param name="rList"></param>
        /// <returns></returns>
        public async Task<DataResponse<List<string>>> GetSpeakTestScoreUploadResultInfo(List<SpeakScoreResultDataInfo> rList)
        {
            // Despite the Get prefix, this uploads: every result is serialized under logs, and the
            // response carries a list of strings. There is no guard against a null or empty list.
            return await GetDataResult<List<string>, JObject>(new JObject
            {
                ["logs"] = JArray.FromObject(rList)
            }, "text_read_setunitrepeatlognew");
        }

        /// <summary>
        /// 获取课程口语准备数据
        /// </summary>
        /// <param name="bId"></param>
        /// <param name="chpId"></param>
        /// <returns></returns>
        public async Task<DataResponse<SpeakingTestPrepareDataInfo>> GetCourseSpeakingPrepareInfo(int bId, int chpId)
        {
            // chpId fills unit_id and bId fills book_id, the same pairing as
            // GetChapterSpeakingRankInfo, so the two calls address the same unit when given the
            // same ids.
            return await GetDataResult<SpeakingTestPrepareDataInfo, JObject>(new JObject
            {
                ["book_id"] = bId,
                ["unit_id"] = chpId
            }, "text_read_getrepeatunitcontent");
        }

        /// <summary>
        /// 获取课程口语动态列表
        /// </summary>
        /// <param name="bId"></param>
        /// <returns></returns>
        public async Task<DataResponse<CourseUnitDataInfo>> GetCourseSpeakingDynamicList(int bId)
        {
            // Only book_id is sent; the result is the single CourseUnitDataInfo object the
            // endpoint returns for that book.
            return await GetDataResult<CourseUnitDataInfo, JObject>(new JObject
            {
                ["book_id"] = bId
            }, "text_read_getrepeatunitlist");
        }

        /// <summary>
        /// 获取课程口语课列表
        /// </summary>
        /// <param name="bId"></param>
        /// <returns></returns>
        public async Task<DataResponse<SpeakingTestUnitDataInfo>> GetCourseSpeakingUnitList(int bId)
        {
            // Same single book_id field as the previous method, but the request goes to the
            // unit-repeat list endpoint and is read as SpeakingTestUnitDataInfo.
            return await GetDataResult<SpeakingTestUnitDataInfo, JObject>(new JObject
            {
                ["book_id"] = bId
            }, "text_read_getunitrepeatlist");
        }

        /// <summary>
        /// 上传同步测试数据
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public async Task<DataResponse<List<TestingUpResultInfo>>> SetSynchroTestingDataInfo(IEnumerable<SynchroTestingExamLogItemInfo> list)
        {
            // Guard against null and empty input. For null, list?.Count() is null and the lifted
            // comparison null > 0 is false; for an empty sequence 0 > 0 is false. Either way no
            // request is made. Count() walks the sequence, and JArray.FromObject walks it again,
            // so a lazily built sequence is evaluated twice.
            if (list?.Count() > 0)
            {
                // flag is always 1 here and is sent beside log_list.
                return await GetDataResult<List<TestingUpResultInfo>, JObject>(new JObject
                {
                    ["flag"] = 1,
                    ["log_list"] = JArray.FromObject(list)
                }, "text_read_setsyntestlog");
            }
            // Callers get null both for skipped empty input and whenever the awaited call yields
            // null, so null alone does not show whether a request was sent.
            return null;
        }

        /// <summary>
        /// 获取难题解答数据
        /// </summary>
        /// <param name="tId"></param>
        /// <returns></returns>
        public async Task<string> GetTopicAnswerInfo(int tId)
        {
            // tId is sent as exam_id, and the response is kept as a raw JObject so that one field
            // can be read out.
            var value = await GetDataResult<JObject, JObject>(new JObject
            {
                ["exam_id"] = tId
            }, "text_read_getsynquestioninfo");

            // Only a "200" Code leads to reading Data; any other Code, or a null response, falls
            // through to null.
            if (value?.Code == "200")
            {
                // The info token is turned into text with JToken.ToString. A plain string value
                // comes back as its text, while an object or array value comes back as formatted
                // JSON.
                return value.Data["info"].ToString();
            }

            // Null covers every failure path, so callers cannot tell a bad Code from a missing
            // response.
            return null;
        }

        /// <summary>
        /// 获取同步训练难题数据
        /// </summary>
        /// <param name="uId"></param>
        /// <param name="cIds"></param>
        /// <returns></returns>
        public async Task<DataResponse<List<SynchroTestingUnitTopicInfo>>> GetSyncTestingHardTopicList(int uId, List<int> cIds)
        {
            // uId becomes top_unit_id and the category ids become a JSON array under catid. For
            // example, cIds [3, 7] is sent as catid [3,7].
            return await GetDataResult<List<SynchroTestingUnitTopicInfo>, JObject>(new JObject
            {
                ["top_unit_id"] = uId,
                ["catid"] = JArray.FromObject(cIds)
            }, "text_read_getintensifyquestion");
        }

        /// <summary>
        /// 获取同步练习题目数据
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<DataResponse<List<SynchroTestingUnitTopicInfo>>> GetSyncTestingTopicList(int id)
        {
            // The single id argument is sent as three_unit_id, a deeper unit level than the
            // top_unit_id used by GetSyncTestingHardTopicList.
            return await GetDataResult<List<SynchroTestingUnitTopicInfo>, JObject>(new JObject
            {
                ["three_unit_id"] = id
            }, "text_read_getquestionbyunit");
        }

        /// <summary>
        /// 获取同步训练单元章节列表数据
        /// </summary>
        /// <param name="bId"></param>
        /// <param name="tId"></param>
        /// <returns></returns>
        public async Task<DataResponse<SynchroTestingUnitDetailDataInfo>> GetSyncTestingUnitDetailList(int bId, int tId)
        {
            // tId fills top_unit_id and bId fills book_id; the answer is one detail object holding
            // that top unit's chapters.
            return await GetDataResult<SynchroTestingUnitDetailDataInfo, JObject>(new JObject
            {
                ["book_id"] = bId,
                ["top_unit_id"] = tId
            }, "text_read_getsyntrainunitindex");
        }

        /// <summary>
        /// 获取同步训练单元列表
        /// </summary>
        /// <param name="bId"></param>
        /// <returns></returns>
        public async Task<DataResponse<SynchroTestingUnitDataInfo>> GetSyncTestingUnitList(int bId)
        {
            // Only book_id is sent; the trailing comma in the initializer adds no extra field.
            return await GetDataResult<SynchroTestingUnitDataInfo, JObject>(new JObject
            {
                ["book_id"] = bId,
            }, "text_read_getsyntrainindex");
        }

        /// <summary>
        /// 设置听力训练记录成绩
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public async Task<bool> SetListenExamLogScoreInfo(IEnumerable<ListenExamLogItemInfo> list)
        {
            // Same null/empty guard as SetSynchroTestingDataInfo: nothing is sent when the
            // sequence is null or has no items, and the sequence is enumerated once to count and
            // once to serialize.
            if (list?.Count() > 0)
            {
                // Data is typed dynamic because only Code and Msg are inspected afterwards.
                var response = await GetDataResult<dynamic, JObject>(new JObject
                {
                    ["log_list"] = JArray.FromObject(list),
                }, "text_read_setlistentrainlog");

                // Success needs both Code "200" and a Msg that contains the text "成功". A response
                // with Code "200" but some other message still counts as false.
                return response?.Code == "200" && (response?.Msg.Contains("成功") ?? false);
            }

            // An empty or null list yields false without any request, the same value as a rejected
            // submission.
            return false;
        }

        /// <summary>
        /// 获取听力训练排行
        /// </summary>
        /// <param name="bId"></param>
        /// <param name="uId"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public async Task<DataResponse<BookRankDataInfo>> GetListenExamRankInfo(int bId, int uId, int type)
        {
            // Here the caller's type maps straight to searchtype, with book_id and unit_id
            // identifying the unit.
            return await GetDataResult<BookRankDataInfo, JObject>(new JObject
            {
                ["book_id"] = bId,
                ["unit_id"] = uId,
                ["searchtype"] = type
            }, "text_read_listentrainsort");
        }

        /// <summary>
        /// 获取听力训练单章统计数据
        /// </summary>
        /// <param name="bId"></param>
        /// <param name="unId"></param>
        /// <returns></returns>
        public async Task<DataResponse<PracticeExamStatisticsInfo>> GetListenExamStatisticsInfo(int bId, int unId)
        {
            // bId and unId go out as book_id and unit_id; the trailing comma adds no field.
            return await GetDataResult<PracticeExamStatisticsInfo, JObject>(new JObject
            {
                ["book_id"] = bId,
                ["unit_id"] = unId,
            }, "text_read_getlistentraincnt");
        }

        /// <summary>
        /// 获取听力训练题目数据
        /// </summary>
        /// <param name="bId"></param>
        /// <param name="unId"></param>
        /// <returns></returns>
        public async Task<DataResponse<ListenExamTopicDataInfo>> GetListenExamTopicList(int bId, int unId)
        {
            // Same book_id/unit_id pair as GetListenExamStatisticsInfo, sent to the topic endpoint
            // instead of the count endpoint.
            return await GetDataResult<ListenExamTopicDataInfo, JObject>(new JObject
            {
                ["book_id"] = bId,
                ["unit_id"] = unId
            }, "text_read_getunitlistenexam");
        }

        /// <summary>
        /// 获取听力训练课本的单元列表
        /// </summary>
        /// <param name="bId"></param>
        /// <returns></returns>
        public async Task<DataResponse<ListenExamUnitDataInfo>> GetListenExamUnitList(int bId)
        {
            // Only book_id is sent; the units come back wrapped in ListenExamUnitDataInfo.
            return await GetDataResult<ListenExamUnitDataInfo, JObject>(new JObject
            {
                ["book_id"] = bId
            }, "text_read_getunitlistenlist");
        }

        /// <summary>
        /// 设置记词训练考试日志
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public async Task<DataResponse<List<ReciteWordResultInfo>>> SetReciteWordLogInfo(List<ReciteWordSubmitLogInfo> list)
        {
            // List<T>.Count is a property, so unlike the IEnumerable guards above this check does
            // not enumerate anything. Null or empty input skips the request.
            if (list?.Count > 0)
            {
                // The entire list is serialized under log_list, and the per-word result list is
                // returned untouched.
                return await GetDataResult<List<ReciteWordResultInfo>, JObject>(new JObject
                {
                    ["log_list"] = JArray.FromObject(list),
                }, "text_read_setwordstestlog");
            }
            // Null for skipped input, just as for a null response from the call.
            return null;
        }

        /// <summary>
        /// 上传记词训练复习成绩
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public async Task<bool> SetReciteWordReviewLogInfo(List<ReciteWordSubmitLogInfo> list)
        {
            // Same guard as SetReciteWordLogInfo, but the outcome is reduced to a bool and empty
            // input gives false.
            if (list?.Count > 0)
            {
                var para = new JObject();
                // The same ReciteWordSubmitLogInfo shape as SetReciteWordLogInfo is sent, but to
                // the notebook (review) endpoint.
                para["log_list"] = JArray.FromObject(list);

                // This call compares Code with "200", like the other boolean submits
                // in this class.
                return (await GetDataResult<List<dynamic>, JObject>(para, "text_read_setwordsnotebooklog"))?.Code == "200";
            }

            // False without any request for null or empty input.
            return false;
        }

        /// <summary>
        /// 获取同步测试排行数据
        /// </summary>
        /// <param name="uId"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public async Task<DataResponse<BookRankDataInfo>> GetSyncTestingExamRankInfo(int uId, int type)
        {
            // uId is sent as three_unit_id and type as searchtype; no book id is needed for this
            // ranking.
            return await GetDataResult<BookRankDataInfo, JObject>(new JObject
            {
                ["three_unit_id"] = uId,
                ["searchtype"] = type
            }, "text_read_synexamsort");
        }

        /// <summary>
        /// 获取记词训练排行
        /// </summary>
        /// <param name="bId"></param>
        /// <param name="lId"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public async Task<DataResponse<BookRankDataInfo>> GetBookWordRankInfo(int bId, int lId, int type)
        {
            // The level id lId is what the endpoint calls partid, paired with bookid; type again
            // maps to searchtype.
            return await GetDataResult<BookRankDataInfo, JObject>(new JObject
            {
                ["bookid"] = bId,
                ["partid"] = lId,
                ["searchtype"] = type
            }, "text_read_wordspasspointsort");
        }

        /// <summary>
        /// 设置单词听写考试日志数据
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public async Task<List<int>> SetWordDictateTestLogInfo(IEnumerable<WordTableLogDataInfo> list)
        {
            // Null or empty input skips the request and returns null.
            if (list?.Count() > 0)
            {
                // Data is read as a JArray so each element can be probed for unit_id.
                var value = await GetDataResult<JArray, JObject>(new JObject
                {
                    ["log_list"] = JArray.FromObject(list),
                }, "text_read_synwordlog");

                // Only a "200" Code is mapped; any other outcome drops to the final null.
                if (value?.Code == "200")
                {
                    // Every element becomes an int, with -1 standing in for a missing unit_id. For
                    // example, [{"unit_id":5},{}] yields [5, -1]. If Data itself is null, the
                    // null-conditional chain returns null instead of an empty list.
                    return value.Data?.Select(p => p["unit_id"]?.ToObject<int>() ?? -1)?.ToList();
                }
            }

            // Null for empty input, a non-200 Code or a null response alike.
            return null;
        }

        /// <summary>
        /// 获取荣誉排行数据
        /// </summary>
        /// <param name="bId"></param>
        /// <returns></returns>
        public async Task<DataResponse<HonorRankDataInfo>> GetHonorRankInfo(int bId)
        {
            // The honour ranking is keyed only by bookid, with no unit or search type.
            return await GetDataResult<HonorRankDataInfo, JObject>(new JObject
            {
                ["bookid"] = bId
            }, "text_read_wordsthroughsort");
        }

        /// <summary>
        /// 获取记词测试大单元列表数据
        /// </summary>
        /// <param name="bookId"></param>
        /// <returns></returns>
        public async Task<DataResponse<List<ReciteWordNewWordDataInfo>>> GetReciteWordsNewWordList(int bookId)
        {
            // Only bookid is sent; the endpoint returns the large-unit list for word recitation.
            return await GetDataResult<List<ReciteWordNewWordDataInfo>, JObject>(new JObject
            {
                ["bookid"] = bookId
            }, "text_read_wordslistenunitlist");
        }

        /// <summary>
        /// 获取记词训练章节下面的单词
        /// </summary>
        /// <param name="uId"></param>
        /// <param name="lId"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public async Task<DataResponse<List<ReciteWordBookWordInfo>>> GetReciteWordsLevelWordList(int uId, int lId, int type)
        {
            // uId fills unitid, lId fills partid, and type is forwarded as is; the words of one
            // part come back as a flat list.
            return await GetDataResult<List<ReciteWordBookWordInfo>, JObject>(new JObject
            {
                ["unitid"] = uId,
                ["partid"] = lId,
                ["type"] = type
            }, "text_read_getwordslistbypart");
        }

        /// <summary>
        /// 获取记词训练易混词数据
        /// </summary>
        /// <param name="bookId"></param>
        /// <returns></returns>
        public async Task<DataResponse<List<ReciteWordBookWordInfo>>> GetReciteWordsConfuseWordList(int bookId)
        {
            // The confusable-word list is requested per book, with nothing but bookid.
            return await GetDataResult<List<ReciteWordBookWordInfo>, JObject>(new JObject
            {
                ["bookid"] = bookId
            }, "text_read_getwordsdisturbance");
        }

        /// <summary>
        /// 获取记词训练章节详情
        /// </summary>
        /// <param name="bookId"></param>
        /// <returns></returns>
        public async Task<DataResponse<ReciteWordBookDetailInfo>> GetReciteWordsBookDetailInfo(int bookId)
        {
            // Sends bookid alone and reads the notebook detail endpoint into
            // ReciteWordBookDetailInfo.
            return await GetDataResult<ReciteWordBookDetailInfo, JObject>(new JObject
            {
                ["bookid"] = bookId
            }, "text_read_getwordsnotebookdetail");
        }

        /// <summary>
        /// 获取记词列表数据
        /// </summary>
        /// <param name="bookId"></param>
        /// <returns></returns>
        public async Task<DataResponse<WordLevelDataInfo>> GetReciteWordsLevelInfo(int bookId)
        {
            // Shares its return type WordLevelDataInfo with GetReciteWordsUnitLevelInfo, but reads
            // the pass-through index endpoint. Swapping the endpoint strings would silently swap
            // which levels are shown.
            return await GetDataResult<WordLevelDataInfo, JObject>(new JObject
            {
                ["bookid"] = bookId
            }, "text_read_wordsthroughindex");
        }

        /// <summary>
        /// 获取单词记忆的列表数据
        /// </summary>
        /// <param name="bookId"></param>
        /// <returns></returns>
        public async Task<DataResponse<WordLevelDataInfo>> GetReciteWordsUnitLevelInfo(int bookId)
        {
            // Same bookid request and result type as GetReciteWordsLevelInfo, but reads the part
            // index endpoint.
            return await GetDataResult<WordLevelDataInfo, JObject>(new JObject
            {
                ["bookid"] = bookId
            }, "text_read_wordspartindex");
        }

        /// <summary>
        /// 获取同步电子课本数据
        /// </summary>
        /// <param name="lId"></param>
        /// <param name="kId"></param>
        /// <param name="pIndex"></param>
        /// <param name="pSize"></param>
        /// <returns></returns>
        public async Task<DataResponse<SyncLessonDataInfo>> GetSyncLessonDataInfo(int lId, int kId, int pIndex, int pSize = 20)
        {
            // lId becomes level and kId becomes kind_id; the sort order is fixed to the literal
            // "sort desc" and cannot be chosen by the caller.
            return await GetDataResult<SyncLessonDataInfo, JObject>(new JObject
            {
                ["level"] = lId,
                ["kind_id"] = kId,
                ["Sort"] = "sort desc",
                ["PageIndex"] = pIndex,
                ["PageSize"] = pSize
            }, "v9_news_getbabysynmenulist");
        }

        /// <summary>
        /// 获取最热资源访列表
        /// </summary>
        /// <param name="catId"></param>
        /// <param name="pIndex"></param>
        /// <param name="pSize"></param>
        /// <returns></returns>
        public async Task<DataResponse<List<MostResourceProgramInfo>>> GetMostResourceList(int catId, int pIndex, int pSize)
        {
            // pSize has no default here, and the request always carries Sort "sort desc" and flag
            // 1 alongside catid.
            return await GetDataResult<List<MostResourceProgramInfo>, JObject>(new JObject
            {
                ["catid"] = catId,
                ["PageIndex"] = pIndex,
                ["PageSize"] = pSize,
                ["Sort"] = "sort desc",
                ["flag"] = 1
            }, "v9_news_getsubcategorys");
        }

        /// <summary>
        /// 获取英语课程绘本列表
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<DataResponse<List<EnglishPictureBookInfo>>> GetEnglishPictureBookList(int id)
        {
            // The id is sent as catid with a fixed flag of 2.
            return await GetDataResult<List<EnglishPictureBookInfo>, JObject>(new JObject
            {
                ["catid"] = id,
                ["flag"] = 2
            }, "picture_book_getbooklist");
        }

        /// <summary>
        /// 获取绘本专辑列表
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<DataResponse<List<EnglishPictureBookAlbumInfo>>> GetEnglishPictureBookAblumList(int id)
        {
            // The id is sent as topid, so the albums returned are those under that top-level
            // category.
            return await GetDataResult<List<EnglishPictureBookAlbumInfo>, JObject>(new JObject
            {
                ["topid"] = id
            }, "picture_book_getcategorylist");
        }

        /// <summary>
        /// 获取绘本分类列表
        /// </summary>
        /// <returns></returns>
        public async Task<DataResponse<List<EnglishPictureBookTypeInfo>>> GetEnglishPictureBookTypeList()
        {
            // Takes no arguments and sends an empty JObject, so the whole type list is whatever
            // the endpoint returns by default.
            return await GetDataResult<List<EnglishPictureBookTypeInfo>, JObject>(new JObject(), "picture_book_gettoplist");
        }

        /// <summary>
        /// 语文课程夸读成绩提交
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public async Task SetFollowReadTestScoreInfo(List<FollowReadTestLogInfo> list)
        {
            // Null or empty input sends nothing; a non-empty list is serialized under log_list.
            if (list?.Count > 0)
            {
                // The response is awaited but discarded, so callers only learn of failure if the
                // call itself throws.
                await GetDataResult<dynamic, JObject>(new JObject
                {
                    ["log_list"] = JArray.FromObject(list)
                }, "text_read_settxtbookreadlog");
            }
        }

        /// <summary>
        /// 获取语文课程选择本列表
        /// </summary>
        /// <param name="gradeId"></param>
        /// <param name="term"></param>
        /// <param name="flag"></param>
        /// <returns></returns>
        public async Task<DataResponse<List<SelectedBookItemInfo>>> GetCourseBookSelectedList(int gradeId, int term = 0, int flag = 1)
        {
            // gradeId goes out as level; term defaults to 0 and flag to 1 when the caller omits
            // them.
            return await GetDataResult<List<SelectedBookItemInfo>, JObject>(new JObject
            {
                ["level"] = gradeId,
                ["term"] = term,
                ["flag"] = flag,
            }, "text_read_gettextbooklist");
        }

        /// <summary>
        /// 获取语文新版课程列表
        /// </summary>
        /// <param name="pressId"></param>
        /// <param name="gradeId"></param>
        /// <returns></returns>
        public async Task<DataResponse<List<CourseDataInfo>>> GetNewCourseList(int pressId, int gradeId = 0)
        {
            // pressId fills press_id and gradeId fills class_id (default 0); flag is always 3 for
            // this list.
            return await GetDataResult<List<CourseDataInfo>, JObject>(new JObject
            {
                ["press_id"] = pressId,
                ["class_id"] = gradeId,
                ["flag"] = 3
            }, "text_read_getcourselist");
        }

        /// <summary>
        /// 获取出版社列表
        /// </summary>
        /// <param name="gradeId"></param>
        /// <param name="isRead"></param>
        /// <returns></returns>
        public async Task<DataResponse<List<PressInfo>>> GetPressList(int gradeId, bool isRead = false)
        {
            // flag is derived from isRead: true sends 3 and false (the default) sends 2, so
            // GetPressList(4) posts class_id 4 with flag 2.
            return await GetDataResult<List<PressInfo>, JObject>(new JObject
            {
                ["class_id"] = gradeId,
                ["flag"] = isRead ? 3 : 2
            }, "text_read_getpresslist");
        }

        /// <summary>
        /// 获取年级列表
        /// </summary>
        /// <returns></returns>
        public async Task<DataResponse<List<GradeInfo>>> GetGradeList()
        {
            // No parameters are sent; the grade list is the endpoint's full default answer.
            return await GetDataResult<List<GradeInfo>, JObject>(new JObject(), "text_read_getclasslist");
        }

        /// <summary>
        /// The constructor is private, so the static ServiceInstance, created once at type
        /// initialisation, is the only instance and every caller shares it.
        /// </summary>
        private CourseService() { }


        /// <summary>
        /// 获取微学课程实例
        /// </summary>
        public static CourseService ServiceInstance { get; } = new CourseService();

        /// <summary>
        /// 获取电读是否开通
        /// </summary>
        /// <param name="bId"></param>
        /// <returns></returns>
        public async Task<bool> GetIsEnableClickRead(int bId)
        {
            // bId is sent as course_id, and the raw JObject is kept so the is_diandu field can be
            // read.
            var value = await GetDataResult<JObject, JObject>(new JObject
            {
                ["course_id"] = bId
            }, "text_read_getbookdianduinfo");

            // True only when Code is "200" and is_diandu converts to 1. For example,
            // {"is_diandu":1} gives true, while 0, a non-200 Code or a null response give false.
            return value?.Code == "200" ? value.Data?["is_diandu"].ToObject<int>() == 1 : false;
        }

        /// <summary>
        /// 同步课程列表数据
        /// </summary>
        /// <param name="list"></param>
        /// <param name="isAllRes"></param>
        /// <returns></returns>
        public async Task<DataResponse<List<CourseInfo>>> SyncCourseDataList(List<SyncCourseInfo> list, int isAllRes)
        {
            // A null list is sent as a JSON null under course_list instead of an empty array;
            // isAllRes is forwarded as is_sync and flag is always 3.
            return await GetDataResult<List<CourseInfo>, JObject>(new JObject
            {
                ["course_list"] = list == null ? null : JArray.FromObject(list),
                ["is_sync"] = isAllRes,
                ["flag"] = 3
            }, "text_read_syncourselistreturn");
        }

        /// <summary>
        /// 获取依据ID获取文章内容
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<DataResponse<ChapterDataInfo>> GetArticleContentInfo(int id)
        {
            // Fetches article content by id, then adjusts its media URLs below before handing it
            // back.
            var value = await GetDataResult<ChapterDataInfo, JObject>(new JObject
            {
                ["id"] = id
            }, "v9_news_getcontent");
            // A response without Data is turned into null, even when its Code was "200"; this
            // differs from GetBoutiqueCourseDetailInfo, which fills in an empty object.
            if (value?.Data != null)
            {
                // Content types 1 and 6 keep their URLs exactly as received; every other type gets
                // all three URLs rebuilt onto the configured hosts.
                if (!(new int[] { 1, 6 }).Contains(value.Data.Type))
                {
                    value.Data.AudioPlayUrl = ServiceReqInfo.PlayAudioHost.Replace("https:", "http:") + value.Data.AudioPlayUrl?.TrimStart('/');
                    // The video URL is rebuilt on the same play host as audio, using the same
                    // scheme swap and slash trimming.
                    value.Data.VideoPlayUrl = ServiceReqInfo.PlayAudioHost.Replace("https:", "http:") + value.Data.VideoPlayUrl?.TrimStart('/');
                    // Downloads use DownAudioHost instead of the play host, with the same http
                    // rewrite.
                    value.Data.DownloadUrl = ServiceReqInfo.DownAudioHost.Replace("https:", "http:") + value.Data.DownloadUrl?.TrimStart('/');
                }

                // The same response object is returned, now carrying the rewritten URLs.
                return value;
            }

            // Reached when the response or its Data is null.
            return null;
        }

        /// <summary>
        /// 获取栏目列表数据
        /// </summary>
        /// <param name="cId"></param>
        /// <param name="pIndex"></param>
        /// <returns></returns>
        public async Task<DataResponse<SyncLessonDetailDataInfo>> GetSyncLessonDetailDataInfo(int cId, bool isDesc, bool isDouble, int pIndex, int pSize = 20)
        {
            // The sort text is built from isDesc: true gives "inputtime desc" and false gives
            // "inputtime asc". isDouble picks the "two" variant of the endpoint with otherwise
            // identical fields.
            return await GetDataResult<SyncLessonDetailDataInfo, JObject>(new JObject
            {
                ["catid"] = cId,
                ["Sort"] = $"inputtime {(isDesc ? "desc" : "asc")}",
                ["PageIndex"] = pIndex,
                ["PageSize"] = pSize
            }, isDouble ? "v9_news_getexcellentnewslisttwo" : "v9_news_getexcellentnewslist");
        }

        /// <summary>
        /// 获取更多资源的详情列表点击列表
        /// </summary>
        /// <param name="catId"></param>
        /// <param name="sort"></param>
        /// <param name="pIndex"></param>
        /// <param name="pSize"></param>
        /// <returns></returns>
        public async Task<DataResponse<ResourceDataInfo>> GetResourceDetailListInfo(int catId, string sort, int pIndex, int pSize = 20)
        {
            // The sort text is forwarded exactly as the caller supplies it, unlike the methods
            // that build "inputtime desc/asc" themselves.
            return await GetDataResult<ResourceDataInfo, JObject>(new JObject
            {
                ["catid"] = catId,
                ["PageIndex"] = pIndex,
                ["PageSize"] = pSize,
                ["Sort"] = sort,
            }, "v9_news_getnewslist");
        }

        /// <summary>
        /// 获取语文同步测试题目数据
        /// </summary>
        /// <param name="cId"></param>
        /// <returns></returns>
        public async Task<DataResponse<List<ChineseTestingTopicInfo>>> GetChineseCourseTestTopicDataInfo(int cId)
        {
            // cId travels as news_id to the Chinese variant of the excellent synchronised exam
            // endpoint.
            return await GetDataResult<List<ChineseTestingTopicInfo>, JObject>(new JObject
            {
                ["news_id"] = cId
            }, "text_read_getexcellentsynexamyuwen");
        }

        /// <summary>
        /// 获取同步练习排行
        /// </summary>
        /// <param name="rType"></param>
        /// <param name="uId"></param>
        /// <param name="bId"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        public async Task<DataResponse<BookRankDataInfo>> GetSynchroTestPracticeRankInfo(int rType, int uId, int bId, int level)
        {
            // level 0 routes to the Chinese ranking endpoint and any other level to the maths one.
            // The same four fields are sent in both cases, with uId as two_unit_id and rType as
            // rank_type.
            return await GetDataResult<BookRankDataInfo, JObject>(new JObject
            {
                ["book_id"] = bId,
                ["two_unit_id"] = uId,
                ["level"] = level,
                ["rank_type"] = rType,
            }, level == 0 ? "yuwen_getsynexamsort" : "math_getsynexamsort");
        }

        /// <summary>
        /// 设置语文同步测试日志
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public async Task<DataResponse<List<TestingUpResultInfo>>> SetChineseSynchroTestLogInfo(IEnumerable<ChineseSynchroTestLogItemInfo> list)
        {
            // Same null/empty guard as the other synchronised log uploads; nothing is sent for an
            // empty sequence.
            if (list?.Count() > 0)
            {
                // Unlike the English and maths uploads, no flag field accompanies log_list here.
                return await GetDataResult<List<TestingUpResultInfo>, JObject>(new JObject
                {
                    ["log_list"] = JArray.FromObject(list),
                }, "yuwen_setsyntestlog");
            }

            // Null both when the input was empty and when the call yields null.
            return null;
        }

        /// <summary>
        /// 获取语文同步练习章节题目
        /// </summary>
        /// <param name="chpId"></param>
        /// <returns></returns>
        public async Task<DataResponse<List<ChineseTestingTopicInfo>>> GetChineseSynchroTestTopicList(int chpId)
        {
            // chpId is sent as two_unit_id, matching the chapter key of the other Chinese reading
            // and test methods.
            return await GetDataResult<List<ChineseTestingTopicInfo>, JObject>(new JObject
            {
                ["two_unit_id"] = chpId
            }, "yuwen_getsynquestionbyunit");
        }

        /// <summary>
        /// 获取语文同步练习课本下的章节数据
        /// </summary>
        /// <param name="bId"></param>
        /// <returns></returns>
        public async Task<DataResponse<ChineseSynchroTestUnitDataInfo>> GetChineseSynchroTestUnitDataInfo(int bId)
        {
            // Asks for page 1 with PageSize 10000, so that all units normally arrive in one
            // request with no paging loop.
            return await GetDataResult<ChineseSynchroTestUnitDataInfo, JObject>(new JObject
            {
                ["book_id"] = bId,
                ["PageIndex"] = 1,
                ["PageSize"] = 10000
            }, "yuwen_getsyncunitlist");
        }

        /// <summary>
        /// 获取语文课程下面的书本数据
        /// </summary>
        /// <returns></returns>
        public async Task<DataResponse<ChineseCoursePressInfo>> GetChineseCourseDataInfo()
        {
            // Sends an empty JObject; the press and book tree for Chinese comes back as a single
            // ChineseCoursePressInfo.
            return await GetDataResult<ChineseCoursePressInfo, JObject>(new JObject(), "yuwen_getcourselist");
        }

        /// <summary>
        /// 提交数学课程同步练习日志信息
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public async Task<DataResponse<List<TestingUpResultInfo>>> SetMathsSynchroPracticeLogInfo(IEnumerable<MathsSynchroPracticeLogItemInfo> list)
        {
            // Same guard as the other synchronised uploads: null or empty input returns null with
            // no request.
            if (list?.Count() > 0)
            {
                // Like the English upload, flag 1 is sent next to log_list.
                return await GetDataResult<List<TestingUpResultInfo>, JObject>(new JObject
                {
                    ["flag"] = 1,
                    ["log_list"] = JArray.FromObject(list),
                }, "math_setsyntestlog");
            }
            // Null for skipped input.
            return null;
        }

        /// <summary>
        /// 获取数学课程同步练习题目
        /// </summary>
        /// <param name="fId"></param>
        /// <param name="uId"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        public async Task<DataResponse<List<MathsTestingTopicInfo>>> GetMathsSynchroPracticeTopicList(int fId, int uId, int level)
        {
            // The parameter order differs from the key order: fId fills fromid, uId fills
            // two_unit_id, and level goes through unchanged.
            return await GetDataResult<List<MathsTestingTopicInfo>, JObject>(new JObject
            {
                ["two_unit_id"] = uId,
                ["fromid"] = fId,
                ["level"] = level
            }, "math_getsynexamtikudata");
        }

        /// <summary>
        /// 设置数学课程同步练习的难易程度控制参数
        /// </summary>
        /// <param name="fId"></param>
        /// <param name="uId"></param>
        /// <returns></returns>
        public async Task<DataResponse<MathsSynchroPracticeUnitDetailDataInfo>> GetMathsSynchroPracticeLevelDataInfo(int fId, int uId)
        {
            // Same fromid/two_unit_id pair as GetMathsSynchroPracticeTopicList, minus level, read
            // into the unit detail object.
            return await GetDataResult<MathsSynchroPracticeUnitDetailDataInfo, JObject>(new JObject
            {
                ["two_unit_id"] = uId,
                ["fromid"] = fId
            }, "math_getunitsynexampeoplecount");
        }

        /// <summary>
        /// 获取数学同步练习人数显示
        /// </summary>
        /// <param name="bId"></param>
        /// <returns></returns>
        public async Task<(int p1, int p2)> GetMathsSynchroPracticePersons(int bId)
        {
            // The book id is sent as book_id, and the raw JObject is kept to read two counters.
            var value = await GetDataResult<JObject, JObject>(new JObject
            {
                ["book_id"] = bId,
            }, "math_getbookrepeatcnt");
            // Both Code "200" and a non-null Data are required before any field is read.
            if (value?.Code == "200" && value.Data != null)
            {
                // Returns (user_cnt, comment_cnt) converted to ints, e.g.
                // {"user_cnt":12,"comment_cnt":3} becomes (12, 3).
                return (value.Data["user_cnt"].ToObject<int>(), value.Data["comment_cnt"].ToObject<int>());
            }

            // (0, 0) is the fallback for any failure, which looks the same as a real result with
            // no users and no comments.
            return (0, 0);
        }

        /// <summary>
        /// 获取数学课程下面的章节数据
        /// </summary>
        /// <param name="bId"></param>
        /// <returns></returns>
        public async Task<DataResponse<List<MathSynchroPracticeUnitDataInfo>>> GetMathsSynchroPracticeUnitList(int bId)
        {
            // Page 1 with PageSize 1000 asks for the whole unit list in one go; the trailing comma
            // adds no field.
            return await GetDataResult<List<MathSynchroPracticeUnitDataInfo>, JObject>(new JObject
            {
                ["book_id"] = bId,
                ["PageIndex"] = 1,
                ["PageSize"] = 1000,
            }, "math_getsynexamunitlist");
        }

        /// <summary>
        /// 获取指定ID课程数据
        /// </summary>
        /// <param name="bId"></param>
        /// <returns></returns>
        public async Task<DataResponse<MathsCourseInfo>> GetSingleMathsCourseDataInfo(int bId)
        {
            // Fetches one maths book's details by book_id.
            return await GetDataResult<MathsCourseInfo, JObject>(new JObject
            {
                ["book_id"] = bId
            }, "math_getbookdetailinfo");
        }

        /// <summary>
        /// 获取数学课程栏目列表
        /// </summary>
        /// <returns></returns>
        public async Task<DataResponse<List<MathsCoursePressInfo>>> GetMathsCourseDataInfo()
        {
            // No parameters; returns the maths press list as a bare list, unlike the Chinese
            // version, which wraps it in one object.
            return await GetDataResult<List<MathsCoursePressInfo>, JObject>(new JObject(), "math_getcourselist");
        }

        /// <summary>
        /// 获取学霸阅读测试排行数据
        /// </summary>
        /// <param name="lId"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public async Task<DataResponse<BookRankDataInfo>> GetReadTestingRankInfo(int lId, int type)
        {
            // lId is sent as lessonid and type as searchtype.
            return await GetDataResult<BookRankDataInfo, JObject>(new JObject
            {
                ["lessonid"] = lId,
                ["searchtype"] = type
            }, "xueba_readexamsort");
        }

        /// <summary>
        /// 学霸课程阅读测试提交
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public async Task<bool> SubmitReadTestingLog(List<ReadTestingLogItemInfo> list)
        {
            var para = new JObject();
            // There is no null or empty guard before serializing, unlike the other log submissions
            // in this class.
            para["log_list"] = JArray.FromObject(list);

            // True only when the response exists with Code "200"; the dynamic Data is not looked
            // at.
            return (await GetDataResult<dynamic, JObject>(para, "xueba_setreadtestlog"))?.Code == "200";
        }

        /// <summary>
        /// 删除同步训练错题本数据
        /// </summary>
        /// <param name="cType"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<bool> DeleteTestingErrorTopic(int cType, int id)
        {
            // cType selects the subject endpoint: 1 goes to text_read, 2 to yuwen, and any other
            // value (3, 0, -1) to math. Only the question id is sent, as qid.
            var value = await GetDataResult<JObject, JObject>(new JObject
            {
                ["qid"] = id
            }, cType == 1 ? "text_read_deletesynerror" : (cType == 2 ? "yuwen_deletesynerror" : "math_deletesynerror"));
            // Success needs Code "200" and a status field in Data that converts to 1.
            return value?.Code == "200" && value.Data["status"].ToObject<int>() == 1;
        }

        /// <summary>
        /// 获取同步训练错题本类别数据
        /// </summary>
        /// <param name="cType"></param>
        /// <returns></returns>
        public async Task<DataResponse<List<SynchroTestingErrorCategoryInfo>>> GetSynchroTestingErrorCategoryList(int cType)
        {
            // Same cType routing as DeleteTestingErrorTopic (1 text_read, 2 yuwen, otherwise
            // math), with an empty JObject as the request body.
            return await GetDataResult<List<SynchroTestingErrorCategoryInfo>, JObject>(new JObject(), cType == 1 ? "text_read_geterrorcatidlist" :
                (cType == 2 ? "yuwen_geterrorcatidlist" : "math_geterrorcatidlist"));
        }

        /// <summary>
        /// 获取同步训练错题本详细数据
        /// </summary>
        /// <param name="cType"></param>
        /// <param name="cId"></param>
        /// <param name="type"></param>
        /// <param name="pIndex"></param>
        /// <param name="pSize"></param>
        /// <returns></returns>
        public async Task<DataResponse<List<SynchroTestingErrorBookTopicInfo>>> GetSynchroTestingErrorTopicList(int cType, int cId, int type, int pIndex, int pSize = 20)
        {
            // Same three-way cType routing; cId becomes catid, and type plus the paging values are
            // forwarded unchanged, with PageSize defaulting to 20.
            return await GetDataResult<List<SynchroTestingErrorBookTopicInfo>, JObject>(new JObject
            {
                ["catid"] = cId,
                ["type"] = type,
                ["PageIndex"] = pIndex,
                ["PageSize"] = pSize
            }, cType == 1 ? "text_read_geterrorquestionlist" : (cType == 2 ? "yuwen_geterrorquestionlist" : "math_geterrorquestionlist"));
        }

        /// <summary>
        /// 获取学霸阅读详情数据
        /// </summary>
        /// <param name="chpId"></param>
        /// <returns></returns>
        public async Task<DataResponse<ReadTestingContentDataInfo>> GetReadTestingDetailDataInfo(int chpId)
        {
            // chpId is sent as lessonid, the same key GetReadTestingRankInfo uses.
            return await GetDataResult<ReadTestingContentDataInfo, JObject>(new JObject
            {
                ["lessonid"] = chpId
            }, "xueba_getoutsidereadexaminfo");
        }

        /// <summary>
        /// 获取学霸学段课程列表
        /// </summary>
        /// <param name="term"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        public async Task<DataResponse<ReadTestingUnitDataInfo>> GetReadTestingUnitGradeList(int term, int level)
        {
            // term and level select the list, and PageIndex 1 with PageSize 100 fetches up to 100
            // entries in a single page.
            return await GetDataResult<ReadTestingUnitDataInfo, JObject>(new JObject
            {
                ["term"] = term,
                ["level"] = level,
                ["PageIndex"] = 1,
                ["PageSize"] = 100
            }, "xueba_getoutsidereadlist");
        }

        /// <summary>
        /// 获取视频课目讲义数据
        /// </summary>
        /// <param name="chpId"></param>
        /// <returns></returns>
        public async Task<DataResponse<CourseReportInfo>> GetCourseReportDataInfo(int chpId, int pId)
        {
            // The argument order is easy to confuse: chpId goes to news_id and pId goes to catid.
            return await GetDataResult<CourseReportInfo, JObject>(new JObject
            {
                ["catid"] = pId,
                ["news_id"] = chpId,
            }, "text_read_getexcellcoursereport");
        }

        /// <summary>
        /// 上传同步测试数据
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public async Task<DataResponse<List<SynchroExplainTestingUpResultInfo>>> SetSynchroExplainTestingDataInfo(IEnumerable<SynchroExplainTestingExamLogItemInfo> list)
        {
            // Null or empty input returns null without a request.
            if (list?.Count() > 0)
            {
                // The explained-test logs go under log_list to the excellent synchronised test
                // endpoint, with no flag field.
                return await GetDataResult<List<SynchroExplainTestingUpResultInfo>, JObject>(new JObject
                {
                    ["log_list"] = JArray.FromObject(list)
                }, "text_read_setexcellentsyntestlog");
            }
            // Null for skipped input.
            return null;
        }

        /// <summary>
        /// 获取精讲同步训练题目数据
        /// </summary>
        /// <param name="cId"></param>
        /// <returns></returns>
        public async Task<DataResponse<List<SynchroExplainTestingTopicDataInfo>>> GetCourseTestTopicDataInfo(int cId)
        {
            // cId is sent as news_id to the maths variant of the excellent exam endpoint;
            // GetChineseCourseTestTopicDataInfo is its Chinese counterpart.
            return await GetDataResult<List<SynchroExplainTestingTopicDataInfo>, JObject>(new JObject
            {
                ["news_id"] = cId
            }, "text_read_getexcellentsynexammath");
        }

        /// <summary>
        /// 获取同步精讲训练数据
        /// </summary>
        /// <param name="cId"></param>
        /// <param name="bId"></param>
        /// <returns></returns>
        public async Task<DataResponse<CourseTestScoreProgressInfo>> GetCourseTestScoreDataInfo(int cId, int bId)
        {
            // Here cId fills catid and bId fills news_id, the reverse of what the names might
            // suggest.
            return await GetDataResult<CourseTestScoreProgressInfo, JObject>(new JObject
            {
                ["catid"] = cId,
                ["news_id"] = bId
            }, "text_read_getexcellrateprogress");
        }

        /// <summary>
        /// 获取同步电子课本栏目列表数据
        /// </summary>
        /// <param name="bId"></param>
        /// <param name="isDesc"></param>
        /// <param name="pIndex"></param>
        /// <param name="pSize"></param>
        /// <returns></returns>
        public async Task<DataResponse<SyncLessonDetailDataInfo>> GetSyncLessonBookDataInfo(int bId, bool isDesc, int pIndex, int pSize = 20)
        {
            // Same inputtime sort construction as GetSyncLessonDetailDataInfo, but keyed by
            // book_id and always sent to one endpoint.
            return await GetDataResult<SyncLessonDetailDataInfo, JObject>(new JObject
            {
                ["book_id"] = bId,
                ["Sort"] = $"inputtime {(isDesc ? "desc" : "asc")}",
                ["PageIndex"] = pIndex,
                ["PageSize"] = pSize
            }, "v9_news_getbabysynnewslist");
        }

        /// <summary>
        /// 获取精品课程详情信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<DataResponse<ChapterDataInfo>> GetBoutiqueCourseDetailInfo(int id, int cId)
        {
            // id becomes news_id and cId becomes catid, and the typed response is post-processed
            // below.
            var value = await GetDataResult<ChapterDataInfo, JObject>(new JObject
            {
                ["news_id"] = id,
                ["catid"] = cId
            }, "v9_news_getexcellentcontent");
            // Only a "200" response is adjusted; anything else, including null, is returned as
            // received.
            if (value?.Code == "200")
            {
                if (value.Data == null)
                {
                    // A successful response without Data gets an empty ChapterDataInfo, so callers
                    // can read Data without a null check.
                    value.Data = new ChapterDataInfo();
                }
                else
                {
                    // IsVideo equal to 1 selects the video branch; any other value is treated as
                    // audio.
                    if (value.Data.IsVideo == 1)
                    {
                        // Only the video URL is rebuilt, with the https-to-http swap and leading
                        // slashes trimmed; audio and download URLs are left as received.
                        value.Data.VideoPlayUrl = ServiceReqInfo.PlayAudioHost.Replace("https:", "http:") + value.Data.VideoPlayUrl?.TrimStart('/');
                    }
                    else
                    {
                        // The audio URL is rebuilt on the play host first, because the download
                        // fallback on the next line reuses it.
                        value.Data.AudioPlayUrl = ServiceReqInfo.PlayAudioHost.Replace("https:", "http:") + value.Data.AudioPlayUrl?.TrimStart('/');
                        value.Data.DownloadUrl = string.IsNullOrEmpty(value.Data.DownloadUrl) ? value.Data.AudioPlayUrl :
                            ServiceReqInfo.DownAudioHost.Replace("https:", "http:") + value.Data.DownloadUrl?.TrimStart('/');
                    }
                }
            }

            // The same response object is returned whether or not it was modified.
            return value;
        }

        /// <summary>
        /// 给点赞操作
        /// </summary>
        /// <param name="type">1; 栏目; 2; 报告; 3; 专题; 4; 电子课本; 5; 同步测试; 6; 同步练习; 7; 同步精讲测试; 8; 同步精讲训练; 9; 章节精讲; 10; 专题大纲; 11; 知识点大纲; 12; 微课; 13; 专项特训</param>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<string> PointPraiseInfo(int type, int id)
        {
            // type and id are both sent as numbers; the type codes are listed in the param doc
            // above.
            var value = await GetDataResult<dynamic, JObject>(new JObject
            {
                ["type"] = type,
                ["id"] = id
            }, "v9_news_commentpraise");
            // On "200", a non-empty Msg is preferred over Data.
            if (value?.Code == "200")
            {
                // If the server sends no message, Data is turned into text with ToString as the
                // answer.
                return string.IsNullOrEmpty(value.Msg) ? value.Data.ToString() : value.Msg;
            }

            // Outside "200", Msg is returned if non-empty, else Error. A null response gives null
            // because value?.Error short-circuits.
            return string.IsNullOrEmpty(value?.Msg) ? value?.Error : value.Msg;
        }

        /// <summary>
        /// 写入评论内容
        /// </summary>
        /// <param name="para"></param>
        /// <returns></returns>
        public async Task<DataResponse<ProgramCommentInfo>> WriteCommentContent(ProgramCommentContentPara para)
        {
            // The typed parameter object is passed straight through, so its serialized property
            // names become the request fields.
            return await GetDataResult<ProgramCommentInfo, ProgramCommentContentPara>(para, "v9_news_categorycomment");
        }

        /// <summary>
        /// 获取栏目评论列表
        /// </summary>
        /// <param name="cId"></param>
        /// <param name="pIndex"></param>
        /// <param name="pSize"></param>
        /// <returns></returns>
        public async Task<DataResponse<List<ProgramCommentInfo>>> GetProgramCommentList(int cId, int pIndex, int pSize = 20)
        {
            // cId is sent as catid with paging; PageSize defaults to 20.
            return await GetDataResult<List<ProgramCommentInfo>, JObject>(new JObject
            {
                ["catid"] = cId,
                ["PageIndex"] = pIndex,
                ["PageSize"] = pSize
            }, "v9_news_categorycommentlist");
        }

        /// <summary>
        /// 删除评论回复信息
        /// </summary>
        /// <param name="cmtId"></param>
        /// <returns></returns>
        public async Task<bool> DeleteCommentInfo(int cmtId)
        {
            // Only comment_id is sent; the Code is not consulted below.
            var value = await GetDataResult<JObject, JObject>(new JObject
            {
                ["comment_id"] = cmtId
            }, "comment_deletecomment");

            // Success is judged only by an empty or missing Msg. A null response also has no Msg
            // and therefore returns true.
            return string.IsNullOrEmpty(value?.Msg) ? true : false;
        }

        /// <summary>
        /// 提交评论点赞数据
        /// </summary>
        /// <param name="cmtId"></param>
        /// <returns></returns>
        public async Task<int> PraiseCommentRequestSubmit(int cmtId)
        {
            // The comment id is sent as comment_id, and the raw JObject is kept to read status.
            var value = await GetDataResult<JObject, JObject>(new JObject
            {
                ["comment_id"] = cmtId
            }, "comment_commentpraise");
            // Only Data's presence is checked here, not Code, so a non-200 reply that still
            // carries Data is read as well.
            if (value?.Data != null)
            {
                // Returns status converted to an int, e.g. {"status":1} gives 1.
                return value.Data["status"].ToObject<int>();
            }

            // 0 is returned when there is no Data or no response at all.
            return 0;
        }

        /// <summary>
        /// 回复评论请求提交
        /// </summary>
        /// <param name="cmtId"></param>
        /// <param name="nickName"></param>
        /// <param name="content"></param>
        /// <returns></returns>
        public async Task<DataResponse<CommentReplyInfo>> ReplyCommentRequestSubmit(int cmtId, string nickName, string content, int rUid = 0, bool isTop = true)
        {
            // contentflag is always 0; nickName, cmtId and content fill username, comment_id and
            // message.
            var para = new JObject
            {
                ["username"] = nickName,
                ["comment_id"] = cmtId,
                ["message"] = content,
                ["contentflag"] = 0
            };
            // upid is added only for non-top replies, so top-level replies never carry it even
            // when rUid is passed.
            if (!isTop)
            {
                // rUid defaults to 0, so a non-top reply without an explicit rUid sends upid 0.
                para["upid"] = rUid;
            }

            // isTop picks comment_replyhost; otherwise comment_reply is used together with the
            // upid set above.
            return await GetDataResult<CommentReplyInfo, JObject>(para, isTop ? "comment_replyhost" : "comment_reply");
        }

        /// <summary>
        /// 写入评论请求提交
        /// </summary>
        /// <param name="para"></param>
        /// <returns></returns>
        public async Task<DataResponse<CommentItemInfo>> WriteCommentRequestSubmit(CommentRequestInfo para)
        {
            // The CommentRequestInfo object itself is the request body, so its serialized property
            // names define the fields.
            return await GetDataResult<CommentItemInfo, CommentRequestInfo>(para, "comment_addcommentoss");
        }

        /// <summary>
        /// 获取课程评论详情
        /// </summary>
        /// <param name="cmtId"></param>
        /// <returns></returns>
        public async Task<DataResponse<CommentItemInfo>> GetCourseCommentDetailInfo(int cmtId)
        {
            // Fetches one comment by comment_id from the course comment endpoint.
            return await GetDataResult<CommentItemInfo, JObject>(new JObject
            {
                ["comment_id"] = cmtId
            }, "course_getcommentmsg");
        }

        /// <summary>
        /// 获取课程评论列表
        /// </summary>
        /// <param name="id"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public async Task<DataResponse<List<CommentItemInfo>>> GetCourseCommentList(object id, int type, int pIndex, int pSize = 20)
        {
            // id is typed object and turned into text with ToString, so a null id throws
            // NullReferenceException before any request. For example, an int 42 and the string
            // "42" produce the same from_id.
            return await GetDataResult<List<CommentItemInfo>, JObject>(new JObject
            {
                ["from_id"] = id.ToString(),
                ["type_flag"] = type,
                ["PageIndex"] = pIndex,
                ["PageSize"] = pSize
            }, "comment_commentlist");
        }

        /// <summary>
        /// 获取评语的分数
        /// </summary>
        /// <param name="content"></param>
        /// <param name="key"></param>
        /// <param name="dId"></param>
        /// <param name="aFileName"></param>
        /// <param name="rType">1  中文  其它英文</param>
        /// <returns></returns>
        public async Task<ReviewInfo.HivoiceVoiceReviewDataInfo> GetAudioScoreInfo(string content, string key, string dId, string aFileName, int rType)
        {
            // FileMode.Open throws if the file is missing, and this happens outside the try block
            // below, so that error reaches the caller unwrapped. The using block keeps the stream
            // open until the awaited post has finished.
            using (var fs = new System.IO.FileStream(aFileName, System.IO.FileMode.Open))
            {
                if (fs != null)
                {
                    // Any failure inside this block is replaced by a new Exception with the fixed
                    // message "Voice Review DataError", which drops the original exception.
                    try
                    {
                        // Each call gets a fresh Guid as session-id; the app key and device id
                        // come from the caller, and the remaining header values are fixed.
                        var dictHeader = new Dictionary<string, string>
                        {
                            ["appkey"] = key,
                            ["score-coefficient"] = "1.5",
                            ["session-id"] = System.Guid.NewGuid().ToString(),
                            ["device-id"] = dId,
                            ["Wrap-Create-Time"] = "true"
                        };
                        // rType 1 selects the Chinese engine; every other value is treated as
                        // English and gets no X-EngineType header.
                        if (rType == 1)
                        {
                            dictHeader["X-EngineType"] = "oral.zh_CH";
                        }

                        // Waits 250 milliseconds before every post.
                        await Task.Delay(250);
                        var value = await GetResponseStringByPost(ServiceReqInfo.Host((rType == 1 ? "https://cn-" : "https://") + "edu.hivoice.cn:443/eval/mp3"),
                            new Dictionary<string, dynamic>
                            {
                                ["text"] = content,
                                ["mode"] = rType == 1 ? "E" : "C"
                            }, dictHeader, new Dictionary<string, (System.IO.Stream fs, string fName)>
                            {
                                // The open stream is attached as the voice part, with the full
                                // path given in aFileName used as its file name.
                                ["voice"] = (fs, aFileName)
                            });
                        // An empty or null body skips deserialization, and the method falls
                        // through to return null.
                        if (!string.IsNullOrEmpty(value))
                        {
                            // The raw JSON text is deserialized with Json.NET straight into the
                            // review data type, so field names must match that type's mapping.
                            return Newtonsoft.Json.JsonConvert.DeserializeObject<ReviewInfo.HivoiceVoiceReviewDataInfo>(value);
                        }
                    }
                    catch (Exception) { throw new Exception("Voice Review DataError"); }
                }

            }
            // Null means the service answered with an empty body; failures inside the try block
            // throw instead.
            return null;
        }

        /// <summary>
        /// 获取请求服务签名校验信
        /// </summary>
        /// <returns></returns>
        public (string PlayAudioHost, string DownAudioHost) GetRequestHost() => (ServiceReqInfo.PlayAudioHost, ServiceReqInfo.DownAudioHost);

    }
}
