using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using RaldaVel;
using RenraVex.Tables;
using ShaneControl.DataBase;
using Xunit;

namespace ValdaTor.Tests
{
    public class StoreTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "vt-store-" + Guid.NewGuid().ToString("N"));

        public StoreTests() => Directory.CreateDirectory(folder);

        public void Dispose() => Directory.Delete(folder, true);

        // The table instances the start registers under a mapping interface (what IoC.GetAll hands the contexts).
        // (WPF types can't load here, so the scan keeps the types that did.)
        private static T[] Tables<T>()
        {
            Type[] types;
            try { types = typeof(UserInfoTable).Assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { types = e.Types; }
            return types.Where(t => t != null && t.IsClass && typeof(T).IsAssignableFrom(t)).Select(t => (T)Activator.CreateInstance(t)).ToArray();
        }

        [Fact]
        public async Task UserStoreRoundTripAsLoginUsesIt()
        {
            var db = UserDBContext.Instance;
            var path = Path.Combine(folder, "BabyUserData");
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

            await db.DeleteEntity<UserInfoTable, int>(7);
            Assert.Null(await db.GetEntityByWhere<UserInfoTable>(p => p.UserId == 7));
            await db.DropDataBase();
            Assert.True(File.Exists(path));
        }

        [Fact]
        public async Task CourseStoreOpensOnItsOwnFileAndKeepsAutoIncrementRows()
        {
            var db = CourseDBContext.Instance;
            db.CreateDataBase("course-md5", folder);
            await db.InitTableMapping<ICourseTableMapping>(Tables<ICourseTableMapping>());

            await db.AddEntity(new CourseUnitTable { BookId = 1 });
            await db.AddEntity(new CourseUnitTable { BookId = 1 });
            Assert.Equal(2, (await db.GetEntityListByWhere<CourseUnitTable>(p => p.BookId == 1)).Count());
            await db.DropDataBase();
            Assert.True(File.Exists(Path.Combine(folder, "course-md5")));
        }

        [Fact]
        public async Task QuitDropsAContextThatWasNeverOpened()
        {
            await PictureBookDBContext.Instance.DropDataBase();
        }
    }
}
