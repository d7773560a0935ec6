// Stand-in for the kiosk's web API (no real server can be had), for tests and local runs.
// Everything is held in memory (starting empty, guarded by one lock) and every answer is computed
// from what was posted and what is held. It answers the paths LanriZo.Work posts to; the paths under
// stub/ are its own: tests use them to add what the real server's other clients (shop, billing) would.
// Start: mono KioskServer.exe PORT   (listens on http://127.0.0.1:PORT/ only, runs until killed)
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

static class KioskServer
{
    // The fields of each object the client reads, with their type (whole number, decimal, string) and default.
    static readonly JObject TUpload = JObject.Parse("{id:0,userid:0,username:'',filename:'',filetitle:'',fileurl:'',uptime:0,filetype:'',filepages:0,filesizes:0,filestate:0,print_code:'',print_state:0,print_time:0,print_money:0.0,dm_orientation:0,dm_paper_size:0,dm_copies:0,dm_color:0,dm_duplex:0,print_pages:0,multifile_id:'0',print_ranges:'',down_path:''}");
    static readonly JObject TOrder = JObject.Parse("{order_id:0,order_sn:'',pay_sn:'',seller_id:0,seller_name:'',buyer_id:0,buyer_name:'',add_time:0,goods_amount:0.0,order_amount:0.0,order_state:0}");
    static readonly JObject THost = JObject.Parse("{host_id:0,host_name:'',seller_id:0,host_longitude:0.0,host_latitude:0.0,host_type:0,host_state:0,host_addtime:0,machine_code:'',host_salesman:''}");
    static readonly JObject TPrinter = JObject.Parse("{hostprinter_id:0,hostprinter_name:'',host_id:0,hostprinter_type:0,hostprinter_state:0,hostprinter_model:'',order_number:0,is_a3:0,is_a4:0,is_white_black:0,is_color:0,is_single:0,is_double:0,use_null_status:0}");
    static readonly JObject TState = JObject.Parse("{hostprinter_id:0,hostprinter_error_code:0,hostprinter_error_message:'',hostprinter_paper_a3:0,hostprinter_paper_a4:0,hostprinter_ink_black:0,hostprinter_ink_color:0,hostprinter_temperature:0.0,hostprinter_humidity:0.0}");
    static readonly JObject TTier = JObject.Parse("{black_a3_single:0.0,black_a4_single:0.0,black_a3_double:0.0,black_a4_double:0.0,colored_a3_single:0.0,colored_a4_single:0.0,colored_a3_double:0.0,colored_a4_double:0.0,price_id:0,price_level:0}");

    static readonly object L = new object();
    static long seq;                                                    // last id given out (ids of every kind)
    static List<JObject> tiers = new List<JObject>(), hosts = new List<JObject>(), orders = new List<JObject>(), ads = new List<JObject>();
    static readonly List<JObject> work = new List<JObject>();           // pushed orders: {order_sn, state (null until the kiosk reports one), parameter_pay}
    static readonly List<JObject> micropays = new List<JObject>();      // scanned-code payment attempts
    static readonly Dictionary<string, string> payStatus = new Dictionary<string, string>(), passwords = new Dictionary<string, string>();
    static readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
    static readonly Dictionary<long, long> views = new Dictionary<long, long>();
    static readonly Random rnd = new Random();

    static void Main(string[] args)
    {
        string prefix = "http://127.0.0.1:" + (args.Length > 0 ? args[0] : "8080") + "/";
        var listener = new HttpListener();
        listener.Prefixes.Add(prefix);
        listener.Start();
        Console.WriteLine("KioskServer listening on " + prefix);
        Console.Out.Flush();
        while (true)
        {
            var ctx = listener.GetContext();
            ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
        }
    }

    static void Handle(HttpListenerContext ctx)
    {
        var res = ctx.Response;
        try
        {
            string path = ctx.Request.Url.AbsolutePath.TrimStart('/');
            byte[] body = null;
            if (path.StartsWith("files/"))
            {
                lock (L) files.TryGetValue(Uri.UnescapeDataString(path.Substring(6)), out body);
                if (body == null) res.StatusCode = 404; else res.ContentType = "application/octet-stream";
            }
            else
            {
                JObject answer;
                try
                {
                    var form = HttpUtility.ParseQueryString(new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd());
                    lock (L) answer = Api(path, form, ctx.Request.Url.GetLeftPart(UriPartial.Authority) + "/files/");
                }
                catch (Exception e) { answer = R("code", "0", "msg", "bad request: " + e.Message); }
                res.ContentType = "application/json; charset=utf-8";
                body = Encoding.UTF8.GetBytes(answer.ToString(Formatting.None));
            }
            if (body != null) { res.ContentLength64 = body.Length; res.OutputStream.Write(body, 0, body.Length); }
        }
        catch (Exception e) { Console.Error.WriteLine("KioskServer: " + e.Message); }
        finally { try { res.Close(); } catch { } }
    }

