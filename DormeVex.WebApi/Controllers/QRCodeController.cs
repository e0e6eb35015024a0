/*
 * Builds WeChat and Alipay payment QR code images for one client number and returns their public
 * web addresses. GetQRCode checks the clientNo form field and forms each payment URL from
 * configured format strings. It then hands each URL and a logo path to CreateQRCode, which encodes
 * the QR image, has CombineImage paste a 65-pixel logo in its centre (through ResizeImage when
 * needed) and writes a PNG under ~/Images/QRcode. Both images are rebuilt and overwritten on every
 * call.
 */
using System;
using System.Net.Http;
using System.Web.Http;
using System.IO;
using UpCore.Util;
using System.Drawing;
using System.Web;
using System.Drawing.Imaging;
using DormeVex.Entity;
using System.Drawing.Drawing2D;
using ThoughtWorks.QRCode.Codec;
 
namespace DormeVex.WebApi.Controllers
{
   public class QRCodeController : ApiControllerBase
    {

        /// <summary>
        ///  微信、支付宝二维码地址
        /// </summary>
        [HttpPost]
        [Route("qrCode/getQRCode")]
        public HttpResponseMessage GetQRCode()
        {
            try
            {
                string cltNo = RequestForm("clientNo");
                if(cltNo.IsEmpty())
                {
                    return Error("客户号不能为空！");
                }
                // Rejects client numbers whose file paths would resolve outside ~/Images/QRcode,
                // for example one holding '/../' segments; both the Wx and Ali names are checked
                // because both files are written below.
                if (!IsInFolder("~/Images/QRcode", "~/Images/QRcode/Wx" + cltNo + ".png")
                    || !IsInFolder("~/Images/QRcode", "~/Images/QRcode/Ali" + cltNo + ".png"))
                {
                    return Error("客户号不正确！");
                }

                string imgPath = string.Empty;
                string payUrl = string.Empty;


                //1.根据地区码、wx公司编码和客户号生成支付地址
                if(!Directory.Exists(HttpContext.Current.Server.MapPath("~/Images/QRcode")))
				{
					// The folder must exist before CreateQRCode opens its FileStream, which does
					// not create missing directories.
					Directory.CreateDirectory(HttpContext.Current.Server.MapPath("~/Images/QRcode"));
				}
                // WXPayUrl is a format string where {0} takes the area code, {1} the company code
                // and {2} the client number; the Alipay format below takes the client number first
                // and the company code second.
                payUrl = string.Format(ConfigHelper.GetValue("WXPayUrl"), ConfigHelper.GetValue("WXAreaCode"), ConfigHelper.GetValue("WXCompanyCode"), cltNo);

                //2.根据地址生成二维码并 &&保存到服务器上面
                string imgUrl = "~/Images/QRcode/Wx" + cltNo + ".png";
                imgPath = HttpContext.Current.Server.MapPath("~/Images/wxLogo.png");
                // The virtual path is passed, not a mapped one, because CreateQRCode maps it
                // itself.
                CreateQRCode(payUrl, imgPath, imgUrl);


                //1.根据客户号和ali公司编码生成支付地址
                payUrl = string.Format(ConfigHelper.GetValue("AliPaysUrl"), cltNo, ConfigHelper.GetValue("AliCompanyCode"));

                //2.根据地址生成二维码并 &&保存到服务器上面
                string aliCodeUrl = "~/Images/QRcode/Ali" + cltNo + ".png";
                imgPath = HttpContext.Current.Server.MapPath("~/Images/aliLogo.png");
                // After both files are written, the reply gives PayHostUrl plus each virtual path
                // without '~', e.g. '~/Images/QRcode/Wx123.png' gives PayHostUrl +
                // '/Images/QRcode/Wx123.png'; its payUrl field holds the WeChat image address, not
                // the payment URL.
                CreateQRCode(payUrl, imgPath, aliCodeUrl);

                //返回生成的二维码地址
                return Success("二维码生成成功！",new
                { 
                    payUrl = ConfigHelper.GetValue("PayHostUrl") + imgUrl.TrimStart('~'),
                    aliCodeImg = ConfigHelper.GetValue("PayHostUrl") + aliCodeUrl.TrimStart('~')
                });
            }
            catch (Exception ex)
            {
                // Any exception, such as a MapPath failure or a file write error, ends here as an
                // Error reply carrying its message.
                return Error(string.Format("二维码生成失败:{0}", ex.Message));
            }
        }



