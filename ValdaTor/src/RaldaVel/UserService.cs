/*
 * Wraps user and account requests in one shared instance. Each public method builds a JObject or
 * parameter object, sends it by name through GetDataResult or GetResponseString, and reduces the
 * response to a bool, a message string or the response itself. Login and registration share
 * SaveLoginUserInfo. It decrypts the returned key and token, stores them in ServiceReqInfo, opens
 * the per-user database through LoadUserDB, and then writes the user row and the app config row.
 * Requests made after login rely on the UID, key and token held in ServiceReqInfo.
 */
using System;
using System.Collections.Generic;
using System.IO;
using RenraVex;
using ShaneControl;
using ShaneControl.DataBase;
using System.Linq;
using System.Threading.Tasks;
using QuaroDor;
using RenraVex.Tables;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Caliburn.Micro;
using ShaneControl.Common;

namespace RaldaVel
{
    public class UserService : ServiceBase
    {
        /// <summary>
        /// With the constructor private, ServiceInstance is the only instance there is, and callers
        /// reach these methods through it.
        /// </summary>
        private UserService() { }

        public static UserService ServiceInstance { get; } = new UserService();

        /// <summary>
        /// 获取VIP会员页面详细情况
        /// </summary>
        /// <param name="gId">用户年级ID</param>
        /// <returns></returns>
        public async Task<DataResponse<List<VIPContentInfo>>> GetUserVIPDetailInfo(int gId)
        {
            // The grade ID is the only field in the request.
            var jObj = new JObject
            {
                ["grade"] = gId,
            };

            string paraWay = "xueba_viprecommendlist";
            paraWay = "v9_news_babyviprecommendlist";
            return await GetDataResult<List<VIPContentInfo>, JObject>(jObj, paraWay, false);
        }

        /// <summary>
        /// 检查课本是否为【会员免费vip】
        /// </summary>
        /// <param name="bId">课本ID</param>
        /// <returns></returns>
        public async Task<bool> GetCourseBookIsPay(int bId)
        {
            var jObj = new JObject
            {
                ["course_id"] = bId,
            };
            var resObj = await GetDataResult<JObject, JObject>(jObj, "text_read_isbookvip", false);
            // Returns true only when the response data is present and its playcost field converts
            // to -1. Any other value, or a null response or null data, gives false.
            if (resObj?.Data != null && resObj.Data["playcost"].ToObject<int>() == -1)
                return true;

            return false;
        }

        /// <summary>
        /// 检查订单是否支付成功
        /// </summary>
        /// <param name="orderId">订单ID</param>
        /// <returns></returns>
        public async Task<bool> GetOrderPayIsSuccess(string orderId)
        {
            var jObj = new JObject
            {
                ["order_id"] = orderId,
            };
            var resp = await GetDataResult<JObject, JObject>(jObj, "customer_getorderstatus", false);
            // Both a 200 code and a status of 1 are needed. A missing status converts to null,
            // which is not 1, so it also gives false.
            if (resp?.Code == "200")
            {
                return resp.Data?["status"]?.ToObject<int>() == 1;
            }
            return false;
        }

        /// <summary>
        /// 获取用户QRC二维码数据（微信）
        /// </summary>
        /// <param name="type">支付类型</param>
        /// <param name="isShowQrCode">是否显示二维码</param>
        /// <returns></returns>
        public async Task<DataResponse<WeixinQrCodeInfo>> GetUserWeixinPayQrCode(int type, int pId, int uId, bool isShowQrCode = true)
        {
            // Picks the path variant: desktop when a QR code is shown, uwp otherwise.
            string payWay = isShowQrCode ? "desktop" : "uwp";
            try
            {
                // Types 2, 4 and 10 insert vip into the path segment. For example, type 4 with
                // isShowQrCode true, pId 7 and uId 9 gives the segment wechatvipdesktop followed
                // by /7/9/4, plus a t query value holding the current Unix time.
                var url = ServiceReqInfo.Host($"http://pay.example/orders/wechat{(new[] { 2, 4, 10 }.Contains(type) ? "vip" : "")}{payWay}/{pId}/{uId}/{type}?t={DateTime.Now.DateTimeToUnixTime(false)}");
                // The raw response text is parsed here directly instead of going through
                // GetDataResult.
                var resObj = JObject.Parse(await GetResponseString(url));
                return resObj.ToObject<DataResponse<WeixinQrCodeInfo>>();
            }
            catch (Exception)
            {
            }
            // Reached when the request or the parsing throws, because the catch swallows every
            // exception.
            return null;
        }