    static JObject Api(string path, NameValueCollection form, string filesUrl)
    {
        string F(string key) => form.GetValues(key)?[0] ?? "";        // the client may post a field twice (host_id)
        switch (path)
        {
            case "host_print/get_PrintPrice":
                if (tiers.Count == 0) return R("code", "0", "msg", "no price set");
                return R("code", "200", "msg", "", "price_list", Arr(tiers.OrderByDescending(t => (long)t["price_level"])));
            case "host_print/get_HostPrinter":
            {
                var h = Host(F("host_id"));
                return h == null ? R("code", "0", "r_status", "fail", "msg", "unknown host") : R("code", "200", "r_status", "success", "msg", "", "host", h);
            }
            case "host_print/upload_PrintStatus":
            case "host_print/reg_PrintValue":
            {
                var p = hosts.SelectMany(h => h["printers"].Children<JObject>()).FirstOrDefault(x => (long)x["hostprinter_id"] == N(F("hostprinter_id")));
                if (p == null) return R("code", "0", "msg", "unknown printer");
                if (path == "host_print/reg_PrintValue")
                    Set((JObject)p["hostPrinterState"], form, "hostprinter_paper_a3=paper_init_a3_count", "hostprinter_paper_a4=paper_init_a4_count", "hostprinter_ink_black=ink_init_black_count", "hostprinter_ink_color=ink_init_color_count");
                else
                    Set((JObject)p["hostPrinterState"], form, "hostprinter_error_code", "hostprinter_error_message", "hostprinter_paper_a3", "hostprinter_paper_a4", "hostprinter_ink_black", "hostprinter_ink_color", "hostprinter_temperature", "hostprinter_humidity");
                return R("code", "200", "msg", "");
            }
            case "host_print/get_Order":
            {
                string code = F("print_code");
                return OrderAnswer(code == "" ? null : orders.FirstOrDefault(o => o["upload_list"].Any(u => (string)u["print_code"] == code || (string)u["multifile_id"] == code && code != "0")));
            }
            case "host_print/set_CopyOrder":
            {
                var src = Order(F("order_sn"));
                if (src == null) return OrderAnswer(null);
                var copy = (JObject)src.DeepClone();
                copy["order_id"] = ++seq;
                copy["order_sn"] = Sn(seq);
                copy["add_time"] = Now;
                foreach (var u in copy["upload_list"]) { u["id"] = ++seq; u["print_state"] = 0; u["print_time"] = 0; }
                orders.Add(copy);
                return OrderAnswer(copy);
            }
            case "host_print/upload_UsbOrder":
            {
                string name = F("filename");
                if (name == "") return R("code", "0", "ERROR", "true", "DATA", "filename is empty");
                var u = Fill(TUpload, null);
                Set(u, form, "filename", "fileurl", "dm_orientation", "dm_paper_size", "dm_copies", "dm_color", "dm_duplex", "print_pages", "print_money", "filepages", "filesizes");
                int dot = name.LastIndexOf('.');
                u["id"] = ++seq;
                u["filetitle"] = dot > 0 ? name.Substring(0, dot) : name;
                u["filetype"] = dot >= 0 ? name.Substring(dot + 1).ToLowerInvariant() : "";
                u["uptime"] = Now;
                string code;
                do code = rnd.Next(100000, 1000000).ToString(); while (orders.Any(o => o["upload_list"].Any(x => (string)x["print_code"] == code)));
                u["print_code"] = code;
                var order = AddOrder(new JObject { ["goods_amount"] = u["print_money"], ["order_amount"] = u["print_money"] }, new[] { u });
                return R("code", "200", "ERROR", "false", "DATA", "", "order", Out(order));
            }
            case "host_print/set_PrintState":
            {
                var u = orders.SelectMany(o => o["upload_list"].Children<JObject>()).FirstOrDefault(x => (long)x["id"] == N(F("upload_id")));
                if (u == null) return R("code", "0", "msg", "unknown upload");
                u["print_state"] = 1;
                u["print_time"] = Now;
                Set(u, form, "print_money=pirnt_money", "dm_color", "dm_duplex", "dm_paper_size", "dm_copies", "print_pages");
                return R("code", "200", "msg", "");
            }
            case "host_print/get_HostWork":
            {
                var w = work.FirstOrDefault(x => (string)x["state"] == null);
                if (w == null) return R("code", "200", "r_status", "fail", "msg", "no host work");
                return R("code", "200", "r_status", "success", "msg", "", "order", Out(Order((string)w["order_sn"])));
            }
            case "host_print/set_HostWork":
            {
                var w = work.FirstOrDefault(x => (string)x["order_sn"] == F("order_sn"));
                if (w == null) return R("code", "0", "msg", "order not pushed");
                w["state"] = F("hostwork_state");
                w["parameter_pay"] = F("hostwork_parameter_pay");
                return R("code", "200", "msg", "");
            }
            case "host_pay/get_WeixinPayStatus":
                return PayAnswer(F("order_sn"));
            case "host_pay/set_WeixinMicropay":
                micropays.Add(new JObject { ["out_trade_no"] = F("out_trade_no"), ["total_fee"] = F("total_fee"), ["auth_code"] = F("auth_code"), ["parameter_pay"] = F("parameter_pay"), ["time"] = Now });
                return PayAnswer(F("out_trade_no"));
            case "host_work/get_Advertisement":
                return R("code", "200", "msg", "", "advertisement_list", Arr(ads));
            case "host_work/host_ViewAdvertisement":
            {
                long id = N(F("advertisement_id")), count, seen;
                if (!ads.Any(a => (long)a["advertisement_id"] == id)) return R("code", "0", "msg", "unknown advertisement");
                if (!long.TryParse(F("advertisement_count"), out count)) count = 1;    // the client posts "play_count": one play
                views[id] = (views.TryGetValue(id, out seen) ? seen : 0) + count;
                return R("code", "200", "msg", "", "advertisement_id", id, "view_count", views[id]);
            }
            case "host_print/set_HostprinterModel":
            {
                var h = Host(F("host_id"));
                if (h == null) return R("code", "0", "msg", "unknown host");
                var printers = (JArray)h["printers"];
                if (printers.Count == 0) printers.Add(Printer(null, (long)h["host_id"]));
                printers[0]["hostprinter_model"] = F("hostprinter_model");
                return R("code", "200", "msg", "");
            }
            case "host_print/check_HostPassWord":
            {
                string pw;
                return R("code", "200", "check_code", passwords.TryGetValue(F("pass_type"), out pw) && pw == F("pass_word") ? "1" : "0");
            }

            // Stand-in-only paths.
            case "stub/set_PrintPrice":
                tiers = JArray.Parse(F("price_list")).Select(t => Fill(TTier, (JObject)t)).ToList();
                return R("code", "200", "msg", "", "price_list", Arr(tiers.OrderByDescending(t => (long)t["price_level"])));
            case "stub/set_Host":
            {
                var src = JObject.Parse(F("host"));
                var h = Fill(THost, src);
                Id(h, "host_id");
                h["printers"] = new JArray((src["printers"] ?? new JArray()).Select(p => Printer((JObject)p, (long)h["host_id"])));
                hosts.RemoveAll(x => (long)x["host_id"] == (long)h["host_id"]);
                hosts.Add(h);
                return R("code", "200", "msg", "", "host", h);
            }
            case "stub/add_File":
            {
                string name = F("name");
                if (name == "" || name.Contains("/")) return R("code", "0", "msg", "bad file name");
                files[name] = Convert.FromBase64String(F("content").Replace(' ', '+'));   // an unencoded '+' arrives as a space
                return R("code", "200", "url", filesUrl + Uri.EscapeDataString(name));
            }
            case "stub/add_Order":
            {
                var src = JObject.Parse(F("order"));
                if ((string)src["order_sn"] is string sn && sn != "" && Order(sn) != null) return R("code", "0", "msg", "order_sn exists");
                var uploads = (src["upload_list"] ?? new JArray()).Select(x => { var u = Fill(TUpload, (JObject)x); Id(u, "id"); return u; }).ToList();
                return R("code", "200", "order", Out(AddOrder(src, uploads)));
            }
            case "stub/push_HostWork":
            {
                string sn = F("order_sn");
                if (Order(sn) == null) return R("code", "0", "msg", "unknown order");
                work.RemoveAll(x => (string)x["order_sn"] == sn);
                work.Add(new JObject { ["order_sn"] = sn, ["state"] = null, ["parameter_pay"] = "" });
                return R("code", "200", "msg", "");
            }
            case "stub/add_Advertisement":
            {
                byte[] bytes;
                if (!files.TryGetValue(F("file"), out bytes)) return R("code", "0", "msg", "unknown file");
                var ad = new JObject { ["advertisement_id"] = ++seq, ["advertisement_url"] = filesUrl + Uri.EscapeDataString(F("file")), ["advertisement_play_size"] = bytes.Length, ["advertisement_play_time"] = N(F("advertisement_play_time")) };
                ads.Add(ad);
                return R("code", "200", "advertisement", ad);
            }
            case "stub/set_PayStatus":
            {
                string rc = F("result_code");
                if (F("order_sn") == "" || rc != "0" && rc != "1" && rc != "9") return R("code", "0", "msg", "need order_sn and result_code 0, 1 or 9");
                payStatus[F("order_sn")] = rc;
                return R("code", "200", "msg", "");
            }
            case "stub/set_PassWord":
                passwords[F("pass_type")] = F("pass_word");
                return R("code", "200", "msg", "");
        }
        return R("code", "0", "msg", "unknown path");
    }

