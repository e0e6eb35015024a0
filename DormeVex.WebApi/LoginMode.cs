namespace DormeVex.WebApi
{
    /// <summary>
    /// 登录验证模式
    /// </summary>
    public enum LoginMode
    {
        /// <summary>
        /// 忽略
        /// </summary>
        Ignore,
        /// <summary>
        /// 执行
        /// </summary>
        Enforce
    }
}
