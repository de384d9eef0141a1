/*
 * Splits the text into rows of cell strings in one pass, where the quoted flag switches how each
 * character is treated; a quote opens or closes quoting wherever it appears and is never kept
 * itself, so "x""y" reads as x"y.
 */
using System.Collections.Generic;
using System.Text;

namespace Pelsara.Framework.Helpers.CommaSeperatedValues
{
    /// <summary>
    /// Reads comma separated values: rows end at line breaks, cells at commas; a cell in double
    /// quotes may hold commas, line breaks and doubled quotes.
    /// </summary>
    public static class CsvUtility
    {
        public static List<List<string>> Read(string text)
        {
            List<List<string>> rows = new List<List<string>>();
            List<string> row = new List<string>();
            StringBuilder cell = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    if (c != '"')
                    {
                        cell.Append(c);
                    }
                    else if (i + 1 < text.Length && text[i + 1] == '"')
                    {
                        // Inside quotes a doubled quote is one literal quote; skipping the second
                        // keeps it from closing the cell.
                        cell.Append('"');
                        i++;
                    }
                    else
                    {
                        // A lone quote ends quoting, and later characters still join the same cell
                        // until a comma or line break.
                        quoted = false;
                    }
                }
                else if (c == '"')
                {
                    quoted = true;
                }
                else if (c == ',')
                {
                    row.Add(cell.ToString());
                    cell.Clear();
                }
                else if (c == '\n' || c == '\r')
                {
                    // A \r\n pair counts as one break, so Windows line ends give no empty rows.
                    if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                    {
                        i++;
                    }
                    row.Add(cell.ToString());
                    cell.Clear();
                    rows.Add(row);
                    row = new List<string>();
                }
                else
                {
                    cell.Append(c);
                }
            }
            // Text ending in a line break adds no empty last row, but "a," still gives ["a", ""];
            // empty text gives no rows.
            if (cell.Length > 0 || row.Count > 0)
            {
                row.Add(cell.ToString());
                rows.Add(row);
            }
            return rows;
        }
    }
}
