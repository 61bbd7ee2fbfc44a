/*
 * Round-trips a window setting through the Settings singleton's JSON file in the working
 * directory. With the file deleted, Load reports false; after Save and clearing memory, Load
 * restores the saved entry.
 */
using System.IO;
using PelteRa.Model;
using Xunit;

namespace PelteRa.Tests
{
  public class SettingsTests
  {
    [Fact]
    public void SavedWindowSettingsLoadAgain()
    {
      File.Delete("SDKDemoSettings.json");
      Assert.False(Settings.Instance.Load());

      Settings.Instance.WindowSettings["sensor1"] = new Settings.WindowSetting { Recipe = "groove", Layers = 3 };
      Settings.Instance.Save();
      Settings.Instance.WindowSettings.Clear();

      Assert.True(Settings.Instance.Load());
      Assert.Equal(3, Settings.Instance.WindowSettings["sensor1"].Layers);
      Assert.Equal("groove", Settings.Instance.WindowSettings["sensor1"].Recipe);
      File.Delete("SDKDemoSettings.json");
    }
  }
}
