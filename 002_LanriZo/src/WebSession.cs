using System;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.IO;
using System.Text;
using System.Security;
using System.Windows.Forms;
using System.Threading;
using System.IO.Compression;
using System.Security.Permissions;
using System.IO.Pipes;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Data;
using System.Runtime.CompilerServices;

public class WebSession
{

    private WebBrowser webBrowser1;

    [DllImport("wininet.dll", EntryPoint = "InternetGetCookieEx", CharSet = CharSet.Auto, SetLastError = true)]
    private static extern bool InternetGetCookieEx(string pchURL, string pchCookieName, StringBuilder pchCookieData, ref int pcchCookieData, int dwFlags, object lpReserved);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public WebSession()
    {
        webBrowser1 = new WebBrowser();
    }

    internal sealed class NativeMethods
    {
        [DllImport("wininet.dll", EntryPoint = "InternetGetCookieExW", CharSet = CharSet.Unicode, SetLastError = true, ExactSpelling = true), SecurityCritical, SuppressUnmanagedCodeSecurity]
        internal static extern bool InternetGetCookieEx([In] string Url, [In] string cookieName, [Out] StringBuilder cookieData, [In, Out] ref uint pchCookieData, uint flags, IntPtr reserved);
        /// <summary>        /// Some Internet API related constants.
        /// </summary>        
        [Flags]
        public enum InternetFlags
        {
            INTERNET_FLAG_RESTRICTED_ZONE = 0x0010,
            INTERNET_COOKIE_THIRD_PARTY = 0x00020000,
            INTERNET_COOKIE_HTTPONLY = 0x00002000,
        }

        /// <summary>        
        /// Possible error codes from InternetGetCookieEx.
        /// </summary>        
        public enum ErrorFlags
        {
            ERROR_INVALID_PARAMETER = 87,
            ERROR_NO_MORE_ITEMS = 259,
            ERROR_INSUFFICIENT_BUFFER = 122,
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NativeMethods()
        {
        }
    }