        /// <summary>
        /// 获取用户支付宝的数据
        /// </summary>
        /// <param name="para">参数信息</param>
        /// <returns></returns>
        public async Task<DataResponse<UserAlipayDataInfo>> GetUserAlipayInfo(UserPayInfoPara para)
        {
            return await GetDataResult<UserAlipayDataInfo, UserPayInfoPara>(para, "customer_getalipayorderinfo", true);
        }

        /// <summary>
        /// 获取VIP列表信息
        /// </summary>
        /// <returns></returns>
        public async Task<DataResponse<UserVIPPayConditionInfo>> GetVIPPayConditionList()
        {
            return await GetDataResult<UserVIPPayConditionInfo, JObject>(new JObject(), "customer_getvippricelist", false);
        }

        /// <summary>
        /// 获取OSS上传token
        /// </summary>
        /// <param name="type">类型【传3】</param>
        /// <returns></returns>
        public async Task<DataResponse<ImageServerTokenInfo>> GetImageServerToken(int type)
        {
            var jObj = new JObject
            {
                //类型传3
                ["type"] = type
            };
            return await GetDataResult<ImageServerTokenInfo, JObject>(jObj, "customer_getststoken", false);
        }

        /// <summary>
        /// 退出登录
        /// </summary>
        /// <returns></returns>
        public async Task<bool> QuitLogoutLogin()
        {
            var jObj = new JObject
            {
                //避免被截取
                ["time"] = DateTime.Now.DateTimeToUnixTime(false)
            };
            // Logout counts as successful only for a 200 code.
            var resp = await GetDataResult<object, JObject>(jObj, "customer_logout", true);
            return resp.Code == "200";
        }

        /// <summary>
        /// 修改用户登录密码
        /// </summary>
        /// <param name="sPwd">原始密码</param>
        /// <param name="nPwd">新密码</param>
        public async Task<string> ModifyUserPassword(string sPwd, string nPwd)
        {
            // The current and the new password both go through Common.EncryptString with the same
            // first argument that login uses for credentials.
            var jObj = new JObject
            {
                ["password"] = Common.EncryptString(0, sPwd),
                ["newpassword"] = Common.EncryptString(0, nPwd),
            };
            var result = await GetDataResult<object, JObject>(jObj, "updatepassword");
            // On a 200 code the server message is preferred, with Data's text as the fallback. On
            // any other code the message is preferred, with Error as the fallback.
            if (result?.Code == "200")
            {
                return string.IsNullOrEmpty(result.Msg)
                    ? result.Data.ToString()
                    : result.Msg;
            }
            else
            {
                return string.IsNullOrEmpty(result.Msg)
                    ? result.Error
                    : result.Msg;
            }
        }
        /// <summary>
        /// 绑定用户账户信息
        /// </summary>
        /// <param name="account">手机/邮箱(username)</param>
        /// <param name="pwd">account md5</param>
        /// <param name="code">验证码</param>
        /// <param name="type">类型</param>
        /// <param name="isReBind">是否是换绑</param>
        public async Task<string> BindUserInfo(string account, string pwd, string code, int type, bool isReBind = false)
        {
            var jObj = new JObject()
            {
                ["password"] = pwd,
                ["flag"] = type,
            };
            // Flag 1 sends the account and code under the email fields. Every other flag value
            // sends them under the mobile fields.
            switch (type)
            {
                case 1:
                    jObj["email"] = account;
                    jObj["emailcode"] = code;
                    break;
                default:
                    jObj["mobile"] = account;
                    jObj["mobilecode"] = code;
                    break;
            }
            // isReBind picks the rebind request name and is also passed as the third GetDataResult
            // argument, so a first binding and a rebinding differ in both.
            var result = await GetDataResult<JObject, JObject>(jObj, isReBind ? "customer_reuserbind" : "customer_userbind", isReBind);
            // Returns the message when there is one, otherwise the error text, whether the call
            // succeeded or not.
            return string.IsNullOrEmpty(result.Msg)
                 ? result.Error
                  : result.Msg;
        }

        /// <summary>
        /// 检查用户是否绑定了手机号
        /// </summary>
        /// <returns></returns>
        public async Task<bool> IsBindUserMobile()
        {
            var jObj = new JObject();
            var resp = await GetDataResult<JObject, JObject>(jObj, "customer_isbindmobile", false);
            // Follows the same rule as the order check: a 200 code together with a status of 1.
            return resp?.Code == "200" && resp.Data?["status"]?.ToObject<int>() == 1;
        }

