using System;
using System.IO;
using System.Windows.Forms;
using gpsiviewer.synevel.com;

namespace Example
{
    /// <summary>
    /// Does the caller's part: Example.exe ROWS.tsv OUT.csv DOMAIN. Each line of the rows file is
    /// one ListView row of eight tab-separated cells.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            ListView listView = new ListView();
            foreach (string line in File.ReadAllLines(args[0]))
            {
                string[] cells = line.Split('\t');
                ListViewItem item = listView.Items.Add(cells[0]);
                for (int x = 1; x < cells.Length; x++)
                    item.SubItems.Add(cells[x]);
            }
            new TextOutput().SaveAsCSV(listView, args[1]);
            using (PrintPreviewDialog preview = new PrintPreviewDialog())
            {
                preview.Document = new TextPrintDocument(listView, args[2]);
                preview.ShowDialog();
            }
        }
    }
}
