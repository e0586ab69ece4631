/*
 * Event data listing, for each question group, the expected answer, the given answer and whether
 * they matched.
 */
using System.Collections.Generic;

namespace RalriRel
{
    public class CheckBoxResultEventArgs : System.EventArgs
    {
        /// <summary>
        /// 结果列表
        /// <para>Answer：正确字符</para>
        /// <para>MyAnswer：我回答的字符</para>
        /// <para>Result：回答结果</para>
        /// </summary>
        public List<(string Answer, string MyAnswer, bool Result)> ResultList { get; set; }
        /// <summary>
        /// 构造函数
        /// 【公开】
        /// </summary>
        public CheckBoxResultEventArgs(List<(string Answer, string MyAnswer, bool Result)> l)
        {
            // Stores the list reference as given, so later changes by the caller show through.
            this.ResultList = l;
        }
    }
}
