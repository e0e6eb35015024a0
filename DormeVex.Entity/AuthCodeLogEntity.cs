using System;
using UpCore.DapperMap;

namespace DormeVex.Entity
{
    /// <summary>
    /// 验证码日志实体
    /// </summary>
    [Table("S_AUTH_CODE_LOG")]
    [PrimaryKey("LOG_ID", autoIncrement = false)]
    public class AuthCodeLogEntity
    {
        /// <summary>
        /// ID
        /// </summary>
        [Column("LOG_ID")]
        public int logId { get; set; }

        /// <summary>
        /// 手机号
        /// </summary>
        [Column("MOBILE")]
        public string mobile { get; set; }

        /// <summary>
        /// 发送时间
        /// </summary>
        [Column("CREATE_TIME")]
        public DateTime? createTime { get; set; }

        /// <summary>
        /// 验证码
        /// </summary>
        [Column("AUTH_CODE")]
        public string authCode { get; set; }

        /// <summary>
        /// 验证码类型
        /// </summary>
        [Column("AUTH_CODE_TYPE")]
        public string authCodeType { get; set; }
    }
}
