using Caliburn.Micro;
using Newtonsoft.Json;

namespace RenraVex
{
    /// <summary>
    /// 修改用户信息
    /// </summary>
    public class ModifyUserInfoTran
    {
        /// <summary>
        /// 手机号
        /// </summary>
        public string Mobile { get; set; }

        /// <summary>
        /// 昵称
        /// </summary>
        public string NickName { get; set; }

        /// <summary>
        /// 密码
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// 年级
        /// </summary>
        public string GradeName { get; set; }
    }
}
