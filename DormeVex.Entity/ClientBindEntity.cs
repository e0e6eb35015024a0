using UpCore.DapperMap;
using System;

namespace DormeVex.Entity
{
    /// <summary>
    /// Links a user ID to a client number and keeps a copy of the client's name, contact and ID
    /// document details on the binding row. The primary key is not auto-increment, so bindId must
    /// be assigned before the row is inserted.
    /// </summary>
    [Table("OC_CLIENT_BIND")]
    [PrimaryKey("BIND_ID", autoIncrement = false)]
    public class ClientBindEntity
    {
        /// <summary>
        /// 绑定ID
        /// </summary>
        [Column("BIND_ID")]
        public long bindId { get; set; }

        /// <summary>
        /// 绑定用户ID
        /// </summary>
        [Column("USER_ID")]
        public long userId { get; set; }

        /// <summary>
        /// 客户编号
        /// </summary>
        [Column("CLIENT_NO")]
        public long clientNo { get; set; }

        /// <summary>
        /// 客户名称
        /// </summary>
        [Column("CLIENT_NAME")]
        public string clientName { get; set; }

        /// <summary>
        /// 联系电话
        /// </summary>
        [Column("MOBILE")]
        public string mobile { get; set; }

        /// <summary>
        /// 地址
        /// </summary>
        [Column("ADDRESS")]
        public string address { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        [Column("REMARK")]
        public string remark { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [Column("CREATE_DATE")]
        public DateTime? createDate { get; set; }

        /// <summary>
        /// 证件类型
        /// </summary>
        [Column("ID_CARD_TYPE")]
        public string idCardType { get; set; }

        /// <summary>
        /// 证件号码
        /// </summary>
        [Column("ID_CARD")]
        public string idCard { get; set; }
    }
}