    static long Now => DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    static string Sn(long id) => DateTime.Now.ToString("yyyyMMddHHmmss") + id.ToString("D6");
    static long N(string s) => (long)(double)As(new JValue(0L), s);
    static JObject Host(string id) => hosts.FirstOrDefault(h => (long)h["host_id"] == N(id));
    static JObject Order(string sn) => sn == "" ? null : orders.FirstOrDefault(o => (string)o["order_sn"] == sn);

    static JObject OrderAnswer(JObject o) =>
        o == null ? R("code", "0", "status", "0", "msg", "order not found") : R("code", "200", "status", "1", "msg", "", "order", Out(o));

    static JObject PayAnswer(string sn)
    {
        string rc;
        return R("code", "200", "result_code", payStatus.TryGetValue(sn, out rc) ? rc : "1", "msg", "");
    }

    // A stored order as the client reads it: "upload" is the first of its uploads.
    static JObject Out(JObject o)
    {
        var r = (JObject)o.DeepClone();
        r["upload"] = r["upload_list"].FirstOrDefault()?.DeepClone();
        return r;
    }

    static JObject AddOrder(JObject src, IEnumerable<JObject> uploads)
    {
        var o = Fill(TOrder, src);
        o["order_id"] = ++seq;
        if ((string)o["order_sn"] == "") o["order_sn"] = Sn(seq);
        if ((long)o["add_time"] == 0) o["add_time"] = Now;
        o["upload"] = null;
        o["upload_list"] = new JArray(uploads);
        orders.Add(o);
        return o;
    }

