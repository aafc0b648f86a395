namespace Tiger.MobileReport.ClientModels
{
    /// <summary>
    /// 心跳对象
    /// </summary>
    public class Heartbeat
    {
        /// <summary>
        /// 类型
        /// </summary>
        public int type { get; set; }

        /// <summary>
        /// 用户ID
        /// </summary>
        public string userid { get; set; }

        /// <summary>
        /// 会话ID
        /// </summary>
        public string sessionId { get; set; }

        /// <summary>
        /// GUID
        /// </summary>
        public string guid { get; set; }

        /// <summary>
        /// 客户端信息
        /// </summary>
        public string info { get; set; }

    }
}
