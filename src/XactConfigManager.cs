/*
 * Loads feature flags and the theme from xact.config.json once, on the first use of Theme or
 * IsFeatureEnabled, and keeps them in one lazily created instance. Both values are stored in the
 * file as enum names through the two converters. A missing file is created with defaults in which
 * every feature is enabled. An unreadable or unparsable file falls back to the same defaults in
 * memory, and the file is not rewritten.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Xact;

public class XactFeaturesListJsonConverter : JsonConverter<List<XactFeatures>>
{
  /// <summary>
  /// Called with the reader on the array's start token; it reads string tokens until EndArray. A
  /// name that does not parse is still added, as the enum's default value.
  /// </summary>
  public override List<XactFeatures> Read(ref Utf8JsonReader reader, System.Type typeToConvert, JsonSerializerOptions options)
  {
    var nums = new List<XactFeatures>();
    while (reader.Read() && reader.TokenType != JsonTokenType.EndArray) {
      System.Enum.TryParse<XactFeatures>(reader.GetString(), out XactFeatures feature);
      nums.Add(feature);
    }
    return nums;
  }

  public override void Write(Utf8JsonWriter writer, List<XactFeatures> features, JsonSerializerOptions options)
  {
    writer.WriteStartArray();
    foreach (XactFeatures feature in features) {
      writer.WriteStringValue(feature.ToString());
    }
    writer.WriteEndArray();
  }
}

public class XactThemesJsonConverter : JsonConverter<XactThemes>
{
  /// <summary>
  /// A name that does not parse yields the enum's default value instead of an error.
  /// </summary>
  public override XactThemes Read(ref Utf8JsonReader reader, System.Type typeToConvert, JsonSerializerOptions options)
  {
    System.Enum.TryParse<XactThemes>(reader.GetString(), out XactThemes theme);
    return theme;
  }

  public override void Write(Utf8JsonWriter writer, XactThemes value, JsonSerializerOptions options) => writer.WriteStringValue(value.ToString());
}

public class XactConfigManager
{
  private class ConfigState
  {
    [JsonConverter(typeof(XactFeaturesListJsonConverter))]
    public List<XactFeatures> features { get; set; }
    [JsonConverter(typeof(XactThemesJsonConverter))]
    public XactThemes theme { get; set; }
    /// <summary>
    /// Deserialization calls this constructor first and then replaces only the properties present
    /// in the file. A file without a features key therefore leaves every feature enabled.
    /// </summary>
    public ConfigState()
    {
      features = new List<XactFeatures>();
      theme = XactThemes.Default;

      // NOTE: To enable all features
      foreach (var feature in System.Enum.GetValues(typeof(XactFeatures)))
        features.Add((XactFeatures)feature);
    }
  };

  private XactConfigManager()
  {
    var configPath = XactFiles.ConfigFile("xact.config.json");

    // Write failures are swallowed. The defaults still apply for this run, and because the file is
    // still missing, the next start takes this branch again.
    if (!File.Exists(configPath)) {
      configState = new ConfigState();
      try {
        var newState = JsonSerializer.Serialize(configState);
        using var writer = new StreamWriter(configPath);
        writer.Write(newState);
      } catch {
        // NOTE: This happens when we cannot write
      }
    } else {
      try {
        using StreamReader reader = new StreamReader(configPath);
        string jsonString = reader.ReadToEnd();

        configState = JsonSerializer.Deserialize<ConfigState>(jsonString)!;
      } catch {
        configState = new ConfigState();
      }
    }
  }

  public static XactThemes Theme
  {
    get
    {
      // The first call, from either Theme or IsFeatureEnabled, creates the instance and reads the
      // file.
      if (instance == null) instance = new XactConfigManager();
      return instance.configState.theme;
    }
  }

  public static bool IsFeatureEnabled(XactFeatures feature)
  {
    if (instance == null) instance = new XactConfigManager();
    return instance.configState.features.Contains(feature);
  }

  private ConfigState configState;

  private static XactConfigManager? instance = null;
}
