/*
 * Plain auto-properties without notification. Members that a given MessageType does not use keep
 * their defaults: 0, null or false.
 */
namespace RenraVex
{
    /// <summary>
    /// 主页消息
    /// </summary>
    public class HomeMessageTran
    {
        public HomeMessageType MessageType { get; set; }

        public int Id { get; set; }

        public string Title { get; set; }

        public string NickName { get; set; }

        public string Phone { get; set; }

        public bool IsPlayAudio { get; set; }
    }
}
