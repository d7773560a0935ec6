/*
 * Chooses a host printer for a print job and prints files on Windows. GetReadyPrinter turns the
 * job's paper, color and duplex codes into flags for GetPrinterFromMatch, which walks
 * Work.host.printers and returns a ready printer, a fallback printer, or an empty HostPrinter
 * whose use_null_status gives the reason no printer matched. PrintFile routes a file by its
 * extension: Office files go through COM automation, PDFs through one of four modes chosen by
 * Work.pdf_print_mode_raw, and images through a PrintDocument that fits the picture to the page.
 * State is shared through static Work fields, among them print_ranges, which two PDF modes read
 * and then clear, and wait times that block the calling thread after each job is sent. Helpers
 * read PDF page sizes, convert Office files to PDF, and query printers through WMI and the print
 * spooler.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Spire.Pdf;
using System.Threading;
using O2S.Components.PDFRender4NET;
using System.Drawing.Printing;
using System.Printing;
using System.Threading.Tasks;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Diagnostics;
using PrintUI;

namespace LanriZo
{
  public partial class WPrint
  { 
    /// <summary>
    /// Turns the job's codes into match flags. Only DMCOLOR_COLOR counts as color, and only
    /// DMDUP_VERTICAL counts as two-sided, so any other duplex value is matched as one-sided. A
    /// paper size other than A3 or A4 clears both paper flags, which makes GetPrinterFromMatch skip
    /// the paper check.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public static HostPrinter GetReadyPrinter(int dm_paper_size,int dm_color,int dm_duplex)
    {
      bool isA3=false;
      bool isA4=true;
      bool iscolor=false;
      bool istwoside=false;
      if(dm_color==(int)DMCOLOR.DMCOLOR_COLOR){
        iscolor=true;
      }
      if(dm_duplex==(int)DMDUP.DMDUP_VERTICAL){
        istwoside=true;
      }
      if(dm_paper_size==(int)DMPAPER.A3){
        isA3=true;
        isA4=false;
      }
      else if(dm_paper_size==(int)DMPAPER.A4){
        isA3=false;
        isA4=true;
      }
      else{
        isA3=false;
        isA4=false;
      }
      return GetPrinterFromMatch(iscolor,istwoside,isA3,isA4);
    }
    
    /// <summary>
    /// Walks Work.host.printers in order and returns the first eligible printer that has every
    /// requested capability and error code 0 or 1. A capable printer with code 1024, or with 128
    /// while Work.is_offline_print is 1, is kept as a fallback; a later one replaces an earlier
    /// one, so the last such printer wins. If neither exists, it returns noMatch, whose
    /// use_null_status stays 0 when host is null, when no printer was eligible, or when no
    /// rejection flag remains set.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public static HostPrinter GetPrinterFromMatch(bool iscolor,bool isTwoSide,bool isA3,bool isA4)
    {
      HostPrinter noMatch=new HostPrinter();
      noMatch.use_null_status=0;
      if(Work.host==null){
        Tool.Log("GetReadyPrinter","WPrint","GetPrinterFromMatch","host is null");
        return noMatch;
      }
      Tool.Log("GetReadyPrinter","WPrint","GetPrinterFromMatch","start");
      Tool.Log("GetReadyPrinter","WPrint","GetPrinterFromMatch","iscolor:"+iscolor+"|isTwoSide:"+isTwoSide+"|isA3:"+isA3+"|isA4:"+isA4);
      Tool.Log("GetReadyPrinter","WPrint","GetPrinterFromMatch","__printer.Count:"+Work.host.printers.Count);
      // Each rejection flag is set when a printer fails that check and cleared when a later
      // printer passes it, so at the end each flag reflects the last printer that reached that
      // check.
      bool isNoA3=false;
      bool isNoA4=false;
      bool isMonoOnly=false;
      bool isColorOnly=false;
      bool isDuplexOnly=false;
      bool isSingleOnly=false;
      // This turns true when at least one printer passed the availability and error-code gate.
      // It decides whether the rejection flags are reported at all.
      bool anyEligible=false;
      
      HostPrinter fallback=null;
      
      for(int i=0;i<Work.host.printers.Count;i++){
        // Looks up installed printers whose name equals this host printer's model string; a
        // non-empty list means the model is installed on this machine.
        List<string> localPrinters=AvailablePrinters(Work.host.printers[i].hostprinter_model);
        Tool.Log("GetReadyPrinter","WPrint","AvailablePrinters","Work.printers_local.Count:"+localPrinters.Count);
        // Eligibility gate: the model must be installed locally or offline printing must be on
        // (any nonzero is_offline_print). The error code must be 0, 1 or 1024, or 128 with
        // is_offline_print exactly 1. Printers that fail this gate set no rejection flags.
        if((localPrinters.Count>0||Work.is_offline_print!=0)&&(Work.host.printers[i].hostPrinterState.hostprinter_error_code==0||Work.host.printers[i].hostPrinterState.hostprinter_error_code==1||Work.host.printers[i].hostPrinterState.hostprinter_error_code==1024||(Work.host.printers[i].hostPrinterState.hostprinter_error_code==128&&Work.is_offline_print==1))){
          anyEligible=true;
          // The checks run in the order color, sides, paper. The first failure sets its flag and
          // moves to the next printer, so the later flags are not touched for that printer.
          if(iscolor==true){
            if(Work.host.printers[i].is_color==1){
              isMonoOnly=false;
            }
            else{
              isMonoOnly=true;
              Tool.Log("GetReadyPrinter","WPrint","GetPrinterFromMatch","iscolor==true,Work.host.printers_local[i].hostprinter_is_color !=1");
              continue;
            }
          }
          if(iscolor==false){
            if(Work.host.printers[i].is_white_black==1){
              isColorOnly=false;
            }
            else{
              isColorOnly=true;
              Tool.Log("GetReadyPrinter","WPrint","GetPrinterFromMatch","iscolor==false,Work.host.printers_local[i].hostprinter_is_color !=1");
              continue;
            }
          }
          
          if(isTwoSide==false){
            if(Work.host.printers[i].is_single==1){
              isDuplexOnly=false;
            }
            else{
              isDuplexOnly=true;
              Tool.Log("GetReadyPrinter","WPrint","GetPrinterFromMatch","isTwoSide==false,Work.host.printers_local[i].hostprinter_paper_type !=1");
              continue;
            }
          }
          if(isTwoSide==true){
            if(Work.host.printers[i].is_double==1){
              isSingleOnly=false;
            }
            else{
              isSingleOnly=true;
              Tool.Log("GetReadyPrinter","WPrint","GetPrinterFromMatch","isTwoSide==true,Work.host.printers_local[i].hostprinter_paper_type !=0");
              continue;
            }
          }
          if(isA3==true){
            if(Work.host.printers[i].is_a3==1){
              isNoA3=false;
            }
            else{
              isNoA3=true;
              Tool.Log("GetReadyPrinter","WPrint","GetPrinterFromMatch","isPageA3==true,Work.host.printers_local[i].hostprinter_paper_type !=8");
              continue;
            }
          }
          if(isA4==true){
            if(Work.host.printers[i].is_a4==1){
              isNoA4=false;
            }
            else{
              isNoA4=true;
              Tool.Log("GetReadyPrinter","WPrint","GetPrinterFromMatch","isPageA4==true,Work.host.printers_local[i].hostprinter_paper_type !=9");
              continue;
            }
          }
          
          // When neither A3 nor A4 was requested, the paper flags are cleared and the printer
          // goes on to the same readiness check as an A3 or A4 request.
          if(isA4==false&&isA3==false){
            isNoA3=false;
            isNoA4=false;
            Tool.Log("GetReadyPrinter","WPrint","GetPrinterFromMatch","isA4&&isA3==false");
          }
          {
            {
              Tool.Log("GetReadyPrinter","WPrint","GetPrinterFromMatch","Work.host.printers_local[i].hostPrinterState.hostprinter_state==131072,Work.self_printer_id:"+Work.host.printers[i].hostPrinterState.hostprinter_error_code.ToString());
              // Codes 0 and 1 return at once. Because the gate admits only 0, 1, 1024 and offline
              // 128, every other printer that reaches this point becomes the fallback.
              if(Work.host.printers[i].hostPrinterState.hostprinter_error_code==0||Work.host.printers[i].hostPrinterState.hostprinter_error_code==1){
                Tool.Log("GetReadyPrinter","WPrint","GetPrinterFromMatch",",ReadyPrinter success");
                return Work.host.printers[i];
              }
              else if(Work.host.printers[i].hostPrinterState.hostprinter_error_code==1024){
                fallback=Work.host.printers[i];
                Tool.Log("use_null","WPrint","GetPrinterFromMatch","match other task printer:"+Work.host.printers[i].hostPrinterState.hostprinter_id);
              }
              else if(Work.host.printers[i].hostPrinterState.hostprinter_error_code==128&&Work.is_offline_print==1){
                fallback=Work.host.printers[i];
                Tool.Log("use_null","WPrint","GetPrinterFromMatch","match other offline printer:"+Work.host.printers[i].hostPrinterState.hostprinter_id);
              }
            }
          }
        }
      }
      Tool.Log("GetReadyPrinter","WPrint","GetPrinterFromMatch",",ReadyPrinter success");
      // A fallback printer always beats any reported reason.
      if(fallback!=null)
        return fallback;
      // Later assignments overwrite earlier ones, so the precedence is A3 missing (2), then A4
      // missing (1), mono-only (4), color-only (3), single-only (6), duplex-only (5). Example: one
      // printer rejected for lacking color and a later one rejected for lacking A4 leave
      // isMonoOnly and isNoA4 set, which gives 1.
      if(anyEligible==true){
      if(isDuplexOnly)
        noMatch.use_null_status=5;
      if(isSingleOnly)
        noMatch.use_null_status=6;
      if(isColorOnly)
        noMatch.use_null_status=3;
      if(isMonoOnly)
        noMatch.use_null_status=4;
      if(isNoA4)
        noMatch.use_null_status=1;
      if(isNoA3)
        noMatch.use_null_status=2;
      }
      return noMatch;
    }
    /// <summary>
    /// Returns the first host printer whose model string equals printer_model exactly
    /// (case-sensitive), or null if none does; Work.host must already be set.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public static HostPrinter GetPrintersFromModel(string printer_model)
    {
      for(int i=0;i<Work.host.printers.Count;i++){
        if(Work.host.printers[i].hostprinter_model.Equals(printer_model)){
          return Work.host.printers[i];
        }
      }
      return null;
    }
    /// <summary>
    /// Stores the error code on the first host printer with this id and returns false when no id
    /// matches. The stored code then drives both the gate and the readiness check in
    /// GetPrinterFromMatch.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public static bool SetPrinterCode(int hostprinter_id,int hostprinter_error_code)
    {
      for(int i=0;i<Work.host.printers.Count;i++){
        if(Work.host.printers[i].hostprinter_id==hostprinter_id){
          Work.host.printers[i].hostPrinterState.hostprinter_error_code=hostprinter_error_code;
          return true;
        }
      }
      return false;
      
    }
    /// <summary>
    /// Returns 1 after a successful Word, Excel or PowerPoint conversion to target_path, and 0 when
    /// the converter reports failure. It returns 2 for every other extension, PDF and images
    /// included, meaning no conversion was made. The extension checks are case-sensitive, so
    /// ".DOCX" gets 2.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public static int SetOfficeToPdf(string file_ext,string source_path,string target_path)
    {
      if(file_ext.EndsWith(".doc")||file_ext.EndsWith(".docx"))
      {
        if(!OfficeToPdf.WordToPDF(source_path,target_path))
        {
          return 0;
        }
      }
      else if(file_ext.EndsWith(".xls")||file_ext.EndsWith(".xlsx"))
      {
        if(!OfficeToPdf.ExcelToPDF(source_path,target_path))
        {
          return 0;
        }
      }
      else if(file_ext.EndsWith(".ppt")||file_ext.EndsWith(".pptx"))
      {
        if(!OfficeToPdf.PowerPointToPDF(source_path,target_path))
        {
          return 0;
        }
      }
      else if(file_ext.EndsWith(".pdf")||file_ext.EndsWith(".jpg")||file_ext.EndsWith(".jpeg")||file_ext.EndsWith(".png"))
      {
        return 2;
      }
      else
      {
        return 2;
      }
      return 1;
    }
    /// <summary>
    /// Reports the pixel size of a rendered page and the page count. A path not ending in ".pdf"
    /// returns true with a size of zero. On failure it tries, in order, Spire at page index 1, then
    /// PDFRender4NET page 1, then iTextSharp's page 1 size; it returns false with zero size only if
    /// all of these fail.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public static bool GetPdfWidthHeight(string pdf_path,out int Width,out int Height,out int pages)
    {
      pages=0;
      try
      {
        if(!pdf_path.EndsWith(".pdf"))
        {
          Width=0;
          Height=0;
          return true;
        }
        PdfDocument pdf = new PdfDocument();
        pdf.LoadFromFile(pdf_path);
        pages=pdf.Pages.Count;
        // SaveAsImage(0) renders the first page, and the rendered image's size, not the PDF's page
        // box, becomes Width and Height.
        Image Pagebmp=pdf.SaveAsImage(0); 
        Width=Pagebmp.Width;
        Height=Pagebmp.Height;
        Pagebmp.Dispose();
        pdf.Close();
        return true;
      }
      catch(Exception ex)
      {
        Tool.Log(Work.logFile,"WPrint","ParsingPDF__0",ex.Message.ToString());
        try
        {
          PdfDocument pdf = new PdfDocument();
          pdf.LoadFromFile(pdf_path);
          pages=pdf.Pages.Count;
          // Under the same zero-based indexing, index 1 is the second page, so a one-page file has
          // no such page.
          Image Pagebmp=pdf.SaveAsImage(1); 
          Width=Pagebmp.Width;
          Height=Pagebmp.Height;
          Pagebmp.Dispose();
          pdf.Close();
          return true;
        }
        catch(Exception ex1)
        {
          Tool.Log(Work.logFile,"WPrint","ParsingPDF__1",ex1.Message.ToString());
          // Asks PDFRender4NET for page 1 alone. pages keeps the count set by a Spire attempt that
          // loaded the file before failing, or 0 if none did.
          System.Drawing.Bitmap Pagebmp=WPrint.ConvertPDF2Image(pdf_path,1,1);
          if(Pagebmp!=null)
          {
            Width=Pagebmp.Width;
            Height=Pagebmp.Height;
            return true;
          }
          else
          {
            try
            {
              // iTextSharp gives the page size in points without rendering it, so these numbers
              // are in a different unit from the rendered pixel sizes above.
              iTextSharp.text.pdf.PdfReader reader=new iTextSharp.text.pdf.PdfReader(pdf_path);
              iTextSharp.text.Rectangle Rect=reader.GetPageSize(1);
              Width=(int) Rect.Width;
              Height=(int)Rect.Height;
              pages=reader.NumberOfPages;
              reader.Close();
              return true;
            }
            catch(Exception ex2)
            {
              Tool.Log(Work.logFile,"WPrint","ParsingPDF_Error2_",ex2.Message.ToString());
            }
          }
        }
      }
      Width=0;
      Height=0;
      return false;
    }
    /// <summary>
    /// Renders pages startPageNum through endPageNum at a resolution of 56 and returns only the
    /// last one rendered. The range is clamped first: a start below 1 becomes 1, an end past the
    /// page count becomes the count, and a reversed range is swapped. Example: (0, 5) on a 3-page
    /// file renders pages 1 to 3 and returns page 3. An error is logged, and the method returns the
    /// bitmap rendered so far, or null.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public static System.Drawing.Bitmap ConvertPDF2Image(string pdfInputPath,int startPageNum,int endPageNum)
    {
      System.Drawing.Bitmap bmp=null;
      try
      {
        O2S.Components.PDFRender4NET.PDFFile pdfFile = O2S.Components.PDFRender4NET.PDFFile.Open(pdfInputPath);
        if(startPageNum<=0)
        {
          startPageNum=1;   
        }
        if(endPageNum>pdfFile.PageCount)
        {
          endPageNum=pdfFile.PageCount;   
        }
        if(startPageNum > endPageNum)
        {
          int tempPageNum=startPageNum;
          startPageNum=endPageNum;   
          endPageNum=tempPageNum;   
        }
        for (int i = startPageNum; i <= endPageNum; i++)
        {
          // PDFRender4NET pages are indexed from zero, so page number i is requested as i-1.
          bmp=pdfFile.GetPageImage(i-1,56.0);
        }
        pdfFile.Dispose();  
      }
      catch(Exception ex)
      {
        Tool.Log(Work.logFile,"WPrint","ConvertPDF2Image",ex.Message.ToString());
      }
      return bmp;
    }
    /// <summary>
    /// Applies the color setting only when the printer reports SupportsColor, and returns true in
    /// either case.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public static bool SetPrintColor(string printername,bool color,Duplex duplex)
    {
      PrintDocument doc=new PrintDocument();
      doc.PrinterSettings.PrinterName=printername;
      bool isSupports=doc.PrinterSettings.SupportsColor;
      if(isSupports)
      {
        doc.DefaultPageSettings.Color=color;
        doc.PrinterSettings.DefaultPageSettings.Color=color;
      }
      doc.Dispose();
      return true;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public static bool SetPrintColor(string printername,bool color)
    {
      PrintDocument doc=new PrintDocument();
      doc.PrinterSettings.PrinterName=printername;
      bool isSupports=doc.PrinterSettings.SupportsColor;
      if(isSupports)
      {
        doc.DefaultPageSettings.Color=color;
        doc.PrinterSettings.DefaultPageSettings.Color=color;
      }
      doc.Dispose();
      return true;
    }
    /// <summary>
    /// Returns the RawKind of the first paper size whose name equals type exactly. With no match it
    /// returns the number of sizes minus one, for example 4 when the printer lists five sizes and
    /// -1 when it lists none. Each paper name is written to the console during the scan.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private int GetPrinterPaperSize(string printerDevice,String type)
    {
      int pI = -1;
      PrintDocument pD = new PrintDocument();
      pD.DefaultPageSettings.PrinterSettings.PrinterName = printerDevice;

      PaperSize sz = new PaperSize();
      foreach (PaperSize pkSize in pD.PrinterSettings.PaperSizes)
      {
        pI++;
        Console.WriteLine(pkSize.PaperName);
        if (pkSize.PaperName.Equals(type))
        {
          return pkSize.RawKind;
        }
      }
      return pI;
    }
    /// <summary>
    /// Makes printerDevice the system default printer first, then applies color, duplex, paper
    /// size, orientation and copies through PrinterSetting, together with
    /// Work.fixed_paper_size_length and fixed_paper_size_width cast to short.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public static void SetPrinterBCSDA3A4(string printerDevice,short color,short duplex,short paperSize,short orientation,short copies)
    {
      PrinterSetting ps=new PrinterSetting();
      ps.MySetDefaultPrinter(printerDevice); 
      if(duplex==4)
      {
        ps.MyChangePrinterSetting(printerDevice, color, duplex, paperSize, orientation, copies,(short)Work.fixed_paper_size_length,(short)Work.fixed_paper_size_width);
      }
      else
      {
        ps.MyChangePrinterSetting(printerDevice, color, duplex, paperSize, orientation, copies,(short)Work.fixed_paper_size_length,(short)Work.fixed_paper_size_width);
      }
    }
    
    /// <summary>
    /// Records printerName in Work.default_printer, then routes the file by its lowercased
    /// extension to the Word, Excel, PowerPoint, PDF or image printer. Any other extension returns
    /// false without printing.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public static bool PrintFile(string printerName,string printerFile)
    {
      Tool.Log(Work.logFile,"WPrint","Print-file",printerFile==null?"":printerFile);
      Work.default_printer=printerName;
      bool result=false;
      if(printerFile.ToLower().EndsWith(".doc")||printerFile.ToLower().EndsWith(".docx"))
      {
        result=PrintWord(printerName,printerFile);
      }
      else if(printerFile.ToLower().EndsWith(".xls")||printerFile.ToLower().EndsWith(".xlsx"))
      {
        result=PrintExcel(printerName,printerFile);
      }
      else if(printerFile.ToLower().EndsWith(".ppt")||printerFile.ToLower().EndsWith(".pptx"))
      {
        result=PrintPpt(printerName,printerFile);
      }
      else if(printerFile.ToLower().EndsWith(".pdf"))
      {
        result=PrintPdf(printerName,printerFile);
      }
      else if(printerFile.ToLower().EndsWith(".jpg")||printerFile.ToLower().EndsWith(".jpeg")||printerFile.ToLower().EndsWith(".png"))
      {
        result=PrintPhoto(printerName,printerFile);
      }
      return result;
    }
    /// <summary>
    /// Starts a hidden Word instance by its COM CLSID with alerts turned off, opens the file
    /// read-only and invisible, prints it to printername, and quits without saving.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private static bool PrintWord(string printername,string filename)
    {
      try
      {
        object Nothing = System.Reflection.Missing.Value;
        Microsoft.Office.Interop.Word._Application wordApp;
        wordApp=(Microsoft.Office.Interop.Word.Application) System.Activator.CreateInstance(System.Type.GetTypeFromCLSID(new Guid("{000209FF-0000-0000-C000-000000000046}"))); 
        wordApp.Visible=false;
        wordApp.DisplayAlerts=Microsoft.Office.Interop.Word.WdAlertLevel.wdAlertsNone;
        object readOnly =true;
        object visible = false;
        object saveoption=Microsoft.Office.Interop.Word.WdSaveOptions.wdDoNotSaveChanges;
        
        object filename_=filename;
        Microsoft.Office.Interop.Word._Document myWordDoc = wordApp.Documents.Open(ref filename_,ref Nothing, ref readOnly, ref visible,ref
        Nothing,ref Nothing,ref Nothing,ref Nothing,ref Nothing,ref Nothing,ref Nothing,
        ref Nothing,ref Nothing,ref Nothing,ref Nothing,ref Nothing);
        
        myWordDoc.ComputeStatistics(Microsoft.Office.Interop.Word.WdStatistic.wdStatisticPages, ref Nothing);
        // PrintOut uses Word's active printer, so ActivePrinter has to be set before it.
        wordApp.ActivePrinter=printername;
        // Background set to false makes PrintOut return only after Word has spooled the job, so
        // the Close and Quit calls below do not cut printing short.
        object background=false;myWordDoc.PrintOut(
        ref background,ref visible,
        ref Nothing,
        ref Nothing,ref Nothing,ref Nothing,ref Nothing,
        ref Nothing,ref Nothing,ref Nothing,ref Nothing,
        ref Nothing,ref Nothing,ref Nothing,ref Nothing,
        ref Nothing,ref Nothing,ref Nothing);
        
        if (myWordDoc != null)
        {
          myWordDoc.Close(ref saveoption, ref Nothing, ref Nothing);
        }
        if (wordApp!=null)
        {
          wordApp.Quit(ref saveoption, ref Nothing, ref Nothing);
        }
        myWordDoc = null;
        wordApp = null;
        return true;
      }
      catch(Exception ex)
      {
        Tool.Log(Work.logFile,"WPrint","PrintWord_Error",ex.Message.ToString());
      }
      return false;
    }

    /// <summary>
    /// Prints the workbook once on the named printer; Excel is created by its COM CLSID like Word
    /// and is quit afterwards, also on failure.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private static bool PrintExcel(string printername,string filename)
    {
      Microsoft.Office.Interop.Excel.Application excelApp=null;
      Microsoft.Office.Interop.Excel.Workbook workbook=null;
      try{
        excelApp=(Microsoft.Office.Interop.Excel.Application) System.Activator.CreateInstance(System.Type.GetTypeFromCLSID(new Guid("{00024500-0000-0000-C000-000000000046}")));
        excelApp.Visible=false;
        excelApp.DisplayAlerts=false;
        workbook=excelApp.Workbooks.Open(filename);
        // The arguments are From, To, Copies, Preview and ActivePrinter: all pages, one copy, no
        // preview, on printername.
        workbook.PrintOut(Type.Missing,Type.Missing,1,false,printername);
        workbook.Close(false);
        excelApp.Quit();
        System.GC.Collect();
        return true;
      }
      catch(Exception ex){
        Tool.Log(Work.logFile,"WPrint","PrintExcel_Error",ex.Message.ToString());
        if (workbook != null) workbook.Close(false);
        if (excelApp != null) excelApp.Quit();
        System.GC.Collect();
      }
      return false;
    }

    /// <summary>
    /// Starts PowerPoint by its COM CLSID, opens the presentation, prints slides 1 through the last
    /// with hidden slides included, and quits. On failure, whatever was opened is closed and
    /// PowerPoint is quit.
    /// </summary>
    public static bool PrintPpt(string printername,string filename)
    {
      Microsoft.Office.Interop.PowerPoint.Application ppApplication =null;
      Microsoft.Office.Interop.PowerPoint.Presentation ppPresentation =null;
      
      try{
      ppApplication =(Microsoft.Office.Interop.PowerPoint.Application) System.Activator.CreateInstance(System.Type.GetTypeFromCLSID(new Guid("{91493440-5A91-11CF-8700-00AA0060263B}"))); 
      // The three msoFalse values are ReadOnly, Untitled and WithWindow, so the file opens
      // editable and without a window.
      ppPresentation= ppApplication.Presentations.Open(filename,                                                                               Microsoft.Office.Core.MsoTriState.msoFalse,Microsoft.Office.Core.MsoTriState.msoFalse,Microsoft.Office.Core.MsoTriState.msoFalse);
      
      
      int slidesCount = ppPresentation.Slides.Count;
      ppPresentation.PrintOptions.PrintHiddenSlides=Microsoft.Office.Core.MsoTriState.msoTrue;
      ppPresentation.PrintOut(
        1,
        slidesCount,
        "",//FilePath      
        0);  
        
        if (ppPresentation != null) ppPresentation.Close();   
        if (ppApplication != null) ppApplication.Quit();
        System.GC.Collect();
        return true;
      }
      catch(Exception ex){
        Tool.Log(Work.logFile,"WPrint","PrintPpt_Error",ex.Message.ToString());
        if (ppPresentation != null) ppPresentation.Close();   
        if (ppApplication != null) ppApplication.Quit();
        System.GC.Collect();
      }
      return false;
    }
    
    /// <summary>
    /// Prints a PDF by one of four paths chosen by Work.pdf_print_mode_raw: 1 sends the raw file to
    /// the spooler, 2 uses Adobe Reader or the shell Print verb, 3 uses Spire.Pdf with an optional
    /// page range, and any other value uses PDFRender4NET. Each path then blocks for pdf_wait_time
    /// plus 1000 ms per pdf_wait_pages, so 2000 and 5 give a 7-second wait. Any exception is
    /// logged, clears print_ranges, and returns false.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private static bool PrintPdf(string printername,string filename)
    {
      try{
        if(Work.pdf_print_mode_raw==1){
          RawPrinterHelper.SendFileToPrinter(printername,filename);
          Thread.Sleep(Work.pdf_wait_time+1000*Work.pdf_wait_pages);
          return true;
        }
        else if(Work.pdf_print_mode_raw==2){
          // A running AcroRd32 process is killed first, so the reader started below is a new
          // instance.
          Work.KillProcess("AcroRd32");
          Process myProcess = new Process();
          ProcessStartInfo psi = new ProcessStartInfo();
          psi.CreateNoWindow = true;
          psi.WindowStyle = ProcessWindowStyle.Hidden;
          // With is_pdf_c at 0, the shell runs the Print verb registered for the file. Otherwise
          // AcroRd32.exe is started directly with /n /h /p and no printer name, from the 32-bit
          // Program Files path, or from the other Program Files path if that file is missing.
          if(Work.is_pdf_c==0){
            psi.UseShellExecute = true;
            psi.FileName = filename;//(文件名,确保在指定目录有该文件)
            psi.Verb = "Print";
            psi.Arguments = "/p /h "+filename+" \""+printername+"\"";
          }
          else{
            psi.UseShellExecute = false;
            psi.FileName=@"C:\\Program Files (x86)\\Adobe\\Acrobat Reader DC\\Reader\\AcroRd32.exe";  
            if(!(File.Exists(psi.FileName))){
              psi.FileName=@"C:\\Program Files\\Adobe\\Acrobat Reader DC\\Reader\\AcroRd32.exe";  
            }
            psi.Arguments=@" /n /h /p """+filename+"\"";  
          }
          myProcess.StartInfo = psi;
          myProcess.Start();
          Thread.Sleep(Work.pdf_wait_time+1000*Work.pdf_wait_pages);
          return true;
        }
        else if(Work.pdf_print_mode_raw==3){
          PdfDocument pdf = new PdfDocument();
          pdf.LoadFromFile(filename);
          pdf.PrintSettings.PrinterName=printername;
          // documentName is the part after the last backslash; a path without a backslash keeps
          // the whole filename because LastIndexOf returns -1.
          string documentName=filename.Substring(filename.LastIndexOf(@"\")+1);
          pdf.PrintSettings.DocumentName=documentName;
          // print_ranges must have the form "first-last", so "2-5" prints pages 2 to 5. "3" or
          // "1-2-3" does not split into exactly two parts, so it is logged, cleared, and the
          // method returns false without printing.
          if(!Work.print_ranges.Equals("")){
            String[] separator = new String[]{"-"};  
            string[] rangeParts = Work.print_ranges.Split(separator, StringSplitOptions.None);
            if(rangeParts.Length==2){
              // A non-numeric part makes int.Parse throw, which is caught below as a print error;
              // the catch clears print_ranges as well.
              pdf.PrintSettings.SelectPageRange(int.Parse(rangeParts[0]),int.Parse(rangeParts[1]));  
            }
            else{
              Tool.Log(Work.logFile,"WPrint","PrintPdf_Error",@"print_ranges format err:"+Work.print_ranges);  
              Work.print_ranges="";
              pdf.Close();
              return false;
            }
          }
          pdf.Print();
          pdf.Close();
          Thread.Sleep(Work.pdf_wait_time+1000*Work.pdf_wait_pages);
          Work.print_ranges="";
          return true;
        }
        else{
         O2S.Components.PDFRender4NET.PDFFile pdfFile;
         //创建一个文档
         pdfFile = O2S.Components.PDFRender4NET.PDFFile.Open(filename);
         //创建PrinterName
         PrinterSettings ps = new PrinterSettings();
         
         PrintDocument doc = new PrintDocument();
         string  documentName=filename.Substring(filename.LastIndexOf(@"\")+1);
         // PrintFileName carries only the document name, and PrintToFile set to false keeps the
         // output going to the printer.
         ps.PrintFileName=documentName;
         ps.PrinterName= printername;
         ps.PrintToFile=false;
         //创建设置项
         O2S.Components.PDFRender4NET.Printing.PDFPrintSettings printSettings = new O2S.Components.PDFRender4NET.Printing.PDFPrintSettings(ps);
         // ActualSize prints each page at its own size, with no fit-to-paper scaling.
         printSettings.PageScaling = O2S.Components.PDFRender4NET.Printing.PageScaling.ActualSize;
         printSettings.PrinterSettings.Collate=true;
         // The range string is passed to PDFRender4NET as it is, without parsing.
         if(!Work.print_ranges.Equals("")){
            printSettings.PrintRanges=Work.print_ranges;  
         }
         //开始打印
         pdfFile.Print(printSettings);
         pdfFile.Dispose();
         Thread.Sleep(Work.pdf_wait_time+1000*Work.pdf_wait_pages);
         // A failure here, as in mode 3, clears print_ranges in the catch below.
         Work.print_ranges="";
         
         return true;
        }
      }
      catch(Exception ex)
      {
        Tool.Log(Work.logFile,"WPrint","PrintPdf_Error",ex.Message.ToString());  
        Work.print_ranges="";
      }
      return false;
    }
    
    /// <summary>
    /// Prints one image in landscape on printername. When both fixed paper dimensions are positive,
    /// the first paper size whose Height and Width equal them is chosen; otherwise the printer's
    /// default size stays. The call then blocks for pdf_wait_time plus 2000 ms per copy in
    /// Work.order.upload.dm_copies.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private static bool PrintPhoto(string printername,string filename)
    {
      try{
        PrintDocument pd=new PrintDocument();
        pd.DefaultPageSettings.PrinterSettings.PrinterName=printername;
        
        foreach (PaperSize pkSize in pd.PrinterSettings.PaperSizes)
        {
          if(Work.fixed_paper_size_length>0&&Work.fixed_paper_size_width>0)
          {
            Tool.Log("checkpapersize","WPrint","PrintPhoto",pkSize.PaperName+":"+pkSize.Height+":"+pkSize.Width);
            // The length is compared with Height and the width with Width, both in the PaperSize
            // unit of hundredths of an inch.
            if(Work.fixed_paper_size_length==pkSize.Height && Work.fixed_paper_size_width==pkSize.Width)
            {
              pd.DefaultPageSettings.PaperSize=pkSize;

              break;
            }
          }
        }
        
        pd.DefaultPageSettings.Landscape = true;

        // The handler never sets HasMorePages, so each Print call produces a single page.
        pd.PrintPage+=new PrintPageEventHandler(delegate(object s, PrintPageEventArgs args)
        {
          Image pagebmp=Image.FromFile(filename);
          
          // For an image with a positive width, the source is released, a JPEG copy at quality 95
          // with the same pixel size is written beside it as filename plus "_cpy.jpg", and that
          // copy is printed.
          if(pagebmp.Width>0)
          {
            pagebmp.Dispose();
            GetPicThumbnail(filename,filename+"_cpy.jpg",0,0,95);
            pagebmp=Image.FromFile(filename+"_cpy.jpg");
          }
          else if(pagebmp.Height>2000)
          {
            GetPicThumbnail(filename,filename+"_cpy.jpg",0,0,95);
            pagebmp=Image.FromFile(filename+"_cpy.jpg");
          }
          
          Rectangle Bounds=args.PageBounds;
          int origin_width=pagebmp.Width;
          int origin_height=pagebmp.Height;
          bool is_rotate=false;
          // A portrait image is turned 90 degrees so that, like the landscape page, it is wider
          // than it is tall.
          if(pagebmp.Width<pagebmp.Height)
          {
            pagebmp.RotateFlip(RotateFlipType.Rotate90FlipNone);
            is_rotate=true;
          }
          
          if(pagebmp.Width>=pagebmp.Height)//如果图片是横着的  
          {
            // Fits the image inside PageBounds, keeping its aspect ratio and centering it on the
            // axis with spare room. Example: a 3000x2000 image on an 1100x850 page has a ratio of
            // 1.5, above 1.29, so the height becomes 2000/3000*1100 = 733 and the top offset
            // (850-733)/2 = 58, giving (0, 58, 1100, 733).
            if((double)pagebmp.Width/pagebmp.Height<=(double)Bounds.Width/Bounds.Height)
            {
              int new_width=(int)((double)pagebmp.Width/pagebmp.Height*Bounds.Height);
              int left_space=(Bounds.Width-new_width)/2;
              Bounds.X=left_space;
              Bounds.Y=0;
              Bounds.Width=new_width;
            }
            else
            {
              int new_height=(int)((double)pagebmp.Height/pagebmp.Width*Bounds.Width);
              int top_space=(Bounds.Height-new_height)/2;
              Bounds.X=0;
              Bounds.Y=top_space;
              Bounds.Height=new_height;
            }
          }
          // Every path shrinks the box by 30: the height when the image was rotated, otherwise the
          // width, so the 3000x2000 example ends up 1070 wide.
          if(origin_width > origin_height)
          {
            if(is_rotate)
            {
              Bounds.Height=Bounds.Height-30;
            }
            else
            {
              Bounds.Width=Bounds.Width-30;
            }
          }
          else
          {
            if(is_rotate)
            {
              Bounds.Height=Bounds.Height-30;
            }
            else
            {
              Bounds.Width=Bounds.Width-30;
            }
          }
          // DrawImage stretches the image into Bounds, so the 30-unit cut slightly squeezes the
          // picture along that axis.
          args.Graphics.DrawImage(pagebmp,Bounds);  
          pagebmp.Dispose();
        });
        string documentName=filename.Substring(filename.LastIndexOf(@"\")+1);
        pd.DocumentName=documentName;
        pd.DefaultPageSettings.PrinterSettings.PrintFileName=documentName;
        pd.Print();
        Thread.Sleep(Work.pdf_wait_time+2000*Work.order.upload.dm_copies);
        return true;  
      }
      catch(Exception ex)
      {
        Tool.Log(Work.logFile,"WPrint","PrintPhoto_Error",ex.Message.ToString());  
      }
      return false;
    }

    /// <summary>
    /// Runs work on dedicated background threads or a timer and reports completion through Task
    /// objects built on TaskCompletionSource.
    /// </summary>
    private class TaskEx
    {
      /// <summary>
      /// Each call starts a new background thread, which does not keep the process alive. The task
      /// completes with null on success or faults with the action's exception.
      /// </summary>
      public static Task Run(Action action)
      {
        TaskCompletionSource<object> tcs = new TaskCompletionSource<object>();
        Thread thread = new Thread(new ThreadStart(delegate
        {
          try
          {
            action();
            tcs.SetResult(null);
          }
          catch (Exception asyncVoidException)
          {
            tcs.SetException(asyncVoidException);
          }
        }));
        thread.IsBackground = true;
        thread.Start();
        return tcs.Task;
      }

      /// <summary>
      /// Like Run above, but the task's result is the function's return value.
      /// </summary>
      public static Task<TResult> Run<TResult>(Func<TResult> function)
      {
        TaskCompletionSource<TResult> tcs = new TaskCompletionSource<TResult>();
        Thread thread = new Thread(new ThreadStart(delegate
        {
          try
          {
            tcs.SetResult(function());
          }
          catch (Exception asyncVoidException)
          {
            tcs.SetException(asyncVoidException);
          }
        }));
        thread.IsBackground = true;
        thread.Start();
        return tcs.Task;
      }

      /// <summary>
      /// A one-shot timer (AutoReset false) completes the task after the delay and disposes itself
      /// in its Elapsed handler.
      /// </summary>
      public static Task Delay(int milliseconds)
      {
        var tcs = new TaskCompletionSource<object>();
        var timer = new System.Timers.Timer(milliseconds) { AutoReset = false };
        timer.Elapsed += delegate { timer.Dispose(); tcs.SetResult(null); };
        timer.Start();
        return tcs.Task;
      }
    }

    /// <summary>
    /// dHeight and dWidth are overwritten with the source size, so the output always keeps the
    /// original dimensions. Only the encoding changes: JPEG at the given quality, where 0 to 100 is
    /// expected. The source is drawn at full size over a WhiteSmoke background, so transparent
    /// areas come out light grey.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static bool GetPicThumbnail(string sFile, String dFile, int dHeight, int dWidth, int quality)
    {
      //待压缩的图片
      Image iSource = Image.FromFile(sFile);
      //保存格式
      ImageFormat tFormat = iSource.RawFormat;

      Size newSize = new Size(iSource.Width, iSource.Height);
      int x = newSize.Width;
      int y = newSize.Height;
      dWidth = newSize.Width;
      dHeight = newSize.Height;   
      //缩略图对象
      //创建指定宽度的Image对象(位图，宽，高)
      Bitmap ob;
      ob = new Bitmap(dWidth, dHeight);

      Graphics g;
      g = Graphics.FromImage(ob);
      g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
      g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
      g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
      g.Clear(Color.WhiteSmoke);
      // x and y equal dWidth and dHeight, so the offset (dWidth - x)/2 is 0 and the picture fills
      // the new bitmap exactly.
      g.DrawImage(iSource, new Rectangle((dWidth - x) / 2, (dHeight - y) / 2, x, y), 0, 0, iSource.Width,iSource.Height, GraphicsUnit.Pixel);
      g.Dispose();

      //把当前图像用指定格式保存到指定路径  
      //以下可以保存不同压缩比的缩略图

      //创建一个参数对象数组
      EncoderParameters ep = new EncoderParameters();

      //创建一个长整型数组,传入要压缩的质量（0-100的值）。
      long[] qy = new long[1];
      qy[0] = quality;

      //创建一个质量参数对象
      EncoderParameter eParam = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, qy);
      //把EncoderParameter对象赋给质量数组
      ep.Param[0] = eParam;

      try
      {
        //获得包含有关内置图像编码解码器的信息的ImageCodecInfo 对象。
        ImageCodecInfo[] arrayICI = ImageCodecInfo.GetImageEncoders();
        ImageCodecInfo jpegICIinfo = null;
        // The first encoder whose FormatDescription is "JPEG" is used with the quality parameter.
        // If none is found, the bitmap is saved in the source's own format without a quality
        // setting.
        for (int x1 = 0; x1 < arrayICI.Length; x1++)
        {
          if (arrayICI[x1].FormatDescription.Equals("JPEG"))
          {
            jpegICIinfo = arrayICI[x1];
            break;
          }
        }
        if (jpegICIinfo != null)
        {
          //以JPG格式保存缩略图
          ob.Save(dFile, jpegICIinfo, ep);
        }
        else
        {
          ob.Save(dFile, tFormat);
        }


        return true;
      }
      catch
      {
        return false;
      }
      finally
      {
        // The source and output images are disposed on every path through the try. A failure in
        // Image.FromFile at the top throws out of the method before this point.
        iSource.Dispose();
        ob.Dispose();
      }
    }
    


    // 获取启动计算机所有打印机的信息 返回对应关键字段（FriendName printername）的字符串
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public static List<string> AvailablePrinters(string printer_name)
    {
        List<string> list=new List<string>();  
        try{

            System.Management.ManagementScope scope = new System.Management.ManagementScope(System.Management.ManagementPath.DefaultPath);
            scope.Connect();
            System.Management.SelectQuery selQuery = new System.Management.SelectQuery();
            selQuery.QueryString = "select * from Win32_Printer";

            System.Management.ManagementObjectSearcher searcher = new System.Management.ManagementObjectSearcher(scope, selQuery);
            System.Management.ManagementObjectCollection searchCollection = searcher.Get();
            foreach (System.Management.ManagementObject mo in searchCollection)
            {
              if(printer_name.Equals("")){
                list.Add(mo["Name"].ToString());
              }
              else{
                if(printer_name.Equals(mo["Name"].ToString())){
                  list.Add(mo["Name"].ToString());
                }
              }
            }
            searcher.Dispose();
            searcher=null;
            scope=null;
          }
          catch(Exception ex)
          {
            Tool.Log(Work.logFile,"Work","AvailablePrinters",ex.Message.ToString());  
          }
          GC.Collect();//垃圾回收
          return list; 
    }

    //获取打印机状态
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public static PrintQueue GetPrintQueue(string PrinterDevice)
    {
      PrintServer printServer =null;
      try
      {
            try{
              printServer = new PrintServer();
            }
            catch(Exception ex){
              return null;
            }
            PrintQueueCollection QueueCollection = printServer.GetPrintQueues();
            string plist="";
            foreach(PrintQueue pq in QueueCollection)
            {
                if (PrinterDevice.Equals(pq.Name))
                {
                    pq.Refresh();
                    plist+="Name:"+pq.Name;
                    plist+="|isOffline:"+pq.IsOffline+"|";
                    plist+="isInError:"+pq.IsInError+"|";
                    plist+="isTonerLow:"+pq.IsTonerLow+"|";
                    plist+="status_text:"+pq.QueueStatus;
                    printServer.Dispose();
                    return pq;
                }
            }
      }
      catch (Exception ex)
      {
        Tool.Log(Work.logFile,"WPrint","GetPrintQueue",ex.Message.ToString());  
      }
      if(printServer!=null)
      {
        printServer.Dispose();
      }
      return null;
    }
    
    /// <summary>
    /// Maps the queue status to display text. PrintQueueStatus is a flags enum and each case
    /// matches one exact value, so a combination such as PaperOut with Error gives an empty string.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public static string GetQueueStatus(PrintQueue pq)
    {
      string status="";
      bool isError=false;
      switch (pq.QueueStatus)
      {
           case PrintQueueStatus.Busy:
               status = "打印机忙";
               isError = true;
               break;
           case PrintQueueStatus.DoorOpen:
               status ="打印机门开";
               isError = true;
               break;
           case PrintQueueStatus.Error:
               status="打印机错误";
               isError = true;
               break;
           case PrintQueueStatus.IOActive:
               status = "IO ACTIVE";
               isError = true;
               break;
           case PrintQueueStatus.Initializing:
               status = "打印机正在初始化";
               isError = true;
               break;
           case PrintQueueStatus.ManualFeed:
               status = "手动放入纸";
               isError = true;
               break;
           case PrintQueueStatus.NoToner:
               status = "读取打印机状态出错，没有墨粉";
               isError = true;
               break;
           case PrintQueueStatus.None:
               status = "none";
               isError = true;
               break;
           case PrintQueueStatus.NotAvailable:
               status = "不可用";
               isError = true;
               break;
           case PrintQueueStatus.Offline:
               status = "脱机";
               isError = true;
               break;
           case PrintQueueStatus.OutOfMemory:
               status = "内存溢出";
               isError = true;
               break;
           case PrintQueueStatus.OutputBinFull:
               status = "输出套盒满";
               isError = true;
               break;
           case PrintQueueStatus.PagePunt:
               status = "打印机不能打印当前页";
               isError = true;
               break;
           case PrintQueueStatus.PaperJam:
               status = "纸张卡塞";
               isError = true;
               break;
           case PrintQueueStatus.PaperOut:
               status = "没纸";
               isError = true;
               break;
           case PrintQueueStatus.PaperProblem:
               status = "纸张有问题检查是不是卡纸";
               isError = true;
               break;
           case PrintQueueStatus.Paused:
               status = "暂停";
               isError = true;
               break;
           case PrintQueueStatus.PendingDeletion:
               status = "等待删除";
               isError = true;
               break;
           case PrintQueueStatus.PowerSave:
               status = "电源保护";
               isError = true;
               break;
           case PrintQueueStatus.Printing:
               status = "正在打印";
               isError = true;
               break;
           case PrintQueueStatus.Processing:
               status = "处理中";
               isError = true;
               break;
           case PrintQueueStatus.ServerUnknown:
               status = "服务器未知";
               isError = true;
               break;
           case PrintQueueStatus.TonerLow:
               status = "墨粉低";
               isError = true;
               break;
           case PrintQueueStatus.UserIntervention:
               status = "请求用户处理，请检查连接，纸张，内存";
               isError = true;
               break;
           case PrintQueueStatus.Waiting:
               status = "等待";
               isError = true;
               break;
           case PrintQueueStatus.WarmingUp:
               status = "暖机中";
               isError = true;
               break;
      }
      return status;
    }
    //获取打印机当前状态 
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public static string GetPrinterStatus(int intValue)
    {
        string strStatus = string.Empty;
        switch (intValue)
        {
            case 0: strStatus = "未知"; break;
            case 512: strStatus = "忙"; break;
            case 4194304: strStatus = "门打开"; break;
            case 2: strStatus = "错误"; break;
            case 32768: strStatus = "正在初始化"; break;
            case 256: strStatus = "I/O活动"; break;
            case 32: strStatus = "需要手动进纸"; break;
            case 262144: strStatus = "需要墨粉"; break;
            case 4096: strStatus = "不可用"; break;
            case 128: strStatus = "脱机"; break;
            case 2097152: strStatus = "内存不足"; break;
            case 2048: strStatus = "输出盒已满"; break;
            case 524288: strStatus = "页面错误"; break;
            case 8: strStatus = "卡纸"; break;
            case 16: strStatus = "缺纸"; break;
            case 64: strStatus = "纸张问题"; break;
            case 1: strStatus = "暂停"; break;
            case 4: strStatus = "挂起删除"; break;
            case 1024: strStatus = "正在打印"; break;
            case 16384: strStatus = "正在处理"; break;
            case 131072: strStatus = "墨粉不足"; break;
            case 1048576: strStatus = "需要用户处理"; break;
            case 8192: strStatus = "等待"; break;
            case 65536: strStatus = "正在预热"; break;
            default: strStatus = "其他"; break;
        }

        return strStatus;
    }
  }
}
