/*
 * Tests for TextOutput and TextPrintDocument that use ListViews built in memory. CSV saving must
 * write a header line plus one line per row, and failures must show an "Error" message box instead
 * of throwing. Printing is captured by a preview controller so that pages can be counted and
 * compared.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using gpsiviewer.synevel.com;
using Xunit;

// The tests of one class run one after another, so only one message box is open at a time.
public class Tests
{
    static ListView Rows(int count, int cells, string date)
    {
        ListView listView = new ListView();
        for (int x = 0; x < count; x++)
        {
            // Every third row, starting with row 0, gets the long name, so Rows(2, ...) gives one
            // long row and then "App 1".
            ListViewItem item = listView.Items.Add(x % 3 == 0 ? "A very long application name that is the widest column of all and wider than the rest of the row" : "App " + x);
            // Take(cells - 1) adds up to seven cells after the name. Passing cells = 7 drops the
            // last date, which makes a short row.
            foreach (string cell in new[] { "GPO 1", "Assigned", "b.msi", "", "{1234}", date, date }.Take(cells - 1))
                item.SubItems.Add(cell);
        }
        return listView;
    }

    // Runs the call and closes each message box it opens; returns the boxes' captions.
    static List<string> Dismissed(Action call)
    {
        List<string> captions = new List<string>();
        // This is the Windows Forms timer, so Tick runs on this thread. It can only fire while a
        // modal message box is pumping messages.
        using (Timer timer = new Timer { Interval = 100 })
        {
            timer.Tick += (s, e) =>
            {
                // The forms are copied to a list first, because Close changes
                // Application.OpenForms during the loop.
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    captions.Add(form.Text);
                    form.Close();
                }
            };
            timer.Start();
            call();
        }
        return captions;
    }

    static PreviewPageInfo[] Print(PrintDocument document)
    {
        // The preview controller renders each page to an image instead of sending it to a printer.
        PreviewPrintController controller = new PreviewPrintController();
        document.PrintController = controller;
        document.Print();
        return controller.GetPreviewPageInfo();
    }

    [Fact]
    public void SaveAsCsvWritesHeaderAndRows()
    {
        string file = Path.GetTempFileName();
        Assert.Equal(new[] { "Save to CSV" }, Dismissed(() => new TextOutput().SaveAsCSV(Rows(2, 8, "3/1/2025"), file)));
        Assert.Equal(new[] {
            "Application Name,Found in GPO,Deployment State,MSI Path, Transform(s), MSI Product Code, Date Created, Date Last Modified",
            "A very long application name that is the widest column of all and wider than the rest of the row,GPO 1,Assigned,b.msi,,{1234},3/1/2025,3/1/2025",
            "App 1,GPO 1,Assigned,b.msi,,{1234},3/1/2025,3/1/2025" }, File.ReadAllLines(file));
    }

    [Fact]
    public void SaveAsCsvShowsErrorsWithoutThrowing()
    {
        // The path names a file that does not exist yet, so the next assertion shows that a short
        // row makes the save fail before any file is written.
        string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        Assert.Equal(new[] { "Error" }, Dismissed(() => new TextOutput().SaveAsCSV(Rows(2, 7, "3/1/2025"), file)));
        Assert.False(File.Exists(file));
        // The folder named by file does not exist, so opening out.csv fails.
        Assert.Equal(new[] { "Error" }, Dismissed(() => new TextOutput().SaveAsCSV(Rows(2, 8, "3/1/2025"), Path.Combine(file, "out.csv"))));
    }

    [Fact]
    public void ConstructorShowsShortRowWithoutThrowing()
    {
        Assert.Equal(new[] { "Error" }, Dismissed(() => new TextPrintDocument(Rows(2, 7, "3/1/2025"), "corp")));
    }

    [Fact]
    public void PrintFitsFewRowsOnOnePage()
    {
        Assert.Single(Print(new TextPrintDocument(Rows(3, 8, "3/1/2025"), "corp")));
    }

    // The strip at the top left of a page, where "Page: N" is drawn.
    static IEnumerable<int> PageNumberStrip(PreviewPageInfo page)
    {
        Bitmap image = (Bitmap)page.Image;
        // This reads the 200 by 120 pixel top-left area.
        for (int y = 0; y < 120; y++)
            for (int x = 0; x < 200; x++)
                yield return image.GetPixel(x, y).ToArgb();
    }

    [Fact]
    public void PrintCarriesManyRowsOverAndRestartsEachJob()
    {
        TextPrintDocument document = new TextPrintDocument(Rows(200, 8, "3/1/2025 10:00:00 AM"), "corp");
        PreviewPageInfo[] first = Print(document);
        PreviewPageInfo[] second = Print(document);
        // Printing the same document twice must give the same page count, so the second job does
        // not continue from where the first one stopped.
        Assert.Equal(first.Length, second.Length);
        Assert.True(PageNumberStrip(first[0]).SequenceEqual(PageNumberStrip(second[0])));
        // These dates wrap in their own column, which is narrower than the first.
        Assert.True(first.Length > Print(new TextPrintDocument(Rows(200, 8, ""), "corp")).Length);
    }
}
