using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using LanriZo;
using Xunit;

// Starts stubs/KioskServer on a free port and points LanriZo.Work at it.
public class KioskServerFixture : IDisposable
{
    readonly Process server;
    public readonly string Url;

    public KioskServerFixture()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        server = Process.Start(new ProcessStartInfo("mono", "\"" + Tool.GetFilePath("KioskServer.exe") + "\" " + port) { UseShellExecute = false, RedirectStandardOutput = true });
        server.StandardOutput.ReadLine();
        Url = "http://127.0.0.1:" + port + "/";
        LanriZo.Work.WorkApiUrl = Url;
        LanriZo.Work.host_id = "7";
    }

    // What other clients of the real server would add (the shop, the billing service): the stand-in's own stub/ paths.
    public string Stub(string path, params string[] form)
    {
        StringBuilder data = new StringBuilder();
        for (int i = 0; i < form.Length; i += 2)
            data.Append(form[i] + "=" + Uri.EscapeDataString(form[i + 1]) + "&");
        return Tool.PostWebRequest(Url + "stub/" + path, data.ToString(), Encoding.UTF8, 15000);
    }

    public void Dispose()
    {
        server.Kill();
    }
}

// Each job of LanriZo.Work against the stand-in server, as the kiosk's windows call it.
public class KioskServerTests : IClassFixture<KioskServerFixture>
{
    readonly KioskServerFixture server;

    public KioskServerTests(KioskServerFixture server)
    {
        this.server = server;
    }

    string AddOrder(string uploads)
    {
        return Json.GetOrder(server.Stub("add_Order", "order", "{\"order_amount\":2,\"upload_list\":[" + uploads + "]}")).order_sn;
    }

    [Fact]
    public void PriceTiersPriceAColourDuplexA4Job()
    {
        server.Stub("set_PrintPrice", "price_list", "[{\"price_level\":0,\"colored_a4_double\":1.0},{\"price_level\":10,\"colored_a4_double\":0.8}]");
        Assert.True(LanriZo.Work.GetWebPrice());
        Assert.Equal(10, LanriZo.Work.printPriceList[0].price_level);
        PrintUI.PrintPrice price = LanriZo.Work.GetWebPriceLevel(LanriZo.Work.printPriceList, 12);
        Assert.Equal(4.8f, LanriZo.Work.MoneyCalculation(price, 2, 2, 9, 12, 1, out int pages), 3);
        Assert.Equal(6, pages);
    }

    [Fact]
    public void APrintCodeFindsATwoFileOrderByItsMultifileIdAndEachFileDownloadsUnderItsOwnName()
    {
        string urlA = Json.GetFieldValue("url", server.Stub("add_File", "name", "a.pdf", "content", Convert.ToBase64String(new byte[] { 1, 2 })));
        string urlB = Json.GetFieldValue("url", server.Stub("add_File", "name", "b.pdf", "content", Convert.ToBase64String(new byte[] { 3 })));
        string sn = AddOrder("{\"filename\":\"a.pdf\",\"fileurl\":\"" + urlA + "?v=1\",\"print_code\":\"111111\",\"multifile_id\":\"M-77\"},{\"filename\":\"b.pdf\",\"fileurl\":\"" + urlB + "\",\"print_code\":\"222222\",\"multifile_id\":\"M-77\"}");
        string response = LanriZo.Work.GetOrderByPrintCode("M-77");
        Assert.Equal("1", Json.GetFieldValue("status", response));
        Order order = Json.GetOrder(response);
        Assert.Equal(sn, order.order_sn);
        Assert.Equal(new[] { "a.pdf", "b.pdf" }, order.upload_list.ConvertAll(u => u.filename));
        Assert.Equal("a.pdf", order.upload.filename);
        // ScanPrint downloads each file of the order to temp.data in a folder of its own, numbered by its place in the order.
        string pathA = Tool.HttpDownloadFile(order.upload_list[0].fileurl, Tool.GetFilePath("") + "\\0\\temp.data", 15000);
        string pathB = Tool.HttpDownloadFile(order.upload_list[1].fileurl, Tool.GetFilePath("") + "\\1\\temp.data", 15000);
        Assert.Equal("a.pdf", Path.GetFileName(pathA));
        Assert.NotEqual(Path.GetDirectoryName(pathA), Path.GetDirectoryName(pathB));
        Assert.Equal(new byte[] { 1, 2 }, File.ReadAllBytes(pathA));
        Assert.Equal(new byte[] { 3 }, File.ReadAllBytes(pathB));
    }

    [Fact]
    public void AnUnknownPrintCodeIsRefusedWithAMessage()
    {
        string response = LanriZo.Work.GetOrderByPrintCode("000000");
        Assert.Equal("0", Json.GetFieldValue("code", response));
        Assert.NotEqual("1", Json.GetFieldValue("status", response));
        Assert.NotEqual("", Json.GetFieldValue("msg", response));
    }

