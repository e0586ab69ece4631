// Stands in for the ShaneControl library (DataBase: the base of the SQLite contexts).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SQLite;

namespace ShaneControl.DataBase
{
    public abstract class BaseDBContext
    {
        protected BaseDBContext()
        {
        }

        public SQLiteAsyncConnection DbContext { get; set; }

        public virtual void CreateDataBase(string dbName = "", string folderName = "")
        {
            if (string.IsNullOrEmpty(dbName))
                dbName = GetType().Name + ".db";
            if (string.IsNullOrEmpty(folderName))
                folderName = AppDomain.CurrentDomain.BaseDirectory;
            DbContext = new SQLiteAsyncConnection(Path.Combine(folderName, dbName));
        }

        // Creates (or migrates) one table per distinct type among the given table instances.
        public Task InitTableMapping<T>(IEnumerable<T> mappings)
        {
            return DbContext.CreateTablesAsync(CreateFlags.None, mappings.Select(p => p.GetType()).Distinct().ToArray());
        }

        // Closes the connection and releases the file; the file itself stays.
        public Task DropDataBase()
        {
            return DbContext?.CloseAsync() ?? Task.CompletedTask;
        }
    }
}
