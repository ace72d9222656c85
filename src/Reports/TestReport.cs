/*
 * Builds a PDF test report with PDFsharp from TestRecord objects passed to AddTestRecord and drawn
 * by CreateReport. CreateReport opens the first page through NewPageGraphics, which draws the
 * company header and footer. It then optionally draws one combined graph of all tests, then an
 * info block and a grid of sample boxes for each test, and finally an approval caption before
 * saving to the configured file. All drawing methods share CurrentPage, the graphics of the page
 * being drawn, and PageYRegister, a vertical cursor in points that each block reads as its top and
 * moves past itself. Page breaks replace both.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Data;
using System.Windows.Resources;
using System.Drawing.Printing;
using SysMath = System.Math;

using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Drawing.Layout;
using PdfSharp.Fonts;

using Xact.Models;
using Xact.Services;
using Xact.Converters;
using Xact.Calculations;
using Xact.Properties.StaticText;

namespace Xact.Reports
{
    /// <summary>
    /// One instance renders one report. Records collect in TestRecords, and CreateReport draws into
    /// ReportDocument, which is created with the instance, so a second CreateReport call adds more
    /// pages to the same document.
    /// </summary>
    public class TestReport
    {
        /// <summary>
        /// Report settings held as WPF dependency properties so UI controls can bind to them:
        /// target file path, whether the graph is drawn, and the paper kind. IsGraphicEnabled
        /// defaults to true.
        /// </summary>
        public class TestReportConfiguration : DependencyObject
        {
            public static readonly DependencyProperty OutputFileProperty =
                DependencyProperty.Register("OutputFile", typeof(string), typeof(TestReportConfiguration), new PropertyMetadata(""));

            public static readonly DependencyProperty IsGraphicEnabledProperty =
                DependencyProperty.Register("IsGraphicEnabled", typeof(bool), typeof(TestReportConfiguration), new PropertyMetadata(true));

            public static readonly DependencyProperty ReportPaperProperty =
                DependencyProperty.Register("ReportPaper", typeof(PaperKind), typeof(TestReportConfiguration));

            public TestReportConfiguration()
            {
                // ReportPaper starts as the default paper of the system's default printer.
                this.ReportPaper = new PrinterSettings().DefaultPageSettings.PaperSize.Kind;
            }
            public string OutputFile
            {
                get { return (string)GetValue(OutputFileProperty); }
                set { SetValue(OutputFileProperty, value); }
            }
            public bool IsGraphicEnabled
            {
                get { return (bool)GetValue(IsGraphicEnabledProperty); }
                set { SetValue(IsGraphicEnabledProperty, value); }
            }
            public PaperKind ReportPaper
            {
                get { return (PaperKind)GetValue(ReportPaperProperty); }
                set { SetValue(ReportPaperProperty, value); }
            }
        }
        /// <summary>
        /// Twenty test colors picked by test index modulo the count, so test T-21 (index 20) reuses
        /// the first color.
        /// </summary>
        private static readonly List<XColor> TestColors = new List<XColor>()
        {
            XColor.FromArgb(230, 25, 75),// Red
            XColor.FromArgb(60, 180, 75),// Green
            XColor.FromArgb(255, 225, 25),// Yellow
            XColor.FromArgb(0, 130, 200),// Blue
            XColor.FromArgb(245, 130, 48),// Orange
            XColor.FromArgb(145, 30, 180),// Purple
            XColor.FromArgb(70, 240, 240),// Cyan
            XColor.FromArgb(240, 50, 230),// Magenta
            XColor.FromArgb(210, 245, 60),// Lime
            XColor.FromArgb(250, 190, 212),// Pink
            XColor.FromArgb(0, 128, 128),// Teal
            XColor.FromArgb(220, 190, 255),// Lavender
            XColor.FromArgb(170, 110, 40),// Brown
            XColor.FromArgb(128, 0, 0),// Maroon
            XColor.FromArgb(170, 255, 195),// Mint
            XColor.FromArgb(128, 128, 0),// Olive
            XColor.FromArgb(255, 215, 180),// Apricot
            XColor.FromArgb(0, 0, 128),// Navy
            XColor.FromArgb(128, 128, 128),// Grey
            XColor.FromArgb(0, 0, 0)// Black
        };
        /// <summary>
        /// Shared fonts, created once for all reports. Sizes run from 14 pt (Font10) down to 4 pt
        /// (Font50). Unicode encoding lets the PDF carry characters beyond a single-byte code page,
        /// and the two icon fonts draw glyph strings produced by the converters.
        /// </summary>
        private static readonly XFont Font10 = new("RobotoBold", 14, XFontStyleEx.Regular, new XPdfFontOptions(PdfFontEncoding.Unicode));
        private static readonly XFont Font20 = new("RobotoRegular", 12, XFontStyleEx.Regular, new XPdfFontOptions(PdfFontEncoding.Unicode));
        private static readonly XFont Font25 = new("RobotoRegular", 10, XFontStyleEx.Regular, new XPdfFontOptions(PdfFontEncoding.Unicode));
        private static readonly XFont Font30 = new("RobotoRegular", 8, XFontStyleEx.Regular, new XPdfFontOptions(PdfFontEncoding.Unicode));
        private static readonly XFont Font40 = new("RobotoRegular", 6, XFontStyleEx.Regular, new XPdfFontOptions(PdfFontEncoding.Unicode));
        private static readonly XFont Font50 = new("RobotoRegular", 4, XFontStyleEx.Regular, new XPdfFontOptions(PdfFontEncoding.Unicode));
        private static readonly XFont Icon20 = new("FontAwesomeLight", 12, XFontStyleEx.Regular, new XPdfFontOptions(PdfFontEncoding.Unicode));
        private static readonly XFont Icon25 = new("FontAwesomeLight", 10, XFontStyleEx.Regular, new XPdfFontOptions(PdfFontEncoding.Unicode));
        /// <summary>
        /// Graphics for the page being drawn; each NewPageGraphics call replaces it.
        /// </summary>
        private XGraphics CurrentPage;
        /// <summary>
        /// Vertical cursor in points from the top of CurrentPage, marking where the next block
        /// begins.
        /// </summary>
        private double PageYRegister;
        private readonly TestReportConfiguration ReportConfiguration;
        /// <summary>
        /// All four margins are 6 mm, about 17.0 pt.
        /// </summary>
        private static readonly double LeftMargin = FromMillimeter(6);
        private static readonly double RightMargin = LeftMargin;
        private static readonly double TopMargin = LeftMargin;
        private static readonly double BottomMargin = LeftMargin;

        /// <summary>
        /// The PDF being built. NewPageGraphics appends its pages, and CreateReport saves it.
        /// </summary>
        private PdfDocument ReportDocument { get; } = new();

        /// <summary>
        /// Converts millimetres to PDF points (1/72 inch): 6 mm gives about 17.01 pt.
        /// </summary>
        private static double FromMillimeter(double mm) => XUnit.FromMillimeter(mm).Point;
        /// <summary>
        /// Converts font design units to points at this font's size. For example, a size-8 font
        /// with 2048 units per em turns 1900 units into about 7.42 pt.
        /// </summary>
        private static double FontUnitToPt(XFont font, double unit) => font.Size / font.Metrics.UnitsPerEm * unit;

        /// <summary>
        /// These read the current page's size, so they only work once NewPageGraphics has set
        /// CurrentPage.
        /// </summary>
        private double PageWidth => CurrentPage.PageSize.Width;
        private double PageHeight => CurrentPage.PageSize.Height;
        private double PrintableWidth => PageWidth - (LeftMargin + RightMargin);
        private double PrintableHeight => PageHeight - (TopMargin + BottomMargin);
        /// <summary>
        /// Content must stay above this line so it clears the footer. The 13 points above the
        /// bottom margin are roughly the footer text plus logo.
        /// </summary>
        private double PageCutoffVertical => PageHeight - (BottomMargin + 13 + FromMillimeter(1));
        private static readonly IValueConverter ValidationResultConverter = new ValidationResultConverter();
        private static readonly IValueConverter TestRecordTypeConverter = new TestRecordTypeConverter();
        private static readonly IValueConverter ValidationResultToColorConverter = new ValidationResultToColorConverter();

        /// <summary>
        /// Offsets in mm measured inward from each margin; the right and bottom ones count back
        /// from the page edge. For example, FromTheRight(7) on A4 (about 595.3 pt wide) gives 595.3
        /// − (17.0 + 19.8) ≈ 558.4 pt.
        /// </summary>
        private double FromTheLeft(double mm) => LeftMargin + FromMillimeter(mm);
        private double FromTheRight(double mm) => PageWidth - (RightMargin + FromMillimeter(mm));
        private double FromTheTop(double mm) => TopMargin + FromMillimeter(mm);
        private double FromTheBottom(double mm) => PageHeight - (BottomMargin + FromMillimeter(mm));

        /// <summary>
        /// Builds an XRect from two corners. The first corner has to be the top-left one, or the
        /// width or height comes out negative.
        /// </summary>
        private static XRect RectFromCoord(double x1, double y1, double x2, double y2) => new(x1, y1, x2 - x1, y2 - y1);

        /// <summary>
        /// Tests in the order AddTestRecord received them; a test's [T-n] number is its index plus
        /// one.
        /// </summary>
        private List<TestRecord> TestRecords { get; } = new List<TestRecord>();
        /// <summary>
        /// The configuration object is kept by reference, so changes made to it before CreateReport
        /// still apply.
        /// </summary>
        public TestReport(TestReportConfiguration ReportConfiguration)
        {
            // Apparently PDFsharp needs you to set a "FontResolver", so let's do that unless one has been registered by now
            if (GlobalFontSettings.FontResolver == null) GlobalFontSettings.FontResolver = new XactPdfSharpFontResolver();

            this.ReportConfiguration = ReportConfiguration;
        }
        /// <summary>
        /// Draws the company name and address at the top left and the company logo at the top
        /// right, and sets PageYRegister just below the text.
        /// </summary>
        private void DrawHeader()
        {
            // Rule 18 mm below the top margin; the 15 mm tall logo sits above it.
            CurrentPage.DrawLine(new XPen(XColor.FromArgb(0, 0, 0)), FromTheLeft(0), FromTheTop(18), FromTheRight(0), FromTheTop(18));

            CompanyProfile CompanyProfile = ServiceFactory.CompanyProfileService.Profile;
            double LogoWidth = 0;
            try // Just in case it fails
            {
                // The logo file is looked up by the profile ID. A missing or unreadable file ends
                // in the empty catch and leaves LogoWidth at 0, so the text column gets the logo's
                // width too.
                XImage CompanyLogo = XImage.FromFile(XactFiles.CompanyFile($"{CompanyProfile.ID}.logo"));
                double LogoHeight = FromMillimeter(15);
                // Keeps the aspect ratio at a 15 mm (42.52 pt) height: a 300 × 100 pt image
                // becomes about 127.6 pt wide.
                LogoWidth = LogoHeight * CompanyLogo.PointWidth / CompanyLogo.PointHeight;
                XRect CompanyLogoRect = new(FromTheRight(0) - LogoWidth, FromTheTop(0), LogoWidth, LogoHeight);
                CurrentPage.DrawImage(CompanyLogo, CompanyLogoRect);
            }
            catch { }
            XTextFormatter formatter = new(CurrentPage);
            XRect rect = new(FromTheLeft(0), FromTheTop(0), (PageWidth - (FromMillimeter(10) + LogoWidth)), 0);
            formatter.DrawString(CompanyProfile.Name, Font10, XBrushes.Black, rect, XStringFormats.TopLeft);
            rect.Y += Font10.Height;
            formatter.DrawString(CompanyProfile.Address, Font30, XBrushes.Black, rect, XStringFormats.TopLeft);
            rect.Y += Font30.Height;
            // string.Join turns a null part into an empty one, so a missing city, postal code or
            // state still leaves its comma.
            formatter.DrawString(string.Join(", ", new string[] { CompanyProfile.City, CompanyProfile.PostalCode, CompanyProfile.State }), Font30, XBrushes.Black, rect, XStringFormats.TopLeft);
            rect.Y += Font30.Height;
            formatter.DrawString(CompanyProfile.Country, Font30, XBrushes.Black, rect, XStringFormats.TopLeft);
            // Body content starts 2 mm below the last address line. This replaces the top-margin
            // value NewPageGraphics set just before.
            PageYRegister = rect.Y + Font30.Height + FromMillimeter(2);
        }
        /// <summary>
        /// Draws the phone, website and e-mail in quarter-width columns along the bottom margin,
        /// the credit text and application logo at the right, and a rule above them. PageYRegister
        /// is not changed.
        /// </summary>
        private void DrawFooter()
        {
            CompanyProfile CompanyProfile = ServiceFactory.CompanyProfileService.Profile;
            XTextFormatter formatter = new(CurrentPage);
            // The text top sits one font ascent above the bottom margin, so the line's baseline
            // lands on the margin. FontUnitToPt converts the font's design-unit ascent into
            // points.
            XRect rect = new(FromTheLeft(0), FromTheBottom(0) - FontUnitToPt(Font30, Font30.Metrics.Ascent), PrintableWidth/4, 0);
            formatter.Alignment = XParagraphAlignment.Left;
            formatter.DrawString(CompanyProfile.Phone, Font30, XBrushes.Black, rect);
            rect.X += rect.Width;
            formatter.Alignment = XParagraphAlignment.Center;
            formatter.DrawString(CompanyProfile.WWW, Font30, XBrushes.Black, rect);
            rect.X += rect.Width;
            formatter.Alignment = XParagraphAlignment.Center;
            formatter.DrawString(CompanyProfile.EMail, Font30, XBrushes.Black, rect);

            double XactLogoWidth = 0;
            // The logo is one Font30 line spacing plus 1 mm tall, so it spans the contact line
            // with a little headroom.
            double LogoHeight = FontUnitToPt(Font30, Font30.Metrics.LineSpacing) + FromMillimeter(1);
            try // Just in case it fails
            {
                // Read from the application's resources. Any failure ends in the empty catch and
                // leaves XactLogoWidth at 0, so the credit text and the rule reach almost to the
                // right margin.
                StreamResourceInfo streamResourceInfo = Application.GetResourceStream(new Uri("pack://application:,,,/Resources/Assets/xact-logo-128.png"));
                XImage XactLogo = XImage.FromStream(streamResourceInfo.Stream);
                XactLogoWidth = LogoHeight * XactLogo.PointWidth / XactLogo.PointHeight;
                XRect XactLogoRect = new(FromTheRight(0) - XactLogoWidth, FromTheBottom(0) - LogoHeight, XactLogoWidth, LogoHeight);
                CurrentPage.DrawImage(XactLogo, XactLogoRect);
            }
            catch { }
            // Places the credit text so it ends 1 mm left of the logo. Its measured width, the
            // logo width and 1 mm are subtracted from the right margin, while Y stays on the
            // contact line.
            rect.X = FromTheRight(0) - (XactLogoWidth + CurrentPage.MeasureString("This report was generated by", Font30).Width + FromMillimeter(1));
            formatter.Alignment = XParagraphAlignment.Left;
            formatter.DrawString("This report was generated by", Font30, XBrushes.Gray, rect);

            // The rule lies 1 mm below the logo's top edge and stops 1 mm short of the logo.
            CurrentPage.DrawLine(new XPen(XColor.FromArgb(0, 0, 0)), FromTheLeft(0), FromTheBottom(0) - LogoHeight + FromMillimeter(1), FromTheRight(0) - XactLogoWidth - FromMillimeter(1), FromTheBottom(0) - LogoHeight + FromMillimeter(1));
        }
        /// <summary>
        /// Draws one test's info block at PageYRegister: a colored icon and title, the date on the
        /// right, then three columns of details split by thin vertical lines, closed by a rule. idx
        /// selects the color and the [T-n] tag, which match the markers DrawGraph uses for the same
        /// test.
        /// </summary>
        private void DrawTestInfo(TestRecord testRecord, int idx)
        {
            XTextFormatter formatter = new(CurrentPage);
            XRect rect = new(FromTheLeft(0), PageYRegister, (PrintableWidth / 2), 0);

            formatter.Alignment = XParagraphAlignment.Left;

            // The converter maps the test type to an icon-font glyph string, and a null result
            // draws nothing. The color wraps through TestColors, so idx 21 uses entry 1.
            formatter.DrawString((string)TestRecordTypeConverter.Convert(testRecord.TestType, null, null, null) ?? "", Icon20, new XSolidBrush(TestColors[idx % TestColors.Count]), rect, XStringFormats.TopLeft);
            // The title is nudged 15 pt right of the icon and 1.2 pt up to line up with the glyph.
            // rect is moved back afterwards so the date uses the original row.
            rect.Y -= 1.2;
            rect.X += 15;
            formatter.DrawString($"{testRecord.TestType} - {StaticText.TestReportTitle} - [T-{idx + 1}]", Font20, new XSolidBrush(TestColors[idx % TestColors.Count]), rect, XStringFormats.TopLeft);
            rect.Y += 1.2;
            rect.X -= 15;

            rect.X += PrintableWidth / 2;
            formatter.Alignment = XParagraphAlignment.Right;
            formatter.DrawString($"{testRecord.TestDate}", Font20, XBrushes.Black, rect, XStringFormats.TopLeft);

            // The column dividers sit at one and two thirds of the full page width and run from
            // 2.5 mm to 13.5 mm below the title line. The second and third columns start 2 mm
            // right of them.
            CurrentPage.DrawLine(new XPen(XColor.FromArgb(0, 0, 0),0.5), PageWidth / 3, PageYRegister + Font20.Height + FromMillimeter(2.5), PageWidth / 3, PageYRegister + Font20.Height + FromMillimeter(13.5));
            CurrentPage.DrawLine(new XPen(XColor.FromArgb(0, 0, 0), 0.5), (PageWidth / 3) * 2, PageYRegister + Font20.Height + FromMillimeter(2.5), (PageWidth / 3) * 2, PageYRegister + Font20.Height + FromMillimeter(13.5));

            formatter.Alignment = XParagraphAlignment.Left;
            // Each column is a third of the printable width less 4 mm. saveY marks the first
            // detail row so that every column restarts there.
            rect.Width = (PrintableWidth - FromMillimeter(4)) / 3;
            rect.Y += Font20.Height + FromMillimeter(1);

            double saveY = rect.Y;

            rect.X = FromTheLeft(2);
            formatter.DrawString($"{StaticText.TestReportOperator}: {testRecord.TestUser?.Name}", Font30, XBrushes.Black, rect, XStringFormats.TopLeft);
            rect.Y += Font30.Height;
            formatter.DrawString($"{StaticText.TestReportClientName}: {testRecord.TestClient?.Name}", Font30, XBrushes.Black, rect, XStringFormats.TopLeft);
            rect.Y += Font30.Height;
            formatter.DrawString($"{ServiceFactory.DynamicLabelService.Labels["PART_ID"].Text}: {testRecord.PartID}", Font30, XBrushes.Black, rect, XStringFormats.TopLeft);
            rect.Y += Font30.Height;

            formatter.DrawString($"{ServiceFactory.DynamicLabelService.Labels["TEST_ID"].Text}: {testRecord.TestID}-{testRecord.SerialNo}", Font30, XBrushes.Black, rect, XStringFormats.TopLeft);

            rect.Y = saveY;
            rect.X = PageWidth/3 + FromMillimeter(2);
            formatter.DrawString($"{StaticText.TestReportSampleCount}: {testRecord.TestSamples.Count}", Font30, XBrushes.Black, rect, XStringFormats.TopLeft);
            rect.Y += Font30.Height;
            formatter.DrawString($"{StaticText.TestReportResultAverage}: {testRecord.AverageResult:0.00}", Font30, XBrushes.IndianRed, rect, XStringFormats.TopLeft);
            rect.Y += Font30.Height;
            formatter.DrawString($"{StaticText.TestReportStdDev}: {testRecord.StandardDeviation:0.00}", Font30, XBrushes.Black, rect, XStringFormats.TopLeft);
            rect.Y += Font30.Height;
            formatter.DrawString($"{StaticText.TestReportLimits}: {testRecord.LowLimit:0.00} - {testRecord.HighLimit:0.00}", Font30, XBrushes.Black, rect, XStringFormats.TopLeft);

            rect.Y = saveY;
            rect.X = (PageWidth / 3) * 2 + FromMillimeter(2);

            // The sample gap is shown only for sequential tests. The four line advances below
            // happen either way, so the block has the same height in both cases.
            if (testRecord.IsSequential)
            {
                formatter.DrawString($"{StaticText.TestReportSampleGap}: {testRecord.SampleGap:0.00} mm", Font30, XBrushes.Black, rect, XStringFormats.TopLeft);
            }
            // Four rows plus 1 mm from saveY put the closing rule under the fourth detail row,
            // which is the most any column holds.
            rect.Y += Font30.Height;
            rect.Y += Font30.Height;
            rect.Y += Font30.Height;
            rect.Y += Font30.Height + FromMillimeter(1);

            CurrentPage.DrawLine(new XPen(XColor.FromArgb(0, 0, 0), 0.5), FromTheLeft(0), rect.Y, FromTheRight(0), rect.Y);

            PageYRegister = rect.Y + FromMillimeter(2);
        }

        /// <summary>
        /// A box is one Font25 line plus 2 mm tall. Three boxes, two 2 mm gaps and a 2 mm indent on
        /// each side fill the printable width, since 3 × width + 8 mm = PrintableWidth.
        /// </summary>
        private double SampleHeight => Font25.Height + FromMillimeter(2);
        private double SampleWidth => (PrintableWidth - FromMillimeter(8)) / 3;

        /// <summary>
        /// Draws one Vickers sample box at Location showing, left to right, the sample number, the
        /// result with two decimals, the load label and a validation icon.
        /// </summary>
        private void DrawVickersSample(XPoint Location, SingleDimensionSample sample, int sampleNumber)
        {
            CurrentPage.DrawRectangle(new XPen(XColor.FromArgb(0, 0, 0), 0.5), XBrushes.Transparent, Location.X, Location.Y, SampleWidth, SampleHeight);
            // The inner layout is a 1 mm inset, a 5 mm number column, two ResultWidth columns and
            // a 5 mm icon column. That sums to 1 + 5 + 2 × ResultWidth + 5 = SampleWidth − 1 mm,
            // leaving 1 mm on the right.
            double ResultWidth = ((SampleWidth - FromMillimeter(12)) / 2);
            XRect SampleRect = new(Location.X + FromMillimeter(1), Location.Y + FromMillimeter(1), FromMillimeter(5), 0);
            XTextFormatter SampleTextDrawer = new(CurrentPage);
            SampleTextDrawer.Alignment = XParagraphAlignment.Left;
            // Numbers pad to two digits: 7 prints as #07, while 123 prints in full.
            SampleTextDrawer.DrawString($"#{sampleNumber:00}", Font25, XBrushes.Black, SampleRect);
            SampleRect.X += FromMillimeter(5);
            SampleRect.Width = ResultWidth;
            SampleTextDrawer.Alignment = XParagraphAlignment.Center;
            SampleTextDrawer.DrawString($"{sample.Result:0.00}", Font25, XBrushes.Black, SampleRect);
            SampleRect.X += ResultWidth;
            SampleTextDrawer.DrawString(sample.Load?.Label ?? "", Font25, XBrushes.Black, SampleRect);
            SampleRect.X += ResultWidth;
            SampleRect.Width = FromMillimeter(5);
            SampleTextDrawer.Alignment = XParagraphAlignment.Right;
            // The icon is OrangeRed only for FAIL; every other validation result is drawn
            // LawnGreen.
            SampleTextDrawer.DrawString((string)ValidationResultConverter.Convert(sample.ValidationResult, null, null, null) ?? "", Icon25, (sample.ValidationResult == XactValidatorResultType.FAIL) ? XBrushes.OrangeRed : XBrushes.LawnGreen, SampleRect);
        }

        /// <summary>
        /// Other test types get only the empty box outline, which keeps the grid's shape.
        /// </summary>
        private void DrawSample(XPoint Location)
        {
            CurrentPage.DrawRectangle(new XPen(XColor.FromArgb(0, 0, 0), 0.5), XBrushes.Transparent, Location.X, Location.Y, SampleWidth, SampleHeight);
        }

        /// <summary>
        /// Draws the Samples heading, then the test's samples as a three-column grid starting at
        /// PageYRegister, and leaves PageYRegister below the last row. idx is not read here.
        /// </summary>
        private void DrawSamples(TestRecord testRecord, int idx)
        {
            XTextFormatter SampleTableDrawer = new(CurrentPage);
            XRect SampleRect = new(FromTheLeft(0), PageYRegister, PrintableWidth, 0);
            SampleTableDrawer.Alignment = XParagraphAlignment.Left;
            SampleTableDrawer.DrawString(StaticText.TestReportSamples ?? "", Font20, XBrushes.Black, SampleRect, XStringFormats.TopLeft);
            PageYRegister += Font20.Height + FromMillimeter(1);

            XPoint SampleLocation = new();
            // Walks TestSamples from the last stored entry to the first while SampleCounter counts
            // up. With 5 samples, index 4 becomes #01 and index 0 becomes #05.
            for (int SampleCounter = 0, TempArrayIndex = testRecord.TestSamples.Count - 1; TempArrayIndex >= 0; TempArrayIndex--, SampleCounter++)
            {
                // The column is SampleCounter modulo 3, so counters 0, 3 and 6 land in the left
                // column.
                SampleLocation.X = (SampleWidth + FromMillimeter(2)) * (SampleCounter % 3) + FromTheLeft(2);
                SampleLocation.Y = PageYRegister;
                switch (testRecord.TestType)
                {
                    case TestRecordType.VICKERS:
                        DrawVickersSample(SampleLocation, testRecord.TestSamples[TempArrayIndex] as SingleDimensionSample, SampleCounter + 1);
                        break;
                    default:
                        DrawSample(SampleLocation);
                        break;
                }
                // After every third box the row is full. A new page starts when the next row,
                // whose bottom would be at PageYRegister + 2 × SampleHeight + 2 mm, would cross
                // the cutoff; otherwise the cursor moves down one row.
                if ((SampleCounter + 1) % 3.0 == 0)
                {
                    if (PageYRegister + 2 * SampleHeight + FromMillimeter(2) > PageCutoffVertical)
                        NewPageGraphics();
                    else
                        PageYRegister += SampleHeight + FromMillimeter(2);
                }
            }
            // A partial last row still needs its height added, while a full one was already passed
            // inside the loop. With 7 samples the loop advances after #3 and #6 and this adds a
            // row for #7; with 6 samples or 0 samples it adds nothing.
            PageYRegister += (testRecord.TestSamples.Count % 3.0 == 0) ? 0 : SampleHeight + FromMillimeter(2);
        }

        /// <summary>
        /// The graph box is 65 mm tall and spans the printable width. The plot inside leaves 5 mm
        /// at the top and bottom.
        /// </summary>
        private double GraphHeight => FromMillimeter(65);
        private double GraphWidth => PrintableWidth;
        /// <summary>
        /// Draws one graph of all tests. The value axis is scaled to the extremes of every result.
        /// The X axis shows spacing in mm when every test is sequential and sample index otherwise.
        /// Each test's points are drawn as dots in its color, joined by a faint blue line. A single
        /// test also gets its average line and limit band.
        /// </summary>
        private void DrawGraph()
        {
            // If PageYRegister + GraphHeight has max out of printable area then new page
            if (PageYRegister + GraphHeight > PageCutoffVertical)
            {
                NewPageGraphics();
            }

            // Room for all results graphic print test
            CurrentPage.DrawRectangle(new XPen(XColor.FromArgb(0, 0, 0), 0.5), XBrushes.Transparent, FromTheLeft(0), PageYRegister, GraphWidth, GraphHeight);

            GraphScale graphScale = new();

            // Find the max and min values
            double maxv = double.MinValue, minv = double.MaxValue;
            foreach (var tr in TestRecords)
            {
                if (maxv < tr.MaxResult) maxv = tr.MaxResult;
                if (minv > tr.MinResult) minv = tr.MinResult;
            }
            // One tenth of the span between the whole numbers around the extremes. Example: min
            // 41.3 and max 58.7 give (59 - 41) / 10 = 1.8. When every result is the same, the
            // whole numbers on either side widen the span, so the axis does not shrink to nothing.
            if (maxv == minv) { minv -= 1; maxv += 1; }
            var valSubDiv = (SysMath.Ceiling(maxv) - SysMath.Floor(minv)) / 10;

            // Snaps the axis ends outward to multiples of the step. With step 1.8, min 41.3 gives
            // 22 × 1.8 = 39.6 and max 58.7 gives 33 × 1.8 = 59.4.
            graphScale.valMin = SysMath.Floor(minv / valSubDiv) * valSubDiv;
            var valMax = SysMath.Ceiling(maxv / valSubDiv) * valSubDiv;
            // originY is the page Y of the axis bottom. Page Y grows downward, so a value is drawn
            // at originY minus its scaleHeight.
            graphScale.originY = PageYRegister + GraphHeight - FromMillimeter(5);

            // The plot runs from 10 mm inside the left margin, where the value labels go, to 7 mm
            // inside the right margin, where the average and limit tags go.
            var graphStart = FromTheLeft(10);
            var graphWidth = FromTheRight(7) - graphStart;

            graphScale.grpHght = GraphHeight - FromMillimeter(10);
            // Points per value unit. The 55 mm (about 155.9 pt) plot height over the range 39.6 to
            // 59.4 gives 155.9 / 19.8 ≈ 7.87.
            graphScale.valScl = graphScale.grpHght / (valMax - graphScale.valMin);

            XTextFormatter graphTextDrawer = new(CurrentPage)
            {
                Alignment = XParagraphAlignment.Right
            };

            // Value labels are right-aligned in a 7.5 mm box that ends 2.5 mm short of the axis.
            XRect graphTextBox = new(FromTheLeft(0), 0, FromMillimeter(7.5), 0);

            // Each step gets a short tick, a light grey grid line and a label. getY keeps each Y
            // inside the plot band.
            for (double i = graphScale.valMin; i <= valMax; i += valSubDiv)
            {
                CurrentPage.DrawLine(new XPen(XColor.FromArgb(0, 0, 0), 0.5), graphStart - 2.5, getY(graphScale.originY - scaleHeight(i, ref graphScale), ref graphScale), graphStart, getY(graphScale.originY - scaleHeight(i, ref graphScale), ref graphScale));
                CurrentPage.DrawLine(new XPen(XColor.FromArgb(224, 224, 224), 0.5), graphStart, getY(graphScale.originY - scaleHeight(i, ref graphScale), ref graphScale), graphStart + graphWidth, getY(graphScale.originY - scaleHeight(i, ref graphScale), ref graphScale));
                // Raising the label box by half a Font40 line centers the text on its grid line.
                graphTextBox.Y = getY(graphScale.originY - scaleHeight(i, ref graphScale) - Font40.Height / 2, ref graphScale);
                graphTextDrawer.DrawString($"{i:0.0}", Font40, XBrushes.Black, graphTextBox);
            }

            if (1 == TestRecords.Count)
            {
                var tr = TestRecords[0];
                CurrentPage.DrawString(StaticText.TestReportAvrg ?? "", Font50, new XSolidBrush(XColor.FromArgb(255, 255, 0, 0)), new XPoint(graphStart + graphWidth + FromMillimeter(1), graphScale.originY - scaleHeight(tr.AverageResult, ref graphScale) + FontUnitToPt(Font50, Font50.Metrics.CapHeight) / 2));
                CurrentPage.DrawLine(new XPen(XColor.FromArgb(60, 255, 0, 0), 0.5), graphStart, graphScale.originY - scaleHeight(tr.AverageResult, ref graphScale), graphStart + graphWidth, graphScale.originY - scaleHeight(tr.AverageResult, ref graphScale));

                // The green band and the Hi/Lo tags need a LowLimit that is a number and a
                // HighLimit different from it. Because the corners go through getY, limits outside
                // the axis range are cut at the plot edges.
                if (!double.IsNaN(tr.LowLimit) && tr.HighLimit != tr.LowLimit)
                {
                    CurrentPage.DrawString(StaticText.TestReportLimHi ?? "", Font50, new XSolidBrush(XColor.FromArgb(255, 0, 255, 0)), new XPoint(graphStart + graphWidth + FromMillimeter(1), getY(graphScale.originY - scaleHeight(tr.HighLimit, ref graphScale), ref graphScale)));
                    CurrentPage.DrawString(StaticText.TestReportLimLo ?? "", Font50, new XSolidBrush(XColor.FromArgb(255, 0, 255, 0)), new XPoint(graphStart + graphWidth + FromMillimeter(1), getY(graphScale.originY - scaleHeight(tr.LowLimit, ref graphScale) + FontUnitToPt(Font50, Font50.Metrics.CapHeight), ref graphScale)));
                    CurrentPage.DrawRectangle(new XPen(XColor.FromArgb(30, 0, 255, 0), 0.5), new XSolidBrush(XColor.FromArgb(30, 0, 255, 0)), RectFromCoord(graphStart, getY(graphScale.originY - scaleHeight(tr.HighLimit, ref graphScale), ref graphScale), graphStart + graphWidth, getY(graphScale.originY - scaleHeight(tr.LowLimit, ref graphScale), ref graphScale)));
                }
            }

            // identicalGaps compares each sequential test's SampleGap with the first one seen;
            // potGap stays NaN until then. A single non-sequential test switches the whole X axis
            // to index spacing.
            bool allSequential = true, identicalGaps = true;
            double sequenceSpan = double.MinValue, testSpan = double.MinValue;
            double potGap = double.NaN;
            foreach (var tr in TestRecords)
            {
                if (!tr.IsSequential)
                {
                    allSequential = false;
                }
                else
                {
                    if (double.IsNaN(potGap)) potGap = tr.SampleGap;
                    if (potGap != tr.SampleGap) identicalGaps = false;
                    // Gap times count plus half a gap leaves a half-gap margin at the right. A 0.5
                    // mm gap with 10 samples gives 5.25 mm, so point 10 lands at 5.0 / 5.25 of the
                    // width.
                    var seqSpan = tr.SampleGap * (tr.TestSamples.Count + 0.5);
                    if (seqSpan > sequenceSpan) sequenceSpan = seqSpan;
                }
                // The index span is the largest sample count plus 0.5, so 12 samples give 12.5
                // slots.
                var mSpan = tr.TestSamples.Count + 0.5;
                if (mSpan > testSpan) testSpan = mSpan;
            }
            double seqGraphScaleX = graphWidth / sequenceSpan;
            double mesGraphScaleX = graphWidth / testSpan;

            if (allSequential)
            {
                RulerScale rulerScale = new() { rulerScaleX = graphWidth / sequenceSpan };
                double rulerStart = 0;
                double rulerEnd = sequenceSpan;
                // With differing gaps, the axis gets 15 evenly spaced mm ticks from 0 up to just
                // below the span instead of per-sample ticks.
                double rulerGap = sequenceSpan / 15;
                XTextFormatter rulerScaleText = new(CurrentPage) { Alignment = XParagraphAlignment.Right };
                XRect rulerTextBox = new(0, graphScale.originY + 3.5, 0, graphScale.originY + 3.5)
                {
                    X = graphStart + RulerScaleX(rulerEnd, ref rulerScale) - 10
                };
                rulerScaleText.DrawString($"<-(mm)", Font40, XBrushes.Black, rulerTextBox);
                if (!identicalGaps)
                {
                    for (double j = rulerStart; j < rulerEnd; j += rulerGap)
                    {
                        CurrentPage.DrawLine(new XPen(XColor.FromArgb(0, 0, 0), 0.5), graphStart + RulerScaleX(j, ref rulerScale), graphScale.originY,
                            graphStart + RulerScaleX(j, ref rulerScale), graphScale.originY + 2.5);
                        CurrentPage.DrawLine(new XPen(XColor.FromArgb(224, 224, 224), 0.5), graphStart + RulerScaleX(j, ref rulerScale), graphScale.originY - graphScale.grpHght,
                            graphStart + RulerScaleX(j, ref rulerScale), graphScale.originY);
                        rulerTextBox.X = graphStart + RulerScaleX(j, ref rulerScale);
                        rulerScaleText.DrawString($"{j:0.0}", Font40, XBrushes.Black, rulerTextBox);
                    }
                }
            }

            // Per-sample ticks are drawn when the X axis is indexed or every gap is the same. Each
            // tick is labeled with its distance (count × gap, rounded to a whole number) or with
            // its 1-based index.
            if (!allSequential || identicalGaps)
            {
                foreach (var tr in TestRecords)
                {
                    double gap = allSequential ? seqGraphScaleX : mesGraphScaleX;
                    var xPot = graphStart;
                    var idx = 1;
                    for (int j = tr.TestSamples.Count - 1; j >= 0; j--)
                    {
                        // Ticks start one slot right of graphStart, so the first one never sits on
                        // the value axis.
                        xPot += allSequential ? gap * tr.SampleGap : gap;

                        CurrentPage.DrawLine(new XPen(XColor.FromArgb(0, 0, 0), 0.5), xPot, graphScale.originY - 2.5, xPot, graphScale.originY + 2.5);
                        CurrentPage.DrawLine(new XPen(XColor.FromArgb(224, 224, 224), 0.5), xPot, graphScale.originY - graphScale.grpHght, xPot, graphScale.originY);
                        var testRecordText = allSequential ? $"{idx++ * tr.SampleGap:0}" : $"{idx++:0}";
                        CurrentPage.DrawString(testRecordText, Font40, XBrushes.Black, new XRect()
                        {
                            X = xPot - 25,
                            Y = graphScale.originY + 8,
                            Width = 50,
                            Height = 0
                        }, XStringFormats.Center);
                    }
                }
            }

            CurrentPage.DrawLine(new XPen(XColor.FromArgb(0, 0, 0), 0.5), graphStart, graphScale.originY - graphScale.grpHght, graphStart, graphScale.originY);
            CurrentPage.DrawLine(new XPen(XColor.FromArgb(0, 0, 0), 0.5), graphStart, graphScale.originY, graphStart + graphWidth, graphScale.originY);

            // Samples are walked from the last stored to the first, so the last stored sample sits
            // leftmost, in the same order as the grid in DrawSamples.
            for (int i = 0; i < TestRecords.Count; i++)
            {
                var tr = TestRecords[i];
                double gap = allSequential ? seqGraphScaleX : mesGraphScaleX;
                // The line starts at the first slot, and each step joins sample j to sample j − 1
                // one slot further right. That gives Count − 1 segments, so a single sample draws
                // no line.
                double xPreGraph = graphStart + (allSequential ? gap * tr.SampleGap : gap);
                var xGraph = xPreGraph;
                for (int j = tr.TestSamples.Count - 1; j > 0; --j)
                {
                    xGraph += allSequential ? gap * tr.SampleGap : gap;

                    double yPoint1 = graphScale.originY - scaleHeight(tr.TestSamples[j].Result, ref graphScale);
                    double yPoint2 = graphScale.originY - scaleHeight(tr.TestSamples[j - 1].Result, ref graphScale);

                    CurrentPage.DrawLine(new XPen(XColor.FromArgb(60, 0, 0, 255), 0.5), xPreGraph, yPoint1, xGraph, yPoint2);
                    xPreGraph = xGraph;
                }
                // Dots are 1.4 mm wide and centered on their point, with the value printed just
                // right of and below each dot.
                var xDot = graphStart;
                for (int j = tr.TestSamples.Count - 1; j >= 0; j--)
                {
                    TestSample sample = tr.TestSamples[j];
                    xDot += allSequential ? gap * tr.SampleGap : gap;

                    double yPoint = graphScale.originY - scaleHeight(sample.Result, ref graphScale);
                    CurrentPage.DrawEllipse(new XPen(TestColors[i % TestColors.Count], 0.5), new XSolidBrush(TestColors[i % TestColors.Count]), xDot - FromMillimeter(0.7), yPoint - FromMillimeter(0.7), FromMillimeter(1.4), FromMillimeter(1.4));
                    CurrentPage.DrawString($"{sample.Result:0.00}", Font40, XBrushes.Black, xDot + FromMillimeter(1), yPoint + FromMillimeter(0.7));
                }
                // Labels the test at its leftmost point, which is the last stored sample; a test
                // with no samples has no point to label.
                if (tr.TestSamples.Count == 0) continue;
                var testSampleDesc = tr.TestSamples[^1];
                double yStaPoint = graphScale.originY - scaleHeight(testSampleDesc.Result, ref graphScale);
                double xStaPoint = graphStart + (allSequential ? gap * tr.SampleGap : gap);

                // The tag is in the test's color, 7 mm left of the first slot, so it names the
                // same test as the info block's [T-n] title.
                CurrentPage.DrawString($"[T-{i + 1}]", Font40, new XSolidBrush(TestColors[i % TestColors.Count]), xStaPoint - FromMillimeter(7), yStaPoint + FromMillimeter(0.7));
            }
            PageYRegister += GraphHeight + FromMillimeter(2);
        }
        /// <summary>
        /// Adds a portrait page sized from ReportPaper, makes it CurrentPage and draws the header
        /// and footer. Every later draw call goes to this page.
        /// </summary>
        private void NewPageGraphics()
        {
            PdfPage DocPage = ReportDocument.AddPage();
            DocPage.Orientation = PdfSharp.PageOrientation.Portrait;
            // Only A4 and Letter are mapped; any other paper kind, Legal for example, falls back
            // to A4.
            DocPage.Size = ReportConfiguration.ReportPaper switch
            {
                PaperKind.A4 => PdfSharp.PageSize.A4,
                PaperKind.Letter => PdfSharp.PageSize.Letter,
                _ => PdfSharp.PageSize.A4,
            };
            CurrentPage = XGraphics.FromPdfPage(DocPage);
            // DrawHeader replaces this with the position under the header text.
            PageYRegister = FromTheTop(0);
            DrawHeader();
            DrawFooter();
        }

        private static readonly double ApprovedByLabelHeight = FromMillimeter(8);
        /// <summary>
        /// Starts a new page if 8 mm no longer fit above the cutoff, then draws the Approved by
        /// caption 8 mm above the bottom margin, at a fixed height rather than at the cursor.
        /// </summary>
        private void DrawApprovedByLabel()
        {
            if (PageYRegister + ApprovedByLabelHeight > PageCutoffVertical)
                NewPageGraphics();
            PageYRegister += ApprovedByLabelHeight;
            XRect DrawRect = new(FromTheLeft(0), FromTheBottom(0) - ApprovedByLabelHeight, PrintableWidth, 0);
            XTextFormatter SignatureDrawer = new(CurrentPage);
            SignatureDrawer.Alignment = XParagraphAlignment.Left;
            SignatureDrawer.DrawString(StaticText.TestReportApprovedBy + ":", Font25, XBrushes.Black, DrawRect);
        }

        /// <summary>
        /// Renders the added tests and writes the PDF. The order is metadata, first page, graph
        /// when enabled, then each test's info block and samples, and last the approval caption.
        /// </summary>
        public void CreateReport()
        {
            ReportDocument.Info.Title = "Xact " + StaticText.TestReportTitle;
            ReportDocument.Info.Author = "Xact";
            ReportDocument.Info.CreationDate = DateTime.Now;
            ReportDocument.Info.Creator = "Xact";
            ReportDocument.Info.ModificationDate = DateTime.Now;
            ReportDocument.Info.Subject = "Xact " + StaticText.TestReportTitle;

            // The first page has to exist before any drawing, since every draw method uses
            // CurrentPage and PageYRegister.
            NewPageGraphics();

            if (ReportConfiguration.IsGraphicEnabled)
                DrawGraph();

            for (int i = 0; i < TestRecords.Count; i++)
            {
                TestRecord tr = TestRecords[i];

                // Starts a new page unless the info block, the "Samples" heading and the first row
                // of samples fit. Later sample rows paginate on their own.
                if (PageYRegister + 2 * Font20.Height + 4 * Font30.Height + FromMillimeter(5) + SampleHeight > PageCutoffVertical)
                    NewPageGraphics();

                // Both calls take the loop index, so the title tag and color match the graph
                // markers for the same test.
                DrawTestInfo(tr, i);
                DrawSamples(tr, i);
            }
            DrawApprovedByLabel();
            // A save error goes on to the caller, which then knows the file was not written.
            ReportDocument.Save(ReportConfiguration.OutputFile);
        }

        /// <summary>
        /// Records are kept in call order, which sets each test's [T-n] number and color. A record
        /// added after CreateReport is not in the saved file.
        /// </summary>
        public void AddTestRecord(TestRecord testRecord)
        {
            TestRecords.Add(testRecord);
        }

        /// <summary>
        /// Value-axis scale filled once in DrawGraph and passed by ref to the helpers below, which
        /// only read it.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
        private struct GraphScale
        {
            /// <summary>
            /// Value drawn at originY.
            /// </summary>
            public double valMin;
            /// <summary>
            /// Points per value unit.
            /// </summary>
            public double valScl;
            public double originY;
            /// <summary>
            /// Plot height in points; the plot top is originY − grpHght.
            /// </summary>
            public double grpHght;
        }

        /// <summary>
        /// Points per millimetre along the X ruler.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
        private struct RulerScale
        {
            public double rulerScaleX;
        }

        /// <summary>
        /// Height above originY in points. With valMin 39.6 and about 7.87 pt per unit, a result of
        /// 50 sits about 81.9 pt up.
        /// </summary>
        private static double scaleHeight(double val, ref GraphScale graphScale) => (val - graphScale.valMin) * graphScale.valScl;
        /// <summary>
        /// Clamps a page Y into the band from originY − grpHght to originY, so anything above the
        /// plot top is drawn at the top edge and anything below the axis at the axis.
        /// </summary>
        private static double getY(double val, ref GraphScale graphScale) => val < graphScale.originY - graphScale.grpHght ? graphScale.originY - graphScale.grpHght : val > graphScale.originY ? graphScale.originY : val;
        private static double RulerScaleX(double val, ref RulerScale rulerScale) => val * rulerScale.rulerScaleX;
    }
}