        /// <summary>
        /// Both paths go through GetFullPath so '..' segments are resolved before a
        /// case-insensitive prefix test; the folder path is forced to end in one separator so a
        /// sibling such as 'QRcodeOld' does not count as inside.
        /// </summary>
        private static bool IsInFolder(string folderVirtualPath, string fileVirtualPath)
        {
            string baseDir = Path.GetFullPath(HttpContext.Current.Server.MapPath(folderVirtualPath)).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(HttpContext.Current.Server.MapPath(fileVirtualPath));
            return fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 生成二维码（带logo）
        /// </summary>
        /// <param name="payUrl">二维码上面显示的数据</param>
        /// <param name="logoPath">logo  图片地址</param>
        /// <param name="imgPath">二维码保存的路径</param>
        private static void CreateQRCode(string payUrl,  string logoPath,string imgPath)
        {

			//1.生成二维码
            QRCodeEncoder qRCodeEncoder = new QRCodeEncoder();
            qRCodeEncoder.QRCodeEncodeMode = QRCodeEncoder.ENCODE_MODE.BYTE;
            qRCodeEncoder.QRCodeErrorCorrect = QRCodeEncoder.ERROR_CORRECTION.M;
            qRCodeEncoder.QRCodeVersion = 0;
            // Scale 4 draws each QR module as a 4×4 pixel block.
            qRCodeEncoder.QRCodeScale = 4;
            // Encoding.Default is the server's ANSI code page on .NET Framework, so any non-ASCII
            // characters in the URL are encoded according to server settings.
            using (Image backgroundImage = qRCodeEncoder.Encode(payUrl, System.Text.Encoding.Default))

			//2.把二维码和logo组合后生成新的图片
            using (Bitmap bmap = new Bitmap(CombineImage(backgroundImage, logoPath)))
            using (MemoryStream ms1 = new MemoryStream())
            {
                bmap.Save(ms1, ImageFormat.Png);

                // The PNG is encoded into memory, decoded, copied into bmp1 and encoded again
                // before the bytes reach the file; FileMode.Create replaces any earlier image of
                // the same name.
                using (Image bmp = Image.FromStream(ms1))
                using (Bitmap bmp1 = new Bitmap(bmp))
                using (MemoryStream ms2 = new MemoryStream())
                using (FileStream fs = new FileStream(HttpContext.Current.Server.MapPath(imgPath), FileMode.Create))
                {
                    bmp1.Save(ms2, ImageFormat.Png);
                    ms2.WriteTo(fs);
                }
            }

            //3.释放资源
            GC.Collect();
          
        }

        //合并图片
        public static Image CombineImage(Image imgBack, string logoPath)
        {
            // Draws on imgBack in place, so the caller gets back the same Image it passed, now
            // carrying the logo.
            using (Graphics g = Graphics.FromImage(imgBack))
            {
                g.DrawImage(imgBack, 0, 0, imgBack.Width, imgBack.Height);//画二维码
                if (!string.IsNullOrEmpty(logoPath))
                {
                    using (Image logo = Image.FromFile(logoPath))
                    {
                        Image img = logo;
                        // Logos that are not exactly 65×65 are stretched to that size without
                        // keeping their aspect ratio.
                        if (img.Height != 65 || img.Width != 65)
                            img = ResizeImage(img, 65, 65, 0);
                        // Both offsets use the width, which centres the logo because QR images are
                        // square; e.g. a 200-pixel code gives 200/2 - 65/2 = 100 - 32 = 68 with
                        // integer division.
                        g.DrawImage(img, imgBack.Width / 2 - img.Width / 2, imgBack.Width / 2 - img.Width / 2, img.Width, img.Height);//画log图片
                        img.Dispose();
                    }
                }
            }
			GC.Collect();
            return imgBack;
        }


        /// <summary>
        /// 改变图片大小
        /// </summary>
        /// <param name="bmp">原始图片</param>
        /// <param name="newW">新的宽度</param>
        /// <param name="newH">新的高度</param>
        /// <param name="Mode">保留着，暂时未用</param>
        /// <returns>处理以后的图片</returns>
        public static Image ResizeImage(Image bmp, int newW, int newH, int Mode)
        {
            try
            {
                // The whole source rectangle is stretched into newW×newH, and the caller owns the
                // returned Bitmap and must dispose it.
                Image b = new Bitmap(newW, newH);
                Graphics g = Graphics.FromImage(b);
                // 插值算法的质量
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.DrawImage(bmp, new Rectangle(0, 0, newW, newH), new Rectangle(0, 0, bmp.Width, bmp.Height), GraphicsUnit.Pixel);
                g.Dispose();
                return b;
            }
            catch
            {
                throw;
            }
        }
    }
}
