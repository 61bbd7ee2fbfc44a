/*
 * Holds per-window settings (a recipe name and layer count under each string key) in one shared
 * instance, stored as indented JSON in a file relative to the working directory. Load replaces the
 * shared instance with the one read from disk, so references taken from Instance earlier keep the
 * old data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace PelteRa.Model
{
  public class Settings
  {
    public struct WindowSetting
    {
      public string Recipe { get; set; }
      public int Layers { get; set; }
    }

    public Dictionary<string, WindowSetting> WindowSettings;

    private static Settings _instance;
    public static Settings Instance
    {
      // The first access creates an empty instance. There is no locking, so simultaneous first
      // calls can each create one.
      get { return _instance ?? (_instance = new Settings()); }
      private set { _instance = value; }
    }

    private const string SettingsFile = @"SDKDemoSettings.json";

    /// <summary>
    /// Constructor
    /// </summary>
    private Settings()
    {
      WindowSettings = new Dictionary<string, WindowSetting>();
    }

    /// <summary>
    /// Save settings
    /// </summary>
    public void Save()
    {
      string output = JsonConvert.SerializeObject(this, Formatting.Indented);

      try
      {
        File.WriteAllText(SettingsFile, output);
      }
      catch (Exception)
      {
        // Write failures are discarded, so the caller gets no sign that the file was not saved.
        return;
      }
    }

    /// <summary>
    /// Load settings
    /// </summary>
    public bool Load()
    {
      if (!File.Exists(SettingsFile))
      {
        // When the file is missing, Instance is left unchanged and Load returns false.
        return false;
      }

      Instance = JsonConvert.DeserializeObject<Settings>(File.ReadAllText(SettingsFile));

      return true;
    }
  }
}
