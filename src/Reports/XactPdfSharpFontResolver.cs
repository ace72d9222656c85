using System.IO;

using PdfSharp.Fonts;

namespace Xact.Reports
{
    /// <summary>
    /// Serves the report's font families from the font files embedded in the assembly under
    /// Resources/Fonts. Each family has one face, so bold and italic requests get that same face.
    /// </summary>
    public class XactPdfSharpFontResolver : IFontResolver
    {
        public FontResolverInfo? ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            return familyName switch
            {
                "RobotoBold" => new FontResolverInfo("Roboto-Bold.ttf"),
                "RobotoRegular" => new FontResolverInfo("Roboto-Regular.ttf"),
                // The free solid icon font stands in for the light one.
                "FontAwesomeLight" => new FontResolverInfo("fa-solid-900.ttf"),
                _ => null
            };
        }

        /// <summary>
        /// The face name is the font's file name, so "Roboto-Bold.ttf" reads the resource
        /// "Xact.Resources.Fonts.Roboto-Bold.ttf".
        /// </summary>
        public byte[]? GetFont(string faceName)
        {
            using Stream? FontStream = typeof(XactPdfSharpFontResolver).Assembly.GetManifestResourceStream("Xact.Resources.Fonts." + faceName);
            if (FontStream == null) return null;
            using MemoryStream FontBytes = new();
            FontStream.CopyTo(FontBytes);
            return FontBytes.ToArray();
        }
    }
}
