/*
 * Exercises one CameraManager per test through initialization, grabbing, recipe reloads and Close,
 * with the FSAPI_SENSORS environment variable choosing which sensor ids open. Profiles arrive
 * asynchronously through OnProfileReceivedEvent, so tests poll with Receive before asserting.
 * Dispose closes the manager and clears the variable so the next test starts from the default
 * sensor set.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using OblaRa.FsApiNet.Model;
using PelteRa.Model;
using Xunit;

namespace PelteRa.Tests
{
  /// <summary>
  /// CameraManager as MainViewModel drives it, against the stand-in sensors named in FSAPI_SENSORS.
  /// </summary>
  public class CameraManagerTests : IDisposable
  {
    private readonly CameraManager _camera = new CameraManager();

    /// <summary>
    /// xUnit builds a new class instance per test and disposes it afterwards, so this cleanup runs
    /// after every test.
    /// </summary>
    public void Dispose()
    {
      _camera.Close();
      Environment.SetEnvironmentVariable("FSAPI_SENSORS", null);
    }

    /// <summary>
    /// Polls a snapshot every 10 ms, up to 500 times (about 5 seconds), until enough accepts it. It
    /// returns whatever arrived even if the condition never held, so callers still assert on the
    /// result.
    /// </summary>
    private static Profile[] Receive(CameraManager camera, Func<Profile[], bool> enough)
    {
      var profiles = new ConcurrentQueue<Profile>();
      camera.OnProfileReceivedEvent += profiles.Enqueue;
      for (var wait = 0; wait < 500 && !enough(profiles.ToArray()); wait++)
      {
        Thread.Sleep(10);
      }
      return profiles.ToArray();
    }

    [Fact]
    public void OpensEverySensorAndDeliversEveryLayerThroughTheQueue()
    {
      Environment.SetEnvironmentVariable("FSAPI_SENSORS", "left,right");

      Assert.True(_camera.InitializeCameras());
      Assert.Equal(new[] { "left", "right" }, _camera.CameraIds);
      Assert.All(_camera.CameraStatuses.Values, status => Assert.Equal(CameraStatusCode.Ok, status));
      Assert.Equal(new[] { 1220, 1220 }, _camera.CameraIds.Select(id => _camera.SensorTypes[id]));

      foreach (var id in _camera.CameraIds)
      {
        Assert.Equal(0, _camera.StartGrabbing(id, 10, 2));
      }
      // The string-plus-int keys give four distinct values for two cameras with two layers each:
      // left0, left1, right0, right1.
      var profiles = Receive(_camera, p => p.Select(profile => profile.CameraId + profile.LayerId).Distinct().Count() == 4);

      foreach (var id in _camera.CameraIds)
      {
        var layer0 = profiles.First(p => p.CameraId == id && p.LayerId == 0);
        var layer1 = profiles.First(p => p.CameraId == id && p.LayerId == 1);
        Assert.Equal(512, layer0.LineLength);
        Assert.True(layer1.ZValues[0] < layer0.ZValues[0], "layer 1 lies deeper");
      }
    }

    [Fact]
    public void NoSensorEndsInitialization()
    {
      // Within a process an empty value removes the variable, so a blank one stands for "set and empty".
      Environment.SetEnvironmentVariable("FSAPI_SENSORS", " ");

      Assert.False(_camera.InitializeCameras());
      Assert.Empty(_camera.CameraStatuses);
    }

    [Fact]
    public void GrabbingTwiceOrStoppingTwiceIsNotModified()
    {
      // With the variable cleared, exactly one default camera is expected; Single throws if there
      // are more or none.
      Assert.True(_camera.InitializeCameras());
      var id = _camera.CameraIds.Single();

      Assert.Equal(0, _camera.StartGrabbing(id, 0));
      // A repeated start or stop reports -1 rather than succeeding again.
      Assert.Equal(-1, _camera.StartGrabbing(id, 0));
      Assert.Equal(0, _camera.StopGrabbing(id, 0));
      Assert.Equal(-1, _camera.StopGrabbing(id, 0));
      Assert.NotEqual(0, _camera.StartGrabbing("unknown", 0));
    }

    [Fact]
    public void CloseStopsTheProfilesAndTheSdk()
    {
      Assert.True(_camera.InitializeCameras());
      var id = _camera.CameraIds.Single();
      _camera.StartGrabbing(id, 10, 1);
      Receive(_camera, p => p.Length > 0);

      _camera.Close();
      var late = new ConcurrentQueue<Profile>();
      _camera.OnProfileReceivedEvent += late.Enqueue;
      // The handler is attached only after Close, so any profile seen during this wait would mean
      // grabbing outlived Close.
      Thread.Sleep(200);

      Assert.Empty(late);
      Assert.NotEqual(0, _camera.StartGrabbing(id, 0));
    }

    [Fact]
    public void ReloadingARecipeRestartsGrabbingWithItsLayers()
    {
      Assert.True(_camera.InitializeCameras());
      var id = _camera.CameraIds.Single();
      _camera.StartGrabbing(id, 10, 1);

      _camera.StopGrabbing(id, 10);
      Assert.Equal(CameraStatusCode.Ok, _camera.LoadRecipe(id, "groove"));
      // An empty recipe name must be rejected.
      Assert.NotEqual(CameraStatusCode.Ok, _camera.LoadRecipe(id, ""));
      Assert.Equal(0, _camera.StartGrabbing(id, 10, 3));

      // Layer id 2 exists only when three layers are requested, so it proves the restart used the
      // new layer count.
      var profiles = Receive(_camera, p => p.Any(profile => profile.LayerId == 2));
      Assert.Contains(profiles, p => p.LayerId == 2);
    }
  }
}
