// Stand-in for MoonPdfLib (not available from NuGet here): only the members the kiosk calls; a panel that draws no
// pages, whose TotalPages is the opened PDF's page count from iTextSharp.LGPLv2.Core.
using System.Windows.Controls;
using iTextSharp.text.pdf;

namespace MoonPdfLib
{
    public class MoonPdfPanel : UserControl
    {
        public int TotalPages { get; private set; }

        public void OpenFile(string pdfFilename, string password = null)
        {
            var reader = new PdfReader(pdfFilename, password);
            TotalPages = reader.NumberOfPages;
            reader.Close();
        }

        // No pages are drawn, so there is nothing to zoom.
        public void ZoomToHeight() { }
        public void ZoomIn() { }
        public void ZoomOut() { }
    }
}
