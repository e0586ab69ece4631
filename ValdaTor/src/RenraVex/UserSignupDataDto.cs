using System;
using Newtonsoft.Json;

namespace RenraVex
{
    /// <summary>
    /// 验证码参数
    /// </summary>
    public class ValidateCodePara
    {
        /// <summary>
        /// 手机号
        /// </summary>
        [JsonProperty(PropertyName = "mobile")]
        public string Mobile { get; set; }
        /// <summary>
        /// 发送验证码的邮箱
        /// </summary>
        [JsonProperty(PropertyName = "email")]
        public string Email { get; set; }

        /// <summary>
        /// 发送验证码的用户名
        /// </summary>
        [JsonProperty(PropertyName = "username")]
        public string UserName { get; set; }
        /// <summary>
        /// 发送验证码的类型 1为注册、需要检查用户名 0为找回邮箱密码
        /// </summary>
        [JsonProperty(PropertyName = "isnew")]
        public int IsNew { get; set; }

        /// <summary>
        /// 用户自定义名称
        /// </summary>
        [JsonProperty(PropertyName = "flag")]
        public string Flag { get; set; }
    }

    /// <summary>
    /// 登录用户参数
    /// </summary>
    public class UserLoginPara
    {
        /// <summary>
        /// 登录的用户名称
        /// </summary>
        [JsonProperty(PropertyName = "username")]
        public string UserName { get; set; }

        /// <summary>
        /// 登录用户的密码
        /// </summary>
        [JsonProperty(PropertyName = "password")]
        public string Password { get; set; }

        /// <summary>
        /// 登录用户的手机号
        /// </summary>
        [JsonProperty(PropertyName = "mobile")]
        public string Mobile { get; set; }

        /// <summary>
        /// 登录的验证码
        /// </summary>
        [JsonProperty(PropertyName = "code")]
        public string LoginCode { get; set; }

        /// <summary>
        /// 登录的用户是否为老师 0为学生 1为老师
        /// </summary>
        [JsonProperty(PropertyName = "is_teacher")]
        public string IsTeacher { get; set; }
        /// <summary>
        /// 授权登录的OpenId  手机号登录 token为空
        /// </summary>
        [JsonProperty(PropertyName = "openid")]
        public string OpenId { get; set; }
        /// <summary>
        /// 授权登录返回的token
        /// </summary>
        [JsonProperty(PropertyName = "accesstoken")]
        public string AccessToken { get; set; }
        /// <summary>
        /// 授权登录的用户名称
        /// </summary>
        [JsonProperty(PropertyName = "nickname")]
        public string NickName { get; set; }

        /// <summary>
        /// 授权登录的用户头像
        /// </summary>
        [JsonProperty(PropertyName = "head")]
        public string Head { get; set; }
        /// <summary>
        /// 授权登录的Unionid
        /// </summary>
        [JsonProperty(PropertyName = "unionid")]
        public string UnionId { get; set; }

        /// <summary>
        /// 授权登录的token
        /// </summary>
        [JsonProperty(PropertyName = "token")]
        public string Token { get; set; }

        /// <summary>
        /// 授权登录的平台类型0微博、1QQ、2、微信
        /// </summary>
        [JsonProperty(PropertyName = "opentype")]
        public int OpenType { get; set; }

        [JsonProperty(PropertyName = "type")]
        public int Type { get; set; }
    }

    /// <summary>
    /// 返回的登录数据模型
    /// </summary>
    public class UserLoginInfo
    {
        /// <summary>
        /// 用户唯一ID
        /// </summary>
        [JsonProperty(PropertyName = "uid", NullValueHandling = NullValueHandling.Ignore)]
        public int UID { get; set; }
        /// <summary>
        ///  返回登录后的用户名
        /// </summary>
        [JsonProperty(PropertyName = "username")]
        public string UserName { get; set; }

        /// <summary>
        /// 返回登录后用户的邮箱
        /// </summary>
        [JsonProperty(PropertyName = "email")]
        public string Email { get; set; }

        /// <summary>
        /// 返回登录后用户的手机号
        /// </summary>
        [JsonProperty(PropertyName = "mobile")]
        public string Mobile { get; set; }
        /// <summary>
        /// 是否已设置密码0未、1已
        /// </summary>
        [JsonProperty(PropertyName = "ispassword")]
        public string IsPassword { get; set; }
        /// <summary>
        /// 用户小头像的地址
        /// </summary>
        [JsonProperty(PropertyName = "icon")]
        public string IconUrl { get; set; }

        /// <summary>
        /// 用户大头像的地址
        /// </summary>
        [JsonProperty(PropertyName = "middle")]
        public string MiddleIconUrl { get; set; }

        /// <summary>
        /// 是否绑定了新浪微博
        /// </summary>
        [JsonProperty(PropertyName = "sina")]
        public string SinaWeibo { get; set; }
        /// <summary>
        /// 是否绑定了腾讯QQ
        /// </summary>
        [JsonProperty(PropertyName = "qq")]
        public string TencentQQ { get; set; }

        /// <summary>
        /// 是否绑定了微信
        /// </summary>
        [JsonProperty(PropertyName = "weixin")]
        public string TencentWeiXin { get; set; }

        /// <summary>
        /// 服务器返回的用于加密账户信息的token
        /// </summary>
        [JsonProperty(PropertyName = "key")]
        public string DecryptKey { get; set; }
        /// <summary>
        /// 是否为老师
        /// </summary>
        [JsonProperty(PropertyName = "is_teacher")]
        public string IsTeacher { get; set; }
        /// <summary>
        /// 是否设置班级1为设置了0为没有
        /// </summary>
        [JsonProperty(PropertyName = "is_teachconfig", NullValueHandling = NullValueHandling.Ignore)]
        public int IsTeachConfig { get; set; }
        /// <summary>
        /// 表示登录后服务器内部的版本号
        /// </summary>
        [JsonProperty(PropertyName = "iv")]
        public string Extend { get; set; }
    }

    /// <summary>
    /// 用于找回密码的参数
    /// </summary>
    public class RetrievePasswordPara
    {
        /// <summary>
        /// 手机号
        /// </summary>
        [JsonProperty(PropertyName = "mobile")]
        public string Mobile { get; set; }

        /// <summary>
        /// 邮箱
        /// </summary>
        [JsonProperty(PropertyName = "email")]
        public string Email { get; set; }

        /// <summary>
        /// 手机验证码
        /// </summary>
        [JsonProperty(PropertyName = "mobilecode")]
        public string MobileCode { get; set; }

        /// <summary>
        /// 邮箱验证码
        /// </summary>
        [JsonProperty(PropertyName = "emailcode")]
        public string EmailCode { get; set; }

        /// <summary>
        /// 新设置的密码
        /// </summary>
        [JsonProperty(PropertyName = "password")]
        public string Password { get; set; }

        /// <summary>
        /// 登录用户名
        /// </summary>
        [JsonProperty(PropertyName = "username")]
        public string UserName { get; set; }

        /// <summary>
        /// 自定义的标识 传空为正常找回逻辑
        /// </summary>
        [JsonProperty(PropertyName = "flag")]
        public string Flag { get; set; }
    }
}