    [Fact]
    public void AUsbOrderIsStoredAndReadAsPrintedOncePrinted()
    {
        string response = LanriZo.Work.SetUpLoadUsbOrder("a.pdf", "", "1", "9", "2", "1", "1", "6", "3.00", "3", "1024", "");
        Assert.Equal("false", Json.GetFieldValue("ERROR", response));
        Order order = Json.GetOrder(response);
        Assert.True(order.upload.id > 0);
        Assert.NotEqual("", order.order_sn);
        Assert.Equal(3f, order.order_amount);
        Assert.Equal(0, order.upload.print_state);
        // After printing the kiosk posts the printer's error code, 0 when all went well.
        Assert.Equal("200", Json.GetFieldValue("code", LanriZo.Work.SetPrinterState(order.upload.id.ToString(), "0", "3.00", "55", "1", "1", "9", "2", "6")));
        Assert.Equal(1, Json.GetOrder(LanriZo.Work.GetOrderByPrintCode(order.upload.print_code)).upload.print_state);
    }

    [Fact]
    public void APushedOrderIsNotHandedOutAgainOnceTheKioskReportsAState()
    {
        string sn = AddOrder("{\"filename\":\"c.pdf\",\"print_code\":\"333333\"}");
        server.Stub("push_HostWork", "order_sn", sn);
        string response = LanriZo.Work.GetOrderByHostWork();
        Assert.Equal("success", Json.GetFieldValue("r_status", response));
        Assert.Equal(sn, Json.GetOrder(response).order_sn);
        Assert.NotNull(LanriZo.Work.SetHostWorkState(sn, LanriZo.Work.ORDER_STATE_BROWSE, ""));
        Assert.Equal("fail", Json.GetFieldValue("r_status", LanriZo.Work.GetOrderByHostWork()));
    }

    [Fact]
    public void APrinterStatusUploadShowsInTheNextHostRead()
    {
        server.Stub("set_Host", "host", "{\"host_id\":7,\"printers\":[{\"hostprinter_id\":55,\"hostprinter_model\":\"M1\"}]}");
        string response = LanriZo.Work.GetHostPrinterByHostID("7");
        Assert.Equal("success", Json.GetFieldValue("r_status", response));
        Assert.Equal("M1", Json.GetHost(response).printers[0].hostprinter_model);
        LanriZo.Work.SetUpLoadPrintStatus("55", "3", "jam", "10", "20", "30", "40", "25", "50");
        PrintUI.HostPrinterState state = Json.GetHost(LanriZo.Work.GetHostPrinterByHostID("7")).printers[0].hostPrinterState;
        Assert.Equal(3, state.hostprinter_error_code);
        Assert.Equal("jam", state.hostprinter_error_message);
        Assert.Equal(20, state.hostprinter_paper_a4);
        Assert.Equal("fail", Json.GetFieldValue("r_status", LanriZo.Work.GetHostPrinterByHostID("8")));
    }

    [Fact]
    public void TheAdThreadDownloadsEachAdAndViewsAreCounted()
    {
        server.Stub("add_File", "name", "ad1.png", "content", Convert.ToBase64String(new byte[] { 1, 2, 3, 4, 5 }));
        server.Stub("add_Advertisement", "file", "ad1.png", "advertisement_play_time", "5");
        WThread.isExit = false;
        WThread.AdvertisementThread();
        Advertisement ad = null;
        for (int i = 0; i < 100 && ad == null; i++)
        {
            Thread.Sleep(100);
            ad = LanriZo.Work.ShowAdvertisement(0);
            ad = ad != null && ad.down_path != "" ? ad : null;
        }
        WThread.isExit = true;
        Assert.NotNull(ad);
        Assert.Equal(5, new FileInfo(ad.down_path).Length);
        Assert.Equal(5, ad.advertisement_play_time);
        LanriZo.Work.ViewHostAdvertisement(ad.advertisement_id.ToString(), "2");
        Assert.Equal("3", Json.GetFieldValue("view_count", LanriZo.Work.ViewHostAdvertisement(ad.advertisement_id.ToString(), "1")));
    }

    [Fact]
    public void PaymentWaitsUntilTheBillingServiceMarksItPaid()
    {
        string sn = AddOrder("{\"filename\":\"d.pdf\",\"print_code\":\"444444\"}");
        Assert.Equal("1", Json.GetFieldValue("result_code", LanriZo.Work.GetWeixinPayStatus(sn)));
        server.Stub("set_PayStatus", "order_sn", sn, "result_code", "0");
        Assert.Equal("0", Json.GetFieldValue("result_code", LanriZo.Work.GetWeixinPayStatus(sn)));
    }

    [Fact]
    public void TheAdminPasswordIsCheckedByTheServer()
    {
        server.Stub("set_PassWord", "pass_type", "exit", "pass_word", "8642");
        Assert.Equal("1", Json.GetFieldValue("check_code", LanriZo.Work.CheckHostPassWord("exit", "8642")));
        Assert.Equal("0", Json.GetFieldValue("check_code", LanriZo.Work.CheckHostPassWord("exit", "1234")));
    }
}
