/*
 * Checks that each font family used in reports resolves through the report font resolver, that the
 * resolver returns non-empty font bytes for it, and that PdfSharp can draw text in it and save the
 * document.
 */
using System.IO;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using Xact.Reports;
using Xunit;

namespace Xact.Tests;

public class ReportFontTests
{
    [Fact]
    public void EachReportFamilyResolvesToAFontPdfSharpDraws()
    {
        var resolver = new XactPdfSharpFontResolver();
        // The font resolver setting is process-wide, so it is set only when none is installed yet,
        // and XFont uses whichever resolver is installed.
        GlobalFontSettings.FontResolver ??= resolver;
        using var document = new PdfDocument();
        using (XGraphics page = XGraphics.FromPdfPage(document.AddPage()))
        {
            foreach (string family in new[] { "RobotoBold", "RobotoRegular", "FontAwesomeLight" })
            {
                FontResolverInfo? info = resolver.ResolveTypeface(family, false, false);
                Assert.NotNull(info);
                Assert.NotEmpty(resolver.GetFont(info!.FaceName)!);
                var font = new XFont(family, 10, XFontStyleEx.Regular, new XPdfFontOptions(PdfFontEncoding.Unicode));
                // The icon font is drawn with a code point from the Unicode Private Use Area, and
                // the other fonts with Latin text.
                page.DrawString(family == "FontAwesomeLight" ? "\uF058" : "Vickers HV 0.5", font, XBrushes.Black, 20, 20);
            }
        }
        using var stream = new MemoryStream();
        document.Save(stream);
        // A loose lower bound, showing that page content and font data were written.
        Assert.True(stream.Length > 1000);
    }
}
