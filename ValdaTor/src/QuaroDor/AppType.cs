namespace QuaroDor
{
    /// <summary>
    /// 客户端类型（选择协议加密密钥）
    /// </summary>
    public enum AppType
    {
        AppWin
    }
}
