/*
 * Plain container pairing a test score with an IsMaths flag; its properties raise no change
 * notification.
 */
using Caliburn.Micro;
using RenraVex;

namespace RenraVex
{
    public class SynchroExplainTestInfoTran
    {
        /// <summary>
        /// 同步讲解测试成绩
        /// </summary>
        public int SyncTestingScore { get; set; }

        public bool IsMaths { get; set; }
    }
}
