/*
 * Carries a single PrepareMessageType value, MessageType, as a plain message object.
 */
using Caliburn.Micro;
using Newtonsoft.Json;

namespace RenraVex
{
    public class PrepareMessageTran
    {
        /// <summary>
        /// 消息类型
        /// </summary>
        public PrepareMessageType MessageType { get; set; }
    }
}
