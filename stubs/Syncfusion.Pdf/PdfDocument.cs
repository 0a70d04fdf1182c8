// Stand-in for the PDF library's document model: only the members ObroMex calls, rendered with PdfSharpCore.
using System.Collections.Generic;
using System.IO;
using PdfSharpCore.Drawing;
using Syncfusion.Drawing;
using Syncfusion.Pdf.Graphics;
using PsDocument = PdfSharpCore.Pdf.PdfDocument;

namespace Syncfusion.Pdf
{
    public enum PdfPageOrientation
    {
        Portrait
    }

    public class PdfPageSettings
    {
        public PdfPageOrientation Orientation { get; set; }
    }

    public class PdfDocumentTemplate
    {
        public PdfPageTemplateElement Top { get; set; }

        public PdfPageTemplateElement Bottom { get; set; }
    }

    public class PdfPage
    {
        // A4 portrait in points, with the same margin on every side.
        internal const float PageWidth = 595, PageHeight = 842, Margin = 40;

        internal PdfPage(PdfDocument document)
        {
            Document = document;
        }

        internal PdfDocument Document { get; }

        internal PdfGraphics Graphics { get; } = new PdfGraphics();

        public SizeF GetClientSize()
        {
            return new SizeF(PageWidth - 2 * Margin, PageHeight - 2 * Margin);
        }

        // Height left for page content once the document's header and footer are docked.
        internal float ContentHeight =>
            PageHeight - 2 * Margin - TemplateHeight(Document.Template.Top) - TemplateHeight(Document.Template.Bottom);

        internal static float TemplateHeight(PdfPageTemplateElement element)
        {
            return element?.Bounds.Height ?? 0;
        }
    }

    public class PdfPageCollection
    {
        private readonly PdfDocument _document;
        internal readonly List<PdfPage> Items = new List<PdfPage>();

        internal PdfPageCollection(PdfDocument document)
        {
            _document = document;
        }

        public PdfPage this[int index] => Items[index];

        public PdfPage Add()
        {
            var page = new PdfPage(_document);
            Items.Add(page);
            return page;
        }
    }

    public class PdfDocument
    {
        public PdfDocument()
        {
            Pages = new PdfPageCollection(this);
        }

        public PdfPageSettings PageSettings { get; } = new PdfPageSettings();

        public PdfPageCollection Pages { get; }

        public PdfDocumentTemplate Template { get; } = new PdfDocumentTemplate();

        public void Save(Stream stream)
        {
            var output = new PsDocument();
            var pages = Pages.Items;
            var top = Template.Top;
            var bottom = Template.Bottom;
            for (int i = 0; i < pages.Count; i++)
            {
                var outPage = output.AddPage();
                outPage.Width = XUnit.FromPoint(PdfPage.PageWidth);
                outPage.Height = XUnit.FromPoint(PdfPage.PageHeight);
                using (var gfx = XGraphics.FromPdfPage(outPage))
                {
                    var context = new RenderContext(gfx, i, pages.Count);
                    float left = PdfPage.Margin, topY = PdfPage.Margin;
                    top?.Graphics.Render(context, left, topY);
                    pages[i].Graphics.Render(context, left, topY + PdfPage.TemplateHeight(top));
                    bottom?.Graphics.Render(context, left, PdfPage.PageHeight - PdfPage.Margin - PdfPage.TemplateHeight(bottom));
                }
            }
            output.Save(stream, false);
        }

        /// <summary>
        /// The argument is ignored. Pages and templates are dropped but the object stays usable,
        /// whereas Syncfusion releases the document's resources on Close.
        /// </summary>
        public void Close(bool completely)
        {
            Pages.Items.Clear();
            Template.Top = null;
            Template.Bottom = null;
        }
    }
}
