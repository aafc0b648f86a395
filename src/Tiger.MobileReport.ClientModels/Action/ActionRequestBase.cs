using System;

namespace Tiger.MobileReport.ClientModels
{
    /// <summary>
    /// Serializable request sent to run a command. Each nullable setting below stays null when the
    /// caller does not set it.
    /// </summary>
    [Serializable]
    public class ActionRequestBase
    {
        /// <summary>
        /// 指令(sql\sp\vp\vf\...)
        /// </summary>
        public string Command { get; set; }
        /// <summary>
        /// 创建时间(服务端使用)
        /// </summary>
        public DateTime CreateTime { get; set; }
        /// <summary>
        /// 参数
        /// </summary>
        public SqlParameterBase[] SqlParameters { get; set; }
        /// <summary>
        /// 是否需要压缩(网络数据传输时使用)
        /// </summary>
        public bool IsCompression { get; set; }

        /// <summary>
        /// SQL执行方式
        /// </summary>
        public ExecutionType? ExecutionType { get; set; }

        /// <summary>
        /// 不启用数据库事物
        /// </summary>
        public bool? DisableTransaction { get; set; }
    }


}
