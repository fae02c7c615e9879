/*
 * Reads tabular data from Access databases through OLE DB, Excel workbooks through NPOI, and
 * delimited text files, choosing the route by file extension. GetTableNames lists what can be
 * read, and GetData returns one of those as a DataTable. Excel and text both turn rows into string
 * arrays and pass them to ToTable, so every column there is a string, while Access columns keep
 * the types the adapter assigns. Both public methods catch every exception and return an empty
 * array or null instead.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Text;
using NPOI.SS.UserModel;

namespace SP_Editor
{
    /// <summary>
    /// 数据源读取：Access (.mdb/.accdb) 经 OLE DB，Excel (.xls/.xlsx) 经 NPOI，文本 (.csv/.txt) 直接读取
    /// </summary>
    public static class DbConnection
    {
        /// <summary>
        /// 取得表名；读取失败时返回空数组
        /// </summary>
        /// <param name="path">文件路径</param>
        /// <param name="ole">GetOleVersion 的结果：12 ACE，4 Jet</param>
        public static string[] GetTableNames(string path, int ole)
        {
            try
            {
                // The extension is lower-cased, so ".MDB" takes the same branch as ".mdb"; any
                // other extension, or none, falls to the text branch.
                switch (Path.GetExtension(path).ToLower())
                {
                    case ".mdb":
                    case ".accdb":
                        using (OleDbConnection conn = new OleDbConnection(GetConnectionString(path, ole)))
                        {
                            conn.Open();
                            // The four restrictions are catalog, schema, table name and table
                            // type; only the type is fixed, and "TABLE" leaves out views and
                            // system tables.
                            DataTable dt = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" });
                            List<string> names = new List<string>();
                            foreach (DataRow dr in dt.Rows)
                            {
                                names.Add(dr["TABLE_NAME"].ToString());
                            }
                            return names.ToArray();
                        }
                    case ".xls":
                    case ".xlsx":
                        // FileShare.ReadWrite lets the workbook be read while another process
                        // still has it open for writing.
                        using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                        {
                            IWorkbook wb = WorkbookFactory.Create(fs);
                            string[] names = new string[wb.NumberOfSheets];
                            for (int i = 0; i < names.Length; i++)
                            {
                                names[i] = wb.GetSheetName(i);
                            }
                            return names;
                        }
                    default:
                        // 文本文件只有一个表，以文件名为表名
                        if (!File.Exists(path))
                            return new string[0];
                        return new string[] { Path.GetFileName(path) };
                }
            }
            catch
            {
                // Any failure, such as a missing OLE DB provider or a locked or corrupt file,
                // yields an empty list rather than an exception.
                return new string[0];
            }
        }

        /// <summary>
        /// 读取一个表，首行为字段名；读取失败时返回 null
        /// </summary>
        /// <param name="path">文件路径</param>
        /// <param name="table">表名（Excel 为工作表名）</param>
        /// <param name="ole">GetOleVersion 的结果</param>
        /// <param name="separator">文本文件的分隔符</param>
        public static DataTable GetData(string path, string table, int ole, string separator)
        {
            try
            {
                switch (Path.GetExtension(path).ToLower())
                {
                    case ".mdb":
                    case ".accdb":
                        // Inside the brackets every ']' in the name is doubled so it cannot end
                        // the identifier early: a]b becomes [a]]b]. Fill opens and closes the
                        // connection itself, and the using block only disposes it.
                        using (OleDbConnection conn = new OleDbConnection(GetConnectionString(path, ole)))
                        {
                            // 表名是标识符，不能作为参数传入，以方括号界定
                            OleDbDataAdapter da = new OleDbDataAdapter("SELECT * FROM [" + table.Replace("]", "]]") + "]", conn);
                            DataTable dt = new DataTable(table);
                            da.Fill(dt);
                            return dt;
                        }
                    case ".xls":
                    case ".xlsx":
                        // Excel sheets always take their first non-empty row as field names here.
                        return ReadSheet(path, table, true);
                    default:
                        return ReadText(path, separator);
                }
            }
            catch
            {
                // null covers every failure, so callers cannot tell a missing table from an
                // unreadable file.
                return null;
            }
        }

        private static string GetConnectionString(string path, int ole)
        {
            // Only 4 selects Jet; any other value, not just 12, selects ACE.
            string provider = ole == 4 ? "Microsoft.Jet.OLEDB.4.0" : "Microsoft.ACE.OLEDB.12.0";
            // The builder quotes the path when needed, so a semicolon in it stays part of the data
            // source.
            OleDbConnectionStringBuilder sb = new OleDbConnectionStringBuilder();
            sb.Provider = provider;
            sb.DataSource = path;
            return sb.ConnectionString;
        }

        /// <summary>
        /// 读取 Excel 工作表，单元格按 Excel 的显示格式转为文本
        /// </summary>
        /// <param name="bHeader">首行是否为字段名；否则字段名为 F1、F2…</param>
        internal static DataTable ReadSheet(string path, string sheetName, bool bHeader)
        {
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                IWorkbook wb = WorkbookFactory.Create(fs);
                ISheet sheet = wb.GetSheet(sheetName);
                if (sheet == null)
                    return null;

                // With the evaluator, formula cells are formatted as their computed result rather
                // than the formula text.
                IFormulaEvaluator evaluator = wb.GetCreationHelper().CreateFormulaEvaluator();
                DataFormatter formatter = new DataFormatter();
                List<string[]> lines = new List<string[]>();
                // Both bounds are inclusive; GetRow gives null for rows never written.
                for (int r = sheet.FirstRowNum; r <= sheet.LastRowNum; r++)
                {
                    IRow row = sheet.GetRow(r);
                    // LastCellNum is one past the last cell index and is -1 for a row without
                    // cells, so it serves directly as the array length.
                    if (row == null || row.LastCellNum <= 0)
                        continue;

                    string[] cells = new string[row.LastCellNum];
                    bool bEmpty = true;
                    for (int c = 0; c < cells.Length; c++)
                    {
                        ICell cell = row.GetCell(c);
                        // A missing cell leaves a null slot, which ToTable leaves as DBNull.
                        if (cell == null)
                            continue;
                        try
                        {
                            cells[c] = formatter.FormatCellValue(cell, evaluator);
                        }
                        catch
                        {
                            // If formatting or evaluation throws, the cell's own text form is
                            // used, so one bad cell does not lose the whole sheet.
                            cells[c] = cell.ToString();
                        }
                        if (!string.IsNullOrEmpty(cells[c]))
                            bEmpty = false;
                    }
                    // Rows that format entirely empty are dropped, so a blank first row never
                    // becomes the header.
                    if (!bEmpty)
                        lines.Add(cells);
                }

                return ToTable(sheetName, lines, bHeader);
            }
        }

        /// <summary>
        /// 读取文本文件，每行按分隔符拆分，双引号内的分隔符不拆分
        /// </summary>
        private static DataTable ReadText(string path, string separator)
        {
            byte[] data = File.ReadAllBytes(path);
            string text;
            try
            {
                // The strict decoder throws on invalid bytes instead of substituting them, which
                // is what triggers the code-page fallback; bytes that are valid UTF-8 are always
                // read as UTF-8.
                text = new UTF8Encoding(false, true).GetString(data);
            }
            catch (DecoderFallbackException)
            {
                // 非 UTF-8 文本按系统默认代码页读取
                text = Encoding.Default.GetString(data);
            }
            // Removes a leading byte order mark so it does not end up in the first field name.
            text = text.TrimStart('\uFEFF');

            List<string[]> lines = new List<string[]>();
            // "\r\n" is tried first so a Windows line ending does not yield an extra line. Quoted
            // fields cannot span lines, because the text is split into lines before fields.
            foreach (string line in text.Split(new string[] { "\r\n", "\n", "\r" }, StringSplitOptions.None))
            {
                if (line.Length == 0)
                    continue;
                lines.Add(SplitLine(line, separator));
            }

            return ToTable(Path.GetFileName(path), lines, true);
        }

        /// <summary>
        /// A field counts as quoted only when '"' is its first character. With separator ",", the
        /// line a,"b,c","""" gives a, b,c and a single ".
        /// </summary>
        private static string[] SplitLine(string line, string separator)
        {
            // A null or empty separator gives one column holding the whole line.
            if (string.IsNullOrEmpty(separator))
                return new string[] { line };

            List<string> fields = new List<string>();
            StringBuilder sb = new StringBuilder();
            bool bQuoted = false;
            int i = 0;
            while (i < line.Length)
            {
                if (bQuoted)
                {
                    if (line[i] == '"')
                    {
                        // Inside quotes a doubled quote is one literal quote. A single quote ends
                        // the quoting, and any characters after it still go into the same field.
                        if (i + 1 < line.Length && line[i + 1] == '"')
                        {
                            sb.Append('"');
                            i++;
                        }
                        else
                        {
                            bQuoted = false;
                        }
                    }
                    else
                    {
                        sb.Append(line[i]);
                    }
                    i++;
                }
                else if (line[i] == '"' && sb.Length == 0)
                {
                    // A quote that is not at the start of a field falls to the last branch and is
                    // kept as an ordinary character.
                    bQuoted = true;
                    i++;
                }
                else if (string.CompareOrdinal(line, i, separator, 0, separator.Length) == 0)
                {
                    // The separator may be several characters long; a partial match at the end of
                    // the line compares unequal and is kept as text.
                    fields.Add(sb.ToString());
                    sb.Length = 0;
                    i += separator.Length;
                }
                else
                {
                    sb.Append(line[i]);
                    i++;
                }
            }
            // The last field is always added, so "a," yields "a" and an empty field, and n
            // separators yield n+1 fields.
            fields.Add(sb.ToString());

            return fields.ToArray();
        }

        /// <summary>
        /// 由各行文本建表；空的或重复的字段名取 F 加列号
        /// </summary>
        private static DataTable ToTable(string name, List<string[]> lines, bool bHeader)
        {
            DataTable dt = new DataTable(name);
            int nColCnt = 0;
            foreach (string[] line in lines)
            {
                // The width is the longest line, so shorter lines leave their trailing columns
                // DBNull.
                nColCnt = Math.Max(nColCnt, line.Length);
            }

            // With no header, or no lines, every column is named F plus its number.
            string[] header = (bHeader && lines.Count > 0) ? lines[0] : new string[0];
            for (int c = 0; c < nColCnt; c++)
            {
                string colName = c < header.Length ? header[c] : null;
                // Example: a header of Name, "", Name gives columns Name, F2, F3; the number is
                // the column's position, not a count of renamed columns.
                if (string.IsNullOrEmpty(colName) || dt.Columns.Contains(colName))
                {
                    colName = "F" + (c + 1).ToString();
                }
                dt.Columns.Add(colName, typeof(string));
            }

            // With a header, the first line is used up as names and data starts at the second
            // line.
            for (int r = (bHeader ? 1 : 0); r < lines.Count; r++)
            {
                DataRow dr = dt.NewRow();
                for (int c = 0; c < lines[r].Length; c++)
                {
                    if (lines[r][c] != null)
                        dr[c] = lines[r][c];
                }
                dt.Rows.Add(dr);
            }

            return dt;
        }
    }
}
