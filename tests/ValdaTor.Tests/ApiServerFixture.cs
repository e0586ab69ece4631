using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using RaldaVel;
using RenraVex;
using RenraVex.Tables;
using ShaneControl.DataBase;
using Xunit;

// The services and stores are process-wide singletons: test classes must not run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ValdaTor.Tests
{
    // Starts the ApiServer stand-in on a free loopback port, points VALDATOR_API_HOST (and the OSS folder) at it,
    // and opens the app database as the start does. Tests that call the services join the "ApiServer" collection.
    public class ApiServerFixture : IDisposable
    {
        public ApiServerFixture()
        {
            Dir = Path.Combine(Path.GetTempPath(), "valdator-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Dir);
            Server = new ApiServer.Server();
            Server.Start(0);
            Environment.SetEnvironmentVariable("VALDATOR_API_HOST", Server.BaseUrl);
            Environment.SetEnvironmentVariable("VALDATOR_OSS_DIR", Path.Combine(Dir, "oss"));
            if (Directory.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AllUser")))
                Directory.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AllUser"), true);
            IoC.GetAllInstances = t => t == typeof(IUserTableMapping) ? new object[] { new UserInfoTable(), new UserDataCacheTable() } : Array.Empty<object>();
            AppDBContext.Instance.CreateDataBase("app.db", Dir);
            AppDBContext.Instance.InitTableMapping(new IAppTableMapping[] { new AppConfigTable() }).Wait();
        }

        public ApiServer.Server Server { get; }

        public string Dir { get; }

        public async Task<int> Login()
        {
            var (ok, _) = await UserService.ServiceInstance.UserLogin(new UserLoginPara { UserName = "demo", Password = "123456", Type = (int)LoginType.Password }, true);
            Assert.True(ok);
            return (await AppDBContext.Instance.GetEntityByWhere<AppConfigTable>(p => p.IsActivate)).UserId;
        }

        public void Dispose() => Server.Stop();
    }

    [CollectionDefinition("ApiServer")]
    public class ApiServerCollection : ICollectionFixture<ApiServerFixture>
    {
    }
}
