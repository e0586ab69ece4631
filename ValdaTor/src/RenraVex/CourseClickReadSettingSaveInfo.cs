/*
 * Keeps the click-read settings as plain properties with no JSON attributes, so any Json.NET
 * serialization uses the property names as keys.
 */
namespace RenraVex
{
    public class CourseClickReadSettingSaveInfo
    {
        public bool IsShowTranslate { get; set; }
        public bool IsShowReadClickRect { get; set; }
        public int ReadSpeed { get; set; }
        public int ReadInterval { get; set; }
        public int ReadCount { get; set; }
    }
}
