using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using PrintUI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// PrintUI's pay dialog as the print hook starts it: Program.Main with the hook's arguments.
public class PrintUITests
{
    // Runs the dialog on its own UI thread and closes any message box it opens, as a user would.
    static int RunDialog(string[] args, out Form1 dialog)
    {
        Form1 seen = null;
        int code = -1;
        Thread ui = new Thread(() => code = Program.Main(args));
        ui.SetApartmentState(ApartmentState.STA);
        ui.Start();
        Stopwatch watch = Stopwatch.StartNew();
        while (!ui.Join(200))
        {
            Assert.True(watch.Elapsed.TotalSeconds < 60, "the dialog did not end");
            try
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (form is Form1 f1)
                        seen = f1;
                    else
                        form.BeginInvoke(new Action(form.Close));
                }
            }
            catch (InvalidOperationException)
            {
            }
        }
        dialog = seen;
        return code;
    }

    static string LabelText(Form1 dialog, string name)
    {
        return ((Label)typeof(Form1).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(dialog)).Text;
    }

    [Fact]
    public void SevenArgumentsFillTheLabelsAndTheFailedPriceRequestEndsWithZero()
    {
        int code = RunDialog(new[] { "HP LaserJet", "report.docx", "5", "2", "yes", "no", "8" }, out Form1 dialog);
        Assert.Equal(0, code);
        Assert.Equal("report.docx", LabelText(dialog, "label_filename"));
        Assert.Equal("总页数：5", LabelText(dialog, "label_filepages"));
        Assert.Equal("单双面：双面", LabelText(dialog, "label_dm_duplex"));
        Assert.Equal("是否彩色：黑白", LabelText(dialog, "label_dm_color"));
        Assert.Equal("纸张大小：DMPAPER_ENV_10", LabelText(dialog, "label_dm_paper_size"));
        Assert.Equal("打印份数：2", LabelText(dialog, "label_dm_copies"));
        Assert.Equal("获取最新价格失败了，请重试", dialog.message_text);
        Assert.Equal(8, dialog.dm_paper_size);
    }

    [Fact]
    public void AnAlreadyHandledFileNamePassesAsPaid()
    {
        string name = "report_" + global::Work.MakePcHookMD5("report", global::Work.pc_hook_md5_key) + ".pdf";
        Assert.Equal(666014, RunDialog(new[] { "HP", name, "5", "1", "no", "no", "9" }, out Form1 dialog));
    }

    [Fact]
    public void TooFewArgumentsEndWithZero()
    {
        Assert.Equal(0, RunDialog(new[] { "HP", "report.docx" }, out Form1 dialog));
    }
}

// PrintUI's own price rules (001's Work), which the dialog applies to the hook's job.
public class PrintUIPriceTests
{
    static readonly PrintUI.PrintPrice Price = new PrintUI.PrintPrice { black_a4_single = 0.5f, black_a4_double = 0.8f, black_a3_double = 2f, colored_a3_double = 3f, price_level = 0 };

    [Fact]
    public void SingleSidedBillsPagesAndDuplexBillsSheets()
    {
        Assert.Equal(5f, global::Work.MoneyCalculation(Price, 1, 1, 9, 5, 2, out int pages));
        Assert.Equal(10, pages);
        Assert.Equal(4.8f, global::Work.MoneyCalculation(Price, 1, 2, 9, 5, 2, out pages), 3);
        Assert.Equal(6, pages);
    }

    [Fact]
    public void A3DuplexModeFourPutsFourPagesOnASheet()
    {
        Assert.Equal(6f, global::Work.MoneyCalculation(Price, 1, 4, 8, 10, 1, out int pages));
        Assert.Equal(3, pages);
        Assert.Equal(9f, global::Work.MoneyCalculation(Price, 2, 4, 8, 10, 1, out pages));
    }

    [Fact]
    public void AnUnknownCombinationAnswersMinusOne()
    {
        Assert.Equal(-1f, global::Work.MoneyCalculation(Price, 3, 1, 9, 5, 2, out int pages));
        Assert.Equal(10, pages);
        Assert.Equal(-1f, global::Work.MoneyCalculation(Price, 1, 1, 7, 5, 2, out pages));
    }

    [Fact]
    public void TheFirstTierReachedInListOrderWins()
    {
        var tiers = new System.Collections.Generic.List<PrintUI.PrintPrice> { new PrintUI.PrintPrice { price_level = 100 }, new PrintUI.PrintPrice { price_level = 10 }, new PrintUI.PrintPrice { price_level = 0 } };
        Assert.Same(tiers[0], global::Work.GetWebPriceLevel(tiers, 150));
        Assert.Same(tiers[1], global::Work.GetWebPriceLevel(tiers, 50));
        Assert.Same(tiers[2], global::Work.GetWebPriceLevel(tiers, 5));
    }
}
