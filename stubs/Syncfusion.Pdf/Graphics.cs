// Stand-in for the PDF library's graphics: only the members ObroMex calls. Drawing calls are
// recorded and replayed onto PdfSharpCore pages when the document is saved.
using System;
using System.Collections.Generic;
using System.Linq;
using PdfSharpCore.Drawing;
using Syncfusion.Drawing;

namespace Syncfusion.Pdf.Graphics
{
    public enum PdfFontFamily
    {
        Helvetica,
        TimesRoman
    }

    public enum PdfTextAlignment
    {
        Left,
        Center
    }

    public enum PdfVerticalAlignment
    {
        Top,
        Middle
    }

    public class PdfStringFormat
    {
        public PdfTextAlignment Alignment { get; set; }

        public PdfVerticalAlignment LineAlignment { get; set; }
    }

    public abstract class PdfFont
    {
        private XFont _font;

        internal abstract string FamilyName { get; }

        internal float Size { get; set; }

        internal XFont XFont
        {
            get
            {
                SystemFontResolver.Install();
                // Helvetica and TimesRoman become an embedded system TrueType face, so text widths
                // and line heights differ from Syncfusion's built-in standard-font metrics.
                return _font ?? (_font = new XFont(FamilyName, Size, XFontStyle.Regular, XPdfFontOptions.UnicodeDefault));
            }
        }
    }

    public class PdfStandardFont : PdfFont
    {
        private readonly PdfFontFamily _family;

        public PdfStandardFont(PdfFontFamily fontFamily, float size)
        {
            _family = fontFamily;
            Size = size;
        }

        internal override string FamilyName => _family.ToString();
    }

    public abstract class PdfBrush
    {
        internal abstract XBrush XBrush { get; }
    }

    public class PdfSolidBrush : PdfBrush
    {
        private readonly Color _color;

        public PdfSolidBrush(Color color)
        {
            _color = color;
        }

        internal override XBrush XBrush => new XSolidBrush(XColor.FromArgb(_color.A, _color.R, _color.G, _color.B));
    }

    public static class PdfBrushes
    {
        public static PdfBrush White => new PdfSolidBrush(Color.FromArgb(255, 255, 255, 255));

        public static PdfBrush Gray => new PdfSolidBrush(Color.FromArgb(255, 128, 128, 128));
    }

    public class PdfPen
    {
        private readonly Color _color;
        private readonly float _width;

        internal PdfPen(Color color, float width)
        {
            _color = color;
            _width = width;
        }

        internal XPen XPen => new XPen(XColor.FromArgb(_color.A, _color.R, _color.G, _color.B), _width);
    }

    public static class PdfPens
    {
        public static PdfPen White => new PdfPen(Color.FromArgb(255, 255, 255, 255), 1);
    }

    // What a recorded drawing needs when it is replayed on one output page.
    internal sealed class RenderContext
    {
        internal RenderContext(XGraphics gfx, int pageIndex, int pageCount)
        {
            Gfx = gfx;
            PageIndex = pageIndex;
            PageCount = pageCount;
        }

        internal XGraphics Gfx { get; }
        internal int PageIndex { get; }
        internal int PageCount { get; }
    }

    public class PdfGraphics
    {
        private readonly List<Action<RenderContext>> _operations = new List<Action<RenderContext>>();

        public void DrawString(string s, PdfFont font, PdfBrush brush, RectangleF layoutRectangle, PdfStringFormat format)
        {
            Record(c => TextLayout.Draw(c.Gfx, s, font, brush, layoutRectangle, format));
        }

        internal void DrawRectangle(PdfPen pen, PdfBrush brush, RectangleF r)
        {
            Record(c =>
            {
                var rect = new XRect(r.X, r.Y, r.Width, r.Height);
                if (brush != null)
                    c.Gfx.DrawRectangle(brush.XBrush, rect);
                if (pen != null)
                    c.Gfx.DrawRectangle(pen.XPen, rect);
            });
        }

        internal void Record(Action<RenderContext> operation)
        {
            _operations.Add(operation);
        }

        internal void Render(RenderContext context, float x, float y)
        {
            var state = context.Gfx.Save();
            context.Gfx.TranslateTransform(x, y);
            foreach (var operation in _operations)
                operation(context);
            context.Gfx.Restore(state);
        }
    }

