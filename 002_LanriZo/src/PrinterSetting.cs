using System;
using System.IO;
using System.Runtime.InteropServices;

namespace LanriZo
{
    /// <summary>
    /// 通过 winspool 设置默认打印机，修改打印机的 DEVMODE（颜色、单双面、纸张、方向、份数、自定义纸张长宽）
    /// </summary>
    public class PrinterSetting
    {
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        struct DEVMODE
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string dmDeviceName;
            public short dmSpecVersion, dmDriverVersion, dmSize, dmDriverExtra;
            public int dmFields;
            public short dmOrientation, dmPaperSize, dmPaperLength, dmPaperWidth, dmScale, dmCopies, dmDefaultSource, dmPrintQuality;
            public short dmColor, dmDuplex, dmYResolution, dmTTOption, dmCollate;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string dmFormName;
            public short dmLogPixels;
            public int dmBitsPerPel, dmPelsWidth, dmPelsHeight, dmDisplayFlags, dmDisplayFrequency;
        }

        [StructLayout(LayoutKind.Sequential)]
        struct PRINTER_DEFAULTS
        {
            public IntPtr pDatatype, pDevMode;
            public int DesiredAccess;
        }

        const int DM_ORIENTATION = 0x1, DM_PAPERSIZE = 0x2, DM_PAPERLENGTH = 0x4, DM_PAPERWIDTH = 0x8, DM_COPIES = 0x100, DM_COLOR = 0x800, DM_DUPLEX = 0x1000;
        const int DM_OUT_BUFFER = 2, DM_IN_BUFFER = 8, PRINTER_ALL_ACCESS = 0xF000C;

        [DllImport("winspool.drv", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern bool SetDefaultPrinter(string pszPrinter);
        [DllImport("winspool.drv", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern bool OpenPrinter(string pPrinterName, out IntPtr phPrinter, ref PRINTER_DEFAULTS pDefault);
        [DllImport("winspool.drv", SetLastError = true)]
        static extern bool ClosePrinter(IntPtr hPrinter);
        [DllImport("winspool.drv", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern int DocumentProperties(IntPtr hwnd, IntPtr hPrinter, string pDeviceName, IntPtr pDevModeOutput, IntPtr pDevModeInput, int fMode);
        [DllImport("winspool.drv", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern bool SetPrinter(IntPtr hPrinter, int Level, ref IntPtr pPrinter, int Command);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool MySetDefaultPrinter(string printerName)
        {
            return SetDefaultPrinter(printerName);
        }

        /// <summary>
        /// 取打印机当前的 DEVMODE，改写给定的项后存为当前用户的打印机设置（PRINTER_INFO_9）；长宽为0时不改
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool MyChangePrinterSetting(string printerName, short color, short duplex, short paperSize, short orientation, short copies, short paperLength, short paperWidth)
        {
            PRINTER_DEFAULTS defaults = new PRINTER_DEFAULTS { DesiredAccess = PRINTER_ALL_ACCESS };
            if (!OpenPrinter(printerName, out IntPtr printer, ref defaults))
            {
                return false;
            }
            IntPtr buffer = IntPtr.Zero;
            try
            {
                buffer = Marshal.AllocHGlobal(DocumentProperties(IntPtr.Zero, printer, printerName, IntPtr.Zero, IntPtr.Zero, 0));
                if (DocumentProperties(IntPtr.Zero, printer, printerName, buffer, IntPtr.Zero, DM_OUT_BUFFER) < 0)
                {
                    return false;
                }
                DEVMODE devMode = (DEVMODE)Marshal.PtrToStructure(buffer, typeof(DEVMODE));
                devMode.dmColor = color;
                devMode.dmDuplex = duplex;
                devMode.dmPaperSize = paperSize;
                devMode.dmOrientation = orientation;
                devMode.dmCopies = copies;
                devMode.dmFields |= DM_COLOR | DM_DUPLEX | DM_PAPERSIZE | DM_ORIENTATION | DM_COPIES;
                if (paperLength > 0 && paperWidth > 0)
                {
                    devMode.dmPaperLength = paperLength;
                    devMode.dmPaperWidth = paperWidth;
                    devMode.dmFields |= DM_PAPERLENGTH | DM_PAPERWIDTH;
                }
                Marshal.StructureToPtr(devMode, buffer, false);
                if (DocumentProperties(IntPtr.Zero, printer, printerName, buffer, buffer, DM_IN_BUFFER | DM_OUT_BUFFER) < 0)
                {
                    return false;
                }
                return SetPrinter(printer, 9, ref buffer, 0);
            }
            finally
            {
                if (buffer != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(buffer);
                }
                ClosePrinter(printer);
            }
        }
    }

    /// <summary>
    /// 把文件的字节原样交给打印机（winspool RAW 作业）
    /// </summary>
    public class RawPrinterHelper
    {
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        class DOCINFO
        {
            public string pDocName;
            public string pOutputFile;
            public string pDataType;
        }

        [DllImport("winspool.drv", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern bool OpenPrinter(string pPrinterName, out IntPtr phPrinter, IntPtr pDefault);
        [DllImport("winspool.drv", SetLastError = true)]
        static extern bool ClosePrinter(IntPtr hPrinter);
        [DllImport("winspool.drv", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern bool StartDocPrinter(IntPtr hPrinter, int level, [In] DOCINFO di);
        [DllImport("winspool.drv", SetLastError = true)]
        static extern bool EndDocPrinter(IntPtr hPrinter);
        [DllImport("winspool.drv", SetLastError = true)]
        static extern bool StartPagePrinter(IntPtr hPrinter);
        [DllImport("winspool.drv", SetLastError = true)]
        static extern bool EndPagePrinter(IntPtr hPrinter);
        [DllImport("winspool.drv", SetLastError = true)]
        static extern bool WritePrinter(IntPtr hPrinter, byte[] pBytes, int dwCount, out int dwWritten);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool SendFileToPrinter(string printerName, string fileName)
        {
            byte[] bytes = File.ReadAllBytes(fileName);
            if (!OpenPrinter(printerName, out IntPtr printer, IntPtr.Zero))
            {
                return false;
            }
            bool result = false;
            if (StartDocPrinter(printer, 1, new DOCINFO { pDocName = Path.GetFileName(fileName), pDataType = "RAW" }))
            {
                if (StartPagePrinter(printer))
                {
                    result = WritePrinter(printer, bytes, bytes.Length, out int written) && written == bytes.Length;
                    EndPagePrinter(printer);
                }
                EndDocPrinter(printer);
            }
            ClosePrinter(printer);
            return result;
        }
    }
}
