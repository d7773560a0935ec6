using System;
using Microsoft.Office.Core;
using Word = Microsoft.Office.Interop.Word;
using Excel = Microsoft.Office.Interop.Excel;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;

namespace LanriZo
{
    /// <summary>
    /// 用 Office 把 Word、Excel、PowerPoint 文件另存为 PDF，成功返回 true
    /// </summary>
    public class OfficeToPdf
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool WordToPDF(string sourcePath, string targetPath)
        {
            Word._Application application = null;
            Word._Document document = null;
            object missing = System.Reflection.Missing.Value;
            object saveOption = Word.WdSaveOptions.wdDoNotSaveChanges;
            try
            {
                application = new Word.Application();
                application.Visible = false;
                application.DisplayAlerts = Word.WdAlertLevel.wdAlertsNone;
                object fileName = sourcePath;
                object readOnly = true;
                object visible = false;
                document = application.Documents.Open(ref fileName, ref missing, ref readOnly, ref visible, ref missing, ref missing, ref missing, ref missing,
                    ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
                document.ExportAsFixedFormat(targetPath, Word.WdExportFormat.wdExportFormatPDF);
                return true;
            }
            catch (Exception ex)
            {
                Tool.Log(Work.logFile, "OfficeToPdf", "WordToPDF", ex.Message);
                return false;
            }
            finally
            {
                if (document != null)
                {
                    document.Close(ref saveOption, ref missing, ref missing);
                }
                if (application != null)
                {
                    application.Quit(ref saveOption, ref missing, ref missing);
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool ExcelToPDF(string sourcePath, string targetPath)
        {
            Excel.Application application = null;
            Excel.Workbook workbook = null;
            try
            {
                application = new Excel.Application();
                application.Visible = false;
                application.DisplayAlerts = false;
                workbook = application.Workbooks.Open(sourcePath);
                workbook.ExportAsFixedFormat(Excel.XlFixedFormatType.xlTypePDF, targetPath);
                return true;
            }
            catch (Exception ex)
            {
                Tool.Log(Work.logFile, "OfficeToPdf", "ExcelToPDF", ex.Message);
                return false;
            }
            finally
            {
                if (workbook != null)
                {
                    workbook.Close(false);
                }
                if (application != null)
                {
                    application.Quit();
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool PowerPointToPDF(string sourcePath, string targetPath)
        {
            PowerPoint.Application application = null;
            PowerPoint.Presentation presentation = null;
            try
            {
                application = new PowerPoint.Application();
                presentation = application.Presentations.Open(sourcePath, MsoTriState.msoTrue, MsoTriState.msoFalse, MsoTriState.msoFalse);
                presentation.SaveAs(targetPath, PowerPoint.PpSaveAsFileType.ppSaveAsPDF, MsoTriState.msoTrue);
                return true;
            }
            catch (Exception ex)
            {
                Tool.Log(Work.logFile, "OfficeToPdf", "PowerPointToPDF", ex.Message);
                return false;
            }
            finally
            {
                if (presentation != null)
                {
                    presentation.Close();
                }
                if (application != null)
                {
                    application.Quit();
                }
            }
        }
    }
}
