using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using LanriZo;
using Xunit;

// LanriZo's own classes that the windows call: Json on the server's shapes, Tool's INI, Work.KillExe and AutoStart, WPrint's
// PDF reading, printer choice and printing, PrinterCommunicate with a printer on the network.
public class LanriZoTests
{
    [Fact]
    public void FieldValueAnswersTextAndEmptyForMissingOrUnparsable()
    {
        Assert.Equal("200", Json.GetFieldValue("code", "{\"code\":200,\"msg\":\"ok\"}"));
        Assert.Equal("ok", Json.GetFieldValue("msg", "{\"code\":200,\"msg\":\"ok\"}"));
        Assert.Equal("", Json.GetFieldValue("status", "{\"code\":200}"));
        Assert.Equal("", Json.GetFieldValue("code", "<html>502</html>"));
        Assert.Equal("", Json.GetFieldValue("code", null));
    }

    [Fact]
    public void AMultiFileOrderHasItsFirstFileAsUpload()
    {
        Order order = Json.GetOrder("{\"code\":\"200\",\"status\":\"1\",\"order\":{\"order_id\":3,\"order_sn\":\"SN3\",\"order_amount\":2.5,"
            + "\"upload_list\":[{\"id\":31,\"filename\":\"a.pdf\",\"multifile_id\":\"M3\"},{\"id\":32,\"filename\":\"b.docx\",\"multifile_id\":\"M3\"}]}}");
        Assert.Equal("SN3", order.order_sn);
        Assert.Equal(2, order.upload_list.Count);
        order.upload.down_path = "a-copy.pdf";
        Assert.NotEqual("a-copy.pdf", order.upload_list[0].down_path);
        Assert.Equal(31, order.upload.id);
        Assert.Equal("a.pdf", order.upload.filename);
        Assert.Equal(50, Json.GetOrder("{\"order\":{\"upload\":{\"id\":50},\"upload_list\":[{\"id\":51}]}}").upload.id);
        Assert.Equal("M3", order.upload_list[1].multifile_id);
        Assert.Equal("0", Json.GetOrder("{\"order\":{\"order_id\":4,\"upload_list\":[{\"id\":41}]}}").upload.multifile_id);
        Assert.Equal(0, Json.GetOrder("{\"code\":\"0\"}").order_id);
    }

    [Fact]
    public void AHostCarriesEachPrintersState()
    {
        PrintUI.Host host = Json.GetHost("{\"r_status\":\"success\",\"host\":{\"host_id\":7,\"printers\":[{\"hostprinter_id\":55,\"hostprinter_model\":\"M1\","
            + "\"hostPrinterState\":{\"hostprinter_id\":55,\"hostprinter_error_code\":3,\"hostprinter_paper_a4\":120}},{\"hostprinter_id\":56}]}}");
        Assert.Equal(7, host.host_id);
        Assert.Equal(3, host.printers[0].hostPrinterState.hostprinter_error_code);
        Assert.Equal(120, host.printers[0].hostPrinterState.hostprinter_paper_a4);
        Assert.Equal(1, host.printers[1].hostPrinterState.hostprinter_error_code);
        Assert.Null(Json.GetHost("{\"r_status\":\"fail\"}"));
    }

    [Fact]
    public void PriceTiersKeepTheServersOrder()
    {
        var tiers = Json.GetPrintPrice("{\"code\":\"200\",\"price_list\":[{\"price_level\":100,\"colored_a4_double\":0.6},{\"price_level\":0,\"colored_a4_double\":1}]}");
        Assert.Equal(new[] { 100, 0 }, tiers.ConvertAll(t => t.price_level));
        Assert.Equal(0.6f, tiers[0].colored_a4_double);
        Assert.Null(Json.GetPrintPrice("{\"code\":\"0\",\"msg\":\"no price\"}"));
        Assert.Null(Json.GetAdvertisement("not json"));
    }

    [Fact]
    public void IniValuesWrittenAreReadBack()
    {
        string ini = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ini");
        Assert.Equal("0", Tool.ReadIniData("data", "paper_init_a4_count", "0", ini));
        Assert.True(Tool.WriteIniData("data", "paper_init_a4_count", "500", ini));
        Assert.True(Tool.WriteIniData("other", "paper_init_a4_count", "9", ini));
        Assert.True(Tool.WriteIniData("data", "paper_init_a4_count", "480", ini));
        Assert.True(Tool.WriteIniData("data", "ink_init_black_count", "70", ini));
        Assert.Equal("480", Tool.ReadIniData("data", "paper_init_a4_count", "0", ini));
        Assert.Equal("70", Tool.ReadIniData("data", "ink_init_black_count", "0", ini));
        Assert.Equal("9", Tool.ReadIniData("other", "paper_init_a4_count", "0", ini));
        File.Delete(ini);
    }

