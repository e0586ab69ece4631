/*
 * Plain message object carrying a course id and whether that course requires payment.
 */
using Caliburn.Micro;
using Newtonsoft.Json;

namespace RenraVex
{
    public class ProgramMessageTran
    {
        /// <summary>
        /// 课程Id
        /// </summary>
        public int ProgramId { get; set; }

        /// <summary>
        /// 是否支付(是否需要支付)
        /// </summary>
        public bool IsWantPay { get; set; }
    }
}
