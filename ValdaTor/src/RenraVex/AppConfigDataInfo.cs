using System;
using System.IO;

namespace RenraVex
{
    /// <summary>
    /// 应用程序启动参数
    /// </summary>
    public class AppConfigDataInfo
    {
        /// <summary>
        /// 应用程序根目录
        /// </summary>
        public static string BaseDirectory { get; set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AllUser");

        /// <summary>
        /// 用户编号
        /// </summary>
        public static int UserId { get; set; } 

        /// <summary>
        /// 用户姓名
        /// </summary>
        public static string UserName { get; set; }

        /// <summary>
        /// 获取或设置用户的年级编号
        /// </summary>
        public static int UserGradeId { get; set; } = -1;

        /// <summary>
        /// 获取或设置用户的头像
        /// </summary>
        public static string UserHeadImage { get; set; }

        /// <summary>
        /// 获取或设置用户是否VIP
        /// </summary>
        public static bool UserIsVIP { get; set; }

        /// <summary>
        /// 获取或设置英语课程编号
        /// </summary>
        public static int CourseId { get; set; } = -1;

        /// <summary>
        /// 获取或设置英语课程名称
        /// </summary>
        public static string CourseName { get; set; }

        /// <summary>
        /// 获取或设置英语课程图片
        /// </summary>
        public static string CourseImage { get; set; }

        /// <summary>
        /// 获取或设置数学课程编号
        /// </summary>
        public static int MathsCourseId { get; set; } = -1;

        /// <summary>
        /// 获取或设置数学课程名称
        /// </summary>
        public static string MathsCourseName { get; set; } 

        /// <summary>
        /// 获取或设置数学课缩映射路径
        /// </summary>
        public static string MathsCourseImage { get; set; }

        /// <summary>
        /// 获取或设置数学版本名称
        /// </summary>
        public static string MathsPressName{ get; set; }

        /// <summary>
        /// 获取或设置语文课程编号
        /// </summary>
        public static int ChineseCourseId { get; set; } = -1;

        /// <summary>
        /// 获取或设置语文课程名称
        /// </summary>
        public static string ChineseCourseName { get; set; } 

        /// <summary>
        /// 获取或设置语文课程缩映射路径
        /// </summary>
        public static string ChineseCourseImage { get; set; }

        /// <summary>
        /// 获取或设置语文版本名称
        /// </summary>
        public static string ChinesePressName { get; set; } 


        /// <summary>
        /// 复习时单词是否复习
        /// </summary>
        public static bool ReciteWordsIsReviewed { get; set; }

        /// <summary>
        /// 接收文件的保存目录
        /// </summary>
        public static string DownloadDirectory { get; set; }

        /// <summary>
        /// 数据通讯令牌
        /// </summary>
        public static string DataToken { get; set; }

        /// <summary>
        /// 获取或设置启动时解密数据密匙
        /// </summary>
        public static string DataDecryptKey { get; set; }
       
        /// <summary>
        /// 获取解密数据密码
        /// </summary>
        public static string DataDecryptPassword => "DATA_DECRYPT_PASSWORD_PLACEHOLDER";

        /// <summary>
        /// 获取解密数据的签名
        /// </summary>
        public static string DataDecryptIvSign => "DATA_DECRYPT_IV_SIGN_PLACEHOLDER";

        /// <summary>
        /// 获取云知声密匙
        /// </summary>
        public static string UnisoundKey => "UNISOUND_KEY_PLACEHOLDER";

        /// <summary>
        /// 获取或设置复习对象
        /// </summary>
        public static IntPtr ReviewEngine { get; set; }

        /// <summary>
        /// 获取或设置有声读物内容字体大小
        /// </summary>
        public static int AudioContentFontSize { get; set; }

        /// <summary>
        /// 获取或设置有声读物内容展示方式，0：中文，1，英文，2：双语言
        /// </summary>
        public static int AudioContentShowType { get; set; }

        /// <summary>
        /// 获取或设置有声读物内容滚动速度
        /// </summary>
        public static double AudioContentSpeed { get; set; }

        /// <summary>
        /// 获取跟读保存的目录
        /// </summary>
        /// <returns></returns>
        public static string GetSpokenTestRecordPath() => Path.Combine(BaseDirectory, UserId.ToString(), "Record");
    }
}
