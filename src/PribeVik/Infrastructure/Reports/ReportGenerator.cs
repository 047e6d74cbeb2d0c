/*
 * Renders tabular data as an .xlsx workbook through ClosedXML or as a landscape PDF grid through
 * PdfSharpCore, with a CSV writer alongside. Generate<T> first flattens objects into header names
 * and value rows with Table, then Generate picks the writer from the format string. Each writer
 * passes every data cell through Format, so top-level dates and numbers are written with the
 * invariant culture whatever the server's culture.
 */
using System.Globalization;
using System.Text;
using ClosedXML.Excel;
using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf;

namespace PribeVik.Infrastructure.Reports;

/// <summary>
/// Turns a title, column headers and rows into an .xlsx ("excel", any case) or a PDF table.
/// </summary>
public static class ReportGenerator
{
    /// <summary>
    /// Anything but "excel" after trimming falls through to the PDF writer, including null, "pdf"
    /// and "csv"; Generate never routes to ToCsv.
    /// </summary>
    public static byte[] Generate(string title, IReadOnlyList<string> headers, IEnumerable<IReadOnlyList<object>> rows, string format) =>
        (format ?? "").Trim().Equals("excel", StringComparison.OrdinalIgnoreCase)
            ? ToExcel(title, headers, rows)
            : ToPdf(title, headers, rows);

    /// <summary>
    /// One column per public property of <typeparamref name="T"/>, in declaration order.
    /// </summary>
    public static byte[] Generate<T>(string title, IEnumerable<T> items, string format)
    {
        var (headers, rows) = Table(items);
        return Generate(title, headers, rows, format);
    }

    public static (List<string> Headers, List<IReadOnlyList<object>> Rows) Table<T>(IEnumerable<T> items)
    {
        // Properties come from the static type T, not from each item's runtime type, so extra
        // properties of a derived item are left out; a JsonIgnore attribute, inherited ones
        // included, drops the column.
        var properties = typeof(T).GetProperties()
            .Where(p => !p.IsDefined(typeof(System.Text.Json.Serialization.JsonIgnoreAttribute), true))
            .ToList();
        // Both lists are built right away, so items is enumerated once and property values are
        // read here, not when the report is written.
        return (properties.Select(p => p.Name).ToList(),
            items.Select(i => (IReadOnlyList<object>)properties.Select(p => p.GetValue(i)).ToList()).ToList());
    }

    public static byte[] ToExcel(string title, IReadOnlyList<string> headers, IEnumerable<IReadOnlyList<object>> rows)
    {
        using var workbook = new XLWorkbook();
        // An xlsx sheet name holds at most 31 characters, so a longer title is cut to its first
        // 31.
        var sheet = workbook.Worksheets.Add(title.Length > 31 ? title[..31] : title);
        // Cells are 1-based: headers fill row 1 in bold and data starts at row 2; a row with more
        // values than headers still writes them into unlabeled columns.
        for (var c = 0; c < headers.Count; c++)
            sheet.Cell(1, c + 1).SetValue(headers[c]).Style.Font.SetBold();
        var r = 2;
        foreach (var row in rows)
        {
            for (var c = 0; c < row.Count; c++)
                sheet.Cell(r, c + 1).SetValue(Format(row[c]));
            r++;
        }
        using var stream = new MemoryStream();
        workbook.SaveAs(stream);
        return stream.ToArray();
    }

    public static byte[] ToCsv(IReadOnlyList<string> headers, IEnumerable<IReadOnlyList<object>> rows)
    {
        // Quotes a value that contains a comma, quote or newline and doubles its inner quotes, so
        // a"b,c becomes "a""b,c"; other values go out unchanged, including ones with only a
        // carriage return.
        static string Escape(string v) => v.IndexOfAny([',', '"', '\n']) >= 0 ? $"\"{v.Replace("\"", "\"\"")}\"" : v;
        // Headers are escaped but not passed through Format; each line ends with
        // Environment.NewLine, and the text is encoded as UTF-8 without a byte order mark.
        var csv = new StringBuilder().AppendLine(string.Join(",", headers.Select(Escape)));
        foreach (var row in rows)
            csv.AppendLine(string.Join(",", row.Select(v => Escape(Format(v)))));
        return Encoding.UTF8.GetBytes(csv.ToString());
    }

    public static byte[] ToPdf(string title, IReadOnlyList<string> headers, IEnumerable<IReadOnlyList<object>> rows)
    {
        const double margin = 30, rowHeight = 16;
        var document = new PdfDocument();
        var titleFont = new XFont("DejaVu Sans", 14, XFontStyle.Bold);
        var headerFont = new XFont("DejaVu Sans", 7, XFontStyle.Bold);
        var font = new XFont("DejaVu Sans", 7);
        PdfPage page = null;
        XGraphics graphics = null;
        double y = 0, columnWidth = 0;

        // Shares page, graphics, y and columnWidth with the enclosing method: it opens a new
        // landscape page when none exists yet or when the next row would cross the bottom margin,
        // then draws one bordered cell per value from left to right.
        void DrawRow(IEnumerable<string> cells, XFont cellFont)
        {
            if (page == null || y + rowHeight > page.Height - margin)
            {
                graphics?.Dispose();
                page = document.AddPage();
                page.Orientation = PdfSharpCore.PageOrientation.Landscape;
                graphics = XGraphics.FromPdfPage(page);
                // The usable width is split evenly by header count, with 1 as the floor to avoid
                // dividing by zero; 780 points over 4 headers gives 195-point columns, and cells
                // past the header count run beyond the right margin.
                columnWidth = (page.Width - 2 * margin) / Math.Max(1, headers.Count);
                y = margin;
                // Only the first page gets the title, drawn 14 points down with 28 points reserved
                // for it; rows on later pages start at the top margin.
                if (document.PageCount == 1)
                {
                    graphics.DrawString(title, titleFont, XBrushes.Black, margin, y + 14);
                    y += 28;
                }
            }
            var x = margin;
            foreach (var cell in cells)
            {
                graphics.DrawRectangle(XPens.Gray, x, y, columnWidth, rowHeight);
                var text = cell;
                // Drops one character at a time until the text fits the column less 2 points of
                // padding on each side, keeping at least one character even if that still
                // overflows.
                while (text.Length > 1 && graphics.MeasureString(text, cellFont).Width > columnWidth - 4)
                    text = text[..^1];
                graphics.DrawString(text, cellFont, XBrushes.Black, new XRect(x + 2, y, columnWidth - 4, rowHeight), XStringFormats.CenterLeft);
                x += columnWidth;
            }
            y += rowHeight;
        }

        // The header row is drawn once, so pages after the first carry data rows without headers.
        DrawRow(headers, headerFont);
        foreach (var row in rows)
            DrawRow(row.Select(Format), font);
        // Each earlier page's graphics were disposed when the next page opened; the last one is
        // released here before saving.
        graphics?.Dispose();
        using var stream = new MemoryStream();
        document.Save(stream);
        return stream.ToArray();
    }

    /// <summary>
    /// DateTime is matched before IFormattable because it also implements that interface, and
    /// strings are kept out of the collection case because they are enumerable. Collection items
    /// are joined with their own ToString rather than through this method, so a list of decimals
    /// follows the current culture.
    /// </summary>
    private static string Format(object value) => value switch
    {
        null => "",
        DateTime d => d.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture),
        IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
        System.Collections.IEnumerable e and not string => string.Join(", ", e.Cast<object>()),
        _ => value.ToString()
    };
}
