/*
 * Describes one uploaded attachment: its ids, the task and batch it belongs to, file name and tag,
 * creation time, uploader staff id and the raw file bytes.
 */
using System;
using System.Web;

namespace DormeVex.WebApi.Models
{
    public class CustomUploadModel
    {
           public int uploadId { get; set; }     
           /// <summary>
           /// Links the upload to a CustomApplyModel through its taskId; that model lists its
           /// attachments in customUploadModel.
           /// </summary>
           public Guid taskId { get; set; }     
           public int uploadFileId { get; set; }  
           public string batchId { get; set; }
           public string fileName { get; set; }     
           public string uploadFile { get; set; }     
           public string fileTag { get; set; }     
           public DateTime createTime { get; set; }     
           public int staffId { get; set; }     
           /// <summary>
           /// 文件标签
           /// </summary>
           public string fileTagName { get; set; }
           /// <summary>
           /// 文件
           /// </summary>
           public byte[] file { get; set; }
    }
}
