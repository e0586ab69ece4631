/*
 * Runs the user and course database contexts against files in a per-test temporary folder that the
 * constructor creates and Dispose deletes. Each test creates its database first and then registers
 * the table mappings taken from a freshly built start container, which gives the context its
 * tables. The checks cover adding, replacing, updating, deleting and listing rows. They also check
 * that dropping the database leaves its file on disk.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using RaldaVel;
using RenraVex.Tables;
using Serilog;
using ShaneControl.DataBase;
using ValdaTor;
using Xunit;

namespace ValdaTor.Tests
{
    public class StoreTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own folder.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "vt-store-" + Guid.NewGuid().ToString("N"));

        public StoreTests() => Directory.CreateDirectory(folder);

        /// <summary>
        /// The recursive delete also removes the database files that DropDataBase leaves behind.
        /// </summary>
        public void Dispose() => Directory.Delete(folder, true);

        // The table instances the start registers under a mapping interface (what IoC.GetAll hands the contexts).
        private static T[] Tables<T>()
        {
            // Rebuilding the container on every call gives each test fresh table instances.
            AppStart.UseContainer(AppStart.BuildContainer(new LoggerConfiguration().CreateLogger(), new WindowManager()));
            return IoC.GetAll<T>().ToArray();
        }

        [Fact]
        public async Task UserStoreRoundTripAsLoginUsesIt()
        {
            var db = UserDBContext.Instance;
            var path = Path.Combine(folder, "BabyUserData");
            // The user store takes the full file path and an empty second argument, unlike the
            // course store below, which takes a file name and a folder.
            db.CreateDataBase(path, "");
            await db.InitTableMapping(Tables<IUserTableMapping>());

            Assert.True(await db.AddEntity(new UserInfoTable { UserId = 7, UserName = "first" }));
            // A second login adds the same user again: the row is replaced, not refused.
            Assert.True(await db.AddEntity(new UserInfoTable { UserId = 7, UserName = "again" }));
            var user = await db.GetEntityByWhere<UserInfoTable>(p => p.UserId == 7);
            Assert.Equal("again", user.UserName);

            user.UserGradeId = 3;
            await db.UpdateEntity(user);
            Assert.Equal(3, (await db.GetEntityByWhere<UserInfoTable>(p => p.UserId == 7)).UserGradeId);

            // The second type argument gives the key type, so 7 here is the UserId.
            await db.DeleteEntity<UserInfoTable, int>(7);
            Assert.Null(await db.GetEntityByWhere<UserInfoTable>(p => p.UserId == 7));
            await db.DropDataBase();
            // DropDataBase is expected to leave the database file in place.
            Assert.True(File.Exists(path));
        }

        [Fact]
        public async Task CourseStoreOpensOnItsOwnFileAndKeepsAutoIncrementRows()
        {
            var db = CourseDBContext.Instance;
            db.CreateDataBase("course-md5", folder);
            await db.InitTableMapping<ICourseTableMapping>(Tables<ICourseTableMapping>());

            // No key is set on either row, yet both are kept, so the test expects each row to get
            // its own generated key.
            await db.AddEntity(new CourseUnitTable { BookId = 1 });
            await db.AddEntity(new CourseUnitTable { BookId = 1 });
            Assert.Equal(2, (await db.GetEntityListByWhere<CourseUnitTable>(p => p.BookId == 1)).Count());
            await db.DropDataBase();
            Assert.True(File.Exists(Path.Combine(folder, "course-md5")));
        }
    }
}