    //webbrowser获取cookie
    public class FullWebBrowserCookie
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SecurityCritical]
        public static string GetCookieInternal(Uri uri, bool throwIfNoCookie)
        {
            uint datasize = 0;


            if (WebSession.NativeMethods.InternetGetCookieEx(
                        UriToString(uri),
                        null,
                        null,
                        ref datasize,
                        (uint)WebSession.NativeMethods.InternetFlags.INTERNET_COOKIE_HTTPONLY,
                        IntPtr.Zero))
            {
                datasize++;
                System.Text.StringBuilder cookieData = new System.Text.StringBuilder((int)datasize);

                if (WebSession.NativeMethods.InternetGetCookieEx(
                            UriToString(uri),
                            null,
                            cookieData,
                            ref datasize,
                            (uint)WebSession.NativeMethods.InternetFlags.INTERNET_COOKIE_HTTPONLY,
                            IntPtr.Zero))
                {
                    DemandWebPermission(uri);
                    return cookieData.ToString();
                }
            }
            int lastErr = Marshal.GetLastWin32Error();

            if (throwIfNoCookie || lastErr != (int)WebSession.NativeMethods.ErrorFlags.ERROR_NO_MORE_ITEMS)
                throw new System.ComponentModel.Win32Exception(lastErr);
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void DemandWebPermission(Uri uri)
        {
            string uriStr = UriToString(uri);
            if (uri.IsFile)
            {
                string fPath = uri.LocalPath;
                FileIOPermission fpermission = new FileIOPermission(FileIOPermissionAccess.Read, fPath);
                fpermission.Demand();
                return;
            }
            WebPermission webPermission = new WebPermission(NetworkAccess.Connect, uriStr);

            webPermission.Demand();

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string UriToString(Uri uri)
        {
            if (uri == null)
                throw new ArgumentNullException("url");

            UriComponents uriComp = uri.IsAbsoluteUri ? UriComponents.AbsoluteUri : UriComponents.SerializationInfoString;

            StringBuilder sb = new StringBuilder(uri.GetComponents(uriComp, UriFormat.SafeUnescaped), 2083);
            return sb.ToString();
        }
    }
    //webbroser获取cookie str
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetCookieString(string url)
    {

        return FullWebBrowserCookie.GetCookieInternal(new Uri(url), true);
    }


    //通过webBrowser获取cookies 并打入声明的cookie中
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static CookieContainer getCookie(WebBrowser webBrowser, string cookieStr)
    {
        //声明Cookie

        CookieContainer container = new CookieContainer();
        string host = webBrowser.Url.Host;
        string[] cookiePairs = cookieStr.Split(';');
        foreach (string s in cookiePairs) { if (s.IndexOf("SERVERID") != -1) { string[] nameValue = s.Split('='); string k = nameValue[0].Replace("SERVERID", "").Trim(); } }
        container.PerDomainCapacity = 40;
        foreach (string s in cookiePairs)
        {
            try
            {
                string[] nameValue = s.Split('=');
                string value = nameValue[1].Trim().ToString().Replace(@"""", @"");
                value = s.Replace(nameValue[0] + "=", "");
                value = value.Trim().ToString().Replace(@"""", @"");
                //(1)创建Cookie
                Cookie cookie = new Cookie(nameValue[0].Trim().ToString(), value);
                cookie.Domain = host;
                container.Add(cookie);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }
        return container;
    }

    //获取请求登录页面的请求返回cookie集合
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static CookieContainer PostLogin(string Url, string PostStr)
    {
        HttpWebResponse myResponse = null;
        try
        {
            HttpWebRequest myRequest = (HttpWebRequest)WebRequest.Create(Url);
            myRequest.KeepAlive = true;
            myRequest.Method = "POST";

            myRequest.ContentType = "application/x-www-form-urlencoded";
            myRequest.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1;SV1)";

            byte[] bs = Encoding.Default.GetBytes(PostStr);
            myRequest.ContentLength = bs.Length;



            Stream reqStream = myRequest.GetRequestStream();
            reqStream.Write(bs, 0, bs.Length);
            reqStream.Close();
            myResponse = (HttpWebResponse)myRequest.GetResponse();


            StreamReader sr = new StreamReader(myResponse.GetResponseStream(), Encoding.GetEncoding("GB2312"));
            string mycook = sr.ReadToEnd();
            CookieContainer cookie = new CookieContainer();
            cookie.Add(myResponse.Cookies);
            sr.Close();
            myResponse.Close();
            return cookie;

        }
        catch (Exception ex)
        {
            ex.ToString();
        }
        finally
        {
            if (myResponse != null)
                myResponse.Close();
        }

        return null;

    }


    //访问WebApi方法
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetUrl(string Url, CookieContainer curCookie)
    {
        return GetUrl(Url, curCookie, 10000);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetUrl(string Url, CookieContainer curCookie, int timeout)
    {
        HttpWebResponse response = null;
        string result = "";
        try
        {
            HttpWebRequest myRequest = (HttpWebRequest)WebRequest.Create(Url);
            myRequest.Proxy = null;
            myRequest.Method = "GET";
            myRequest.Timeout = timeout;
            myRequest.ContentType = "application/x-www-form-urlencoded";
            myRequest.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1;SV1)";
            CookieContainer httpCookies = new CookieContainer();
            //处理请求中的Cookie信息
            if (curCookie != null)
                myRequest.CookieContainer = curCookie;
            else
                myRequest.CookieContainer = httpCookies;
            Stream resStream = null;
            response = (HttpWebResponse)myRequest.GetResponse();
            string contentEncoding = response.ContentEncoding.ToLower();
            //判断是否是被压缩的二进制文本字串
            if (contentEncoding.Contains("gzip"))
            {
                resStream = new GZipStream(response.GetResponseStream(), CompressionMode.Decompress);
            }
            else if (contentEncoding.Contains("deflate"))
            {
                resStream = new DeflateStream(response.GetResponseStream(), CompressionMode.Decompress);
            }
            else
            {

                resStream = response.GetResponseStream();
            }

            //解码
            string contentType = response.ContentType;
            string charset = System.Text.Encoding.Default.HeaderName;
            if ((contentType.IndexOf("charset") >= 0) && (contentType.IndexOf("charset=utf-8;") == -1) && (contentType.IndexOf("charset=UTF-8;") == -1))
            {
                int i;
                i = contentType.IndexOf("charset");
                charset = contentType.Substring(i + 8);
            }
            Encoding encode = System.Text.Encoding.GetEncoding(charset);
            StreamReader sr = new System.IO.StreamReader(resStream, encode);
            Char[] read = new Char[256];
            int count = sr.Read(read, 0, 256);
            while (count > 0)
            {
                String str = new String(read, 0, count);
                result = result + str;
                count = sr.Read(read, 0, 256);
            }
        }
        catch (Exception ex)
        {
            result = ex.ToString();
        }
        finally
        {
            if (response != null)
                response.Close();
        }
        return result;

    }
    //访问WebApi的Post方法
    /// <param name="Url">URL的路径</param> 
    /// <param name="PostStr">Post字符串包括键值对 userName=user&password=secret</param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string PostUrl(string Url, string PostStr, CookieContainer curCookie)
    {
        return PostUrl(Url, PostStr, curCookie, 10000);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string PostUrl(string Url, string PostStr, CookieContainer curCookie, int timeout)
    {
        HttpWebResponse response = null;
        string result = "";
        try
        {
            HttpWebRequest myRequest = (HttpWebRequest)WebRequest.Create(Url);
            myRequest.KeepAlive = true;//设置为true添加请求头Connection: keep-alive
            myRequest.Method = "POST";
            myRequest.Timeout = timeout;
            myRequest.ContentType = "application/x-www-form-urlencoded";
            myRequest.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1;SV1)";
            byte[] bs = Encoding.Default.GetBytes(PostStr);
            myRequest.ContentLength = bs.Length;
            CookieContainer httpCookies = new CookieContainer();
            //处理请求中的Cookie信息
            if (curCookie != null)
                myRequest.CookieContainer = curCookie;
            else
                myRequest.CookieContainer = httpCookies;
            Stream reqStream = myRequest.GetRequestStream();
            reqStream.Write(bs, 0, bs.Length);
            reqStream.Close();
            response = (HttpWebResponse)myRequest.GetResponse();
            StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding("GB2312"));
            result = sr.ReadToEnd();
            sr.Close();
            response.Close();
        }
        catch (Exception ex)
        {
            result = ex.ToString();
        }
        finally
        {
            if (response != null)
                response.Close();
        }
        return result;
    }
    //webBrowser 文档加载完毕事件 
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void webBrowser1_DocumentCompleted(object sender,
        WebBrowserDocumentCompletedEventArgs e)
    {
        if (webBrowser1.ReadyState < WebBrowserReadyState.Complete)
            return;
        if (e.Url.ToString() != webBrowser1.Url.ToString())
            return;
        try
        {


            string url = webBrowser1.Url.AbsoluteUri; //获取当前地址
            if (url.Equals("http://tracker.example/WebString/AMap.aspx")) //要注入JS脚本的页面
            {
                HtmlElementCollection inputs = webBrowser1.Document.GetElementsByTagName("input");
                foreach (HtmlElement input in inputs)
                {
                    if (input.Id.IndexOf("txtUserName") >= 0)
                        input.SetAttribute("value", "<USER_NAME>");
                    if (input.Id.IndexOf("txtPassword") >= 0)
                        input.SetAttribute("value", "<PASSWORD>");
                }
                HtmlElementCollection links = webBrowser1.Document.GetElementsByTagName("a");
                foreach (HtmlElement link in links)
                {
                    if (link.InnerHtml.IndexOf("btnBtnsubmit") >= 0)
                        link.InvokeMember("click");
                }
            }
            if (url.IndexOf("http://tracker.example/WebString/AMap.aspx") >= 0)
            {
                CookieContainer cr = getCookie(webBrowser1, WebSession.GetCookieString(url));
                GetUrl("http://tracker.example/Api/QueryGISLocations.aspx", cr);
              
              
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.ToString());
        }
    }

    //调用入口
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void TestDome()
    {
        //post登陆post cookies
        CookieContainer cr = PostLogin("http://tracker.example/WebString/AMap.aspx", "__VIEWSTATE=%2FwEPDwUJNTM1Nzk0OTg5ZGRBjk78V%2BxOpLI33ORu6xDhcxe93Q%3D%3D&__EVENTVALIDATION=%2FwEWBgLQzMeRDAKZxtOPCgLir8XgBALZ%2FrrZAgLC3a67AqiNot8Q0QTh2U07NQAmyp4G6Pja&hdnCheckCodeVal=e2587a1b3e6ce5b44aca5cda310b9baa&txtUserCodePhoneIEMIInside=&txtUserName=<USER_NAME>&txtPassword=<PASSWORD>&txtChkCodeClient=e2587a1b3e6ce5b44a&dropRoles=-1&btnSubmit=%E7%99%BB%E5%BD%95&hdIsReadRules=0");

        //使用Post返回的cookies字串访问对应的key字串值
        GetUrl("http://tracker.example/Api/QueryGISLocations.aspx", cr);


        //组装url给webbroser
        string curAddress = @"http://tracker.example/WebString/AMap.aspx";
        //初始化webBrowser

        this.webBrowser1.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(webBrowser1_DocumentCompleted);
        this.webBrowser1.ScriptErrorsSuppressed = true;
        this.webBrowser1.Navigate(curAddress);

    }
}