        /// <summary>
        /// 修改用户名称
        /// </summary>
        /// <param name="uName"></param>
        /// <returns></returns>
        public async Task<string> ModifyUserName(string uName)
        {
            var jobj = new JObject
            {
                ["newsusername"] = uName
            };
            var resp = await GetDataResult<JObject, JObject>(jobj, "customer_setprofile");
            // Returns the message when there is one, otherwise the error text.
            return string.IsNullOrEmpty(resp.Msg) ? resp.Error : resp.Msg;
        }

        /// <summary>
        /// 检查用户是否VIP
        /// </summary>
        /// <returns></returns>
        public async Task<DataResponse<JObject>> CheckIsVIP()
        {
            var jobj = new JObject();
            return await GetDataResult<JObject, JObject>(jobj, "customer_isvip", false);
        }

        /// <summary>
        /// 设置记录用户的学段信息
        /// </summary>
        /// <param name="levelId">学段ID</param>
        /// <param name="flag"></param>
        /// <returns></returns>
        public async Task<bool> SetUserLevelInfo(int levelId, int flag)
        {
            // appflag passes the caller's flag through unchanged.
            var jobj = new JObject
            {
                ["level"] = levelId,
                ["appflag"] = flag
            };
            var jResult = await GetDataResult<StudyLevelDataInfo, JObject>(jobj, "customer_setuserstudylevel");
            // Success is judged by the 200 code alone; the returned study-level data is not used.
            return jResult?.Code == "200";
        }

        /// <summary>
        /// 获取记录用户的学段信息
        /// </summary>
        /// <param name="flag">标识【0表示分享，1表示资讯，2表示专栏，3表示点读，4表示视频，5表示 推伴】传0就行</param>
        /// <param name="isList">是否显示整个学段数据</param>
        /// <returns></returns>
        public async Task<DataResponse<StudyLevelDataInfo>> GetLevelDataInfo(int flag, bool isList = false)
        {
            var jobj = new JObject
            {
                //默认传0，若传1则返回所有学段数据
                ["list_flag"] = isList ? 1 : 0,
                ["appflag"] = flag
            };
            return await GetDataResult<StudyLevelDataInfo, JObject>(jobj, "customer_getuserstudylevel");
        }

        /// <summary>
        /// 找回密码重置
        /// </summary>
        /// <param name="para"></param>
        /// <returns></returns>
        public async Task<string> RetrievePasswordResetting(RetrievePasswordPara para)
        {
            var result = await GetDataResult<object, RetrievePasswordPara>(para, "customer_forgetpassword", true);
            // Only the message is returned, and it is null when no response comes back.
            return result?.Msg;
        }

        /// <summary>
        /// 用户登录（加载数据库）
        /// </summary>
        /// <param name="para">登录信息</param>
        /// <param name="isAutoLogin">是否自动登录</param>
        /// <returns></returns>
        public async Task<(bool Flag, string Msg)> UserLogin(UserLoginPara para, bool isAutoLogin)
        {
            // A null parameter returns before any request is sent.
            if (para == null)
                return (false, null);
            // Password login encrypts the user name and password, mobile-code login encrypts the
            // mobile number and code, and other types are sent unchanged. The encrypted values
            // overwrite the fields on para itself, so reusing the same object for another call
            // would encrypt them a second time.
            switch (para.Type)
            {
                case (int)LoginType.Password:
                    para.UserName = Common.EncryptString(0, para.UserName).Trim();
                    para.Password = Common.EncryptString(0, para.Password).Trim();
                    break;
                case (int)LoginType.MoileCode:
                    para.Mobile = Common.EncryptString(0, para.Mobile).Trim();
                    para.LoginCode = Common.EncryptString(0, para.LoginCode).Trim();
                    break;
            }
            //用户USER ID获取
            var loginResult = await GetDataResult<UserLoginInfo, UserLoginPara>(para, "login");
            // Non-null Data means the login succeeded, and the session is then stored with the
            // caller's auto-login choice. The bool returned by SaveLoginUserInfo is not checked.
            if (loginResult?.Data != null)
            {
                await SaveLoginUserInfo(loginResult.Data, loginResult.Token, isAutoLogin);
                return (true, "登录成功");
            }
            else if (!string.IsNullOrEmpty(loginResult?.Msg))
            {
                // Without data, the server message is returned when there is one; otherwise the
                // message part of the result is null.
                return (false, loginResult.Msg);
            }
            return (false, null);
        }

