/*
 * Wraps request parameters in a signed DataRequest envelope and posts them as one compact JSON
 * string. The response is trimmed to its JSON part, its Data member is decrypted when the server
 * flags it, and the result is deserialized into the caller's type. Session state lives in the
 * static ServiceReqInfo properties. GetDataResult reads the UID, key and token for every request.
 * DecryptData overwrites the key and token, and saves them encrypted on the active user's row,
 * whenever a response carries new ones, so later requests use the refreshed values.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using QuaroDor;
using RenraVex;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ShaneControl.Common;
using ShaneControl.Service;

namespace RaldaVel
{
    public class ServiceBase : ShaneService
    {
        /// <summary>
        /// 获取data值
        /// </summary>
        /// <typeparam name="R"></typeparam>
        /// <typeparam name="P"></typeparam>
        /// <param name="para"></param>
        /// <param name="method"></param>
        /// <param name="isParasSign"></param>
        /// <returns></returns>
        protected async Task<DataResponse<R>> GetDataResult<R, P>(P para, string method, bool isParasSign = false) where R : class, new() where P : class, new()
        {
            // A null para sends nothing and returns null.
            if (para != null)
            {
                var ver = Process.GetCurrentProcess().MainModule.FileVersionInfo;

                // ApVersion comes from the running process's main-module file version;
                // ApVersionCode joins its parts as digits, so 1.2.3 gives "1.2.3" and 123, while
                // 1.10.0 gives 1100.
                var request = new DataRequest<P>
                {
                    Method = method,
                    UID = ServiceReqInfo.RequestUID,
                    Token = ServiceReqInfo.RequestToken,
                    Params = para,
                    ApVersion = $"{ver.FileMajorPart}.{ver.FileMinorPart}.{ver.FileBuildPart}",
                    ApVersionCode = Convert.ToInt32($"{ver.FileMajorPart}{ver.FileMinorPart}{ver.FileBuildPart}"),
                    ApTime = DateTime.Now.DateTimeToUnixTime(true),
                };

                // The signature is the lower-cased MD5EncryptString result of UID, current
                // RequestKey, request.Version, ApTime and request.Terminal joined without
                // separators. Version and Terminal are not assigned here, and ApTime must be set
                // first because the same value is sent.
                request.Sign = $"{ServiceReqInfo.RequestUID}{ServiceReqInfo.RequestKey}{request.Version}{request.ApTime}{request.Terminal}".MD5EncryptString().ToLower();

                var response = await GetResponseObjectByPost<DataResponse<R>, DataRequest<P>>(ServiceReqInfo.PostUrl, request, isParasSign);
                return response;
            }
            return null;
        }

        protected async Task<string> GetResponseStringByPost(string url, IDictionary<string, object> parameters = null,
            IDictionary<string, string> headers = null, IDictionary<string, (System.IO.Stream stream, string fileName)> streamPrams = null)
        {
            // Returns the raw body without JSON extraction or decryption; null means no network or
            // no content.
            if (Common.CheckNetWorkConnection())
            {
                var resp = await GetResponseInfo(System.Net.Http.HttpMethod.Post, url, parameters, headers, streamPrams);
                if (resp.Item1 != null)
                {
                    return await resp.Item1.ReadAsStringAsync();
                }
            }
            return null;
        }

        protected async Task<string> GetResponseString(string url, IDictionary<string, object> parameters = null)
        {
            return await GetResponseString(System.Net.Http.HttpMethod.Get, url);
        }

        protected async Task<System.IO.Stream> GetResponseStream(string url, IDictionary<string, object> parameters = null)
        {
            return await GetResponseStream(System.Net.Http.HttpMethod.Get, url);
        }

        protected async Task<byte[]> GetResponseBytes(string url, IDictionary<string, object> parameters = null)
        {
            return await GetResponseByteArray(System.Net.Http.HttpMethod.Get, url);
        }

        protected async Task<TResult> GetResponseObjectByGet<TResult>(string url, IDictionary<string, object> parameters = null) where TResult : class, new()
        {
            return await SetResponseDataInfo<TResult>(System.Net.Http.HttpMethod.Get, url, parameters);
        }

        protected async Task<TResult> GetResponseObjectByPost<TResult, TParams>(string url, TParams parameter = null, bool isParasSign = false)
            where TResult : class, new() where TParams : class, new()
        {

            // A null parameter is sent as an empty JSON object.
            JObject obj = parameter == null ? new JObject() : JObject.FromObject(parameter);

            if (isParasSign)
            {
                // The parameter must serialize with a Params member; its compact JSON is replaced
                // by the encrypted text, and a missing member makes the indexer yield null so
                // ToString throws.
                obj["Params"] = QuaroDor.Common.EncryptString(0, obj["Params"].ToString(Formatting.None));
            }

            // The whole request travels as a single entry with an empty name whose value is the
            // compact JSON text; GetResponseInfo decides how that entry is encoded.
            var parameters = new Dictionary<string, object>
            {
                [""] = obj.ToString(Formatting.None)
            };
            var resp = await SetResponseDataInfo<TResult>(System.Net.Http.HttpMethod.Post, url, parameters);
            return resp;
        }

        /// <summary>
        /// Returns null unless an active AppConfigTable row exists. When the response has a
        /// non-empty Key and that app's user row exists, the key and token are decrypted into
        /// ServiceReqInfo and stored back re-encrypted before Data is touched, so Data is decrypted
        /// with the newly received key.
        /// </summary>
        private async Task<JToken> DecryptData(JObject jObj, bool isTokenFailure)
        {
            var app = await ShaneControl.DataBase.DBExtension.GetEntityByWhere<RenraVex.Tables.AppConfigTable>(ShaneControl.DataBase.AppDBContext.Instance, p => p.IsActivate);
            if (app != null)
            {
                var user = await ShaneControl.DataBase.DBExtension.GetEntityByWhere<RenraVex.Tables.UserInfoTable>(UserDBContext.Instance, p => p.UserId == app.UserId);
                if (user != null)
                {
                    var key = jObj["Key"].ToString();
                    if (!string.IsNullOrEmpty(key))
                    {
                        ServiceReqInfo.RequestKey = QuaroDor.Common.DecryptString(0, key);
                        ServiceReqInfo.RequestToken = QuaroDor.Common.DecryptString(0, jObj["Token"].ToString());
                        user.UserKey = QuaroDor.Common.EncryptString(0, ServiceReqInfo.RequestKey);
                        user.UserToken = QuaroDor.Common.EncryptString(0, ServiceReqInfo.RequestToken);
                        await ShaneControl.DataBase.DBExtension.UpdateEntity(UserDBContext.Instance, user);

                        // A token failure whose IsDecode is 0 carries plain Data, returned
                        // unchanged once the credentials are stored.
                        if (isTokenFailure && jObj["IsDecode"].Value<int>() == 0)
                        {
                            return jObj["Data"];
                        }
                    }
                }

                // Parsed as an array when the decrypted text starts with "[", otherwise as an
                // object; empty output or unparsable text yields null.
                var des = QuaroDor.Common.DecryptString(ServiceReqInfo.RequestKey, "", jObj["Data"].ToString());
                if (!string.IsNullOrEmpty(des))
                {
                    try
                    {
                        if (des.StartsWith("["))
                            return JArray.Parse(des);
                        return JObject.Parse(des);
                    }
                    catch (Exception e)
                    {

                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Drops text before the JSON: "[{" wins when it occurs at or before the first "{".
        /// Example: "ok[{\"a\":1}]" gives 2 and 3, so the array is kept; "ok{\"b\":[{}]}" gives
        /// object 2 before array 7. Text without "{", including "[1,2]", returns empty.
        /// </summary>
        private string GetRightJsonString(string json)
        {
            var isArray = json.IndexOf("[{", StringComparison.Ordinal);
            var isObject = json.IndexOf("{", StringComparison.Ordinal);
            if (isArray == -1 && isObject == -1)
            {
                return string.Empty;
            }
            if (isArray > -1 && isArray <= isObject)
            {
                return json.Substring(isArray);
            }

            return isObject < 0 ? json : json.Substring(isObject);
        }

        private async Task<TResult> SetResponseDataInfo<TResult>(System.Net.Http.HttpMethod method, string url, IDictionary<string, object> parameters,
            IDictionary<string, string> headers = null, IDictionary<string, (System.IO.Stream stream, string fileName)> streamPrams = null,
            System.Net.Http.HttpCompletionOption option = System.Net.Http.HttpCompletionOption.ResponseContentRead,
            EventHandler<UpDownProgressEventArgs> download = null, EventHandler<UpDownProgressEventArgs> upload = null) where TResult : class, new()
        {
            // Without a network connection nothing is sent and null is returned.
            if (Common.CheckNetWorkConnection())
            {
                var contentInfo = await GetResponseInfo(method, url, parameters, headers, streamPrams, option, download, upload);
                var content = contentInfo.Item1;
                if (content != null)
                {
                    var respStr = await content.ReadAsStringAsync();
                    var jsonInfo = GetRightJsonString(respStr?.Trim());
                    if (!string.IsNullOrEmpty(jsonInfo))
                    {
                        // A top-level array is deserialized directly into TResult, and a failure
                        // gives null.
                        if (jsonInfo.StartsWith("["))
                        {
                            try
                            {
                                return JArray.Parse(jsonInfo).ToObject<TResult>();
                            }
                            catch (Exception e)
                            {
                                return null;
                            }
                        }

                        var jObj = JObject.Parse(jsonInfo);
                        if (jObj["Code"] != null || jObj["code"] != null)
                        {
                            // Data is decrypted when the code is "200" with IsDecode 1, or
                            // whenever the code is "50004", both spellings of Code checked. The
                            // second case also makes DecryptData refresh the stored key and token.
                            if (((jObj["Code"]?.ToString() == "200" || jObj["code"]?.ToString() == "200") && jObj["IsDecode"]?.Value<int>() == 1) || jObj["Code"]?.ToString() == "50004" || jObj["code"]?.ToString() == "50004")
                            {
                                jObj["Data"] = await DecryptData(jObj, jObj["Code"]?.ToString() == "50004" || jObj["code"]?.ToString() == "50004");
                            }
                            try
                            {
                                return jObj.ToObject<TResult>();
                            }
                            catch (Exception e)
                            {
                                return null;
                            }
                        }

                        // Responses without a code are unwrapped from "solnoro" when present,
                        // otherwise mapped whole.
                        if (jObj["solnoro"] != null)
                        {
                            return jObj["solnoro"].ToObject<TResult>();
                        }
                        return jObj.ToObject<TResult>();
                    }
                }
            }

            return null;
        }
    }
}
