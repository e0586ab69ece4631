namespace RenraVex
{
    /// <summary>
    /// 年级（学习程度）选项
    /// </summary>
    public class GradeLevelInfo : GradeInfo
    {
    }
}
