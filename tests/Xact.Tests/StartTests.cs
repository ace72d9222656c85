/*
 * Reads the built assembly as plain data, so nothing here creates a WPF object. PackResources
 * turns the embedded resource bundle into a map from lowercase path to bytes. The font test splits
 * App's font source strings and parses each font file's name table by hand. The field order test
 * opens the assembly file with PEReader and reads field names from its metadata tables.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using System.Resources;
using System.Text;
using Xunit;

namespace Xact.Tests;

/// <summary>
/// What the start needs from the build, checked without running WPF (it does not run on Linux):
/// the compiled XAML and the pack resources in Xact.g.resources, the font families inside the
/// font files, and the order of Session's static fields read from the metadata.
/// </summary>
public class StartTests
{
    /// <summary>
    /// The path on disk, which PEReader opens as a file.
    /// </summary>
    private static readonly string XactDll = typeof(XactFiles).Assembly.Location;

    private static Dictionary<string, byte[]> PackResources()
    {
        var resources = new Dictionary<string, byte[]>();
        using var stream = typeof(XactFiles).Assembly.GetManifestResourceStream("Xact.g.resources");
        Assert.NotNull(stream);
        using var reader = new ResourceReader(stream!);
        foreach (DictionaryEntry entry in reader)
        {
            using var memory = new MemoryStream();
            ((Stream)entry.Value!).CopyTo(memory);
            // Each value is a stream that belongs to the reader, so it is copied into a byte array
            // that stays valid after the reader is disposed.
            resources[(string)entry.Key] = memory.ToArray();
        }
        return resources;
    }

    [Fact]
    public void TheStartsXamlAndArtAreInTheBuild()
    {
        var resources = PackResources();
        foreach (var name in new[] {
            "appview/mainwindow.baml", "views/loginview.baml", "views/diagview.baml", "controls/xactbutton.baml",
            "resources/themes/default/logo.png", "resources/themes/default/background.png",
            "resources/themes/torsatra/logo.png", "resources/themes/torsatra/background.png",
            "resources/themes/united/logo.png", "resources/themes/united/background.png" })
            Assert.Contains(name, resources.Keys);
    }

    /// <summary>
    /// The names of a TrueType font's name table (Windows platform, English) by name ID.
    /// </summary>
    private static Dictionary<int, string> FontNames(byte[] font)
    {
        // TrueType stores integers big-endian, most significant byte first.
        static int U16(byte[] b, int at) => (b[at] << 8) | b[at + 1];
        static int U32(byte[] b, int at) => (U16(b, at) << 16) | U16(b, at + 2);

        // The number of tables is at byte 4, and 16-byte directory records start at byte 12, with
        // the tag at offset 0 and the table offset at offset 8. Single fails if the font has no
        // name table or more than one.
        int tableCount = U16(font, 4);
        int name = Enumerable.Range(0, tableCount)
            .Where(i => Encoding.ASCII.GetString(font, 12 + 16 * i, 4) == "name")
            .Select(i => U32(font, 12 + 16 * i + 8)).Single();
        // The name table header holds the record count at +2 and, at +4, the offset of the string
        // storage from the start of the table.
        int count = U16(font, name + 2), strings = name + U16(font, name + 4);
        var names = new Dictionary<int, string>();
        for (int i = 0; i < count; i++)
        {
            // After the 6-byte header, each 12-byte record holds platform, encoding, language,
            // name ID, length and string offset, in that order.
            int record = name + 6 + 12 * i;
            // Platform 3 with language 0x409 is Windows US English, whose strings are UTF-16BE.
            if (U16(font, record) == 3 && U16(font, record + 4) == 0x409)
                names[U16(font, record + 6)] = Encoding.BigEndianUnicode.GetString(font, strings + U16(font, record + 10), U16(font, record + 8));
        }
        return names;
    }

    [Theory]
    [InlineData(App.RobotoBoldSource)]
    [InlineData(App.IconFontSource)]
    public void EachFontTheAppNamesIsAResourceHoldingThatFamily(string source)
    {
        var resources = PackResources();
        // The source is a comma-separated fallback list of "location#family" entries.
        var entries = source.Split(',').Select(e => e.Trim()).ToList();
        for (int i = 0; i < entries.Count; i++)
        {
            var (location, family) = (entries[i].Split('#')[0], entries[i].Split('#')[1]);
            // Leading dots and slashes are removed and the path lowercased to match the resource
            // keys, for example "./Fonts/A.ttf" becomes "fonts/a.ttf".
            string key = location.TrimStart('.', '/').ToLowerInvariant();
            Assert.Contains(key, resources.Keys);
            var names = FontNames(resources[key]);
            // The first entry must equal name ID 1 exactly. Later entries may match ID 1 or the
            // typographic family, ID 16, which becomes null when the font does not have it.
            if (i == 0)
                Assert.Equal(names[1], family); // the first entry: the font's own family name
            else
                Assert.Contains(family, new[] { names[1], names.GetValueOrDefault(16) });
        }
    }

    [Fact]
    public void SessionConvertersComeBeforeTheRegistrationsThatTakeThemAsDefaults()
    {
        using var pe = new PEReader(File.OpenRead(XactDll));
        var metadata = pe.GetMetadataReader();
        var session = metadata.TypeDefinitions.Select(metadata.GetTypeDefinition)
            .Single(t => metadata.GetString(t.Namespace) == "Xact" && metadata.GetString(t.Name) == "Session");
        // Fields are in declaration order, the order their static initializers run in.
        var fields = session.GetFields().Select(f => metadata.GetString(metadata.GetFieldDefinition(f).Name)).ToList();

        // Static initializers run in field order, so a property registration declared before a
        // converter would still see that converter field unset.
        foreach (var converter in new[] { "metricConverter", "imperialConverter", "degreeConverter", "radianConverter" })
        {
            // Without this check, a missing field's index of -1 would pass the comparisons below.
            Assert.True(fields.IndexOf(converter) >= 0, converter);
            Assert.True(fields.IndexOf(converter) < fields.IndexOf("ActiveUnitConverterProperty"), converter);
            Assert.True(fields.IndexOf(converter) < fields.IndexOf("ActiveAngleConverterProperty"), converter);
        }
    }
}
