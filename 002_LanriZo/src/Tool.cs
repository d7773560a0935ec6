using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;

namespace LanriZo
{
    /// <summary>
    /// 两个程序共用的工具：程序目录下的路径、日志、INI读写（托管代码）、HTTP请求与下载、声音和文件操作
    /// </summary>
    public class Tool
    {
        private static readonly object logLock = new object();

        /// <summary>
        /// 程序目录下的路径，rel 为空时返回程序目录（以分隔符结尾）
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetFilePath(string rel = "")
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return folder + (rel ?? "").Replace('\\', Path.DirectorySeparatorChar).TrimStart(Path.DirectorySeparatorChar, '/');
        }

        /// <summary>
        /// 写日志到程序目录，无扩展名时加 .log，任何参数都不抛异常
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Log(string file, string module, string method, string message)
        {
            try
            {
                string path = GetFilePath(string.IsNullOrEmpty(file) ? "log" : file);
                if (!Path.HasExtension(path))
                {
                    path += ".log";
                }
                lock (logLock)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    File.AppendAllText(path, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " [" + module + "] " + method + ": " + message + Environment.NewLine, Encoding.UTF8);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 读INI：找不到文件、节或键时返回 noText
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ReadIniData(string section, string key, string noText, string iniFilePath)
        {
            try
            {
                List<string> lines = ReadIniLines(iniFilePath);
                int index = FindIniKey(lines, section, key, out int sectionEnd);
                if (index >= 0)
                {
                    return lines[index].Substring(lines[index].IndexOf('=') + 1).Trim();
                }
            }
            catch (Exception ex)
            {
                Log(Work.logFile, "Tool", "ReadIniData", ex.Message);
            }
            return noText;
        }

        /// <summary>
        /// 写INI：改写已有的键，没有的键加到节末尾，没有的节加到文件末尾
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool WriteIniData(string section, string key, string value, string iniFilePath)
        {
            try
            {
                List<string> lines = ReadIniLines(iniFilePath);
                int index = FindIniKey(lines, section, key, out int sectionEnd);
                if (index >= 0)
                {
                    lines[index] = key + "=" + value;
                }
                else if (sectionEnd >= 0)
                {
                    lines.Insert(sectionEnd, key + "=" + value);
                }
                else
                {
                    lines.Add("[" + section + "]");
                    lines.Add(key + "=" + value);
                }
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(iniFilePath)));
                File.WriteAllLines(iniFilePath, lines, Encoding.UTF8);
                return true;
            }
            catch (Exception ex)
            {
                Log(Work.logFile, "Tool", "WriteIniData", ex.Message);
            }
            return false;
        }

        private static List<string> ReadIniLines(string iniFilePath)
        {
            return File.Exists(iniFilePath) ? new List<string>(File.ReadAllLines(iniFilePath, Encoding.UTF8)) : new List<string>();
        }

        // 返回键所在行，没有时返回 -1；sectionEnd 为节后第一个非空行的位置，没有该节时为 -1
        private static int FindIniKey(List<string> lines, string section, string key, out int sectionEnd)
        {
            sectionEnd = -1;
            bool inSection = false;
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    inSection = line.Substring(1, line.Length - 2).Trim().Equals(section, StringComparison.OrdinalIgnoreCase);
                    if (inSection)
                    {
                        sectionEnd = i + 1;
                    }
                }
                else if (inSection && line.Length > 0)
                {
                    sectionEnd = i + 1;
                    int eq = line.IndexOf('=');
                    if (eq > 0 && line.Substring(0, eq).Trim().Equals(key, StringComparison.OrdinalIgnoreCase))
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// 表单方式POST，返回应答内容，任何失败返回 null
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string PostWebRequest(string postUrl, string paramData, Encoding dataEncode, int timeout)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(postUrl);
                request.Method = "POST";
                request.Timeout = timeout;
                request.ContentType = "application/x-www-form-urlencoded";
                byte[] data = dataEncode.GetBytes(paramData ?? "");
                request.ContentLength = data.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
                return ReadResponse(request, dataEncode);
            }
            catch (Exception ex)
            {
                Log(Work.logFile, "Tool", "PostWebRequest", postUrl + " " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// GET请求，返回应答内容，任何失败返回 null
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetWebRequest(string getUrl, Encoding dataEncode, int timeout)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(getUrl);
                request.Timeout = timeout;
                return ReadResponse(request, dataEncode);
            }
            catch (Exception ex)
            {
                Log(Work.logFile, "Tool", "GetWebRequest", getUrl + " " + ex.Message);
            }
            return null;
        }

        private static string ReadResponse(HttpWebRequest request, Encoding dataEncode)
        {
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), dataEncode))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// 下载文件，返回保存路径，失败返回 ""；保存在 path 所在目录（path 为已有目录时即该目录）下，
        /// 文件名取URL里的文件名（不含查询串）；URL里没有文件名时才保存为 path
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string HttpDownloadFile(string url, string path, int timeout)
        {
            try
            {
                string name = url.Substring(url.LastIndexOf('/') + 1);
                if (name.IndexOf('?') >= 0)
                    name = name.Substring(0, name.IndexOf('?'));
                if (name != "")
                {
                    int cut = Directory.Exists(path) ? path.Length : Math.Max(path.LastIndexOf('\\'), path.LastIndexOf('/'));
                    path = cut > 0 ? path.Substring(0, cut).TrimEnd('\\', '/') + Path.DirectorySeparatorChar + name : name;
                }
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Timeout = timeout;
                using (WebResponse response = request.GetResponse())
                using (Stream stream = response.GetResponseStream())
                using (FileStream file = File.Create(path))
                {
                    stream.CopyTo(file);
                }
                return path;
            }
            catch (Exception ex)
            {
                Log(Work.logFile, "Tool", "HttpDownloadFile", url + " " + ex.Message);
            }
            return "";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void PlaySoundWav(string rel)
        {
            try
            {
                new System.Media.SoundPlayer(GetFilePath(rel)).Play();
            }
            catch (Exception ex)
            {
                Log(Work.logFile, "Tool", "PlaySoundWav", ex.Message);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool FileCopy(string source, string target)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(target)));
                File.Copy(source, target, true);
                return true;
            }
            catch (Exception ex)
            {
                Log(Work.logFile, "Tool", "FileCopy", ex.Message);
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void FileDelete(string path)
        {
            try
            {
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
            catch (Exception ex)
            {
                Log(Work.logFile, "Tool", "FileDelete", ex.Message);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static long GetFileLength(string path)
        {
            return File.Exists(path) ? new FileInfo(path).Length : 0;
        }
    }
}
