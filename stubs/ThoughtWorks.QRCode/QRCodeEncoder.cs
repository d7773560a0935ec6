// Stand-in for ThoughtWorks.QRCode (not available from NuGet here): only the members the kiosk calls; QRCoder makes the code.
using System.Drawing;
using System.Text;
using QRCoder;

namespace ThoughtWorks.QRCode.Codec
{
    public class QRCodeEncoder
    {
        public int QRCodeVersion { get; set; }

        // Throws when the content does not fit QRCodeVersion (callers try the next version).
        public Bitmap Encode(string content, Encoding encoding)
        {
            using (var data = new QRCodeGenerator().CreateQrCode(content, QRCodeGenerator.ECCLevel.M, encoding.CodePage == 65001, false, QRCodeGenerator.EciMode.Default, QRCodeVersion))
            using (var code = new QRCoder.QRCode(data))
                return code.GetGraphic(4);
        }
    }
}

// The kiosk names these namespaces only in using lines; a namespace exists through a type in it.
namespace ThoughtWorks.QRCode.Codec.Data { class Namespace { } }
namespace ThoughtWorks.QRCode.Codec.Util { class Namespace { } }
