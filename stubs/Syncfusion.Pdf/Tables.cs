// Stand-in for the PDF library's light table: only the members ObroMex calls. Draw lays the table
// out as a grid of equal-width columns with wrapped cell text, going on to further pages as needed.
using System;
using System.Collections.Generic;
using System.Linq;
using PdfSharpCore.Drawing;
using Syncfusion.Drawing;
using Syncfusion.Pdf.Graphics;

namespace Syncfusion.Pdf.Tables
{
    public enum PdfLightTableDataSourceType
    {
        TableDirect
    }

    public class PdfCellStyle
    {
        public PdfCellStyle(PdfFont font, PdfBrush fontBrush, PdfPen borderPen)
        {
            Font = font;
            TextBrush = fontBrush;
            BorderPen = borderPen;
        }

        internal PdfFont Font { get; }
        internal PdfBrush TextBrush { get; }
        internal PdfPen BorderPen { get; }

        public PdfBrush BackgroundBrush { get; set; }

        public PdfStringFormat StringFormat { get; set; }
    }

    public class PdfLightTableStyle
    {
        public bool ShowHeader { get; set; }

        public PdfCellStyle HeaderStyle { get; set; }
    }

    public class PdfColumn
    {
        public string ColumnName { get; set; }

        public PdfStringFormat StringFormat { get; set; }
    }

    public class PdfColumnCollection
    {
        internal readonly List<PdfColumn> Items = new List<PdfColumn>();

        public void Add(PdfColumn column)
        {
            Items.Add(column);
        }
    }

    public class PdfRowCollection
    {
        internal readonly List<object[]> Items = new List<object[]>();

        public void Add(object[] values)
        {
            Items.Add(values);
        }
    }

    public class PdfLightTable
    {
        private const float Padding = 2;

        public PdfLightTableStyle Style { get; } = new PdfLightTableStyle();

        public PdfLightTableDataSourceType DataSourceType { get; set; }

        public PdfColumnCollection Columns { get; } = new PdfColumnCollection();

        public PdfRowCollection Rows { get; } = new PdfRowCollection();

        /// <summary>
        /// Returns nothing, unlike Syncfusion, which returns a layout result with the last page and
        /// the drawn bounds.
        /// </summary>
        public void Draw(PdfPage page, PointF location)
        {
            var columns = Columns.Items;
            var rows = Rows.Items.Select(r => (r ?? new object[0]).Select(v => v?.ToString() ?? "").ToArray()).ToList();
            int count = Math.Max(columns.Count, rows.Count == 0 ? 0 : rows.Max(r => r.Length));
            if (count == 0)
                return;

            float cellWidth = (page.GetClientSize().Width - location.X) / count;
            // Body cells always use this fixed style; Syncfusion takes them from
            // Style.DefaultStyle and AlternateStyle, which this stub lacks.
            var bodyStyle = new PdfCellStyle(new PdfStandardFont(PdfFontFamily.Helvetica, 8),
                new PdfSolidBrush(Color.Black), new PdfPen(Color.Black, 0.5f));
            float y = location.Y;

            using (var measure = XGraphics.CreateMeasureContext(
                new XSize(PdfPage.PageWidth, PdfPage.PageHeight), XGraphicsUnit.Point, XPageDirection.Downwards))
            {
                void DrawRow(string[] cells, PdfCellStyle style, bool header)
                {
                    float height = 2 * Padding + (float)cells
                        .Select(text => TextLayout.Height(measure, text, style.Font, cellWidth - 2 * Padding))
                        .DefaultIfEmpty(style.Font.XFont.GetHeight()).Max();
                    if (y > 0 && y + height > page.ContentHeight)
                    {
                        page = NextPage(page);
                        y = 0;
                    }
                    for (int i = 0; i < count; i++)
                    {
                        var column = i < columns.Count ? columns[i] : null;
                        var format = header ? style.StringFormat ?? column?.StringFormat : column?.StringFormat;
                        float x = location.X + i * cellWidth;
                        page.Graphics.DrawRectangle(style.BorderPen, style.BackgroundBrush, new RectangleF(x, y, cellWidth, height));
                        page.Graphics.DrawString(i < cells.Length ? cells[i] : "", style.Font, style.TextBrush,
                            new RectangleF(x + Padding, y + Padding, cellWidth - 2 * Padding, height - 2 * Padding), format);
                    }
                    y += height;
                }

                if (Style.ShowHeader)
                    DrawRow(Enumerable.Range(0, count).Select(i => i < columns.Count ? columns[i].ColumnName ?? "" : "").ToArray(),
                        Style.HeaderStyle ?? bodyStyle, true);
                foreach (var row in rows)
                    DrawRow(row, bodyStyle, false);
            }
        }

        private static PdfPage NextPage(PdfPage page)
        {
            var pages = page.Document.Pages;
            int index = pages.Items.IndexOf(page);
            return index + 1 < pages.Items.Count ? pages[index + 1] : pages.Add();
        }
    }
}
