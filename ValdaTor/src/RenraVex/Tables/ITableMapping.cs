namespace RenraVex.Tables
{
    // Marker interfaces: each DB context maps the tables registered under its interface.
    public interface IAppTableMapping { }

    public interface IUserTableMapping { }

    public interface ICourseTableMapping { }

    public interface IPictureBookTableMapping { }
}
