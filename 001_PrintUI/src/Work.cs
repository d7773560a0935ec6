/*
 * Talks to a print-kiosk web API and watches the local desktop. WorkInit loads host_id and
 * hardware from an INI file, and the HTTP calls that follow send them as shared static fields
 * together with token, machine_code and ver. GetWebPrice fills printPriceList, GetWebPriceLevel
 * picks one tier from it, and MoneyCalculation turns that tier plus the colour, duplex and paper
 * settings into a sheet count and a price. Other helpers read Office versions from the registry,
 * hash strings with MD5, and keep a named process and window running and on top.
 */
using AutoClickMouse;
using LanriZo;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using PrintUI;
using PrintUI.Properties;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using Order = LanriZo.Order;

public class Work
{
	/// <summary>
	/// Base address that each request path below is appended to.
	/// </summary>
	public static string WorkApiUrl = StringLookup.Get(8390);

	public static string hardware = "";

	public static Point hardware_screen = default(Point);

	/// <summary>
	/// Sent with every request along with host_id, machine_code and ver, so all four must be set
	/// before any API call.
	/// </summary>
	public static string token = StringLookup.Get(8442);

	public static string machine_code = "";

	public static string ver = StringLookup.Get(8478);

	public static string host_id = StringLookup.Get(430);

	/// <summary>
	/// Set by WorkInit; until WorkInit runs, Tool.Log calls receive null here.
	/// </summary>
	public static string logFile;

	public static Host host;

	public static Order order = null;

	public static PrintPrice printPrice = new PrintPrice();

	/// <summary>
	/// Replaced wholesale by GetWebPrice on success; GetWebPriceLevel expects its entries in the
	/// order it scans them.
	/// </summary>
	public static List<PrintPrice> printPriceList = new List<PrintPrice>();

	/// <summary>
	/// Zero lets MonitorSoimTop maximize the kiosk window; any other value leaves the window size
	/// alone.
	/// </summary>
	public static int is_fixed_width = 0;

	public static int hardware_usb = 0;

