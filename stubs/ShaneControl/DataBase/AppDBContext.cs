// Stands in for the ShaneControl library (DataBase: the application's own database).
namespace ShaneControl.DataBase
{
    public class AppDBContext : BaseDBContext
    {
        private AppDBContext()
        {
        }

        public static AppDBContext Instance { get; } = new AppDBContext();
    }
}
