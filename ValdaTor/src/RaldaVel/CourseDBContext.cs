/*
 * Singleton BaseDBContext whose CreateDataBase opens an async SQLite connection at folderName
 * combined with dbName; the private constructor leaves Instance as the only instance.
 */
using System.IO;
using ShaneControl.DataBase;
using SQLite;


namespace RaldaVel
{
    public class CourseDBContext : BaseDBContext
    {
        private CourseDBContext()
        {
        }

        public static CourseDBContext Instance { get; } = new CourseDBContext();

        public override void CreateDataBase(string dbName = "", string folderName = "")
        {
            DbContext = new SQLiteAsyncConnection(Path.Combine(folderName, dbName));
        }
    }
}