	public static string pc_hook_md5_key = StringLookup.Get(8488);

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void WorkInit()
	{
		// The log path is assigned first so that a failure while reading the INI file can still be
		// logged.
		logFile = StringLookup.Get(6898);
		try
		{
			// host_id falls back to its built-in default when the INI entry is absent; if reading
			// throws, both fields keep their previous values.
			host_id = Tool.ReadIniData(StringLookup.Get(3096), StringLookup.Get(4150), StringLookup.Get(430), Tool.GetFilePath(StringLookup.Get(3126)));
			hardware = Tool.ReadIniData(StringLookup.Get(3096), StringLookup.Get(3106), "", Tool.GetFilePath(StringLookup.Get(3126)));
			Tool.Log(logFile, "Work", StringLookup.Get(6916), StringLookup.Get(6938));
		}
		catch (Exception ex)
		{
			Tool.Log(logFile, "Work", StringLookup.Get(6916), ex.Message.ToString());
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetPrintPrice(string hostprinter_id)
	{
		string requestUrl = WorkApiUrl + StringLookup.Get(6950);
		// Every request body begins with the same host_id, token, machine_code and ver prefix;
		// only the trailing fields differ between calls.
		string param = StringLookup.Get(7028) + host_id + StringLookup.Get(7048) + token + StringLookup.Get(7066) + machine_code + StringLookup.Get(7098) + ver + StringLookup.Get(7112) + hostprinter_id;
		// Times out after 15000 ms; a null response means the request failed.
		string response = Tool.PostWebRequest(requestUrl, param, Encoding.UTF8, 15000);
		if (response == null)
		{
			return null;
		}
		// Any non-null response is returned unchanged whatever this status field holds, so callers
		// must check the status themselves.
		string fieldValue = Json.GetFieldValue(StringLookup.Get(1740), response);
		if (fieldValue.Equals(StringLookup.Get(1524)))
		{
			return response;
		}
		if (fieldValue.Equals(StringLookup.Get(430)))
		{
			return response;
		}
		return response;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool GetWebPrice()
	{
		try
		{
			// An empty printer id asks for prices without naming a printer.
			string response = GetPrintPrice("");
			if (response == null)
			{
				return false;
			}
			string fieldValue = Json.GetFieldValue(StringLookup.Get(1740), response);
			Json.GetFieldValue(StringLookup.Get(1752), response);
			if (fieldValue.Equals(StringLookup.Get(1524)))
			{
				// The list is replaced only when the status matches the success value; if parsing
				// yields null, the method returns false.
				printPriceList = Json.GetPrintPrice(response);
				if (printPriceList == null)
				{
					return false;
				}
				return true;
			}
		}
		catch (Exception ex)
		{
			Tool.Log(logFile, "Work", StringLookup.Get(7148), ex.Message.ToString());
		}
		return false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static PrintPrice GetWebPriceLevel(List<PrintPrice> printPriceList, int pages)
	{
		// Result when the list is empty, or when a null list makes Count throw and the exception
		// is logged.
		PrintPrice printPrice = new PrintPrice();
		try
		{
			if (printPriceList.Count > 0)
			{
				// With one tier there is nothing to choose, so it applies whatever its
				// price_level.
				if (printPriceList.Count == 1)
				{
					printPrice = printPriceList[0];
					return printPrice;
				}
				// Returns the first entry whose price_level is 0 or at most pages, so list order
				// decides which tier wins. Levels [100, 10, 0] with pages 50 skip 100 and return
				// the 10 tier. If nothing matches, the last entry scanned is returned.
				for (int i = 0; i < printPriceList.Count; i++)
				{
					printPrice = printPriceList[i];
					if (printPrice.price_level == 0)
					{
						return printPrice;
					}
					if (pages >= printPrice.price_level)
					{
						return printPrice;
					}
				}
			}
		}
		catch (Exception ex)
		{
			Tool.Log(logFile, "Work", StringLookup.Get(7148), ex.Message.ToString());
		}
		return printPrice;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static float MoneyCalculation(PrintPrice printPrice, int color, int duplex, int paper_size, int pageNumber, int printCount, out int pageCount)
	{
		int sheets = pageNumber;
		float unitPrice;
		// Any paper_size at or above A4's value is priced as A4, so the A4 test has to come before
		// the A3 equality test in each colour and duplex group.
		if (color == (int)DMCOLOR.DMCOLOR_MONOCHROME && duplex == (int)DMDUP.DMDUP_SIMPLEX && paper_size >= (int)DMPAPER.A4)
		{
			unitPrice = printPrice.black_a4_single;
		}
		else if (color == (int)DMCOLOR.DMCOLOR_MONOCHROME && duplex == (int)DMDUP.DMDUP_SIMPLEX && paper_size == (int)DMPAPER.A3)
		{
			unitPrice = printPrice.black_a3_single;
		}
		else if (color == (int)DMCOLOR.DMCOLOR_MONOCHROME && (duplex == (int)DMDUP.DMDUP_VERTICAL || duplex == (int)DMDUP.DMDUP_HORIZONTAL || duplex == 4) && paper_size >= (int)DMPAPER.A4)
		{
			unitPrice = printPrice.black_a4_double;
			// Duplex prints two pages per sheet. pageNumber 5 gives ceil(2.5) = 3 sheets, and with
			// printCount 3 the charge is 9 × black_a4_double. A pageNumber of 0 is raised to one
			// sheet, but simplex branches leave it at zero.
			sheets = (int)Math.Ceiling(sheets / 2f);
			if (sheets <= 0)
			{
				sheets = 1;
			}
		}
		else if (color == (int)DMCOLOR.DMCOLOR_MONOCHROME && (duplex == (int)DMDUP.DMDUP_VERTICAL || duplex == (int)DMDUP.DMDUP_HORIZONTAL || duplex == 4) && paper_size == (int)DMPAPER.A3)
		{
			unitPrice = printPrice.black_a3_double;
			// A duplex value of 4 counts four pages per A3 sheet: 9 pages give ceil(2.25) = 3.
			if (duplex == 4)
			{
				sheets = (int)Math.Ceiling(sheets / 4f);
				if (sheets <= 0)
				{
					sheets = 1;
				}
			}
			else
			{
				sheets = (int)Math.Ceiling(sheets / 2f);
				if (sheets <= 0)
				{
					sheets = 1;
				}
			}
		}
		else if (color == (int)DMCOLOR.DMCOLOR_COLOR && duplex == (int)DMDUP.DMDUP_SIMPLEX && paper_size >= (int)DMPAPER.A4)
		{
			unitPrice = printPrice.colored_a4_single;
		}
		else if (color == (int)DMCOLOR.DMCOLOR_COLOR && duplex == (int)DMDUP.DMDUP_SIMPLEX && paper_size == (int)DMPAPER.A3)
		{
			unitPrice = printPrice.colored_a3_single;
		}
		else if (color == (int)DMCOLOR.DMCOLOR_COLOR && (duplex == (int)DMDUP.DMDUP_VERTICAL || duplex == (int)DMDUP.DMDUP_HORIZONTAL || duplex == 4) && paper_size >= (int)DMPAPER.A4)
		{
			unitPrice = printPrice.colored_a4_double;
			sheets = (int)Math.Ceiling(sheets / 2f);
			if (sheets <= 0)
			{
				sheets = 1;
			}
		}
		else
		{
			// Reached only when none of the branches above matched; anything other than colour A3
			// double-sided ends up here.
			if (color != (int)DMCOLOR.DMCOLOR_COLOR || (duplex != (int)DMDUP.DMDUP_VERTICAL && duplex != (int)DMDUP.DMDUP_HORIZONTAL && duplex != 4) || paper_size != (int)DMPAPER.A3)
			{
				pageCount = sheets * printCount;
				return -1f;
			}
			unitPrice = printPrice.colored_a3_double;
			if (duplex == 4)
			{
				sheets = (int)Math.Ceiling(sheets / 4f);
				if (sheets <= 0)
				{
					sheets = 1;
				}
			}
			else
			{
				sheets = (int)Math.Ceiling(sheets / 2f);
				if (sheets <= 0)
				{
					sheets = 1;
				}
			}
		}
		pageCount = sheets * printCount;
		return unitPrice * pageCount;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string SetUpLoadUsbOrder(string filename, string fileurl, string dm_orientation, string dm_paper_size, string dm_copies, string dm_color, string dm_duplex, string print_pages, string print_money, string filepages, string filesizes, string filepdf)
	{
		// All twelve order fields are passed as strings and concatenated without any change.
		string requestUrl = WorkApiUrl + StringLookup.Get(7174);
		string param = StringLookup.Get(7028) + host_id + StringLookup.Get(7048) + token + StringLookup.Get(7066) + machine_code + StringLookup.Get(7098) + ver + StringLookup.Get(7250) + filename + StringLookup.Get(7274) + fileurl + StringLookup.Get(7296) + dm_orientation + StringLookup.Get(1892) + dm_paper_size + StringLookup.Get(1926) + dm_copies + StringLookup.Get(1842) + dm_color + StringLookup.Get(1866) + dm_duplex + StringLookup.Get(7332) + print_pages + StringLookup.Get(7362) + print_money + StringLookup.Get(1952) + filepages + StringLookup.Get(7392) + filesizes + StringLookup.Get(7418) + filepdf;
		string response = Tool.PostWebRequest(requestUrl, param, Encoding.UTF8, 15000);
		if (response == null)
		{
			return null;
		}
		string fieldValue = Json.GetFieldValue(StringLookup.Get(1740), response);
		if (fieldValue.Equals(StringLookup.Get(1524)))
		{
			return response;
		}
		// Unlike GetPrintPrice, a status matching neither value returns null, so callers cannot
		// tell a rejected order from a network failure.
		if (fieldValue.Equals(StringLookup.Get(430)))
		{
			return response;
		}
		return null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetWeixinPayStatus(string out_trade_no)
	{
		string requestUrl = WorkApiUrl + StringLookup.Get(7440);
		string param = StringLookup.Get(7028) + host_id + StringLookup.Get(7048) + token + StringLookup.Get(7066) + machine_code + StringLookup.Get(7098) + ver + StringLookup.Get(7532) + out_trade_no;
		// Returns the raw response, or null on failure, without checking its status.
		return Tool.PostWebRequest(requestUrl, param, Encoding.UTF8, 15000);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string SetPrinterState(string upload_id, string hostprinter_state, string print_money, string hostprinter_id, string dm_color, string dm_duplex, string dm_paper_size, string dm_copies, string print_pages)
	{
		string requestUrl = WorkApiUrl + StringLookup.Get(7556);
		string param = StringLookup.Get(7028) + host_id + StringLookup.Get(7048) + token + StringLookup.Get(7066) + machine_code + StringLookup.Get(7098) + ver + StringLookup.Get(7640) + upload_id + StringLookup.Get(7666) + hostprinter_state + StringLookup.Get(7708) + print_money + StringLookup.Get(7112) + hostprinter_id + StringLookup.Get(1842) + dm_color + StringLookup.Get(1866) + dm_duplex + StringLookup.Get(1892) + dm_paper_size + StringLookup.Get(1926) + dm_copies + StringLookup.Get(7332) + print_pages;
		string response = Tool.PostWebRequest(requestUrl, param, Encoding.UTF8, 15000);
		if (response == null)
		{
			return null;
		}
		string fieldValue = Json.GetFieldValue(StringLookup.Get(1740), response);
		if (fieldValue.Equals(StringLookup.Get(1524)))
		{
			return response;
		}
		if (fieldValue.Equals(StringLookup.Get(430)))
		{
			return response;
		}
		return null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static int GetOfficeNumber()
	{
		int result = 0;
		// Uses the 64-bit registry view on 64-bit Windows so keys are not redirected to the 32-bit
		// view.
		RegistryKey baseKey = (!Environment.Is64BitOperatingSystem) ? RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32) : RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
		RegistryKey office11 = baseKey.OpenSubKey(StringLookup.Get(7738));
		RegistryKey office12 = baseKey.OpenSubKey(StringLookup.Get(7804));
		RegistryKey office13 = baseKey.OpenSubKey(StringLookup.Get(7870));
		RegistryKey office14 = baseKey.OpenSubKey(StringLookup.Get(7936));
		RegistryKey office15 = baseKey.OpenSubKey(StringLookup.Get(8002));
		RegistryKey office16 = baseKey.OpenSubKey(StringLookup.Get(8068));
		// Checks run from oldest to newest version, so the highest version present wins. With keys
		// 14 and 16 present the result is 16, and with none it is 0.
		if (office11 != null)
		{
			result = 11;
		}
		if (office12 != null)
		{
			result = 12;
		}
		if (office13 != null)
		{
			result = 13;
		}
		if (office14 != null)
		{
			result = 14;
		}
		if (office15 != null)
		{
			result = 15;
		}
		if (office16 != null)
		{
			result = 16;
		}
		// Every opened key and the base key are closed; the null-conditional skips subkeys that
		// did not exist.
		foreach (RegistryKey key in new RegistryKey[] { office11, office12, office13, office14, office15, office16, baseKey })
		{
			key?.Close();
		}
		return result;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static int IsOfficeForceSetCopyCount()
	{
		int officeNumber = GetOfficeNumber();
		int result = 0;
		if (officeNumber > 0)
		{
			RegistryKey baseKey = (!Environment.Is64BitOperatingSystem) ? RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry32) : RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64);
			// Builds the per-user key path from the detected version number, e.g. 16 is placed
			// between the two looked-up fragments.
			RegistryKey officeKey = baseKey.OpenSubKey(StringLookup.Get(8134) + officeNumber.ToString() + StringLookup.Get(8190));
			baseKey.Close();
			if (officeKey == null)
			{
				return result;
			}
			object value = officeKey.GetValue(StringLookup.Get(8224), null);
			officeKey.Close();
			// Only whether the value exists matters, not what it contains.
			if (value != null)
			{
				return 1;
			}
		}
		return result;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string MakePcHookMD5(string input, string key)
	{
		// Takes the first 4 characters of the shortened MD5 string that MakeMD5 builds when coda
		// is 16.
		return MakeMD5(input, 16).Substring(0, 4);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string MakeMD5(string input, int coda)
	{
		MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
		// Encoding.Default is the machine's ANSI code page on .NET Framework, so input with
		// non-ASCII characters can hash differently on machines with other code pages.
		byte[] hash = md5.ComputeHash(Encoding.Default.GetBytes(input));
		StringBuilder stringBuilder = new StringBuilder();
		// Coda 16 keeps only hash bytes 4 to 11 (eight bytes); any other value formats all sixteen
		// bytes.
		if (coda == 16)
		{
			for (int i = 4; i <= 11; i++)
			{
				stringBuilder.Append(hash[i].ToString(StringLookup.Get(8262)));
			}
		}
		else
		{
			for (int i = 0; i <= 15; i++)
			{
				stringBuilder.Append(hash[i].ToString(StringLookup.Get(8262)));
			}
		}
		return stringBuilder.ToString();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void MonitorSoimRun(string name)
	{
		// No new process starts if a window with this name exists or a process with the looked-up
		// name is already running.
		if (WindowsPro.IsFindExist(name))
		{
			return;
		}
		bool running = false;
		foreach (Process process in Process.GetProcesses())
		{
			if (process.ProcessName.Equals(StringLookup.Get(8270)))
			{
				running = true;
			}
		}
		if (running)
		{
			return;
		}
		try
		{
			Process.Start(new ProcessStartInfo
			{
				FileName = Tool.GetFilePath(StringLookup.Get(8296)),
				Verb = StringLookup.Get(2472),
				UseShellExecute = false
			});
		}
		catch (Exception ex)
		{
			// A failed start is only written to the console, and the next call tries again.
			Console.Write(ex.Message.ToString());
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void MonitorSoimTop(string name)
	{
		IntPtr topWindow = WindowsPro.GetTopWindow();
		// Does nothing when there is no top window handle.
		if (topWindow.ToInt32() > 0)
		{
			StringBuilder stringBuilder = new StringBuilder(512);
			WindowsPro.GetWindowText(topWindow, stringBuilder, stringBuilder.Capacity);
			// When the kiosk window is already on top it is left as is; otherwise it is found by
			// title and raised.
			if (!stringBuilder.ToString().Equals(StringLookup.Get(3246)))
			{
				int kioskWindow = WindowsPro.FindHandle(StringLookup.Get(3246));
				if (kioskWindow > 0)
				{
					if (is_fixed_width == 0)
					{
						// Show command 3 is the Win32 maximize command.
						WindowsPro.ShowWindow((IntPtr)kioskWindow, 3);
					}
					WindowsPro.ShowTopWindow((IntPtr)kioskWindow);
				}
			}
		}
		// These two closes run on every call, even when the kiosk window was already on top or was
		// not found.
		WindowsPro.CloseWindow(null, StringLookup.Get(8330));
		WindowsPro.CloseWindow(StringLookup.Get(8360), null);
	}
}
