/*
 * Converts between a spreadsheet's first sheet and a DataTable with NPOI, and writes a table as
 * JSON. Cell values are read in as strings, and numeric columns are written back as numeric cells.
 * Both sheet methods resolve their path through MapPath first.
 */
using System;
using System.Data;
using System.IO;
using System.Web;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Newtonsoft.Json;

/// <summary>
/// ExcelHelper: a sheet to a DataTable (first row as column names) and back, with NPOI.
/// A path that is not a file on disk is taken as a virtual path.
/// </summary>
public class ExcelHelper
{
    static string MapPath(string path)
    {
        // && binds before ||. An existing file, or a rooted path not starting with '/' such as
        // "C:\a.xlsx", is kept as it is, while "/up/a.xlsx" and "~/a.xlsx" go through
        // Server.MapPath.
        return File.Exists(path) || Path.IsPathRooted(path) && !path.StartsWith("/") ? path : HttpContext.Current.Server.MapPath(path);
    }

    public static DataTable ExcelToTable(string path)
    {
        DataTable dt = new DataTable();
        IWorkbook book;
        using (FileStream fs = new FileStream(MapPath(path), FileMode.Open, FileAccess.Read))
        {
            // The workbook is built from the stream here, so the file is closed before any row is
            // read.
            book = WorkbookFactory.Create(fs);
        }
        ISheet sheet = book.GetSheetAt(0);
        IRow header = sheet.GetRow(sheet.FirstRowNum);
        if (header == null) return dt;
        DataFormatter fmt = new DataFormatter();
        // LastCellNum is one past the last cell index, so every header cell is visited.
        for (int i = 0; i < header.LastCellNum; i++)
        {
            string name = header.GetCell(i) == null ? "" : fmt.FormatCellValue(header.GetCell(i)).Trim();
            // A blank or repeated name falls back to its position, so a second "Qty" in the fourth
            // cell becomes "Column4".
            if (name == "" || dt.Columns.Contains(name)) name = "Column" + (i + 1);
            dt.Columns.Add(name);
        }
        for (int r = sheet.FirstRowNum + 1; r <= sheet.LastRowNum; r++)
        {
            IRow row = sheet.GetRow(r);
            if (row == null) continue;
            DataRow dr = dt.NewRow();
            bool empty = true;
            // Cells beyond the header's width are ignored, and missing cells stay DBNull.
            for (int i = 0; i < dt.Columns.Count; i++)
            {
                ICell cell = row.GetCell(i);
                if (cell == null) continue;
                string v = cell.CellType == CellType.Formula ? cell.ToString() : fmt.FormatCellValue(cell);
                if (v != "") empty = false;
                dr[i] = v;
            }
            // Rows whose cells all format to "" are dropped, just as rows absent from the sheet
            // are skipped.
            if (!empty) dt.Rows.Add(dr);
        }
        return dt;
    }

    public static void TableToExcel(DataTable dt, string path)
    {
        string file = MapPath(path);
        // Creates the folder when it is missing, and FileMode.Create below replaces any existing
        // file.
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        XSSFWorkbook book = new XSSFWorkbook();
        ISheet sheet = book.CreateSheet("Sheet1");
        IRow header = sheet.CreateRow(0);
        foreach (DataColumn c in dt.Columns) header.CreateCell(c.Ordinal).SetCellValue(c.ColumnName);
        for (int r = 0; r < dt.Rows.Count; r++)
        {
            IRow row = sheet.CreateRow(r + 1);
            foreach (DataColumn c in dt.Columns)
            {
                object v = dt.Rows[r][c];
                ICell cell = row.CreateCell(c.Ordinal);
                // The numeric types become numeric cells. Dates become text in a fixed format,
                // DBNull becomes an empty string, and any other value is written as its ToString.
                if (v is int || v is long || v is decimal || v is double || v is float || v is short)
                    cell.SetCellValue(Convert.ToDouble(v));
                else if (v is DateTime)
                    cell.SetCellValue(((DateTime)v).ToString("yyyy-MM-dd HH:mm:ss"));
                else
                    cell.SetCellValue(v == DBNull.Value ? "" : v.ToString());
            }
        }
        using (FileStream fs = new FileStream(file, FileMode.Create, FileAccess.Write))
        {
            book.Write(fs);
        }
    }
}

/// <summary>
/// JsonHelper: a DataTable as a JSON array of row objects.
/// </summary>
public class JsonHelper
{
    public static string DataTableToJson(DataTable dt)
    {
        // Dates use the same text format that TableToExcel writes.
        return JsonConvert.SerializeObject(dt, new Newtonsoft.Json.Converters.IsoDateTimeConverter { DateTimeFormat = "yyyy-MM-dd HH:mm:ss" });
    }
}
