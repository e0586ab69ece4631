using SQLite;

namespace RenraVex.Tables
{
    /// <summary>
    /// 用户数据缓存表
    /// </summary>
    [Table("UserDataCache")]
    public class UserDataCacheTable : IUserTableMapping
    {
        /// <summary>
        /// 缓存数据Id
        /// </summary>
        [PrimaryKey]
        public string CacheName { get; set; }

        /// <summary>
        /// 缓存数据内容
        /// </summary>
        public string CacheContent { get; set; }

    }
}
