/*
 * Shows the program's stored settings in a WPF window, saves edited values back to the settings
 * INI file, and closes itself after a period with no mouse movement. On load, the window starts a
 * one-second timer, applies any fixed window size and fills each field from Work values or the INI
 * file. Saving writes every field, and if a real printer is picked it also sends that choice
 * through Work.SetHostprinterModel. When saving finishes, it clears Work.is_show_set and ends the
 * whole process. Mouse moves reset the tick count that the timer checks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;

namespace LanriZo
{
	/// <summary>
	/// SetWindow.xaml 的交互逻辑
	/// </summary>
	public partial class SetWindow : Window
	{
		/// <summary>
		/// Item type for the printer combo box, holding a list index and a display string;
		/// default(FREQU) gives ID 0 and a null Frequ.
		/// </summary>
		public struct FREQU
		{
			private int id;

			private string frequ;

			public int ID
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return this.id;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					this.id = value;
				}
			}

			public string Frequ
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return this.frequ;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					this.frequ = value;
				}
			}
		}

		/// <summary>
		/// Items bound to hostprinter_model; index 0 is a placeholder entry and later entries are
		/// printer names.
		/// </summary>
		private List<SetWindow.FREQU> PrinterList;

		/// <summary>
		/// Idle limit in timer ticks; with the one-second interval set in Window_Loaded, the
		/// default 300 is about five minutes, and a value of zero or less turns auto-close off.
		/// </summary>
		public int colseCount;

		/// <summary>
		/// Counts ticks since the timer started; a mouse move sets it back to 1, so the window closes
		/// colseCount ticks after the last mouse move.
		/// </summary>
		private int timeCount;

		/// <summary>
		/// A Windows Forms timer raises Tick through the UI thread's message loop, so the handler
		/// can call Close directly.
		/// </summary>
		private System.Windows.Forms.Timer Timer1;

		/// <summary>
		/// Must be true for the timer to close the window; nothing here sets it false.
		/// </summary>
		private bool close_status;

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void timer1_Tick(object sender, EventArgs e)
		{
			this.timeCount++;
			// Example: right after a mouse move timeCount is 1, so with colseCount 300 the window
			// closes on the 299th tick after that move.
			if (this.close_status && this.colseCount > 0 && this.timeCount >= this.colseCount)
			{
				base.Close();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SetWindow()
		{
			this.PrinterList = new List<SetWindow.FREQU>();
			this.colseCount = 300;
			this.Timer1 = new System.Windows.Forms.Timer();
			this.close_status = true;
			this.InitializeComponent();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// The countdown starts only once the window has loaded, so time spent building the
			// window does not count toward the idle limit.
			this.Timer1.Tick += new EventHandler(this.timer1_Tick);
			this.Timer1.Enabled = true;
			this.Timer1.Interval = 1000;
			this.Timer1.Start();
			// Size and place the window first, then fill in its fields.
			this.ControlMarginMove();
			this.ShowSetData();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Window_Closed(object sender, EventArgs e)
		{
			// Disposing stops the timer, so Tick cannot fire on a closed window.
			this.Timer1.Dispose();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void BACK_HOME_Click(object sender, RoutedEventArgs e)
		{
			base.Close();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Window_MouseMove(object sender, MouseEventArgs e)
		{
			this.timeCount = 1;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ControlMarginMove()
		{
			// Acts only when both fixed sizes are positive; otherwise the size and position from
			// XAML stay in place.
			if (Work.is_fixed_width > 0 && Work.is_fixed_height > 0)
			{
				this.WindowState = WindowState.Normal;
				this.Width = Work.is_fixed_width;
				this.Height = Work.is_fixed_height;
				this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
				double fullPrimaryScreenHeight = SystemParameters.FullPrimaryScreenHeight;
				double fullPrimaryScreenWidth = SystemParameters.FullPrimaryScreenWidth;
				// Centres by hand on the primary screen; for example, a height of 600 on a
				// 1080-high screen gives Top = 240.
				this.Top = (fullPrimaryScreenHeight - this.Height) / 2.0;
				this.Left = (fullPrimaryScreenWidth - this.Width) / 2.0;
				this.ResizeMode = ResizeMode.NoResize;
				this.WindowState = WindowState.Normal;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ShowSetData()
		{
			// host_id stays at its XAML default when Work.host_id equals this lookup string.
			if (!Work.host_id.Equals(StringLookup.Get(2986)))
			{
				this.host_id.Text = Work.host_id.ToString();
			}
			this.hardware.Text = Work.hardware.ToString();
			this.pdf_wait_time.Text = Work.pdf_wait_time.ToString();
			this.is_touch_mode.Text = Work.is_touch_mode.ToString();
			this.sound_mode.Text = Work.sound_mode.ToString();
			this.is_offline_print.Text = Work.is_offline_print.ToString();
			this.is_print_delete.Text = Work.is_print_delete.ToString();
			this.is_pdf_c.Text = Work.is_pdf_c.ToString();
			this.is_hide_task.Text = Work.is_hide_task.ToString();
			this.is_usb_or_pc.Text = Work.is_usb_or_pc.ToString();
			// Drive1 comes from a different INI section than the settings saved under section
			// 12766, with a fallback default when the key is missing.
			this.Drive1.Text = Tool.ReadIniData(StringLookup.Get(8886), StringLookup.Get(12618), StringLookup.Get(12634), Tool.GetFilePath(StringLookup.Get(8906)));
			this.is_fixed_width.Text = Work.is_fixed_width.ToString();
			this.is_fixed_height.Text = Work.is_fixed_height.ToString();
			this.is_fixed_paper_size.Text = Work.is_fixed_paper_size.ToString();
			this.fixed_paper_size_length.Text = Work.fixed_paper_size_length.ToString();
			this.fixed_paper_size_width.Text = Work.fixed_paper_size_width.ToString();
			this.hardware_usb.Text = Work.hardware_usb.ToString();
			this.pdf_print_mode_raw.Text = Work.pdf_print_mode_raw.ToString();
			List<string> printers = WPrint.AvailablePrinters("");
			Tool.Log(StringLookup.Get(3652), StringLookup.Get(3686), StringLookup.Get(4024), StringLookup.Get(4062) + printers.Count);
			// Each call appends to PrinterList; with n printers the list ends with n + 1 items,
			// and with none it stays empty.
			for (int i = 0; i < printers.Count; i++)
			{
				if (i == 0)
				{
					// Added once before the first printer, with the same ID 0 as the first
					// printer, so printer k sits at list index k + 1.
					SetWindow.FREQU first = default(SetWindow.FREQU);
					first.ID = i;
					first.Frequ = StringLookup.Get(12644);
					this.PrinterList.Add(first);
				}
				SetWindow.FREQU item = new SetWindow.FREQU
				{
					ID = i,
					Frequ = printers[i]
				};
				this.PrinterList.Add(item);
			}
			this.hostprinter_model.ItemsSource = this.PrinterList;
			// Display and value use the same member path, so SelectedValue is the shown text.
			this.hostprinter_model.DisplayMemberPath = StringLookup.Get(12660);
			this.hostprinter_model.SelectedValuePath = StringLookup.Get(12660);
			string iniData = Tool.ReadIniData(StringLookup.Get(8886), StringLookup.Get(12674), "", Tool.GetFilePath(StringLookup.Get(8906)));
			// Opens on the placeholder; SaveSetData treats index 0 as no printer chosen.
			this.hostprinter_model.SelectedIndex = 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SaveSetData()
		{
			try
			{
				string hostId = this.host_id.Text.Trim();
				// A blank or whitespace-only host id stops the save before anything is written.
				if (hostId.Equals(""))
				{
					MessageBox.Show(StringLookup.Get(12712));
				}
				else
				{
					// Each field is written on its own, so if an exception is thrown partway, the
					// keys already written stay changed.
					Tool.WriteIniData(StringLookup.Get(12766), StringLookup.Get(12776), hostId, Tool.GetFilePath(StringLookup.Get(8906)));
					Tool.WriteIniData(StringLookup.Get(12766), StringLookup.Get(12794), this.hardware.Text, Tool.GetFilePath(StringLookup.Get(8906)));
					Tool.WriteIniData(StringLookup.Get(12766), StringLookup.Get(12814), this.pdf_wait_time.Text, Tool.GetFilePath(StringLookup.Get(8906)));
					Tool.WriteIniData(StringLookup.Get(12766), StringLookup.Get(12844), this.is_touch_mode.Text, Tool.GetFilePath(StringLookup.Get(8906)));
					Tool.WriteIniData(StringLookup.Get(12766), StringLookup.Get(12874), this.sound_mode.Text, Tool.GetFilePath(StringLookup.Get(8906)));
					Tool.WriteIniData(StringLookup.Get(12766), StringLookup.Get(12898), this.is_offline_print.Text, Tool.GetFilePath(StringLookup.Get(8906)));
					Tool.WriteIniData(StringLookup.Get(12766), StringLookup.Get(12934), this.is_print_delete.Text, Tool.GetFilePath(StringLookup.Get(8906)));
					Tool.WriteIniData(StringLookup.Get(12766), StringLookup.Get(12968), this.is_pdf_c.Text, Tool.GetFilePath(StringLookup.Get(8906)));
					Tool.WriteIniData(StringLookup.Get(12766), StringLookup.Get(12988), this.is_hide_task.Text, Tool.GetFilePath(StringLookup.Get(8906)));
					Tool.WriteIniData(StringLookup.Get(12766), StringLookup.Get(13016), this.is_usb_or_pc.Text, Tool.GetFilePath(StringLookup.Get(8906)));
					Tool.WriteIniData(StringLookup.Get(8886), StringLookup.Get(12618), this.Drive1.Text, Tool.GetFilePath(StringLookup.Get(8906)));
					Tool.WriteIniData(StringLookup.Get(12766), StringLookup.Get(13044), this.is_fixed_width.Text, Tool.GetFilePath(StringLookup.Get(8906)));
					Tool.WriteIniData(StringLookup.Get(12766), StringLookup.Get(13076), this.is_fixed_height.Text, Tool.GetFilePath(StringLookup.Get(8906)));
					Tool.WriteIniData(StringLookup.Get(12766), StringLookup.Get(13110), this.is_fixed_paper_size.Text, Tool.GetFilePath(StringLookup.Get(8906)));
					Tool.WriteIniData(StringLookup.Get(12766), StringLookup.Get(13152), this.fixed_paper_size_length.Text, Tool.GetFilePath(StringLookup.Get(8906)));
					Tool.WriteIniData(StringLookup.Get(12766), StringLookup.Get(13202), this.fixed_paper_size_width.Text, Tool.GetFilePath(StringLookup.Get(8906)));
					Tool.WriteIniData(StringLookup.Get(12766), StringLookup.Get(13250), this.hardware_usb.Text, Tool.GetFilePath(StringLookup.Get(8906)));
					Tool.WriteIniData(StringLookup.Get(12766), StringLookup.Get(13278), this.pdf_print_mode_raw.Text, Tool.GetFilePath(StringLookup.Get(8906)));
					// A printer is saved and sent only if the user picked something other than the
					// placeholder.
					if (this.hostprinter_model.SelectedIndex > 0)
					{
						string printerModel = this.hostprinter_model.SelectedValue.ToString();
						Tool.WriteIniData(StringLookup.Get(12766), StringLookup.Get(12674), printerModel, Tool.GetFilePath(StringLookup.Get(8906)));
						string reply = Work.SetHostprinterModel(this.host_id.Text, printerModel);
						// A null reply, or a status equal to the lookup string, shows a message
						// and returns; the INI values written above stay saved, and the program
						// keeps running with is_show_set unchanged.
						if (reply == null)
						{
							MessageBox.Show(StringLookup.Get(13318));
							return;
						}
						string status = Json.GetFieldValue(StringLookup.Get(3040), reply);
						if (status.Equals(StringLookup.Get(2986)))
						{
							MessageBox.Show(Json.GetFieldValue(StringLookup.Get(3052), reply));
							return;
						}
					}
					// Cleared in memory and in the INI file only after every write and any printer
					// update has succeeded.
					Work.is_show_set = 0;
					Tool.WriteIniData(StringLookup.Get(12766), StringLookup.Get(13352), Work.is_show_set.ToString(), Tool.GetFilePath(StringLookup.Get(8906)));
					MessageBox.Show(StringLookup.Get(13378));
					MessageBox.Show(StringLookup.Get(13400));
					// Shutdown asks WPF to end the application, and Environment.Exit(0) then ends
					// the process at once with exit code 0.
					Application.Current.Shutdown();
					Environment.Exit(0);
				}
			}
			catch (Exception)
			{
				MessageBox.Show(StringLookup.Get(13500));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void HelpOnline()
		{
			try
			{
				// The help address is Work.WorkApiUrl with a looked-up path added to it, and
				// Process.Start opens it with the system's default handler.
				string url = Work.WorkApiUrl + StringLookup.Get(13522);
				Process.Start(url);
			}
			catch (Exception)
			{
				MessageBox.Show(StringLookup.Get(13590));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Button_MouseUp_1(object sender, MouseButtonEventArgs e)
		{
			this.HelpOnline();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Button_TouchUp_1(object sender, TouchEventArgs e)
		{
			// Help opens on touch release only in touch mode, but always on mouse release or
			// click.
			if (Work.is_touch_mode == 1)
			{
				this.HelpOnline();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Button_Click_1(object sender, RoutedEventArgs e)
		{
			this.HelpOnline();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Button_TouchUp_2(object sender, TouchEventArgs e)
		{
			// Save runs on every touch release, on mouse release only in touch mode, and on every
			// click.
			this.SaveSetData();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Button_MouseUp_2(object sender, MouseButtonEventArgs e)
		{
			if (Work.is_touch_mode == 1)
			{
				this.SaveSetData();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Button_Click_2(object sender, RoutedEventArgs e)
		{
			this.SaveSetData();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Button_Click_3(object sender, RoutedEventArgs e)
		{
			base.Close();
		}
	}
}
