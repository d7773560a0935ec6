using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;
using System.Windows.Markup;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Media.Imaging;
using PrintUI;

namespace LanriZo
{
	/// <summary>
	/// ScanPrint.xaml 的交互逻辑
	/// </summary>
	public partial class ScanPrint : Window
	{
		/// <summary>
		/// inputCode holds the code without dashes. printState is 1 while ScanCodePrint runs.
		/// colseCount is the number of seconds left before the window closes itself.
		/// </summary>
		public  string  inputCode = "";
		public  int     printState = 0;
		private MessageDialog  promptWindow = new MessageDialog();
		private int timeCount;
		private System.Windows.Forms.Timer Timer1 = new System.Windows.Forms.Timer();
		private bool ipcd;
		public  int colseCount = 15;
		public  string keyboard_input = "";
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void timer1_Tick(object sender, EventArgs e)
		{
			timeCount++;
			// ipcd is not set anywhere in this class, so the code box takes focus again on every
			// tick and scanner input keeps landing there.
			if (!ipcd)
			{
				this.INPUTCODE.Focus();
			}
			// During a job the countdown is held at 15, so it never reaches the closing value.
			if (printState == 1)
			{
				colseCount = 15;
			}
			// The window closes when the countdown reaches 1. Since every input resets it to 15,
			// that is about 14 ticks of 1 s with no activity.
			if (colseCount > 0)
			{
				colseCount--;
				this.BACK_LABEL.Content = colseCount.ToString();
				if (colseCount == 1)
				{
					this.Close();
				}
			}
			// A work order pushed from the host is run only while idle. A multifile_id other than
			// "0" replaces print_code. Afterwards the order is cancelled and its order_id cleared,
			// so the next tick does not pick it up again.
			if (printState == 0)
			{
				if ((Work.hostWorkOrder.order_id > 0)&&(!Work.hostWorkOrder.upload.print_code.Equals("")))
				{
					if(!Work.hostWorkOrder.upload.multifile_id.Equals("0"))
					{
						Work.hostWorkOrder.upload.print_code = Work.hostWorkOrder.upload.multifile_id;
					}
					this.inputCode = Work.hostWorkOrder.upload.print_code;
					this.Update_Code(this.inputCode);
					printState = 1;
					this.ScanCodePrint();
					printState = 0;
					this.CancelHostWorkOrder();
					this.promptWindow.SetShowHide(false);       
				}                                                                
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ScanPrint()
		{
			InitializeComponent();		
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			this.Timer1.Tick+=new System.EventHandler(this.timer1_Tick);
			this.Timer1.Enabled = true;
			this.Timer1.Interval = 1000;
			this.Timer1.Start();
			ControlMarginMove();
			MakeSmallQrcode();
			// A code set in keyboard_input before the window opens starts a print as soon as the
			// window has loaded.
			if (!this.keyboard_input.Equals(""))
			{
				this.inputCode = this.keyboard_input;
				this.Update_Code(this.inputCode);
				printState = 1;
				this.ScanCodePrint();
				printState = 0;
				this.promptWindow.SetShowHide(false);
			}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void Window_Closed(object sender, EventArgs e)
		{
			// The prompt dialog is closed and the reference dropped when the window closes, then
			// the timer is stopped.
			if (this.promptWindow != null)
			{
				this.promptWindow.SetColse();
				this.promptWindow = null;
			}
			this.Timer1.Dispose();
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Closing the window reports any pending host work order as state "3".
			CancelHostWorkOrder();            
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void Window_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
		{
			this.colseCount = 15;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void N1_Click(object sender, RoutedEventArgs e)
		{
			// In touch mode, clicks are ignored and the TouchUp handlers take the input. A touch
			// also raises Click, so handling both would enter each digit twice.
			if (Work.is_touch_mode == 1)
			{
				return;
			}
			N1_Click();
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void N1_Click()
		{
			this.inputCode += "1";
			this.Update_Code(this.inputCode);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void N2_Click(object sender, RoutedEventArgs e)
		{
			if (Work.is_touch_mode == 1)
			{
				return;
			}
			N2_Click();
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void N2_Click()
		{
			this.inputCode += "2";
			this.Update_Code(this.inputCode);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void N3_Click(object sender, RoutedEventArgs e)
		{
			if (Work.is_touch_mode == 1)
			{
				return;
			}
			N3_Click();
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void N3_Click()
		{
			this.inputCode += "3";
			this.Update_Code(this.inputCode);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void N4_Click(object sender, RoutedEventArgs e)
		{
			if (Work.is_touch_mode == 1)
			{
				return;
			}
			N4_Click();
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void N4_Click()
		{
			this.inputCode += "4";
			this.Update_Code(this.inputCode);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void N5_Click(object sender, RoutedEventArgs e)
		{
			if (Work.is_touch_mode == 1)
			{
				return;
			}
			N5_Click();
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void N5_Click()
		{
			this.inputCode += "5";
			this.Update_Code(this.inputCode);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void N6_Click(object sender, RoutedEventArgs e)
		{
			if (Work.is_touch_mode == 1)
			{
				return;
			}
			N6_Click();
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void N6_Click()
		{
			this.inputCode += "6";
			this.Update_Code(this.inputCode);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void N7_Click(object sender, RoutedEventArgs e)
		{
			if (Work.is_touch_mode == 1)
			{
				return;
			}
			N7_Click();
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void N7_Click()
		{
			this.inputCode += "7";
			this.Update_Code(this.inputCode);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void N8_Click(object sender, RoutedEventArgs e)
		{
			if (Work.is_touch_mode == 1)
			{
				return;
			}
			N8_Click();
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void N8_Click()
		{
			this.inputCode += "8";
			this.Update_Code(this.inputCode);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void N9_Click(object sender, RoutedEventArgs e)
		{
			if (Work.is_touch_mode == 1)
			{
				return;
			}
			N9_Click();
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void N9_Click()
		{
			this.inputCode += "9";
			this.Update_Code(this.inputCode);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void N0_Click(object sender, RoutedEventArgs e)
		{
			if (Work.is_touch_mode == 1)
			{
				return;
			}
			N0_Click();
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void N0_Click()
		{
			this.inputCode += "0";
			this.Update_Code(this.inputCode);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void Update_Code(string code)
		{
			this.colseCount = 15;
			// Digits are grouped in fours with dashes. For example, "123456789" shows as
			// "1234-5678-9" and "12345678901234" as "1234-5678-9012-34". Anything past 12
			// characters stays in the last group.
			if (code.Length > 12)
			{
				this.INPUTCODE.Text = code.Substring(0, 4) + "-" + code.Substring(4, 4) + "-" + code.Substring(8, 4) + "-" + code.Substring(12);
				return;
			}
			if (code.Length > 8)
			{
				this.INPUTCODE.Text = code.Substring(0, 4) + "-" + code.Substring(4, 4) + "-" + code.Substring(8);
				return;
			}
			if (code.Length > 4)
			{
				this.INPUTCODE.Text = code.Substring(0, 4) + "-" + code.Substring(4);
				return;
			}
			this.INPUTCODE.Text = code;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void INPUTCODE_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			// Typed keys reach inputCode through Window_PreviewTextInput instead of this handler.
			return;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void DE_Click(object sender, RoutedEventArgs e)
		{
			if (Work.is_touch_mode == 1)
			{
				return;
			}
			DE_Click();
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void DE_Click()
		{
			// Deleting is blocked while a job runs.
			if (printState == 1)
			{
				return;
			}
			if (this.inputCode.Length > 0)
			{
				this.inputCode = this.inputCode.Substring(0, this.inputCode.Length - 1);
				this.Update_Code(this.inputCode);
			}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void OK_Click(object sender, RoutedEventArgs e)
		{
			if (Work.is_touch_mode == 1)
			{
				return;
			}
			OK_Click();
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void OK_Click()
		{
			if (printState == 1)
			{
				return;
			}
			printState = 1;
			this.ScanCodePrint();
			printState = 0;
			this.promptWindow.SetShowHide(false);            
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void SCAN_Click(object sender, RoutedEventArgs e)
		{
			if (Work.is_touch_mode == 1)
			{
				return;
			}
			SCAN_Click();
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void SCAN_Click()
		{
			if (printState == 1)
			{
				return;
			}
			printState = 1;
			this.ScanCodePrint();
			printState = 0;
			this.promptWindow.SetShowHide(false);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void BACK_HOME_Click(object sender, RoutedEventArgs e)
		{
			if (Work.is_touch_mode == 1)
			{
				return;
			}
			BACK_HOME_Click();
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void BACK_HOME_Click()
		{
			if (printState == 1)
			{
				return;
			}
			this.Close();
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void PRINT_Click(object sender, RoutedEventArgs e)
		{
			if (Work.is_touch_mode == 1)
			{
				return;
			}
			PRINT_Click();
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void PRINT_Click()
		{
			if (printState == 1)
			{
				return;
			}
			printState = 1;
			this.ScanCodePrint();
			printState = 0;
			this.promptWindow.SetShowHide(false);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void ScanCodePrint()
		{
			FileStream fs;
			StreamWriter sw;
			bool result;
			string response = null;
			string msg;           	                                                           
			HostPrinter hostPrinter;
			bool waitPrint = true;

			// The code is re-read from the text box, and the dashes and spaces added by
			// Update_Code are stripped. For example, "1234-5678-9" becomes "123456789".
			this.inputCode = this.INPUTCODE.Text;
			this.inputCode = this.inputCode.Replace("-", "");
			this.inputCode = this.inputCode.Replace(" ", "");
			// Each run closes the previous prompt dialog and starts a fresh one. Progress messages
			// go to that dialog so SetShowHide can hide and show it later.
			if (this.promptWindow != null)
			{
				this.promptWindow.SetColse();
				this.promptWindow = new MessageDialog();
			}
			else
			{
				this.promptWindow = new MessageDialog();
			}
			// Staff codes are matched as text against the configured number and are turned off
			// when that number is 0 or below. Unlike the stock codes below, these two branches do
			// not return, so the lookup of an order continues after them.
			if (Work.auto_printer_password > 0 && this.inputCode.Equals(Work.auto_printer_password.ToString()))
			{
				try
				{
					fs = new FileStream(Work.auto_printer_filepath, FileMode.Create);
					sw = new StreamWriter(fs);
					sw.Flush();
					sw.Close();
				}
				catch (Exception ex)
				{
					Work.ShowDialogWindow("提示：", "创建文件，请联系管理员！", null, 110, 1, 20);
				}
			}
			if (Work.auto_printer_delete > 0 && this.inputCode.Equals(Work.auto_printer_delete.ToString()))
			{
				try
				{
					Tool.FileDelete(Work.auto_printer_filepath);
				}
				catch (Exception ex)
				{
					Work.ShowDialogWindow("提示：", "创建文件，请联系管理员！", null, 110, 1, 20);
				}
			}
			// Each stock code sets the stored count back to its configured starting value. It then
			// re-reads all three ini values so memory matches the file. int.Parse throws if a
			// stored value is not a whole number. Every stock branch returns, so a matching code
			// never looks up an order.
			if (Work.paper_init_a4 > 0 && this.inputCode.Equals(Work.paper_init_a4_password.ToString()))
			{
				Tool.Log(Work.logFile, "Work", "paper_init_a4", Work.paper_init_a4_password.ToString() + "\\" + Work.paper_init_a4.ToString());
				result = Tool.WriteIniData(Work.server_domain_copy, "paper_init_a4_count", Work.paper_init_a4.ToString(), Tool.GetFilePath(Work.ini_path));
				if (result)
				{
					Work.ShowDialogWindow("提示：", "系统纸张库存A4已初始化！", null, 110, 1, 20);
					Work.paper_init_a4 = int.Parse(Tool.ReadIniData(Work.server_domain_copy, "paper_init_a4", "0", Tool.GetFilePath(Work.ini_path)));
					Work.paper_init_a4_password = int.Parse(Tool.ReadIniData(Work.server_domain_copy, "paper_init_a4_password", "0", Tool.GetFilePath(Work.ini_path)));
					Work.paper_init_a4_count = int.Parse(Tool.ReadIniData(Work.server_domain_copy, "paper_init_a4_count", "0", Tool.GetFilePath(Work.ini_path)));
					this.inputCode = "";
					this.Update_Code(this.inputCode);
				}
				else
				{
					Work.ShowDialogWindow("提示：", "请联系管理员初始化A4库存！", null, 110, 1, 20);
					this.inputCode = "";
					this.Update_Code(this.inputCode);
				}
				return;
			}
			if (Work.paper_init_a3 > 0 && this.inputCode.Equals(Work.paper_init_a3_password.ToString()))
			{
				Tool.Log(Work.logFile, "Work", "paper_init_a3", Work.paper_init_a3_password.ToString() + "\\" + Work.paper_init_a3.ToString());
				result = Tool.WriteIniData(Work.server_domain_copy, "paper_init_a3_count", Work.paper_init_a3.ToString(), Tool.GetFilePath(Work.ini_path));
				if (result)
				{
					Work.ShowDialogWindow("提示：", "系统纸张库存A3已初始化！", null, 110, 1, 20);
					Work.paper_init_a3 = int.Parse(Tool.ReadIniData(Work.server_domain_copy, "paper_init_a3", "0", Tool.GetFilePath(Work.ini_path)));
					Work.paper_init_a3_password = int.Parse(Tool.ReadIniData(Work.server_domain_copy, "paper_init_a3_password", "0", Tool.GetFilePath(Work.ini_path)));
					Work.paper_init_a3_count = int.Parse(Tool.ReadIniData(Work.server_domain_copy, "paper_init_a3_count", "0", Tool.GetFilePath(Work.ini_path)));
					this.inputCode = "";
					this.Update_Code(this.inputCode);
				}
				else
				{
					Work.ShowDialogWindow("提示：", "请联系管理员初始化A3库存！", null, 110, 1, 20);
					this.inputCode = "";
					this.Update_Code(this.inputCode);
				}
				return;
			}
			if (Work.ink_init_black > 0 && this.inputCode.Equals(Work.ink_init_black_password.ToString()))
			{
				Tool.Log(Work.logFile, "Work", "ink_init_black", Work.ink_init_black_password.ToString() + "\\" + Work.ink_init_black.ToString());
				result = Tool.WriteIniData(Work.server_domain_copy, "ink_init_black_count", Work.ink_init_black.ToString(), Tool.GetFilePath(Work.ini_path));
				if (result)
				{
					Work.ShowDialogWindow("提示：", "系统墨粉库存黑色已初始化！", null, 110, 1, 20);
					Work.ink_init_black = int.Parse(Tool.ReadIniData(Work.server_domain_copy, "ink_init_black", "0", Tool.GetFilePath(Work.ini_path)));
					Work.ink_init_black_password = int.Parse(Tool.ReadIniData(Work.server_domain_copy, "ink_init_black_password", "0", Tool.GetFilePath(Work.ini_path)));
					Work.ink_init_black_count = int.Parse(Tool.ReadIniData(Work.server_domain_copy, "ink_init_black_count", "0", Tool.GetFilePath(Work.ini_path)));
					this.inputCode = "";
					this.Update_Code(this.inputCode);
				}
				else
				{
					Work.ShowDialogWindow("提示：", "请联系管理员初始化黑墨粉库存！", null, 110, 1, 20);
					this.inputCode = "";
					this.Update_Code(this.inputCode);
				}
				return;
			}
			if (Work.ink_init_color > 0 && this.inputCode.Equals(Work.ink_init_color_password.ToString()))
			{
				Tool.Log(Work.logFile, "Work", "ink_init_color", Work.ink_init_color_password.ToString() + "\\" + Work.ink_init_color.ToString());
				result = Tool.WriteIniData(Work.server_domain_copy, "ink_init_color_count", Work.ink_init_color.ToString(), Tool.GetFilePath(Work.ini_path));
				if (result)
				{
					Work.ShowDialogWindow("提示：", "系统墨粉库存彩色已初始化！", null, 110, 1, 20);
					Work.ink_init_color = int.Parse(Tool.ReadIniData(Work.server_domain_copy, "ink_init_color", "0", Tool.GetFilePath(Work.ini_path)));
					Work.ink_init_color_password = int.Parse(Tool.ReadIniData(Work.server_domain_copy, "ink_init_color_password", "0", Tool.GetFilePath(Work.ini_path)));
					Work.ink_init_color_count = int.Parse(Tool.ReadIniData(Work.server_domain_copy, "ink_init_color_count", "0", Tool.GetFilePath(Work.ini_path)));
					this.inputCode = "";
					this.Update_Code(this.inputCode);
				}
				else
				{
					Work.ShowDialogWindow("提示：", "请联系管理员初始化彩墨粉库存！", null, 110, 1, 20);
					this.inputCode = "";
					this.Update_Code(this.inputCode);
				}
				return;
			}
			if (this.inputCode.Equals(""))
			{
				Work.ShowDialogWindow("提示：", "请输入文件提取码!", null, 110, 1, 20);
				return;
			}
			Work.ShowDialogWindow("提示：", "扫描验证码中...", null, 0, 1, 2);
			Work.ShowDialogWindow("提示：", "扫描验证码中...", this.promptWindow, 0, 0, 0);
			// When fake_app is above 0 the code is checked through DBOperate; otherwise the order
			// is fetched from the server.
			new Thread(delegate ()
			{
				if (Work.fake_app > 0)
				{
					response = DBOperate.ConfirmPrintCode(this.inputCode);
				}
				else
				{
					response = Work.GetOrderByPrintCode(this.inputCode);
				}
				this.Dispatcher.Invoke(new Action(delegate
				{
					waitPrint = false;
				}));
			}).Start();
			// Every wait in this method follows the same pattern. A worker thread does the slow
			// call and then clears waitPrint through the Dispatcher, so the flag is only written
			// on the UI thread. Meanwhile this loop pumps messages every 500 ms so the window
			// stays live. Because DoEvents can run button, key and timer handlers in the middle of
			// a job, those handlers check printState before starting another job.
			while (waitPrint)
			{
				System.Windows.Forms.Application.DoEvents();
				System.Threading.Thread.Sleep(500);
			}
			// waitPrint is shared by every wait below, so it must be set back to true after each
			// one. Otherwise the next loop would end at once.
			waitPrint = true;
			// This loop runs again only for a reprint. That needs a single-file order that is
			// already printed and a dialog result of 2. SetCopyOrder then returns a fresh
			// response, which is checked from the top again.
			while (true)
			{
				if (response == null)
				{
					Work.ShowDialogWindow("提示：", "服务器异常，请联系管理员!", null, 110, 1, 20);
					return;
				}
				string status = Json.GetFieldValue("status", response);
				msg = Json.GetFieldValue("msg", response);
				// Only a status of "1" counts as success; any other status shows the server's msg
				// and clears the code.
				if (status.Equals("1"))
				{
					Work.order = Json.GetOrder(response);
				}
				else
				{
					Work.ShowDialogWindow("提示：", msg, null, 110, 1, 20);
					this.inputCode = "";
					this.Update_Code(this.inputCode);
					return;
				}                                                              
				if (Work.order == null)
				{
					Work.ShowDialogWindow("提示：", "服务器异常，请及时联系管理员！", null, 110, 1, 20);
					this.inputCode = "";
					this.Update_Code(this.inputCode);
					return;
				}
				if (Work.order.order_id == 0)
				{
					Work.ShowDialogWindow("提示：", "打印关键字错误，请重新输入！", null, 110, 1, 20);
					this.inputCode = "";
					this.Update_Code(this.inputCode);
					return;
				}
				if (Work.order.upload == null)
				{
					Work.ShowDialogWindow("提示：", "请上传需要打印的文件！", null, 110, 1, 20);
					this.inputCode = "";
					this.Update_Code(this.inputCode);
					return;
				}
				if (Work.order.upload.id == 0)
				{
					Work.ShowDialogWindow("提示：", "上传文件不存在，请重新选择上传！", null, 110, 1, 20);
					this.inputCode = "";
					this.Update_Code(this.inputCode);
					return;
				}
				if (Work.order.upload.fileurl.Equals(""))
				{
					Work.ShowDialogWindow("提示：", "打印文件不存在，请上传需要打印的文件！", null, 110, 1, 20);
					this.inputCode = "";
					this.Update_Code(this.inputCode);
					return;
				}
				// Stock is checked only when tracking is on (the initial value is above zero). The
				// remaining count must be strictly greater than the pages. For example, 10 sheets
				// left and 10 pages to print is refused.
				if (Work.paper_init_a4 > 0 && Work.paper_init_a4_count - Work.order.upload.print_pages <= 0 && Work.order.upload.dm_paper_size == (int)DMPAPER.A4)
				{
					Work.ShowDialogWindow("提示：", "A4纸张不够打印机本次打印,请联系管理员！", null, 110, 1, 20);
					this.inputCode = "";
					this.Update_Code(this.inputCode);
					return;
				}
				if (Work.ink_init_black > 0 && Work.ink_init_black_count - Work.order.upload.print_pages <= 0 && Work.order.upload.dm_color == (int)DMCOLOR.DMCOLOR_MONOCHROME)
				{
					Work.ShowDialogWindow("提示：", "黑色墨水不够打印机本次打印,请联系管理员！", null, 110, 1, 20);
					this.inputCode = "";
					this.Update_Code(this.inputCode);
					return;
				}
				// The loop is left for any order with several files or any file not yet printed;
				// only a single printed file reaches the reprint prompt.
				if (Work.order.upload_list.Count != 1 || Work.order.upload.print_state <= 0)
				{
					break;
				}
				int reprintChoice = Work.ShowDialogWindow("提示：", "该文件已经打印完成!\r点击【确认】按钮继续复印,点击【取消】按钮返回.", null, 120, 1, 60);
				if (reprintChoice != 2)
				{
					this.inputCode = "";
					this.Update_Code(this.inputCode);
					return;
				}
				response = Work.SetCopyOrder(Work.order.order_sn);
			}
			// The printer lookup is repeated only after the customer accepts a fallback (dialog
			// result 3). The fallback is applied to the current upload and to every entry in
			// upload_list, so all files are printed with the same settings.
			while (true)
			{
				hostPrinter = WPrint.GetReadyPrinter(Work.order.upload.dm_paper_size, Work.order.upload.dm_color, Work.order.upload.dm_duplex);
				if (hostPrinter == null)
				{
					Work.ShowDialogWindow("提示：", "目前无可供使用的打印机，请耐心等待", null, 110, 1, 20);
					this.inputCode = "";
					this.Update_Code(this.inputCode);
					return;
				}
				// In this case the typed code is left in place, unlike most other failures.
				if (hostPrinter.hostprinter_id == 0 && hostPrinter.use_null_status == 0)
				{
					Work.ShowDialogWindow("提示：", "打印设备错误，请联系管理员", null, 110, 1, 20);
					return;
				}
				// A status of zero or below means the printer is usable. Statuses 1, 3 and 5 only
				// show a notice and then fall through to the status 6 check, which returns.
				if (hostPrinter.use_null_status <= 0)
				{
					break;
				}
				if (hostPrinter.use_null_status == 1)
				{
					Work.ShowDialogWindow("提示：", "没有可供使用打印机！", null, 110, 1, 20);
				}
				if (hostPrinter.use_null_status == 3)
				{
					Work.ShowDialogWindow("提示：", "彩色打印机已使用完！", null, 110, 1, 20);
				}
				if (hostPrinter.use_null_status == 5)
				{
					Work.ShowDialogWindow("提示：", "单面打印机已使用完！", null, 110, 1, 20);
				}
				if (hostPrinter.use_null_status == 2)
				{
					int a3Choice = Work.ShowDialogWindow("提示：", "暂无指定纸张大小打印机，是否切换至A3打印？\n", null, 200, 1, 20);
					if (a3Choice == 3)
					{
						Work.order.upload.dm_paper_size = (int)DMPAPER.A3;
						int j = 0;
						while (j < Work.order.upload_list.Count)
						{
							Work.order.upload_list[j].dm_paper_size = (int)DMPAPER.A3;
							j++;
						}
						continue;
					}
				}
				if (hostPrinter.use_null_status == 4)
				{
					int monoChoice = Work.ShowDialogWindow("提示：", "暂无彩色打印机，是否切换至黑白打印？\n", null, 200, 1, 20);
					if (monoChoice == 3)
					{
						Work.order.upload.dm_color = (int)DMCOLOR.DMCOLOR_MONOCHROME;
						int k = 0;
						while (k < Work.order.upload_list.Count)
						{
							Work.order.upload_list[k].dm_color = (int)DMCOLOR.DMCOLOR_MONOCHROME;
							k++;
						}
						continue;
					}
				}
				// A declined fallback for status 2 or 4, or any other unhandled status, ends the
				// job here.
				if (hostPrinter.use_null_status != 6)
				{
					this.inputCode = "";
					this.Update_Code(this.inputCode);
					return;
				}
				int simplexChoice = Work.ShowDialogWindow("提示：", "暂无双面打印机，是否切换至单面打印？\n", null, 200, 1, 20);
				if (simplexChoice != 3)
				{
					this.inputCode = "";
					this.Update_Code(this.inputCode);
					return;
				}
				Work.order.upload.dm_duplex = (int)DMDUP.DMDUP_SIMPLEX;
				// When printing falls back to single-sided, the page count goes back to the file's
				// own page count before the price is worked out.
				Work.order.upload.print_pages = Work.order.upload.filepages;
				int l = 0;
				while (l < Work.order.upload_list.Count)
				{
					Work.order.upload_list[l].dm_duplex = (int)DMDUP.DMDUP_SIMPLEX;
					l++;
				}
			}
			Work.ShowDialogWindow("提示：", "正在下载打印文件...", this.promptWindow, 0, 0, 0);
			for (int i = 0; i < Work.order.upload_list.Count; i ++)
			{
				string downPath;
				if (Work.order.upload_list[i].print_state <= 0)
				{
					// Each file gets its own folder, so no download overwrites another file's.
					downPath = Tool.GetFilePath("") + "\\" + i + "\\temp.data";
					new Thread(delegate ()
					{                                                        
						if (Work.hostWorkOrder.order_id > 0 && Work.order.upload_list.Count == 1)
						{
							downPath = DBOperate.HttpDownloadFile(Work.order.upload_list[i].fileurl, downPath);
						}
						else
							if (Work.fake_app>0)
						{
							downPath = DBOperate.HttpDownloadFile(Work.order.upload_list[i].fileurl, downPath);
						}
						else
						{
							downPath = Tool.HttpDownloadFile(Work.order.upload_list[i].fileurl, downPath, 120000);                                                                   
						}
						this.Dispatcher.Invoke(new Action(delegate
						{
							waitPrint = false;
						}));
					}).Start();
					// 240 passes of 500 ms give up after about 120 s, the same limit passed to
					// Tool.HttpDownloadFile. A timeout leaves downPath empty, which is reported as
					// a failed download.
					int triesLeft = 240;
					while (waitPrint)
					{
						triesLeft--;
						if (triesLeft <= 0)
						{
							downPath = "";                                                                
							break;
						}
						System.Windows.Forms.Application.DoEvents();
						System.Threading.Thread.Sleep(500);
					}
					waitPrint = true;
					if (downPath.Equals(""))
					{
						Work.ShowDialogWindow("提示：", "文件下载失败，请联系管理员!", null, 110, 1, 20);
						return;
					}
					Work.order.upload.down_path = downPath;
					Work.order.upload_list[i].down_path = downPath;
				}
			}
			int count = 0;

			for (int i = 0; i < Work.order.upload_list.Count; i ++)
			{
				// Work.order.upload is pointed at each file in turn. All code below, including the
				// printing threads, reads the current file through it.
				Work.order.upload = Work.order.upload_list[i];
				if (Work.order.upload.print_state <= 0)
				{
					// print_ranges is reset for every file so a range set for one file does not
					// carry over to the next.
					Work.print_ranges = "";
					if (!Work.order.upload.print_ranges.Equals(""))
					{
						Work.print_ranges = Work.order.upload.print_ranges;
					}
					count++;
					Work.ShowDialogWindow("提示：", "正在下载打印文件...", this.promptWindow, 0, 0, 0);
					string downPath = Work.order.upload_list[i].down_path;
					// The name runs from just after the last backslash up to the last dot, when
					// that dot comes after the backslash; otherwise it runs to the end of the
					// path.
					int nameLength = downPath.Length - (downPath.LastIndexOf("\\") + 1);
					if (downPath.LastIndexOf(".") > 0 && downPath.LastIndexOf(".") > downPath.LastIndexOf("\\"))
					{
						nameLength = downPath.LastIndexOf(".") - downPath.LastIndexOf("\\") - 1;
					}
					string file_down_name = downPath.Substring(downPath.LastIndexOf("\\") + 1, nameLength);
					string pdfName = "";
					string fileTitle = Work.order.upload.filetitle;
					// The PDF name is the file title without its folder, with its extension
					// replaced by .pdf and a hash inserted before it. For example,
					// "docs/report.docx" becomes "report_<hash>.pdf", the form PrintUI lets pass
					// unpaid. A title with no dot after the first character, such as ".notes",
					// just gets ".pdf" appended.
					fileTitle = fileTitle.Substring(fileTitle.LastIndexOfAny(new char[] { '\\', '/' }) + 1);
					if (fileTitle.LastIndexOf(".")>0)
					{
						pdfName = fileTitle.Substring(0, fileTitle.LastIndexOf(".")) + ".pdf";
					}
					else
					{
						 pdfName = fileTitle + ".pdf";
					}
					try
					{
						string title = pdfName.Substring(0, pdfName.LastIndexOf("."));
						string fileExtend = pdfName.Substring(pdfName.LastIndexOf("."));
						string md5 = Work.MakePcHookMD5(title, Work.pc_hook_md5_key);
						pdfName = title + "_" + md5 + fileExtend;
					}
					catch (Exception ex)
					{
						Tool.Log(Work.logFile, "ScanPrint_PW", "二维码生成错误", ex.Message.ToString());
					}
					string pdfPath = Tool.GetFilePath(Work.print_outpath) + "\\" + pdfName;
					int sotf = 0;
					new Thread(delegate ()
					{
						sotf = WPrint.SetOfficeToPdf(downPath, Work.order.upload.down_path, pdfPath);
						this.Dispatcher.Invoke(new Action(delegate
						{
							waitPrint = false;
						}));
					}).Start();
					while (waitPrint)
					{
						System.Windows.Forms.Application.DoEvents();
						System.Threading.Thread.Sleep(500);
					}
					waitPrint = true;
					// A result of 0 ends the job. A result of 2 prints the downloaded file itself
					// in place of the converted PDF.
					if (sotf == 0)
					{
						Work.ShowDialogWindow("提示：", "文件解析异常：" + Work.order.upload.filetitle + "，请联系管理员!", null, 110, 1, 20);
						this.inputCode = "";
						this.Update_Code(this.inputCode);
						return;
					}
					if (sotf == 2)
					{
						pdfPath = Work.order.upload.down_path;
					}
					int pdfWidth = 0;
					int pdfHeight = 0;
					// This call also fills Work.pdf_wait_pages for the current file.
					bool pdfWidthHeight = WPrint.GetPdfWidthHeight(pdfPath, out pdfWidth, out pdfHeight, out Work.pdf_wait_pages);
					if (!pdfWidthHeight)
					{
						Work.ShowDialogWindow("提示：", "文件打印失败：" + Work.order.upload.filetitle + "，请联系管理员!", null, 110, 1, 20);
						this.inputCode = "";
						this.Update_Code(this.inputCode);
						return;
					}
					this.promptWindow.SetShowHide(false);
					// The preview is shown only for an order typed or scanned at this screen with
					// a single file. Closing it with status 0 cancels the job.
					if (Work.hostWorkOrder.order_id <= 0 && Work.order.upload_list.Count == 1)
					{
						FileBrowse fileBrowse = new FileBrowse();
						fileBrowse.type = "upload";
						fileBrowse.filePath = pdfPath;
						fileBrowse.colseCount = 360;
						fileBrowse.ShowDialog();
						if (fileBrowse.status == 0)
						{
							this.inputCode = "";
							this.Update_Code(this.inputCode);
							return;
						}
					}
					// Print options can only be changed while the order is unpaid (order_state
					// below 20).
					if (Work.hostWorkOrder.order_id <= 0 && Work.order.upload_list.Count == 1 && Work.order.order_state < 20)
					{
						PrintSet printSet = new PrintSet();
						printSet.type = "";
						printSet.filePath = Work.order.upload.filename;
						printSet.browsePath = "";
						printSet.pageNumber = Work.order.upload.filepages;
						printSet.dm_color = Work.order.upload.dm_color;
						printSet.dm_duplex = Work.order.upload.dm_duplex;
						printSet.dm_paper_size = Work.order.upload.dm_paper_size;
						printSet.printCount = Work.order.upload.dm_copies;
						printSet.colseCount = 60;
					
						printSet.ShowDialog();
						if (printSet.status == 1)
						{
							Work.order.upload.dm_color = printSet.dm_color;
							Work.order.upload.dm_duplex = printSet.dm_duplex;
							Work.order.upload.dm_paper_size = printSet.dm_paper_size;
							Work.order.upload.dm_copies = printSet.printCount;
						}
						else
						{
							this.inputCode = "";
							this.Update_Code(this.inputCode);
							return;
						}
					}
					this.promptWindow.SetShowHide(true);
					int filepages = Work.order.upload.filepages;
					int dm_copies = Work.order.upload.dm_copies;
					int print_pages = 1;
					float print_money = 0f;
					int dm_color = Work.order.upload.dm_color;
					int dm_duplex = Work.order.upload.dm_duplex;
					int dm_paper_size = Work.order.upload.dm_paper_size;
					// The price level is chosen from the total number of sheets. For example, 5
					// pages times 3 copies looks up the level for 15.
					Work.printPrice = Work.GetWebPriceLevel(Work.printPriceList, filepages * dm_copies);
					print_money = Work.MoneyCalculation(Work.printPrice,dm_color, dm_duplex, dm_paper_size, filepages, dm_copies, out print_pages);
					// A negative amount means the pricing rejected this mix of colour, duplex and
					// paper size.
					if (print_money < 0f)
					{
						Work.ShowDialogWindow("提示：", "内部计价错误:纸张单双面不符合,请联系管理员", null, 110, 1, 20);
						return;
					}
					Work.order.upload.print_money = print_money;
					Work.order.upload.print_pages = print_pages;
					Work.order.order_amount = print_money;
					// The amount goes through a two-decimal string and GetCodePayPrice before the
					// discount from SaleMoney is taken off. The discount is subtracted only when
					// it is above zero.
					Work.order.order_amount = float.Parse(Work.GetCodePayPrice(Work.order.order_amount.ToString("f2")));
					float discount = Work.SaleMoney(Work.order.order_amount);
					if (discount > 0f)
					{
						Work.order.order_amount -= discount;
					}
					if (Work.order.order_state < 20)
					{
						this.promptWindow.SetShowHide(false);
						QrcodePay qrcodePay = new QrcodePay();
						qrcodePay.money = Work.order.order_amount;
						qrcodePay.out_trade_no = Work.order.order_sn;
						// The fee is sent in hundredths. For example, 12.50 becomes "1250".
						qrcodePay.total_fee = (Work.order.order_amount * 100f).ToString("0");
						qrcodePay.dm_color = Work.order.upload.dm_color;
						qrcodePay.dm_duplex = Work.order.upload.dm_duplex;
						qrcodePay.dm_paper_size = Work.order.upload.dm_paper_size;
						qrcodePay.dm_copies = Work.order.upload.dm_copies;
						qrcodePay.filepages = Work.order.upload.filepages;                                                    
						qrcodePay.colseCount = 120;
						qrcodePay.ShowDialog();
						// A successful payment sets order_state to 20, so later files in the same
						// order and later reprints skip both the options and the payment screens.
						if (qrcodePay.status == 1)
						{
							Work.order.order_state = 20;                                                    
						}
						else
						{
							this.inputCode = "";
							this.Update_Code(this.inputCode);
							// If the payment is not completed, any work order that came from the
							// host is also cancelled.
							this.CancelHostWorkOrder();
							return;
						}
						this.promptWindow.SetShowHide(true);
					}
					int dm_orientation = Work.order.upload.dm_orientation;
					// An orientation of 0 is decided from the page shape: wider than tall gives 2,
					// and anything else gives 1. Duplex 2 is changed to 3 only in the
					// wider-than-tall case.
					if (dm_orientation == 0)
					{
						if (pdfWidth > pdfHeight)
						{
							dm_orientation = 2;
							if (Work.order.upload.dm_duplex == (int)DMDUP.DMDUP_VERTICAL)
							{
								Work.order.upload.dm_duplex = (int)DMDUP.DMDUP_HORIZONTAL;
							}
						}
						else
						{
							dm_orientation = 1;
						}
					}

					// For printer models whose name contains "BCSDA", sendmessage_first is set and
					// the job waits 3 s before the printer settings are applied.
					if(hostPrinter.hostprinter_model.Contains("BCSDA"))
					{
						new Thread(delegate ()
						{
							Work.sendmessage_first = true;
							Thread.Sleep(3000);
							this.Dispatcher.Invoke(new Action(delegate
							{
								waitPrint = false;
							}));
						}).Start();
						while (waitPrint)
						{
							System.Windows.Forms.Application.DoEvents();
							System.Threading.Thread.Sleep(500);
						}
						waitPrint = true;
					}                                                        

					// A fixed paper size replaces the order's size only now, after the stock check
					// and the price have already used the order's own size.
					if (Work.is_fixed_paper_size > 0 )
					{
						Work.order.upload.dm_paper_size = Work.is_fixed_paper_size;                                                                
					}

					WPrint.SetPrinterBCSDA3A4(hostPrinter.hostprinter_model, (short)Work.order.upload.dm_color, (short)Work.order.upload.dm_duplex, (short)Work.order.upload.dm_paper_size, (short)dm_orientation, (short)Work.order.upload.dm_copies);
					Work.ShowDialogWindow("提示：", "正在打印文件...", this.promptWindow, 0, 0, 0);
					//dm_orientation 禁用,1, 纵向 2, 横向

					bool pf = false;
					new Thread(delegate ()
					{
						pf = WPrint.PrintFile(hostPrinter.hostprinter_model, pdfPath);
						this.Dispatcher.Invoke(new Action(delegate
						{
							waitPrint = false;
						}));
					}).Start();
					while (waitPrint)
					{
						System.Windows.Forms.Application.DoEvents();
						System.Threading.Thread.Sleep(500);
					}
					waitPrint = true;
					if (!pf)
					{
						this.promptWindow.SetShowHide(false);
						Work.ShowDialogWindow("提示：", "文件打印失败：" + Work.order.upload.filetitle + "，请联系管理员!", null, 110, 1, 20);
						this.inputCode = "";
						this.Update_Code(this.inputCode);
						return;
					}
					// The printer is read again after printing so that its current error code is
					// reported with the result.
					hostPrinter = WPrint.GetPrintersFromModel(hostPrinter.hostprinter_model);
					new Thread(delegate ()
					{
						Work.SetPrinterState(Work.order.upload.id.ToString(), hostPrinter.hostPrinterState.hostprinter_error_code.ToString(), Work.order.order_amount.ToString("f2"), hostPrinter.hostprinter_id.ToString(), Work.order.upload.dm_color.ToString(), Work.order.upload.dm_duplex.ToString(), Work.order.upload.dm_paper_size.ToString(), Work.order.upload.dm_copies.ToString(), "");
						// Stock counts are lowered by print_pages and written back to the ini
						// file. A failed write is only logged.
						if (Work.paper_init_a4 > 0 && Work.order.upload.dm_paper_size == (int)DMPAPER.A4)
						{
							Work.paper_init_a4_count -= Work.order.upload.print_pages;
							result = Tool.WriteIniData(Work.server_domain_copy, "paper_init_a4_count", Work.paper_init_a4_count.ToString(), Tool.GetFilePath(Work.ini_path));
							if (!result)
							{
								Tool.Log(Work.logFile, "Work", "A4 paper_init_a4_count error", Work.paper_init_a4_count.ToString());
							}
						}
						if (Work.ink_init_black > 0 && Work.order.upload.dm_color == (int)DMCOLOR.DMCOLOR_MONOCHROME)
						{
							Work.ink_init_black_count -= Work.order.upload.print_pages;
							result = Tool.WriteIniData(Work.server_domain_copy, "ink_init_black_count", Work.ink_init_black_count.ToString(), Tool.GetFilePath(Work.ini_path));
							if (!result)
							{
								Tool.Log(Work.logFile, "Work", "ink black  error :", Work.ink_init_black_count.ToString());
							}
						}
						this.Dispatcher.Invoke(new Action(delegate
						{
							waitPrint = false;
						}));
					}).Start();
					while (waitPrint)
					{
						System.Windows.Forms.Application.DoEvents();
						System.Threading.Thread.Sleep(500);
					}
					waitPrint = true;
					try
					{
						// Temporary files are removed only when is_print_delete is 1; the removal
						// includes down_path with "1" appended.
						if (Work.is_print_delete == 1)
						{
							Tool.FileDelete(pdfPath);
							Tool.FileDelete(Work.order.upload.down_path);
							Tool.FileDelete(Work.order.upload.down_path + "1");
						}
					}
					catch (Exception ex)
					{
						Tool.Log(Work.logFile, "Work", "文件删除异常", ex.Message.ToString());
					}
				}
			}
			this.inputCode = "";
			this.Update_Code(this.inputCode);
			// A count of zero means no file in the order still needed printing.
			if (count == 0)
			{
				this.promptWindow.SetShowHide(false);
				Work.ShowDialogWindow("提示：", Work.order.upload.filetitle + "---请正确打印关键字", null, 110, 1, 20);
				return;
			}
			this.promptWindow.SetShowHide(false);
			Work.PrintDoneWindow("提示：", "打印作业已提交\n请及时取走打印文件", 5);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private bool Payment(float page, float price)
		{
			bool result;
			try
			{
				result = true;
			}
			catch (Exception ex)
			{
				System.Windows.MessageBox.Show("写入文件异常：" + ex.Message.ToString());
				return false;
			}
			return result;
		}                                                       
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void N1_TouchUp(object sender, System.Windows.Input.TouchEventArgs e)
		{
			if (Work.is_touch_mode == 1)
			{
				this.N1_Click();
				return;
			}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void N2_TouchUp(object sender, System.Windows.Input.TouchEventArgs e)
		{
			if (Work.is_touch_mode == 1)
			{
				this.N2_Click();
				return;
			}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void N3_TouchUp(object sender, System.Windows.Input.TouchEventArgs e)
		{
			if (Work.is_touch_mode == 1)
			{
				this.N3_Click();
				return;
			}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void N4_TouchUp(object sender, System.Windows.Input.TouchEventArgs e)
		{
			if (Work.is_touch_mode == 1)
			{
				this.N4_Click();
				return;
			}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void N5_TouchUp(object sender, System.Windows.Input.TouchEventArgs e)
		{
			if (Work.is_touch_mode == 1)
			{
				this.N5_Click();
				return;
			}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void N6_TouchUp(object sender, System.Windows.Input.TouchEventArgs e)
		{
			if (Work.is_touch_mode == 1)
			{
				this.N6_Click();
				return;
			}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void N7_TouchUp(object sender, System.Windows.Input.TouchEventArgs e)
		{
			if (Work.is_touch_mode == 1)
			{
				this.N7_Click();
				return;
			}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void N8_TouchUp(object sender, System.Windows.Input.TouchEventArgs e)
		{
			if (Work.is_touch_mode == 1)
			{
				this.N8_Click();
				return;
			}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void N9_TouchUp(object sender, System.Windows.Input.TouchEventArgs e)
		{
			if (Work.is_touch_mode == 1)
			{
				this.N9_Click();
				return;
			}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void N0_TouchUp(object sender, System.Windows.Input.TouchEventArgs e)
		{
			if (Work.is_touch_mode == 1)
			{
				this.N0_Click();
				return;
			}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void DE_TouchUp(object sender, System.Windows.Input.TouchEventArgs e)
		{
			if (Work.is_touch_mode == 1)
			{
				this.DE_Click();
				return;
			}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void OK_TouchUp(object sender, System.Windows.Input.TouchEventArgs e)
		{
			if (Work.is_touch_mode == 1)
			{
				this.OK_Click();
				return;
			}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void BACK_HOME_TouchUp(object sender, System.Windows.Input.TouchEventArgs e)
		{
			if (Work.is_touch_mode == 1)
			{
				this.BACK_HOME_Click();
				return;
			}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void HELP_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			Work.HelpWindow();
			return;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void CONTACT_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			Work.ContactWindow();
			return;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void HELP_TouchUp(object sender, System.Windows.Input.TouchEventArgs e)
		{
			this.HELP_MouseUp(null, null);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void CONTACT_TouchUp(object sender, System.Windows.Input.TouchEventArgs e)
		{
			this.CONTACT_MouseUp(null, null);
		}
		//有纸巾机内部订单的提交情况，需要与当前扫描订单区分开
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void CancelHostWorkOrder()
		{
			bool waitPrint = true;
			// This runs on a worker thread and the method does not wait for it. order_id is
			// cleared before the server call so the timer stops treating the order as pending.
			Thread thread = new Thread(delegate ()
			{
				if(Work.hostWorkOrder.order_id > 0)
				{
					Work.hostWorkOrder.order_id = 0;
					Work.SetHostWorkState(Work.hostWorkOrder.order_sn, "3", "");
				}               
				this.Dispatcher.Invoke(new Action(delegate
				{
					waitPrint = false;
				}));
			});
			thread.Start();
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void Window_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			string text = e.Text;
			// A carriage return, as sent by a scanner or the Enter key, ends the code and starts
			// the job. Pressing it during a job only clears the code. Any other text, digits or
			// not, is appended.
			if (text.Equals("\r"))
			{
				if (printState == 1)
				{
					this.inputCode = "";
					this.Update_Code(this.inputCode);
					return;
				}
				printState = 1;
				this.ScanCodePrint();
				printState = 0;
				this.promptWindow.SetShowHide(false);
				this.inputCode = "";
				this.Update_Code(this.inputCode);
				return;
			}
			else
			{
				this.inputCode += text;
				this.Update_Code(this.inputCode);
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void Window_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
		{
			// Unlike DE_Click, this deletion is not blocked while a job runs.
			if (e.Key == Key.Back || e.Key == Key.Delete)
			{
				if (this.inputCode.Length > 0)
				{
					this.inputCode = this.inputCode.Substring(0, this.inputCode.Length - 1);
					this.Update_Code(this.inputCode);
				}
			}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void ControlMarginMove()
		{
			// On a 1280-wide screen each input control moves 120 px to the right. The code box is
			// stretched, so its right margin shrinks by the same 120 and its width stays the same.
			if (Work.hardware_screen.X == 1280)
			{
				Thickness margin = this.ImageINPUTCODE.Margin;
				margin.Left += 120.0;
				this.ImageINPUTCODE.Margin = margin;
				Thickness margin2 = this.INPUTCODE.Margin;
				margin2.Left += 120.0;
				margin2.Right -= 120.0;
				this.INPUTCODE.Margin = margin2;
				Thickness margin3 = this.Balck_QR.Margin;
				margin3.Left += 120.0;
				this.Balck_QR.Margin = margin3;
				Thickness margin4 = this.Key_BG.Margin;
				margin4.Left += 120.0;
				this.Key_BG.Margin = margin4;
				Thickness margin5 = this.N1.Margin;
				margin5.Left += 120.0;
				this.N1.Margin = margin5;
				Thickness margin6 = this.N2.Margin;
				margin6.Left += 120.0;
				this.N2.Margin = margin6;
				Thickness margin7 = this.N3.Margin;
				margin7.Left += 120.0;
				this.N3.Margin = margin7;
				Thickness margin8 = this.N4.Margin;
				margin8.Left += 120.0;
				this.N4.Margin = margin8;
				Thickness margin9 = this.N5.Margin;
				margin9.Left += 120.0;
				this.N5.Margin = margin9;
				Thickness margin10 = this.N6.Margin;
				margin10.Left += 120.0;
				this.N6.Margin = margin10;
				Thickness margin11 = this.N7.Margin;
				margin11.Left += 120.0;
				this.N7.Margin = margin11;
				Thickness margin12 = this.N8.Margin;
				margin12.Left += 120.0;
				this.N8.Margin = margin12;
				Thickness margin13 = this.N9.Margin;
				margin13.Left += 120.0;
				this.N9.Margin = margin13;
				Thickness margin14 = this.N0.Margin;
				margin14.Left += 120.0;
				this.N0.Margin = margin14;
				Thickness margin15 = this.DE.Margin;
				margin15.Left += 120.0;
				this.DE.Margin = margin15;
				Thickness margin16 = this.OK.Margin;
				margin16.Left += 120.0;
				this.OK.Margin = margin16;
				Thickness margin17 = this.Instructions.Margin;
				margin17.Left += 120.0;
				this.Instructions.Margin = margin17;
				Thickness margin18 = this.Flowsheet.Margin;
				margin18.Left += 120.0;
				this.Flowsheet.Margin = margin18;
			}
			// A fixed size replaces the maximized state and centres the window. For example, a
			// 1024 by 768 window on a 1920 by 1080 area sits at Left 448 and Top 156.
			if (Work.is_fixed_width > 0 && Work.is_fixed_height > 0)
			{
				base.WindowState = System.Windows.WindowState.Normal;
				base.Width = Work.is_fixed_width;
				base.Height = Work.is_fixed_height;
				base.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
				double fullPrimaryScreenHeight = System.Windows.SystemParameters.FullPrimaryScreenHeight;
				double fullPrimaryScreenWidth = System.Windows.SystemParameters.FullPrimaryScreenWidth;
				base.Top = (fullPrimaryScreenHeight - base.Height) / 2.0;
				base.Left = (fullPrimaryScreenWidth - base.Width) / 2.0;
				base.ResizeMode = System.Windows.ResizeMode.NoResize;
			}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void MakeSmallQrcode()
		{
			try
			{
				// The small QR code is made only for this hardware value. Failures are logged and
				// not shown to the customer.
				if (Work.hardware.Equals("jc-60n"))
				{
					string content = "https://app.kiosk-print.example/user/r/" + Work.host_id;
					string path = Work.MakeQrcode(content);
					if (path != null)
					{
						BitmapImage image = Work.GetImage(path);
						this.QRCODE.Source = image.Clone();
					}
				}
			}
			catch (Exception ex)
			{
				Tool.Log(Work.logFile, "ScanPrint", "二维码生成错误", ex.Message.ToString());
			}
		}


	}
}
