/*
 * Writes the rows of a list view to a text file as comma-separated lines, under one fixed header
 * row that names eight columns. The rows are copied out of the control into a string array first,
 * and only then is the file opened. Any exception from either stage is shown in a message box
 * instead of reaching the caller.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace gpsiviewer.synevel.com
{
    public class TextOutput
    {
        public TextOutput()
        {

        }
        public void SaveAsCSV(ListView lvApps, string fileName)
        {

            try
            {
                // Each line joins the item text with sub-items 1 to 7, so every list item must
                // have at least eight columns.
                string[] arrayItem = new string[lvApps.Items.Count];
                for (int x = 0; x != lvApps.Items.Count; x++)
                {
                    arrayItem[x] = lvApps.Items[x].Text.ToString() + "," + lvApps.Items[x].SubItems[1].Text.ToString() + "," + lvApps.Items[x].SubItems[2].Text.ToString() + "," + lvApps.Items[x].SubItems[3].Text.ToString() + "," + lvApps.Items[x].SubItems[4].Text.ToString() + "," + lvApps.Items[x].SubItems[5].Text.ToString() + "," + lvApps.Items[x].SubItems[6].Text.ToString() + "," + lvApps.Items[x].SubItems[7].Text.ToString();
                }
                // A writer built from just a path creates the file, or overwrites one that is
                // already there.
                using (StreamWriter SW = new StreamWriter(fileName))
                {
                    Cursor.Current = Cursors.WaitCursor;
                    SW.WriteLine("Application Name,Found in GPO,Deployment State,MSI Path, Transform(s), MSI Product Code, Date Created, Date Last Modified");
                    for (int j = 0; j < arrayItem.Length; j++)
                    {
                        SW.WriteLine(arrayItem[j]);
                    }
                    Cursor.Current = Cursors.Default;
                    MessageBox.Show("File Save Complete", "Save to CSV");
                    SW.Close();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error");
            }
		}

	}
}