        /// <summary>
        /// 手机号快速注册【设置密码】
        /// </summary>
        /// <param name="mobile">手机号</param>
        /// <param name="code">验证码</param>
        /// <param name="password">密码</param>
        /// <returns></returns>
        public async Task<(bool Flag, string Msg)> UserRegister(string mobile, string code, string password)
        {
            var jObj = new JObject
            {
                ["mobile"] = mobile,
                ["password"] = password,
                ["mobilecode"] = code
            };
            var loginResult = await GetDataResult<UserLoginInfo, JObject>(jObj, "customer_fastregister", true);
            // Registration succeeds only with a 200 code and non-null Data, and it then always
            // stores the session with auto-login turned on.
            if (loginResult.Code == "200")
            {
                if (loginResult?.Data != null)
                {
                    await SaveLoginUserInfo(loginResult.Data, loginResult.Token, true);
                    return (true, "注册成功");
                }
            }
            // In every other case the server message is returned, or a fixed failure text when the
            // message is empty.
            if (!string.IsNullOrEmpty(loginResult?.Msg))
            {
                return (false, loginResult.Msg);
            }
            return (false, "注册失败");
        }

        /// <summary>
        /// 发送手机验证码
        /// </summary>
        /// <param name="mobile">移动手机</param>
        /// <param name="flag">标识【1表示注册， 2表示登录， 3表示忘记密码， 4表示绑定】</param>
        /// <returns></returns>
        public async Task<(string code, string msg)> SendValidateCode(string mobile, int flag)
        {
            // flag is turned into its text form by GetValidateFlag, and isnew is always sent as 1.
            var jObj = new JObject
            {
                ["mobile"] = mobile,
                ["isnew"] = 1,
                ["flag"] = GetValidateFlag(flag),
            };
            var resp = await GetDataResult<JObject, JObject>(jObj, "customer_sendmsg", true);
            // Both parts of the tuple are null when no response comes back.
            return (resp?.Code, resp?.Msg);
        }

        /// <summary>
        /// 发送验证码
        /// </summary>
        /// <param name="para">参数类</param>
        /// <param name="type">方式【1：手机，2：邮箱】</param>
        /// <returns></returns>
        public async Task<string> SendValidateCode(ValidateCodePara para, int type)
        {
            // Type 1 sends through the SMS request name with true as the third argument; any other
            // type uses the email request name with false.
            var resp = await GetDataResult<JObject, ValidateCodePara>(para, type == 1 ? "customer_sendmsg" : "customer_sendemailcode", type == 1);
            return resp?.Msg;
        }

        /// <summary>
        /// 设置请求关联参数【每次向服务器传输数据，都必须调用此方法设置UID,Token和Key】
        /// </summary>
        /// <param name="uId">UID</param>
        /// <param name="key">登录时生成的Key</param>
        /// <param name="token">登录时生成的token</param>
        public void SetRequestCorrelationParamter(int uId, string key, string token)
        {
            // These three values live on ServiceReqInfo, not on this instance; SaveLoginUserInfo
            // assigns the same fields after a login.
            ServiceReqInfo.RequestUID = uId;
            ServiceReqInfo.RequestKey = key;
            ServiceReqInfo.RequestToken = token;
        }

        /// <summary>
        /// 加载用户数据库
        /// </summary>
        private async Task LoadUserDB(int userId)
        {
            // Each user gets a folder named after the UID under AllUser in the app's base
            // directory, created on first use, and the database file inside it is BabyUserData.
            string uDbPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AllUser", $"{userId}");
            if (!Directory.Exists(uDbPath))
                Directory.CreateDirectory(uDbPath);
            string dbPath = "";
            dbPath = Path.Combine(uDbPath, "BabyUserData");
            try
            {
                UserDBContext.Instance.CreateDataBase(dbPath, "");
                await UserDBContext.Instance.InitTableMapping(IoC.GetAll<IUserTableMapping>());
            }
            catch (Exception e)
            {
                // If creating the database or mapping its tables throws, the database is dropped,
                // its file is deleted and both steps are repeated on a new file. Any stored user
                // data is lost, and a second failure passes up to the caller.
                _ = e;
                await UserDBContext.Instance.DropDataBase();
                if (File.Exists(dbPath))
                    File.Delete(dbPath);
                UserDBContext.Instance.CreateDataBase(dbPath, "");
                await UserDBContext.Instance.InitTableMapping(IoC.GetAll<IUserTableMapping>());
            }
        }

