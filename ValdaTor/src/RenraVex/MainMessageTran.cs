/*
 * A plain message made of auto-properties. ErrorTopicList holds a reference, so a receiver sees,
 * and can change, the sender's list.
 */
using System.Collections.Generic;

namespace RenraVex
{
    /// <summary>
    /// 主窗口消息
    /// </summary>
    public class MainMessageTran
    {
        public MainMessageType MessageType { get; set; }

        public int Id { get; set; }

        public int SubId { get; set; }

        public string Title { get; set; }

        public List<SynchroTestingErrorBookTopicInfoEx> ErrorTopicList { get; set; }
    }
}
