// Shared by the Spire.Pdf and O2S.Components.PDFRender4NET stand-ins (O2S links this file): page sizes come
// from iTextSharp.LGPLv2.Core, printing is a raw winspool job.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using iTextSharp.text.pdf;

static class PdfStandIn
{
    // Each page's size in points, as shown (rotation applied).
    internal static List<SizeF> PageSizes(string file)
    {
        var reader = new PdfReader(file);
        var sizes = new List<SizeF>();
        for (int i = 1; i <= reader.NumberOfPages; i++)
            sizes.Add(new SizeF(reader.GetPageSizeWithRotation(i).Width, reader.GetPageSizeWithRotation(i).Height));
        reader.Close();
        return sizes;
    }

    // A blank image of the page at dpi; an index past the last page throws.
    internal static Bitmap PageImage(List<SizeF> pages, int index, double dpi) =>
        new Bitmap((int)(pages[index].Width * dpi / 72), (int)(pages[index].Height * dpi / 72));

    // Sends the file's bytes to the printer as one job; does nothing where there is no such printer or no winspool.
    internal static void Print(string printer, string file, string documentName)
    {
        try
        {
            if (!OpenPrinter(printer, out var h, IntPtr.Zero))
                return;
            var data = File.ReadAllBytes(file);
            if (StartDocPrinter(h, 1, new DocInfo { Name = documentName }) != 0)
            {
                WritePrinter(h, data, data.Length, out _);
                EndDocPrinter(h);
            }
            ClosePrinter(h);
        }
        catch (DllNotFoundException) { }
        catch (EntryPointNotFoundException) { }
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    class DocInfo { public string Name, OutputFile, DataType = "RAW"; }

    [DllImport("winspool.drv", CharSet = CharSet.Unicode)] static extern bool OpenPrinter(string name, out IntPtr h, IntPtr defaults);
    [DllImport("winspool.drv", CharSet = CharSet.Unicode)] static extern int StartDocPrinter(IntPtr h, int level, DocInfo info);
    [DllImport("winspool.drv")] static extern bool WritePrinter(IntPtr h, byte[] data, int count, out int written);
    [DllImport("winspool.drv")] static extern bool EndDocPrinter(IntPtr h);
    [DllImport("winspool.drv")] static extern bool ClosePrinter(IntPtr h);
}
