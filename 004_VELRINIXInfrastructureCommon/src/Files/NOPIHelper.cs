/*
 * Reads the first worksheet of an Excel workbook into a DataTable whose columns all hold objects,
 * using NPOI's WorkbookFactory so that either workbook format opens from the same stream. Import
 * takes column names from the first row present in the sheet, then builds one DataRow for each
 * later row. It calls ReadCell for every cell with one shared DataFormatter and formula evaluator,
 * so dates stay DateTime and every other value becomes trimmed display text.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using NPOI.SS.UserModel;

namespace VELRINIX.Infrastructure.Common.Files
{
    /// <summary>
    /// Excel 读取（基于 NPOI，支持 .xls 和 .xlsx）
    /// </summary>
    public static class NOPIHelper
    {
        /// <summary>
        /// 读取 Excel 文件第一个工作表为 DataTable：第一行为列名（空列名记为 Column{n}，重名加序号），其后每行一条记录；
        /// 日期单元格的值为 DateTime，其余单元格为显示的文字（公式取计算结果），空单元格为空字符串；整行为空的行跳过
        /// </summary>
        public static DataTable Import(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentNullException(nameof(filePath));
            }
            // FileShare.ReadWrite lets the file be read even while another process has it open for
            // writing.
            using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                IWorkbook workbook = WorkbookFactory.Create(stream);
                var table = new DataTable();
                if (workbook.NumberOfSheets == 0)
                {
                    return table;
                }
                ISheet sheet = workbook.GetSheetAt(0);
                table.TableName = sheet.SheetName;
                // The header is the first row that exists in the sheet, which need not be row 0;
                // if even that row is missing, the table keeps the sheet name but has no columns.
                IRow header = sheet.GetRow(sheet.FirstRowNum);
                if (header == null)
                {
                    return table;
                }
                var formatter = new DataFormatter(CultureInfo.CurrentCulture);
                IFormulaEvaluator evaluator = workbook.GetCreationHelper().CreateFormulaEvaluator();

                // LastCellNum is one past the last cell index, so it equals the column count;
                // cells to the right of it in later rows are never read.
                int columnCount = header.LastCellNum;
                for (int i = 0; i < columnCount; i++)
                {
                    string name = Convert.ToString(ReadCell(header.GetCell(i), formatter, evaluator), CultureInfo.CurrentCulture).Trim();
                    if (name.Length == 0)
                    {
                        name = "Column" + (i + 1);
                    }
                    string unique = name;
                    // DataColumnCollection.Contains ignores case, so "Name" and "name" clash too;
                    // repeats take the first free suffix from 2, so headers Name, Name, Name
                    // become Name, Name2, Name3.
                    for (int n = 2; table.Columns.Contains(unique); n++)
                    {
                        unique = name + n;
                    }
                    table.Columns.Add(unique, typeof(object));
                }

                // Rows that do not exist in the sheet are skipped, so table row indexes can differ
                // from sheet row numbers.
                for (int r = sheet.FirstRowNum + 1; r <= sheet.LastRowNum; r++)
                {
                    IRow row = sheet.GetRow(r);
                    if (row == null)
                    {
                        continue;
                    }
                    DataRow dataRow = table.NewRow();
                    bool empty = true;
                    for (int i = 0; i < columnCount; i++)
                    {
                        object value = ReadCell(row.GetCell(i), formatter, evaluator);
                        // A row counts as empty only when every cell read as an empty string; a
                        // single DateTime or non-empty text keeps it.
                        if (!(value is string text) || text.Length != 0)
                        {
                            empty = false;
                        }
                        dataRow[i] = value;
                    }
                    if (!empty)
                    {
                        table.Rows.Add(dataRow);
                    }
                }
                return table;
            }
        }

        /// <summary>
        /// 单元格的值：日期格式的数值单元格返回 DateTime，其余返回显示的文字，空单元格返回空字符串
        /// </summary>
        private static object ReadCell(ICell cell, DataFormatter formatter, IFormulaEvaluator evaluator)
        {
            if (cell == null)
            {
                return string.Empty;
            }
            // For a formula cell, the type of its cached result decides the date check, so a
            // formula that yields a date-formatted number still gives a DateTime.
            CellType type = cell.CellType == CellType.Formula ? cell.CachedFormulaResultType : cell.CellType;
            if (type == CellType.Numeric && DateUtil.IsCellDateFormatted(cell))
            {
                // A date cell with no value gives an empty string, like an empty cell, so it does
                // not make the row count as filled.
                return cell.DateCellValue ?? (object)string.Empty;
            }
            try
            {
                return formatter.FormatCellValue(cell, evaluator).Trim();
            }
            catch (Exception ex) when (ex is NotImplementedException || ex is InvalidOperationException || ex is ArgumentException)
            {
                // 引擎不支持的公式：取缓存的计算结果
                if (cell.CellType != CellType.Formula)
                {
                    // A cell that is not a formula is formatted again without the evaluator.
                    return formatter.FormatCellValue(cell).Trim();
                }
                switch (type)
                {
                    case CellType.Numeric:
                        // A cached number is formatted with the cell's own format string, so it
                        // reads as it does in the sheet.
                        return formatter.FormatRawCellContents(cell.NumericCellValue, cell.CellStyle.DataFormat, cell.CellStyle.GetDataFormatString()).Trim();
                    case CellType.String:
                        return cell.StringCellValue.Trim();
                    case CellType.Boolean:
                        return cell.BooleanCellValue ? "TRUE" : "FALSE";
                    case CellType.Error:
                        return FormulaError.ForInt(cell.ErrorCellValue).String;
                    default:
                        return string.Empty;
                }
            }
        }
    }
}