        /// <summary>
        /// 保存用户【登录/注册】信息
        /// </summary>
        /// <param name="info">信息</param>
        /// <param name="token">token</param>
        /// <param name="isAutoLogin">是否自动登录</param>
        private async Task<bool> SaveLoginUserInfo(UserLoginInfo info, string token, bool isAutoLogin)
        {
            // The key and token arrive encrypted. Their decrypted forms go into ServiceReqInfo and
            // are encrypted again before being stored in the user table.
            var key = Common.DecryptString(0, info.DecryptKey);
            token = Common.DecryptString(0, token);

            //重置其他用户自动登录及被激活状态
            var acEn = await AppDBContext.Instance.GetEntityListByWhere<AppConfigTable>(p => p.IsActivate);
            // Every activated app config row is switched off, auto-login included, so that after
            // this method the only active row is the one saved below.
            acEn?.ForEach(p =>
            {
                p.IsActivate = false;
                p.IsAutoLogin = false;
            });
            await AppDBContext.Instance.UpdateMultipleEntity(acEn);
            // The session fields are set first. LoadUserDB then opens this user's database, which
            // the UserDBContext read and write that follow depend on.
            ServiceReqInfo.RequestUID = info.UID;
            ServiceReqInfo.RequestKey = key;
            ServiceReqInfo.RequestToken = token;

            //加载数据库
            await LoadUserDB(info.UID);

            //保存及更新用户信息
            var oldUInfo = await UserDBContext.Instance.GetEntityByWhere<UserInfoTable>(p => p.UserId == info.UID);
            // The new row is built from the login data. Book selections, press names and VIP
            // fields are carried over from any earlier row for this UID, and fall back to 0, null
            // or false when there is none.
            var res = await UserDBContext.Instance.AddEntity(new UserInfoTable()
            {
                UserId = info.UID,
                UserName = info.UserName,
                UserHeadImage = info.IconUrl,
                UserGradeId = -1,
                UserEmail = Common.EncryptString(0, info.Email),
                UserMobile = Common.EncryptString(0, info.Mobile),
                UserWeibo = Common.EncryptString(0, info.SinaWeibo),
                UserQQ = Common.EncryptString(0, info.TencentQQ),
                UserWeiXin = Common.EncryptString(0, info.TencentWeiXin),
                UserKey = Common.EncryptString(0, key),
                UserToken = Common.EncryptString(0, token),
                PracticeBookId = oldUInfo?.PracticeBookId ?? 0,
                PracticeBookName = oldUInfo?.PracticeBookName,
                PracticeBookImage = oldUInfo?.PracticeBookImage,
                MathsBookId = oldUInfo?.MathsBookId ?? 0,
                MathsBookName = oldUInfo?.MathsBookName,
                MathsBookImage = oldUInfo?.MathsBookImage,
                MathsPressName = oldUInfo?.MathsPressName,
                ChineseBookId = oldUInfo?.ChineseBookId ?? 0,
                ChineseBookName = oldUInfo?.ChineseBookName,
                ChineseBookImage = oldUInfo?.ChineseBookImage,
                ChinesePressName = oldUInfo?.ChinesePressName,
                UserIsVIP = oldUInfo?.UserIsVIP ?? false,
                VIPTime = oldUInfo?.VIPTime ?? 0,
            });
            // The app config row is saved only when the user row was added.
            if (res)
            {
                //保存APP配置信息
                var cfgEn = await AppDBContext.Instance.GetEntityByWhere<AppConfigTable>(p => p.UserId == info.UID);
                // An existing config row for this UID is updated in place; otherwise a new one is
                // added.
                if (cfgEn != null)
                {
                    cfgEn.IsAutoLogin = isAutoLogin;
                    cfgEn.IsActivate = true;
                    await AppDBContext.Instance.UpdateEntity(cfgEn);
                }
                else
                {
                    // The method returns AddEntity's result only on this branch. The update branch
                    // and a failed user-row save both return false.
                    return await AppDBContext.Instance.AddEntity(new AppConfigTable()
                    {
                        UserId = info.UID,
                        IsAutoLogin = isAutoLogin,
                        IsActivate = true,
                    });
                }
            }
            return false;
        }

        /// <summary>
        /// 获取验证标识
        /// </summary>
        /// <returns></returns>
        private string GetValidateFlag(int flag)
        {
            // Maps validation flags 1 to 5 to the server's text flags; any other value maps to an
            // empty string.
            return flag switch
            {
                1 => "register",
                2 => "login",
                3 => "forget",
                4 => "bind",
                5 => "login_bind",
                _ => "",
            };
        }
    }
}