    [Fact]
    public void KillExeFindsAProcessNamedInMixedCase()
    {
        string exe = Path.Combine(Path.GetTempPath(), "KioskSleep");
        File.Copy("/bin/sleep", exe, true);
        Process.Start("chmod", "+x " + exe).WaitForExit();
        Process process = Process.Start(exe, "30");
        Assert.True(LanriZo.Work.KillExe("KioskSleep", false));
        Assert.True(LanriZo.Work.KillExe("KioskSleep", true));
        Assert.False(LanriZo.Work.KillExe("KioskSleep", false));
        Assert.True(process.WaitForExit(5000));
    }

    [Fact]
    public void AutoStartIsTurnedOnAndOffAgain()
    {
        // Every Windows profile has the Run key; Mono's registry starts without it.
        Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run").Close();
        Assert.True(LanriZo.Work.AutoStart(true));
        Assert.Equal(1, LanriZo.Work.IsAutoStart());
        Assert.True(LanriZo.Work.AutoStart(false));
        Assert.Equal(0, LanriZo.Work.IsAutoStart());
    }

    [Fact]
    public void APrinterThatAnswersNothingStillTookTheCommandAndEachConnectionIsClosed()
    {
        TcpListener printer = new TcpListener(IPAddress.Loopback, 0);
        printer.Start();
        int port = ((IPEndPoint)printer.LocalEndpoint).Port;
        PrinterCommunicate kiosk = new PrinterCommunicate();
        Assert.True(kiosk.CheckNetWorkConnection("127.0.0.1", port));
        Assert.True(kiosk.SendZPL_ViaNetwork("127.0.0.1", port, "~JA", out string reply));
        Assert.Equal("", reply);
        for (int i = 0; i < 2; i++)
            using (Socket connection = printer.AcceptSocket())
            {
                connection.ReceiveTimeout = 5000;
                while (connection.Receive(new byte[64]) > 0) { }
            }
        printer.Stop();
    }

    [Fact]
    public void AJobOnAPaperSizeOtherThanA3OrA4GetsAReadyPrinter()
    {
        // The server's printer list counts here through is_offline_print: WMI lists no printer under Mono.
        LanriZo.Work.is_offline_print = 1;
        PrintUI.HostPrinter ready = new PrintUI.HostPrinter { hostprinter_id = 55, is_white_black = 1, is_single = 1 };
        ready.hostPrinterState.hostprinter_error_code = 0;
        LanriZo.Work.host = new PrintUI.Host { printers = { ready } };
        Assert.Same(ready, WPrint.GetReadyPrinter(11, 1, 1));
    }

    [Fact]
    public void APdfGivesItsPageCountAndEachPagesProportions()
    {
        string pdf = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pdf");
        var document = new iTextSharp.text.Document(iTextSharp.text.PageSize.A4);
        using (var stream = new FileStream(pdf, FileMode.Create))
        {
            iTextSharp.text.pdf.PdfWriter.GetInstance(document, stream);
            document.Open();
            document.Add(new iTextSharp.text.Paragraph("1"));
            document.NewPage();
            document.Add(new iTextSharp.text.Paragraph("2"));
            document.SetPageSize(iTextSharp.text.PageSize.A3);
            document.NewPage();
            document.Add(new iTextSharp.text.Paragraph("3"));
            document.Close();
        }
        Assert.True(WPrint.GetPdfWidthHeight(pdf, out int width, out int height, out int pages));
        Assert.Equal(3, pages);
        Assert.Equal(842.0 / 595, (double)height / width, 0.01);
        var a4 = WPrint.ConvertPDF2Image(pdf, 1, 1);
        var a3 = WPrint.ConvertPDF2Image(pdf, 3, 9);
        Assert.Equal(842.0 / 595, (double)a4.Height / a4.Width, 0.01);
        Assert.Equal(842.0 / 595, (double)a3.Width / a4.Width, 0.01);
        // Printed with Spire (mode 3), a page range that is not two numbers ends with its job.
        LanriZo.Work.pdf_print_mode_raw = 3;
        LanriZo.Work.print_ranges = "2-";
        Assert.False(WPrint.PrintFile("Kiosk", pdf));
        Assert.Equal("", LanriZo.Work.print_ranges);
        LanriZo.Work.pdf_print_mode_raw = 0;
        File.Delete(pdf);
    }
}
