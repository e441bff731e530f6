// Stand-in for the Spire.Xls library, which NuGet does not serve here: only the members the
// project calls (Workbook, Worksheets.Add, Worksheet.InsertDataTable, SaveToStream,
// FileFormat.Version2013), writing a real .xlsx through ClosedXML.
using System;
using System.Data;
using System.IO;
using ClosedXML.Excel;

namespace Spire.Xls
{
    public enum FileFormat { Version2013 }

    public class Workbook : IDisposable
    {
        readonly XLWorkbook book = new XLWorkbook();

        public Workbook() { Worksheets = new WorksheetsCollection(book); }

        public WorksheetsCollection Worksheets { get; private set; }

        public void SaveToStream(Stream stream, FileFormat format) { book.SaveAs(stream); }

        public void Dispose() { book.Dispose(); }
    }

    public class WorksheetsCollection
    {
        readonly XLWorkbook book;

        internal WorksheetsCollection(XLWorkbook book) { this.book = book; }

        public Worksheet Add(string name) { return new Worksheet(book.Worksheets.Add(name)); }
    }

    public class Worksheet
    {
        readonly IXLWorksheet sheet;

        internal Worksheet(IXLWorksheet sheet) { this.sheet = sheet; }

        /// <summary>Writes the table from the given 1-based row and column, its column names first when asked.</summary>
        public void InsertDataTable(DataTable table, bool columnHeaders, int firstRow, int firstColumn)
        {
            int row = firstRow;
            if (columnHeaders)
            {
                for (int c = 0; c < table.Columns.Count; c++)
                    sheet.Cell(row, firstColumn + c).Value = table.Columns[c].ColumnName;
                row++;
            }
            foreach (DataRow r in table.Rows)
            {
                for (int c = 0; c < table.Columns.Count; c++)
                    sheet.Cell(row, firstColumn + c).Value = Convert.ToString(r[c]);
                row++;
            }
        }
    }
}