    public class PdfPageTemplateElement
    {
        public PdfPageTemplateElement(RectangleF bounds)
        {
            Bounds = bounds;
        }

        public RectangleF Bounds { get; }

        public PdfGraphics Graphics { get; } = new PdfGraphics();
    }

    public abstract class PdfAutomaticField
    {
        private protected PdfAutomaticField(PdfFont font, PdfBrush brush)
        {
            Font = font;
            Brush = brush;
        }

        public PdfFont Font { get; }

        public PdfBrush Brush { get; }

        internal abstract string GetValue(RenderContext context);
    }

    public class PdfPageNumberField : PdfAutomaticField
    {
        public PdfPageNumberField(PdfFont font, PdfBrush brush) : base(font, brush)
        {
        }

        internal override string GetValue(RenderContext context) => (context.PageIndex + 1).ToString();
    }

    public class PdfPageCountField : PdfAutomaticField
    {
        public PdfPageCountField(PdfFont font, PdfBrush brush) : base(font, brush)
        {
        }

        internal override string GetValue(RenderContext context) => context.PageCount.ToString();
    }

    public class PdfCompositeField
    {
        private readonly PdfFont _font;
        private readonly PdfBrush _brush;
        private readonly string _text;
        private readonly PdfAutomaticField[] _fields;

        public PdfCompositeField(PdfFont font, PdfBrush brush, string text, params PdfAutomaticField[] list)
        {
            _font = font;
            _brush = brush;
            _text = text;
            _fields = list;
        }

        public RectangleF Bounds { get; set; }

        // The text is filled in per page at save time ({0}, {1}, ... are the fields' values) and
        // laid out in Bounds moved by the location.
        public void Draw(PdfGraphics graphics, PointF location)
        {
            var b = Bounds;
            var rect = new RectangleF(b.X + location.X, b.Y + location.Y, b.Width, b.Height);
            graphics.Record(c =>
            {
                var text = string.Format(_text, _fields.Select(f => (object)f.GetValue(c)).ToArray());
                TextLayout.Draw(c.Gfx, text, _font, _brush, rect, null);
            });
        }
    }

    // Word wrapping and alignment of a string inside a rectangle (zero width means no wrapping).
    internal static class TextLayout
    {
        internal static List<string> Wrap(XGraphics gfx, string text, XFont font, double width)
        {
            var lines = new List<string>();
            foreach (var paragraph in (text ?? "").Replace("\r\n", "\n").Split('\n'))
            {
                var line = "";
                foreach (var word in paragraph.Split(' '))
                {
                    var candidate = line.Length == 0 ? word : line + " " + word;
                    if (width <= 0 || gfx.MeasureString(candidate, font).Width <= width)
                    {
                        line = candidate;
                        continue;
                    }
                    if (line.Length > 0)
                        lines.Add(line);
                    line = word;
                    // A single word wider than the box is broken between characters.
                    while (line.Length > 1 && gfx.MeasureString(line, font).Width > width)
                    {
                        int cut = line.Length - 1;
                        while (cut > 1 && gfx.MeasureString(line.Substring(0, cut), font).Width > width)
                            cut--;
                        lines.Add(line.Substring(0, cut));
                        line = line.Substring(cut);
                    }
                }
                lines.Add(line);
            }
            return lines;
        }

        internal static double Height(XGraphics gfx, string text, PdfFont font, double width)
        {
            return Wrap(gfx, text, font.XFont, width).Count * font.XFont.GetHeight();
        }

        internal static void Draw(XGraphics gfx, string text, PdfFont font, PdfBrush brush, RectangleF r, PdfStringFormat format)
        {
            var xFont = font.XFont;
            var lines = Wrap(gfx, text, xFont, r.Width);
            double lineHeight = xFont.GetHeight();
            double y = r.Y;
            if (format?.LineAlignment == PdfVerticalAlignment.Middle && r.Height > 0)
                y += (r.Height - lines.Count * lineHeight) / 2;
            var xBrush = brush.XBrush;
            foreach (var line in lines)
            {
                double x = r.X;
                if (format?.Alignment == PdfTextAlignment.Center && r.Width > 0)
                    x += (r.Width - gfx.MeasureString(line, xFont).Width) / 2;
                gfx.DrawString(line, xFont, xBrush, x, y, XStringFormats.TopLeft);
                y += lineHeight;
            }
        }
    }
}
