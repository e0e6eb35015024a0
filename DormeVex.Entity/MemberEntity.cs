using System;
using UpCore.DapperMap;

namespace DormeVex.Entity
{
    /// <summary>
    /// 手机登录用户表
    /// </summary>
    [Table("S_MEMBER")]
    [PrimaryKey("USER_ID", autoIncrement = false)]
    public class MemberEntity
    {
        /// <summary>
        /// 会员ID
        /// </summary>
        [Column("USER_ID")]
        public int userId { get; set; }

        /// <summary>
        /// 登录名
        /// </summary>
        [Column("LOGIN_NAME")]
        public string loginName { get; set; }

        /// <summary>
        /// 姓名
        /// </summary>
        [Column("USER_NAME")]
        public string userName { get; set; }

        /// <summary>
        /// 密码
        /// </summary>
        [Column("PASSWORD")]
        public string password { get; set; }

        /// <summary>
        /// 手机
        /// </summary>
        [Column("MOBILE")]
        public string mobile { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        [Column("STATUS")]
        public bool status { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        [Column("USER_DESC")]
        public string userDesc { get; set; }

        /// <summary>
        /// 添加时间
        /// </summary>
        [Column("CREATE_DATE")]
        public DateTime? createDate { get; set; }
    }
}
