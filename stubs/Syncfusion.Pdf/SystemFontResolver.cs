// Stand-in for the PDF library's built-in standard fonts: PdfSharpCore gets TrueType fonts found
// under /usr/share/fonts (a sans face for Helvetica, a serif face for TimesRoman).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PdfSharpCore.Fonts;

namespace Syncfusion.Pdf.Graphics
{
    internal sealed class SystemFontResolver : IFontResolver
    {
        private const string FontRoot = "/usr/share/fonts";
        private static readonly string[] SansFiles = { "DejaVuSans.ttf", "LiberationSans-Regular.ttf", "FreeSans.ttf" };
        private static readonly string[] SerifFiles = { "DejaVuSerif.ttf", "LiberationSerif-Regular.ttf", "FreeSerif.ttf" };
        private static readonly object Gate = new object();
        private static bool _installed;
        private readonly Dictionary<string, byte[]> _faces = new Dictionary<string, byte[]>();

        internal static void Install()
        {
            lock (Gate)
            {
                if (_installed)
                    return;
                GlobalFontSettings.FontResolver = new SystemFontResolver();
                _installed = true;
            }
        }

        public string DefaultFontName => nameof(PdfFontFamily.Helvetica);

        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            return new FontResolverInfo(familyName == nameof(PdfFontFamily.TimesRoman)
                ? nameof(PdfFontFamily.TimesRoman) : nameof(PdfFontFamily.Helvetica));
        }

        public byte[] GetFont(string faceName)
        {
            lock (_faces)
            {
                if (!_faces.TryGetValue(faceName, out var bytes))
                {
                    var preferred = faceName == nameof(PdfFontFamily.TimesRoman) ? SerifFiles : SansFiles;
                    _faces[faceName] = bytes = File.ReadAllBytes(FindFont(preferred));
                }
                return bytes;
            }
        }

        private static string FindFont(string[] preferred)
        {
            var files = Directory.Exists(FontRoot)
                ? Directory.GetFiles(FontRoot, "*.ttf", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal).ToList()
                : new List<string>();
            // Syncfusion's standard fonts need no font files; this stub throws when no .ttf is
            // installed.
            if (files.Count == 0)
                throw new InvalidOperationException(
                    "No TrueType font (.ttf) found under " + FontRoot + "; install one, e.g. the Debian package fonts-dejavu-core.");
            return preferred
                .Select(name => files.FirstOrDefault(f => string.Equals(Path.GetFileName(f), name, StringComparison.OrdinalIgnoreCase)))
                .FirstOrDefault(f => f != null) ?? files[0];
        }
    }
}
