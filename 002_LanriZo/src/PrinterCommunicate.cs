using System;
using System.IO;
using System.Net.Sockets;

namespace LanriZo
{
    /// <summary>
    /// 与打印机通讯
    /// </summary>
    public class PrinterCommunicate
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool CheckNetWorkConnection(string strPrinterIP, int intPrinterPort)
        {
            // The client is closed on every path. Connect blocks until the OS timeout when the
            // host does not answer.
            TcpClient client = new TcpClient();
            try
            {
                client.Connect(strPrinterIP, intPrinterPort);
                return client.Connected;
            }
            catch
            {
                return false;
            }
            finally
            {
                client.Close();
            }
        }
        /// <summary>
        /// 向打印机发送ZPL协议
        /// </summary>
        /// <param name="strPrinterIP">打印机IP</param>
        /// <param name="intPrinterPort">打印机的端口</param>
        /// <param name="strPrinterCommand">打印机指令</param>
        /// <param name="strOutMsg"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool SendZPL_ViaNetwork(string strPrinterIP, int intPrinterPort, string strPrinterCommand, out string strOutMsg)
        {
            strOutMsg = "";
            TcpClient client = new TcpClient();
            try
            {
                // These timeouts apply only to send and receive, not to Connect.
                client.SendTimeout = 1500;
                client.ReceiveTimeout = 1500;
                client.Connect(strPrinterIP, intPrinterPort);
                if (client.Connected)
                {
                    NetworkStream stream = client.GetStream();
                    StreamReader reader = new StreamReader(stream);
                    StreamWriter writer = new StreamWriter(stream);
                    writer.WriteLine(strPrinterCommand);
                    writer.Flush();
                    Char[] buffer = new Char[256];
                    // A single Read returns at most 256 characters, and a longer reply is cut off.
                    // A printer that takes the command without answering leaves the reply empty.
                    int count = 0;
                    try
                    {
                        count = reader.Read(buffer, 0, buffer.Length);
                    }
                    catch (IOException)
                    {
                    }
                    strOutMsg = new String(buffer, 0, count);
                    return true;
                }
                strOutMsg = "The printer doesn't connect.";
                return false;
            }
            catch (Exception ex)
            {
                strOutMsg = "The printer unable to connect." + ex.Message.ToString();
            }
            finally
            {
                client.Close();
            }
            return false;
        }
    }
}
