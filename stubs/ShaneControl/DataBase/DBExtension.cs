// Stands in for the ShaneControl library (DataBase: entity reads and writes over sqlite-net).
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace ShaneControl.DataBase
{
    public static class DBExtension
    {
        public static async Task<T> GetEntityByWhere<T>(this BaseDBContext context, Expression<Func<T, bool>> predicate) where T : new()
        {
            return await context.DbContext.Table<T>().Where(predicate).FirstOrDefaultAsync();
        }

        public static async Task<IEnumerable<T>> GetEntityListByWhere<T>(this BaseDBContext context, Expression<Func<T, bool>> predicate) where T : new()
        {
            return await context.DbContext.Table<T>().Where(predicate).ToListAsync();
        }

        public static async Task<IEnumerable<T>> GetAllEntity<T>(this BaseDBContext context) where T : new()
        {
            return await context.DbContext.Table<T>().ToListAsync();
        }

        // isReplace: a row with the same key is replaced (tables with an auto-increment key always insert).
        public static async Task<bool> AddEntity<T>(this BaseDBContext context, T entity, bool isReplace = true) where T : new()
        {
            return await context.DbContext.InsertAsync(entity, await InsertExtra<T>(context, isReplace)) > 0;
        }

        public static async Task AddMultipleEntity<T>(this BaseDBContext context, IEnumerable<T> entities) where T : new()
        {
            await context.DbContext.InsertAllAsync(entities, await InsertExtra<T>(context, true));
        }

        public static Task UpdateEntity<T>(this BaseDBContext context, T entity)
        {
            return context.DbContext.UpdateAsync(entity);
        }

        public static Task UpdateMultipleEntity<T>(this BaseDBContext context, IEnumerable<T> entities)
        {
            return context.DbContext.UpdateAllAsync(entities);
        }

        public static Task DeleteEntity<T>(this BaseDBContext context, T entity)
        {
            return context.DbContext.DeleteAsync(entity);
        }

        public static Task DeleteEntity<T, TKey>(this BaseDBContext context, TKey key) where T : new()
        {
            return context.DbContext.DeleteAsync<T>(key);
        }

        private static async Task<string> InsertExtra<T>(BaseDBContext context, bool isReplace) where T : new()
        {
            var map = await context.DbContext.GetMappingAsync<T>();
            return isReplace && map.PK != null && !map.PK.IsAutoInc ? "OR REPLACE" : "";
        }
    }
}
