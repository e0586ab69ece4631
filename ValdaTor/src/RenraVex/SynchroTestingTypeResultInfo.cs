using Caliburn.Micro;

namespace RenraVex
{
    /// <summary>
    /// 同步基础测试结果
    /// </summary>
    public class SynchroTestingTypeResultInfo
    {
        #region 属性

        /// <summary>
        /// 类型id
        /// </summary>
        public int TypeId { get; set; }

        /// <summary>
        /// 得分
        /// </summary>
        public int Score { get; set; }

        /// <summary>
        /// 是否已完成
        /// </summary>
        public bool IsFinished { get; set; }

        /// <summary>
        /// 是否已上传过分数
        /// </summary>
        public bool IsUploadScore { get; set; }
       
        #endregion

    }
}
