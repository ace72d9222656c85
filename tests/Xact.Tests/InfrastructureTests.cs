/*
 * Checks the app's infrastructure without any UI. With the config file set aside by the fixture,
 * the config manager must turn every feature on, choose the default theme and write a new file.
 * The JSON converters must map names to enum values and replace unknown names. Log lines must
 * reach registered appenders in order, and a published technique must reach bus listeners. Tests
 * that hook into shared static lists or events unhook in the same test so they do not leak into
 * others.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Xact;
using Xunit;

namespace Xact.Tests;

/// <summary>
/// xUnit builds ConfigMovedAside once before this class's tests and disposes it after them, so the
/// tests start with no config file and the real one is restored afterwards.
/// </summary>
public class InfrastructureTests : IClassFixture<ConfigMovedAside>
{
    [Fact]
    public void MissingConfigFileEnablesEveryFeatureAndIsWritten()
    {
        string configPath = XactFiles.ConfigFile("xact.config.json");

        // The settings are read before the file is checked, so that first read has to create and
        // write the file.
        foreach (XactFeatures feature in Enum.GetValues<XactFeatures>())
            Assert.True(XactConfigManager.IsFeatureEnabled(feature));
        Assert.Equal(XactThemes.Default, XactConfigManager.Theme);
        // The file must name features as quoted strings, not as numbers.
        Assert.Contains("\"AUTOKNOOP\"", File.ReadAllText(configPath));
    }

    [Fact]
    public void ConvertersReadNamesAndFallBackToTheDefault()
    {
        var options = new JsonSerializerOptions();
        options.Converters.Add(new XactFeaturesListJsonConverter());
        options.Converters.Add(new XactThemesJsonConverter());

        // An unknown name comes back as ROCKWELL instead of throwing or being dropped, so the list
        // keeps both entries.
        Assert.Equal([XactFeatures.KNOOP, XactFeatures.ROCKWELL],
            JsonSerializer.Deserialize<List<XactFeatures>>("[\"KNOOP\", \"NO_SUCH_FEATURE\"]", options));
        // Writing goes the other way and emits the enum name.
        Assert.Equal("[\"AUTOVICKERS\"]", JsonSerializer.Serialize(new List<XactFeatures> { XactFeatures.AUTOVICKERS }, options));
        Assert.Equal(XactThemes.UTS, JsonSerializer.Deserialize<XactThemes>("\"UTS\"", options));
        Assert.Equal(XactThemes.Default, JsonSerializer.Deserialize<XactThemes>("\"NoSuchTheme\"", options));
    }

    private class ListAppender : XactDiag.IAppender
    {
        public List<XactDiag.LogMessage> Messages { get; } = new();
        public void Append(XactDiag.LogMessage message) => Messages.Add(message);
    }

    [Fact]
    public void LogLinesReachTheAppendersInOrder()
    {
        var appender = new ListAppender();
        XactDiag.Appender.Appenders.Add(appender);
        try
        {
            var logger = XactDiag.CreateLogger("InfrastructureTests");
            logger.E("first");
            logger.T("second");

            // Assert.Collection also checks the count, so the TRACE line must not be filtered out
            // by any level threshold.
            Assert.Collection(appender.Messages,
                m => { Assert.Equal(("first", XactDiag.LogLevels.ERROR, "InfrastructureTests"), (m.Message, m.LogLevel, m.Logger.Name)); },
                m => { Assert.Equal(("second", XactDiag.LogLevels.TRACE), (m.Message, m.LogLevel)); });
        }
        finally
        {
            // Done in finally so a failed assertion still detaches the appender from the shared
            // list.
            XactDiag.Appender.Appenders.Remove(appender);
        }
    }

    [Fact]
    public void MessageBusDeliversThePublishedTechnique()
    {
        var received = new List<XactMBusMeasurementTechnique>();
        EventHandler<XactMBusMeasurementTechnique> handler = (sender, technique) => received.Add(technique);
        XactMBus.Listener.OnActiveMeasurementTechniqueChange += handler;
        XactMBus.Publisher.PublishActiveMeasurementTechnique(XactMBusMeasurementTechnique.KNOOP);
        // Unsubscribing comes before the assertion, so the test passes only if publishing delivers
        // before the call returns.
        XactMBus.Listener.OnActiveMeasurementTechniqueChange -= handler;

        Assert.Equal([XactMBusMeasurementTechnique.KNOOP], received);
    }
}

public class StaticTextTests
{
    [Fact]
    public void EveryTextIsFoundAndTheFileFiltersArePairs()
    {
        // Reads every public static property by reflection, and the property name becomes the
        // failure message.
        foreach (var property in typeof(Xact.Properties.StaticText.StaticText).GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static))
            Assert.False(string.IsNullOrEmpty((string?)property.GetValue(null)), property.Name);

        // CompanyProfileView selects the sixth filter.
        string[] pictureFilter = Xact.Properties.StaticText.StaticText.CompanyProfileViewXamlPictureFiles.Split('|');
        // A file dialog filter alternates description and pattern, so the part count is even, and
        // 12 parts give the six pairs needed for the sixth filter.
        Assert.True(pictureFilter.Length >= 12 && pictureFilter.Length % 2 == 0);
        // Exactly one description and pattern pair.
        Assert.Equal(2, Xact.Properties.StaticText.StaticText.TestRecordListViewXamlPdfFile.Split('|').Length);
        Assert.Equal(2, Xact.Properties.StaticText.StaticText.CalibrationListViewXamlCalibrationFile.Split('|').Length);
    }
}
