using System;
using System.Collections.Generic;
using System.Web;
using DormeVex.Entity;

namespace DormeVex.WebApi.Models
{
    /// <summary>
    /// One application task carrying the client's current details, the requested new* values,
    /// status fields, attachments and the users to notify by SMS. Under default JSON binding these
    /// property names are the wire names, so renaming one changes the contract. Value-type fields
    /// (int, byte, bool, DateTime) can never be null: when omitted they bind to 0, false or
    /// DateTime.MinValue, so "not sent" looks the same as zero. applyStatus is a byte, so it holds
    /// only 0 to 255.
    /// </summary>
    public class CustomApplyModel
    {
        /// <summary>
        /// Binds to Guid.Empty when the request leaves it out; CustomUploadModel.taskId carries the
        /// same Guid type.
        /// </summary>
        public Guid taskId { get; set; }
        /// <summary>
        /// 任务单号
        /// </summary>
        public string taskNo{get;set;}
        /// <summary>
        /// 项目名称
        /// </summary>
        public string projectName{get;set;}
        /// <summary>
        /// 类型
        /// </summary>
        public int categoryId{get;set;}
         /// <summary>
         /// Sent alongside categoryId; nothing in this model keeps the name and the id in step.
         /// </summary>
         public string categoryName{get;set;}
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime applyDate{get;set;}
        /// <summary>
        /// 客户号
        /// </summary>
        public int clientNo{get;set;}
        /// <summary>
        /// 客户名称
        /// </summary>
        public string clientName{get;set;}  
        /// <summary>
        /// 用电地址
        /// </summary>
        public string address{get;set;}
        /// <summary>
        /// 证件类型
        /// </summary>
        public string idCardType{get;set;}
        /// <summary>
        /// 证件号码
        /// </summary>
        public string idCard{get;set;}
        /// <summary>
        /// 联系电话
        /// </summary>
        public string tel{get;set;}
        /// <summary>
        /// 联系手机
        /// </summary>
        public string mobile{get;set;}
        /// <summary>
        /// 联系关系
        /// </summary>
        public string relation{get;set;}
        /// <summary>
        /// Held as an int like clientNo, so 0 when absent, and any leading zeros in a number sent
        /// as text are lost, e.g. "00123" binds to 123.
        /// </summary>
        public int mastClientNo{get;set;}
        /// <summary>
        /// 纳税人识别号
        /// </summary>
        public string taxNo{get;set;}
        /// <summary>
        /// 用电阶梯数
        /// </summary>
        public int ladderNum{get;set;} 
        /// <summary>
        /// 新的客户名称
        /// </summary>
        public string newClientName{get;set;}  
        /// <summary>
        /// 新的用电地址
        /// </summary>
        public string newAddress{get;set;}
        /// <summary>
        /// 新的证件类型
        /// </summary>
        public string newIdCardType{get;set;}
        /// <summary>
        /// 新的证件号码
        /// </summary>
        public string newIdCard{get;set;}
        /// <summary>
        /// 新的联系电话
        /// </summary>
        public string newTel{get;set;}
        /// <summary>
        /// 新的联系手机
        /// </summary>
        public string newMobile{get;set;}
        /// <summary>
        /// 新的联系关系
        /// </summary>
        public string newRelation{get;set;}
        /// <summary>
        /// 纳税人识别号
        /// </summary>
        public string newTaxNo{get;set;}
        /// <summary>
        /// 用电阶梯数
        /// </summary>
        public int newLadderNum{get;set;}  
        /// <summary>
        /// 变更原因
        /// </summary>
        public string reason{get;set;}
        /// <summary>
        /// 管段类型
        /// </summary>
        public string repairType{get;set;}
        /// <summary>
        /// 报装类型
        /// </summary>
        public string reportType{get;set;} 
        /// <summary>
        /// 计量点分类
        /// </summary>
        public string checkMeterType{get;set;}
        /// <summary>
        /// 申请类型(单电源)
        /// </summary>
        public string applyType{get;set;} 
        /// <summary>
        /// 检修原因
        /// </summary>
        public string repairReason{get;set;}
        /// <summary>
        /// 客户建议
        /// </summary>
        public string suggestion{get;set;}
        /// <summary>
        /// 客户要求
        /// </summary>
        public string require{get;set;}
        /// <summary>
        /// 备注
        /// </summary>
        public string remark{get;set;}
        /// <summary>
        /// 备注2
        /// </summary>
        public string remark2{get;set;}       
        /// <summary>
        /// 备注3
        /// </summary>
        public string remark3{get;set;}    
        /// <summary>
        /// 备注4
        /// </summary>
        public string remark4{get;set;}    
        /// <summary>
        /// 备注5
        /// </summary>
        public string remark5{get;set;}    
        /// <summary>
        /// 备注6
        /// </summary>
        public string remark6{get;set;}    
        /// <summary>
        /// 创建人
        /// </summary>
        public string createName{get;set;}
        /// <summary>
        /// 创建人身份证号码
        /// </summary>
        public string createIdCard{get;set;}

        /// <summary>
        /// 创建人联系手机
        /// </summary>
        public string createMobile{get;set;}
        /// <summary>
        /// 数据来源
        /// </summary>
        public string dataSource{get;set;}
        /// <summary>
        /// 来源ID
        /// </summary>
        public string sourceId{get;set;}
        /// <summary>
        /// 报装状态
        /// </summary>
        public byte applyStatus{get;set;}         
        /// <summary>
        /// 状态操作日期
        /// </summary>
        public DateTime statusDate{get;set;}
        /// <summary>
        /// 提交人ID
        /// </summary>
        public int staffId{get;set;}
        /// <summary>
        /// 操作原因
        /// </summary>
        public string statusReason{get;set;}
        /// <summary>
        /// 是否查看
        /// </summary>
        public bool isLook{get;set;}        
        /// <summary>
        /// 是否删除
        /// </summary>
        public bool isDel{get;set;}
        /// <summary>
        /// 推送的地址Url
        /// </summary>
        public string apiUrl{get;set;}
        /// <summary>
        /// 是否发送短信
        /// </summary>
        public bool isSendSms{get;set;}
        /// <summary>
        /// 微信openid
        /// </summary>
        public string openId { get; set; }
        /// <summary>
        /// 批次ID
        /// </summary>
        public string batchId { get; set; }
        /// <summary>
        /// 附件列表
        /// </summary>
        public IEnumerable<CustomUploadModel> customUploadModel { get; set; }

        /// <summary>
        /// 短信发送人列表
        /// </summary>
       public IEnumerable<UsersRecordEntity> userList { get; set; }



    }
}
