// Stand-in for O2S.Components.PDFRender4NET (not available from NuGet here): only the members the kiosk calls;
// page count and page size come from iTextSharp.LGPLv2.Core, a page image is blank, printing sends the file as a raw job.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using O2S.Components.PDFRender4NET.Printing;

namespace O2S.Components.PDFRender4NET
{
    public class PDFFile : IDisposable
    {
        string file;
        List<SizeF> pages;

        public static PDFFile Open(string path) => new PDFFile { file = path, pages = PdfStandIn.PageSizes(path) };

        public int PageCount => pages.Count;

        // A blank image of the page at dpi.
        public Bitmap GetPageImage(int pageIndex, double dpi) => PdfStandIn.PageImage(pages, pageIndex, dpi);

        public void Print(PDFPrintSettings settings) =>
            PdfStandIn.Print(settings.PrinterSettings.PrinterName, file, Path.GetFileName(file));

        public void Dispose() { }
    }
}

namespace O2S.Components.PDFRender4NET.Printing
{
    public enum PageScaling { ActualSize }

    // A raw job carries the whole file, so PageScaling and PrintRanges are not applied.
    public class PDFPrintSettings
    {
        public PDFPrintSettings(PrinterSettings printerSettings) => PrinterSettings = printerSettings;

        public PageScaling PageScaling { get; set; }
        public PrinterSettings PrinterSettings { get; }
        public string PrintRanges { get; set; }
    }
}
