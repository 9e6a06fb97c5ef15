/*
 * Prints the rows of a list view as an eight-column table, with a page number, today's date and a
 * domain title at the top of each page. The constructor copies each row into one string with its
 * cells joined by '?', and each page splits those strings back into cells. OnBeginPrint creates
 * the font and resets the row cursor and page number. OnPrintPage draws as many rows as fit and
 * asks for another page while rows remain, and OnEndPrint disposes the font. The row cursor
 * arrayCount carries over from page to page, so each page resumes where the previous one stopped.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace gpsiviewer.synevel.com
{
	public class TextPrintDocument : PrintDocument
	{
		private Font printFont;
		private ListView lclListView;
		/// <summary>
		/// Holds one string per list item, with its eight cells joined by '?'. It is filled once in
		/// the constructor and read on every page.
		/// </summary>
		private string[] ItemArray;
        private string domain;
		/// <summary>
		/// Holds the row count taken at construction. The loops use this copy rather than the
		/// control, so they work only on the rows copied then.
		/// </summary>
		private int arraySize;
		/// <summary>
		/// Index of the next row to print. It moves forward only once a row is known to fit, and it
		/// keeps its value between pages.
		/// </summary>
		private int arrayCount;
		private int pageNumber;

		/// <summary>
		/// Column widths in page units. Each page rebuilds them from the widest cell, scales them
		/// down to fit the margin width, then widens them for the header text.
		/// </summary>
		private float column1Size = 0.00f;
		private float column2Size = 0.00f;
		private float column3Size = 0.00f;
        private float column4Size = 0.00f;
		private float column5Size = 0.00f;
		private float column6Size = 0.00f;
		private float column7Size = 0.00f;
        private float column8Size = 0.00f;

		public TextPrintDocument()
		{

		}

        /// <summary>
        /// Copies every row before printing begins. If an item has fewer than eight columns, the
        /// exception is shown in a message box and the object is left part-built, with domain not
        /// set.
        /// </summary>
        public TextPrintDocument(ListView lclListView, string domainName)
            : this()
        {
			try
			{
				ItemArray = new string[lclListView.Items.Count];
				arraySize = lclListView.Items.Count;
				for(int x = 0; x != lclListView.Items.Count; x++)
				{
					ItemArray[x] = lclListView.Items[x].Text.ToString() + "?" + lclListView.Items[x].SubItems[1].Text.ToString() + "?" + lclListView.Items[x].SubItems[2].Text.ToString() + "?" + lclListView.Items[x].SubItems[3].Text.ToString() + "?" + lclListView.Items[x].SubItems[4].Text.ToString() + "?" + lclListView.Items[x].SubItems[5].Text.ToString() + "?" + lclListView.Items[x].SubItems[6].Text.ToString() + "?" + lclListView.Items[x].SubItems[7].Text.ToString();
				}

                domain = domainName;
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message, "Error");
			}
        }

		protected override void OnBeginPrint(PrintEventArgs e)
		{
			base.OnBeginPrint (e);

			// Each print job gets its own font here, and OnEndPrint disposes it.
			printFont = new Font("Verdana", 8);
			// Printing starts again at the first row each time a print job begins. The page number
			// starts again at one too.
			arrayCount = 0;
			pageNumber = 0;
		}

		/// <summary>
		/// Runs once after the last page of a job and releases the font created in OnBeginPrint.
		/// </summary>
		protected override void OnEndPrint(PrintEventArgs e)
		{
			base.OnEndPrint (e);
			printFont.Dispose();
		}

		protected override void OnPrintPage(PrintPageEventArgs e)
		{
			try
			{
				base.OnPrintPage(e);
				Graphics g = e.Graphics;
				// Text starts 30 units to the left of the margin bounds.
				float leftMargin = e.MarginBounds.Left-30;
				float topMargin = e.MarginBounds.Top;
				float lineHeight = printFont.GetHeight(g); ;
				// Gives the usable height as a count of lines, which can be fractional. For
				// example, a margin height of 900 with a line height of 12 gives 75.
				float linesInPage = e.MarginBounds.Height/lineHeight;
				int gapSize = 4;
				// Rows start four lines below the top margin. The title is at the margin, the
				// headers are two lines down and the dash rule is three lines down.
				float currentHeight = topMargin + 4 * lineHeight;
				// The count goes up before anything is drawn, so the first page shows 1 after
				// OnBeginPrint set it to 0.
				pageNumber++;

				// Every row is measured on every page, not just the rows on this page. Because the
				// sizes start again from zero, every page gets the same column widths.
				column1Size = column2Size = column3Size = column4Size = column5Size = column6Size = column7Size = column8Size = 0.00f;
				// Each row is split on '?' back into its eight cells. The widest measured text in
				// each column becomes that column's width.
				for (int x = 0; x < arraySize; x++ )
				{
					string[] Splitter = ItemArray[x].ToString().Split('?');

					if (g.MeasureString(Splitter[0], printFont).Width > column1Size)
						column1Size = g.MeasureString(Splitter[0], printFont).Width;
					if (g.MeasureString(Splitter[1], printFont).Width > column2Size)
						column2Size = g.MeasureString(Splitter[1], printFont).Width;
					if (g.MeasureString(Splitter[2], printFont).Width > column3Size)
						column3Size = g.MeasureString(Splitter[2], printFont).Width;
					if (g.MeasureString(Splitter[3], printFont).Width > column4Size)
						column4Size = g.MeasureString(Splitter[3], printFont).Width;
					if (g.MeasureString(Splitter[4], printFont).Width > column5Size)
						column5Size = g.MeasureString(Splitter[4], printFont).Width;
					if (g.MeasureString(Splitter[5], printFont).Width > column6Size)
						column6Size = g.MeasureString(Splitter[5], printFont).Width;
					if (g.MeasureString(Splitter[6], printFont).Width > column7Size)
						column7Size = g.MeasureString(Splitter[6], printFont).Width;
                    if (g.MeasureString(Splitter[7], printFont).Width > column8Size)
                        column8Size = g.MeasureString(Splitter[7], printFont).Width;
				}


				// When the widths add up to more than the margin width, each one is multiplied by
				// the same ratio, so together they equal the margin width. For example, widths
				// totalling 1000 against a margin width of 800 are each scaled by 0.8. The gaps
				// between columns are not counted in this total.
				float totalColumnSizes = column1Size + column2Size + column3Size + column4Size + column5Size + column6Size + column7Size + column8Size;
				if (totalColumnSizes > e.MarginBounds.Width)
				{
					column1Size = column1Size * (e.MarginBounds.Width/totalColumnSizes);
					column2Size = column2Size * (e.MarginBounds.Width/totalColumnSizes);
					column3Size = column3Size * (e.MarginBounds.Width/totalColumnSizes);
                    column4Size = column4Size * (e.MarginBounds.Width / totalColumnSizes);
					column5Size = column5Size * (e.MarginBounds.Width/totalColumnSizes);
					column6Size = column6Size * (e.MarginBounds.Width/totalColumnSizes);
					column7Size = column7Size * (e.MarginBounds.Width/totalColumnSizes);
					column8Size = column8Size * (e.MarginBounds.Width/totalColumnSizes);
				}
  
				// The page number goes at the top left and the date at the right margin. The
				// title's x position is half the margin width, measured from the page's left edge.
				g.DrawString("Page: " + pageNumber.ToString(), printFont, Brushes.Blue, leftMargin,topMargin - 5);
				g.DrawString(DateTime.Today.ToShortDateString(), printFont, Brushes.Blue, e.MarginBounds.Right - 10, topMargin - 5); 
				g.DrawString("GPSI Report for Domain: " + domain, printFont, Brushes.Blue,  e.MarginBounds.Width/2, topMargin); 
				g.DrawString("Application Name", printFont, Brushes.Black, leftMargin, topMargin+ lineHeight * 2);
				// Each header is drawn at a position set by the widths so far, and then its column
				// is widened if the header text is wider. Later columns therefore move right to
				// make room. The last header is not measured.
				if (g.MeasureString("Application Name", printFont).Width > column1Size)
					column1Size = g.MeasureString("Application Name", printFont).Width;

				// Each column starts one gap after the column before it.
				g.DrawString("Found in GPO", printFont, Brushes.Black, leftMargin + column1Size + gapSize, topMargin + lineHeight * 2);
				if (g.MeasureString("Found in GPO", printFont).Width > column2Size)
					column2Size = g.MeasureString("Found in GPO", printFont).Width;

				g.DrawString("Deployment State", printFont, Brushes.Black, leftMargin + column1Size + column2Size + 2 * gapSize, topMargin + lineHeight * 2);
				if (g.MeasureString("Deployment State", printFont).Width > column3Size)
					column3Size = g.MeasureString("Deployment State", printFont).Width;

				g.DrawString("MSI Path", printFont, Brushes.Black, leftMargin + column1Size + column2Size + column3Size + 3 * gapSize, topMargin + lineHeight * 2);
				if (g.MeasureString("MSI Path", printFont).Width > column4Size)
					column4Size = g.MeasureString("MSI Path", printFont).Width;

				g.DrawString("Transform(s)", printFont, Brushes.Black, leftMargin + column1Size + column2Size + column3Size + column4Size + 4 * gapSize, topMargin + lineHeight * 2);
				if (g.MeasureString("Transform(s)", printFont).Width > column5Size)
					column5Size = g.MeasureString("Transform(s)", printFont).Width;

				g.DrawString("MSI Product Code", printFont, Brushes.Black, leftMargin + column1Size + column2Size + column3Size + column4Size + column5Size + 5 * gapSize, topMargin + lineHeight * 2);
				if (g.MeasureString("MSI Product Code", printFont).Width > column6Size)
					column6Size = g.MeasureString("MSI Product Code", printFont).Width;

				g.DrawString("Date Created", printFont, Brushes.Black, leftMargin + column1Size + column2Size + column3Size + column4Size  + column5Size + column6Size + 6 * gapSize, topMargin + lineHeight * 2);
				if (g.MeasureString("Date Created", printFont).Width > column7Size)
					column7Size = g.MeasureString("Date Created", printFont).Width;

				g.DrawString("Date Last Modified", printFont, Brushes.Black, leftMargin + column1Size + column2Size + column3Size + column4Size + column5Size + column6Size + column7Size + 7 * gapSize, topMargin + lineHeight * 2);

	
				// Each dash rule has as many characters as its column width truncated to an
				// integer. For example, a width of 85.6 gives 85 dashes, and a width below 2
				// leaves the single dash.
				string dashes = "-";
				char dashChar = Convert.ToChar("-");
				g.DrawString(dashes.PadRight((int)column1Size, dashChar), printFont, Brushes.Black, leftMargin, topMargin + lineHeight * 3);
				g.DrawString(dashes.PadRight((int)column2Size, dashChar), printFont, Brushes.Black, leftMargin + column1Size + gapSize, topMargin + lineHeight * 3);
				g.DrawString(dashes.PadRight((int)column3Size, dashChar), printFont, Brushes.Black, leftMargin + column1Size + column2Size + 2 * gapSize, topMargin + lineHeight * 3);
				g.DrawString(dashes.PadRight((int)column4Size, dashChar), printFont, Brushes.Black, leftMargin + column1Size + column2Size + column3Size + 3 * gapSize, topMargin + lineHeight * 3);
				g.DrawString(dashes.PadRight((int)column5Size, dashChar), printFont, Brushes.Black, leftMargin + column1Size + column2Size + column3Size + column4Size  + 4 * gapSize, topMargin + lineHeight * 3);
				g.DrawString(dashes.PadRight((int)column6Size, dashChar), printFont, Brushes.Black, leftMargin + column1Size + column2Size + column3Size + column4Size + column5Size + 5 * gapSize, topMargin + lineHeight * 3);
				g.DrawString(dashes.PadRight((int)column7Size, dashChar), printFont, Brushes.Black, leftMargin + column1Size + column2Size + column3Size + column4Size + column5Size + column6Size + 6 * gapSize, topMargin + lineHeight * 3);
				g.DrawString(dashes.PadRight((int)column8Size, dashChar), printFont, Brushes.Black, leftMargin + column1Size + column2Size + column3Size + column4Size + column5Size + column6Size + column7Size + 7 * gapSize, topMargin + lineHeight * 3);
                
                           

				// Uses near alignment with no other flags, so DrawString wraps each cell inside
				// the width of its rectangle.
				StringFormat sf7 = new StringFormat();
				sf7.Alignment = StringAlignment.Near;

				// Holds the height, in lines, of the row drawn in the previous pass. It starts at
				// 0, so the first row on a page is placed at the starting height.
				float count = 0;
				int charactersinString;
				int linesColumn1, linesColumn2, linesColumn3, linesColumn4, linesColumn5, linesColumn6, linesColumn7, linesColumn8;
				while (arrayCount < arraySize)
				{
					// Moves down by the number of lines the previous row used, so rows are stacked
					// one after another.
					currentHeight += count * lineHeight;

					string[] Splitter = ItemArray[arrayCount].ToString().Split('?');
					// Each cell is measured against its own column's width and a height of 60.
					SizeF sizeOfText = new SizeF(column1Size, 60);
					//Determine size of Text based on font size
					g.MeasureString(Splitter[0], printFont, sizeOfText, sf7, out charactersinString, out linesColumn1);
					// linesColumnN receives how many wrapped lines the cell needs at its column's
					// width, up to the number that fit in 60 units. With a line height of 12, that
					// is at most 5. charactersinString is overwritten by each call.
					g.MeasureString(Splitter[1], printFont, new SizeF(column2Size, 60), sf7, out charactersinString, out linesColumn2);
					g.MeasureString(Splitter[2], printFont, new SizeF(column3Size, 60), sf7, out charactersinString, out linesColumn3);
					g.MeasureString(Splitter[3], printFont, new SizeF(column4Size, 60), sf7, out charactersinString, out linesColumn4);
					g.MeasureString(Splitter[4], printFont, new SizeF(column5Size, 60), sf7, out charactersinString, out linesColumn5);
					g.MeasureString(Splitter[5], printFont, new SizeF(column6Size, 60), sf7, out charactersinString, out linesColumn6);
					g.MeasureString(Splitter[6], printFont, new SizeF(column7Size, 60), sf7, out charactersinString, out linesColumn7);
					g.MeasureString(Splitter[7], printFont, new SizeF(column8Size, 60), sf7, out charactersinString, out linesColumn8);

					// The row is as many lines tall as its tallest cell. For example, cells
					// needing 1, 3 and 2 lines give a row of 3.
					count = Math.Max(linesColumn1, linesColumn2);
					count = Math.Max(count, linesColumn3);  
					count = Math.Max(count, linesColumn4); 
					count = Math.Max(count, linesColumn5); 
					count = Math.Max(count, linesColumn6); 
					count = Math.Max(count, linesColumn7); 
					count = Math.Max(count, linesColumn8); 

			
					// A row that would end below the usable height is held back for the next
					// page. arrayCount is not advanced, so that same row is printed first next
					// time.
					if(currentHeight + (count + 1) * lineHeight + 5 > topMargin + linesInPage*lineHeight)
					{
						// The string format is disposed on this early return as well as after the
						// loop.
						sf7.Dispose();
						e.HasMorePages=true;
						return;
					}
					else
					{
						arrayCount++;  
					}
    
					// Each cell's rectangle starts one line plus 5 units below currentHeight. It
					// is as wide as its column and as tall as the row's line count, and its x
					// positions match the header positions.
					RectangleF RectColumn1 = new RectangleF(leftMargin, currentHeight +(lineHeight+5), column1Size, count * lineHeight);
					RectangleF RectColumn2 = new RectangleF(leftMargin + column1Size + gapSize, currentHeight +(lineHeight+5), column2Size, count * lineHeight);
					RectangleF RectColumn3 = new RectangleF(leftMargin + column1Size + column2Size + 2 * gapSize, currentHeight +(lineHeight+5), column3Size, count * lineHeight);
					RectangleF RectColumn4 = new RectangleF(leftMargin + column1Size + column2Size + column3Size + 3 * gapSize, currentHeight +(lineHeight+5), column4Size, count * lineHeight);
					RectangleF RectColumn5 = new RectangleF(leftMargin + column1Size + column2Size + column3Size + column4Size + 4 * gapSize, currentHeight +(lineHeight+5), column5Size, count * lineHeight);
					RectangleF RectColumn6 = new RectangleF(leftMargin + column1Size + column2Size + column3Size + column4Size + column5Size + 5 * gapSize, currentHeight +(lineHeight+5), column6Size, count * lineHeight);
					RectangleF RectColumn7 = new RectangleF(leftMargin + column1Size + column2Size + column3Size + column4Size + column5Size + column6Size + 6 * gapSize, currentHeight +(lineHeight+5), column7Size, count * lineHeight);
					RectangleF RectColumn8 = new RectangleF(leftMargin + column1Size + column2Size + column3Size + column4Size + column5Size + column6Size + column7Size + 7 * gapSize, currentHeight +(lineHeight+5), column8Size, count * lineHeight);

                    g.DrawString(Splitter[0], printFont, Brushes.Black, RectColumn1, sf7);
					g.DrawString(Splitter[1], printFont, Brushes.Black, RectColumn2, sf7);
					g.DrawString(Splitter[2], printFont, Brushes.Black, RectColumn3, sf7);
					g.DrawString(Splitter[3], printFont, Brushes.Black, RectColumn4, sf7);
					g.DrawString(Splitter[4], printFont, Brushes.Black, RectColumn5, sf7);
					g.DrawString(Splitter[5], printFont, Brushes.Black, RectColumn6, sf7);
					g.DrawString(Splitter[6], printFont, Brushes.Black, RectColumn7, sf7);
					g.DrawString(Splitter[7], printFont, Brushes.Black, RectColumn8, sf7);
				}
				sf7.Dispose();

	
				// Tells the print controller whether to call OnPrintPage again. A false value ends
				// the job and leads to OnEndPrint.
				if (arrayCount < arraySize)
				{
					e.HasMorePages=true;
				}
				else
				{
					e.HasMorePages=false;
				}
			}
			catch(Exception ex)
			{
				// Any exception on a page is shown in a message box instead of reaching the print
				// controller.
				MessageBox.Show(ex.Message, "Error");
			}
		}

	}
}
