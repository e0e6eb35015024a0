// Stand-in for ThoughtWorks.QRCode.Codec.QRCodeEncoder (not served): the members QRCodeController uses,
// encoding with QRCoder.
using System.Drawing;
using System.Text;
using QRCoder;

namespace ThoughtWorks.QRCode.Codec
{
    public class QRCodeEncoder
    {
        public enum ENCODE_MODE { ALPHA_NUMERIC, NUMERIC, BYTE }

        public enum ERROR_CORRECTION { L, M, Q, H }

        /// <summary>
        /// Stored but never read by Encode, which leaves the mode to QRCoder; in ThoughtWorks this
        /// setting picks the encoding mode.
        /// </summary>
        public ENCODE_MODE QRCodeEncodeMode { get; set; }

        public ERROR_CORRECTION QRCodeErrorCorrect { get; set; }

        /// <summary>
        /// 0 为自动选择版本
        /// </summary>
        public int QRCodeVersion { get; set; }

        /// <summary>
        /// 每个模块的像素数
        /// </summary>
        public int QRCodeScale { get; set; }

        public Bitmap Encode(string content, Encoding encoding)
        {
            var eci = encoding.CodePage == Encoding.UTF8.CodePage ? QRCodeGenerator.EciMode.Utf8
                : encoding.CodePage == 28591 ? QRCodeGenerator.EciMode.Iso8859_1 : QRCodeGenerator.EciMode.Default;
            var level = (QRCodeGenerator.ECCLevel)System.Enum.Parse(typeof(QRCodeGenerator.ECCLevel), QRCodeErrorCorrect.ToString());
            using (var generator = new QRCodeGenerator())
            using (var data = generator.CreateQrCode(content, level, eci == QRCodeGenerator.EciMode.Utf8, false, eci, QRCodeVersion == 0 ? -1 : QRCodeVersion))
            {
                return new QRCoder.QRCode(data).GetGraphic(QRCodeScale);
            }
        }
    }
}
