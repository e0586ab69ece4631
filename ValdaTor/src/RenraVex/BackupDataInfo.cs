using System.Collections.Generic;
using RenraVex.Tables;

namespace RenraVex
{
    /// <summary>
    /// 备份数据模块
    /// </summary>
    public class BackupDataInfo
    {
        /// <summary>
        /// 备份节目信息列表
        /// </summary>
        public List<UserProgramTable> ProgramList { get; set; }

        /// <summary>
        /// 备份文章信息列表
        /// </summary>
        public List<UserAritcleTable> AritcleList { get; set; }
        
        /// <summary>
        /// 备份缓存信息列表
        /// </summary>
        public List<UserDataCacheTable> CacheList { get; set; }
        
        /// <summary>
        /// 备份阅读信息列表
        /// </summary>
        public List<UserChineseCourseReadTable> BabyChineseList { get; set; }
    }
}