    static JObject Printer(JObject src, long hostId)
    {
        var p = Fill(TPrinter, src);
        Id(p, "hostprinter_id");
        p["host_id"] = hostId;
        var state = Fill(TState, src?["hostPrinterState"] as JObject);
        state["hostprinter_id"] = p["hostprinter_id"];
        p["hostPrinterState"] = state;
        return p;
    }

    // Keeps a given id (and gives out only higher ones after it), or gives a new one for 0.
    static void Id(JObject o, string key)
    {
        long id = (long)o[key];
        if (id == 0) o[key] = ++seq; else seq = Math.Max(seq, id);
    }

    // A new object with the template's fields, each taken from src (converted to the field's type) or defaulted.
    static JObject Fill(JObject template, JObject src)
    {
        var o = new JObject();
        foreach (var f in template.Properties())
        {
            var v = src?[f.Name];
            o[f.Name] = v == null || v.Type == JTokenType.Null ? f.Value.DeepClone() : As(f.Value, (string)v);
        }
        return o;
    }

    // Stores posted fields on o ("field=posted_name" when the names differ); an absent field, or an
    // empty one for a number, leaves the held value.
    static void Set(JObject o, NameValueCollection form, params string[] names)
    {
        foreach (var n in names)
        {
            string field = n.Split('=')[0], v = form.GetValues(n.Split('=').Last())?[0];
            if (v != null && (v != "" || o[field].Type == JTokenType.String)) o[field] = As(o[field], v);
        }
    }

    // s as the type of like: a string, a whole number or a decimal (0 when it is not a number).
    static JToken As(JToken like, string s)
    {
        if (like.Type == JTokenType.String) return s ?? "";
        double d;
        if (!double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) d = 0;
        return like.Type == JTokenType.Integer ? new JValue((long)d) : new JValue(d);
    }

    static JArray Arr(IEnumerable<JObject> items) => new JArray(items.Select(x => x.DeepClone()));

    // An answer from name/value pairs; held objects are copied, never handed out.
    static JObject R(params object[] kv)
    {
        var o = new JObject();
        for (int i = 0; i < kv.Length; i += 2) o[(string)kv[i]] = kv[i + 1] is JToken t ? t.DeepClone() : new JValue(kv[i + 1]);
        return o;
    }
}
