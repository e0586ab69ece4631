/*
 * Carries a list of per-item boolean results, keyed by Index and SubIndex, as the data of an
 * event.
 */
using System.Collections.Generic;

namespace RalriRel
{
    public class AttachmentProblemResultEventArgs : System.EventArgs
    {
        /// <summary>
        /// 结果列表
        /// </summary>
        public List<(int Index, int SubIndex, bool Result)> ResultList { get; set; }
        /// <summary>
        /// 构造函数
        /// </summary>
        public AttachmentProblemResultEventArgs(List<(int Index, int SubIndex, bool Result)> l)
        {
            // Keeps the caller's list by reference.
            ResultList = l;
        }
    }
}
