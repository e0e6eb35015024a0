/*
 * Stores work order attachments on disk and records them through the upload service. The upload
 * action takes the first file of the request and checks its extension against an image-and-PDF
 * list. It saves the file under a monthly /Upload/yyyyMM/ folder with a new Guid name. It records
 * the batch id, file tag, name, virtual path and uploader, and returns the id the service gives
 * back. The class ignores login, but both actions declare Enforce, which replaces the class-level
 * attribute.
 */
using System;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using System.Web.Hosting;
using UpCore.Util;
using UpCore.Util.Log;
using DormeVex.IService;
using DormeVex.Entity;
using System.IO;

namespace DormeVex.WebApi.Controllers
{
    /// <summary>
    /// 客户服务附件
    /// </summary>
    [HandlerLogin(LoginMode.Ignore)]
    public class CustomUploadController : ApiControllerBase
    {
        ICustomUploadService service;

        public CustomUploadController()
        {
            service = ObjectsPool.Resolve<ICustomUploadService>();
        }

        /// <summary>
        /// 附件上传
        /// </summary>
        /// <returns></returns>
        [HandlerLogin(LoginMode.Enforce)]
        [HttpPost, Route("khfw/upload")]
        public HttpResponseMessage workOrderUpload()
        {
            try
            {
                HttpFileCollection fileCollection = HttpContext.Current.Request.Files;
                string batchId = GetRequestForm("batchId");
                string fileTag = GetRequestForm("fileTag");
                // The request is rejected only when both batchId and fileTag are empty; either one
                // alone is accepted.
                if (batchId.IsEmpty() && fileTag.IsEmpty())
                {
                    return Error("参数为空!");
                }
                string virtualPath;
                // MapPath turns the virtual folder into a physical one under the site root, while
                // virtualPath keeps the form stored in the record.
                var path = HostingEnvironment.MapPath(getFilePath(out virtualPath));
                if (fileCollection.Count > 0)
                {
                    // Only the first file is checked and saved. The extension is lower-cased
                    // first, so "PHOTO.JPG" passes.
                    if (Array.IndexOf(new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".pdf" }, Path.GetExtension(fileCollection[0].FileName).ToLower()) < 0)
                    {
                        return Error("文件类型不正确！");
                    }
                    // The monthly folder is created by the first upload that needs it.
                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }

                    string fileName = getFileName(path, fileCollection[0].FileName);//获取文件名称
                    string filePath = path + fileName;//文件路径
                    fileCollection[0].SaveAs(filePath);

                    CustomUploadEntity customUpload = new CustomUploadEntity();
                    customUpload.uploadFileId = 0;
                    customUpload.batchId = batchId;
                    customUpload.fileTag = fileTag;
                    customUpload.fileName = fileName;
                    customUpload.uploadFile = virtualPath+fileName;
                    // CurrentUserId comes from the token that the Enforce filter required.
                    customUpload.createStaffId = CurrentUserId;

                    long sid = service.Add(customUpload);
                    return Success("保存成功！", sid);
                }
                else
                    return Error("上传文件为空！");
            }
            catch (Exception ex)
            {
                // The exception message goes into the data field, and the message text is fixed.
                return Error("异常：", ex.Message);
            }
        }
        /// <summary>
        /// 获取文件路径
        /// </summary>
        /// <returns></returns>
        private string getFilePath(out string virtualPath)
        {
            // The method returns and outputs the same string. The folder name changes each
            // calendar month by the server's local time.
            return virtualPath = "/Upload/" + DateTime.Now.ToString("yyyyMM") + "/";
        }
        /// <summary>
        /// 重写文件名称
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private string getFileName(string filePath, string fileName)
        {
            // Only the extension of the client's file name is kept. The rest is 32 upper-case hex
            // digits from a new Guid, so stored names do not depend on client names.
            return Guid.NewGuid().ToString("N").ToUpper() + Path.GetExtension(fileName);
        }



        /// <summary>
        /// 附件删除
        /// </summary>
        /// <returns></returns>
        [HandlerLogin(LoginMode.Enforce)]
        [HttpPost, Route("khfw/delete")]
        public HttpResponseMessage workOrderDelete()
        {
            try
            {
                // A missing field reaches the service as null, together with the current user id.
                string uploadId = HttpContext.Current.Request.Form["uploadId"];
                service.Delete(uploadId, CurrentUserId);
                return Success("删除成功!");
            }
            catch (Exception ex)
            {
                return Error("删除失败:" + ex.Message);
            }
        }
    }
}
