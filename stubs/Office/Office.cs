// Stand-in for the Office interop assemblies (Word, PowerPoint, Excel, Office core; not available from NuGet here):
// only the members the kiosk calls. Office is a host program: an opened document reports the page or slide count
// its own docProps/app.xml holds (1 where it holds none); printing, saving and quitting do nothing.
using System.IO;
using System.IO.Compression;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Core
{
    public enum MsoTriState { msoTrue = -1, msoFalse = 0 }

    static class OpenXml
    {
        // The count named by tag (Pages, Slides) in an Office Open XML file's docProps/app.xml; a missing file throws.
        internal static int Count(string file, string tag)
        {
            using (var stream = File.OpenRead(file))
            {
                try
                {
                    using (var zip = new ZipArchive(stream))
                    using (var reader = new StreamReader(zip.GetEntry("docProps/app.xml").Open()))
                    {
                        var m = Regex.Match(reader.ReadToEnd(), "<" + tag + ">(\\d+)<");
                        return m.Success ? int.Parse(m.Groups[1].Value) : 1;
                    }
                }
                catch (System.Exception)
                {
                    return 1; // not an Office Open XML file
                }
            }
        }
    }
}

namespace Microsoft.Office.Interop.Word
{
    public enum WdAlertLevel { wdAlertsNone = 0 }
    public enum WdSaveOptions { wdDoNotSaveChanges = 0 }
    public enum WdStatistic { wdStatisticPages = 2 }
    public enum WdExportFormat { wdExportFormatPDF = 17 }

    public class _Application
    {
        public bool Visible { get; set; }
        public WdAlertLevel DisplayAlerts { get; set; }
        public string ActivePrinter { get; set; }
        public Documents Documents { get; } = new Documents();
        public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument) { }
    }

    public class Application : _Application { }

    public class Documents
    {
        public Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles,
            ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument,
            ref object WritePasswordTemplate, ref object Format, ref object Encoding, ref object Visible,
            ref object OpenAndRepair, ref object DocumentDirection, ref object NoEncodingDialog, ref object XMLTransform) =>
            new Document { pages = Core.OpenXml.Count((string)FileName, "Pages") };
    }

    public class _Document
    {
        internal int pages;

        public int ComputeStatistics(WdStatistic Statistic, ref object IncludeFootnotesAndEndnotes) => pages;

        public void PrintOut(ref object Background, ref object Append, ref object Range, ref object OutputFileName,
            ref object From, ref object To, ref object Item, ref object Copies, ref object Pages, ref object PageType,
            ref object PrintToFile, ref object Collate, ref object ActivePrinterMacGX, ref object ManualDuplexPrint,
            ref object PrintZoomColumn, ref object PrintZoomRow, ref object PrintZoomPaperWidth, ref object PrintZoomPaperHeight) { }

        public void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument) { }
        public void ExportAsFixedFormat(string OutputFileName, WdExportFormat ExportFormat) { }
    }

    public class Document : _Document { }
}

namespace Microsoft.Office.Interop.PowerPoint
{
    using Microsoft.Office.Core;

    public enum PpSaveAsFileType { ppSaveAsPDF = 32 }

    public class Application
    {
        public Presentations Presentations { get; } = new Presentations();
        public void Quit() { }
    }

    public class Presentations
    {
        public Presentation Open(string FileName, MsoTriState ReadOnly, MsoTriState Untitled, MsoTriState WithWindow) =>
            new Presentation { Slides = new Slides { Count = OpenXml.Count(FileName, "Slides") } };
    }

    public class Presentation
    {
        public Slides Slides { get; internal set; }
        public PrintOptions PrintOptions { get; } = new PrintOptions();
        public void PrintOut(int From, int To, string PrintToFile, int Copies) { }
        public void Close() { }
        public void SaveAs(string FileName, PpSaveAsFileType FileFormat, MsoTriState EmbedTrueTypeFonts) { }
    }

    public class Slides
    {
        public int Count { get; internal set; }
    }

    public class PrintOptions
    {
        public MsoTriState PrintHiddenSlides { get; set; }
    }
}

namespace Microsoft.Office.Interop.Excel
{
    public enum XlFixedFormatType { xlTypePDF = 0 }

    public class Application
    {
        public bool Visible { get; set; }
        public bool DisplayAlerts { get; set; }
        public int Hwnd { get; }
        public Workbooks Workbooks { get; } = new Workbooks();
        public void Quit() { }
    }

    public class Workbooks
    {
        public Workbook Open(string Filename) => File.Exists(Filename) ? new Workbook() : throw new FileNotFoundException(Filename);
    }

    public class Workbook
    {
        public void PrintOut(object From, object To, object Copies, object Preview, object ActivePrinter) { }
        public void ExportAsFixedFormat(XlFixedFormatType Type, string Filename) { }
        public void Close(bool SaveChanges) { }
    }
}
