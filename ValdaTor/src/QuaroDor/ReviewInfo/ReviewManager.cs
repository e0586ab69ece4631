/*
 * Turns a review type, user id and reference text into a JSON request, awaits Common.StartReview
 * with that request, the engine handle and the audio path, and returns what it yields. Any
 * exception along the way is swallowed and reported as null.
 */
namespace QuaroDor.ReviewInfo
{
    using Newtonsoft.Json;
    using global::ReviewInfo;
    using System;

    /// <summary>
    /// 评测 WAV 音频
    /// </summary>
    public class ReviewManager
    {
        /// <summary>
        /// 录音穿口评测
        /// </summary>
        /// <param name="rType">评测类型</param>
        /// <param name="engine">引擎地址</param>
        /// <param name="text">评测文本</param>
        /// <param name="userId">用户 ID 号</param>
        /// <param name="path">音频路径</param>
        /// <returns></returns>
        public async static System.Threading.Tasks.Task<ReviewResultDataInfo> ReviewDataResult(ReviewType rType, IntPtr engine, String userId, String text, String path)
        {
            try
            {
                String coretype = "";
                // Aliases share the base values, so WORD and WordReview map to word.eval, stn,
                // Speaking and ZhEn map to sent.eval, and 答题录音 maps to open.eval; a value outside
                // the four leaves coretype empty.
                switch (rType)
                {
                    case ReviewType.Word:
                        coretype = "word.eval";
                        break;
                    case ReviewType.Sentence:
                        coretype = "sent.eval";
                        break;
                    case ReviewType.Paragraph:
                        coretype = "para.eval";
                        break;
                    case ReviewType.Open:
                        coretype = "open.eval";
                        break;
                }

                String parameter = JsonConvert.SerializeObject(new ReviewParameter
                {
                    AppInfo = new ReviewAPPInfo { UserId = userId },
                    AudioInfo = new ReviewAudioInfo(),
                    RequestInfo = new ReviewRequestInfo() { CoreType = coretype, RefText = text }
                });

                // Each call allocates a fresh 64-byte buffer for StartReview.
                Byte[] value_data = new Byte[64];
                var reviewResult = await Common.StartReview(engine, parameter, value_data, path);
                return reviewResult;
            }
            catch (Exception)
            {

            }

            // Reached only after a caught exception, so null means the evaluation failed.
            return null;
        }
    }
}
