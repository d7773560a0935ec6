// Stand-in for Spire.Pdf (not available from NuGet here): only the members the kiosk calls; page count and page
// size come from iTextSharp.LGPLv2.Core, a page image is blank, printing sends the file as a raw job.
using System.Collections.Generic;
using System.Drawing;

namespace Spire.Pdf
{
    public class PdfDocument
    {
        string file;

        // Each page's size in points.
        public List<SizeF> Pages { get; private set; }
        public PdfPrintSettings PrintSettings { get; } = new PdfPrintSettings();

        public void LoadFromFile(string filename) => Pages = PdfStandIn.PageSizes(file = filename);

        // A blank image of the page at 96 dpi.
        public Image SaveAsImage(int pageIndex) => PdfStandIn.PageImage(Pages, pageIndex, 96);

        public void Print() => PdfStandIn.Print(PrintSettings.PrinterName, file, PrintSettings.DocumentName);

        public void Close() { }
    }

    public class PdfPrintSettings
    {
        public string PrinterName { get; set; }
        public string DocumentName { get; set; }

        // A raw job carries the whole file, so the range is not applied.
        public void SelectPageRange(int from, int to) { }
    }
}

// The kiosk names these namespaces only in using lines; a namespace exists through a type in it.
namespace Spire.Pdf.Graphics { class Namespace { } }
namespace Spire.Pdf.Robust.ContentParser { class Namespace { } }
