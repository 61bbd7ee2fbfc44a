using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using OblaRa.FsApiNet.Model;
using JetBrains.Annotations;
using PelteRa.Model;
using PelteRa.View;
using MessageBox = System.Windows.MessageBox;
using Cursor = System.Windows.Forms.Cursor;

namespace PelteRa.ViewModel
{
  internal class MainViewModel : INotifyPropertyChanged
  {
    /// <summary>
    /// Event raised when a property changes
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Raise the property changed event
    /// </summary>
    /// <param name="propertyName">property name</param>
    [NotifyPropertyChangedInvocator]
    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    #region Public fields

    /// <summary>
    /// The CameraIds count comes from discovery, so a sensor whose initialization failed still
    /// counts here and its view slot can show empty.
    /// </summary>
    public bool IsProfileView2Visible => _camera.CameraIds?.Count >= 2;

    public bool IsProfileView3Visible => _camera.CameraIds?.Count >= 3;

    public bool IsProfileView4Visible => _camera.CameraIds?.Count >= 4;

    /// <summary>
    /// View1Columns is 2 only with exactly three sensors and nothing maximized, so view 1 spans
    /// both columns of the bottom-less grid; any maximize drops it back to 1.
    /// </summary>
    public int View1Columns => IsProfileView3Visible && !IsProfileView4Visible &&
                               !_maximized1 && !_maximized2 && !_maximized3 && !_maximized4 ? 2 : 1;

    #endregion

    #region Private fields

    private readonly CameraManager _camera;
    private readonly MainView _mainView;
    private Dictionary<string, ProfileViewModel> _profileViewModels;

    private bool _closing;
    private bool _maximized1;
    private bool _maximized2;
    private bool _maximized3;
    private bool _maximized4;

    #endregion

    /// <summary>
    /// Constructor
    /// </summary>
    public MainViewModel()
    {
      Settings.Instance.Load();
      _camera = new CameraManager();
      _maximized1 = _maximized2 = _maximized3 = _maximized4 = false;

      // Start camera connection
      if (!StartCamera())
      {
        // With no sensor opened the process ends here, before the main window is ever created or
        // shown.
        Environment.Exit(Environment.ExitCode);
      }

      // Start user interface
      _mainView = new MainView { DataContext = this };
      _mainView.Show();

      // Create profile ViewModels
      StartViewModels();

      // Start reading device outputs
      _camera.OnProfileReceivedEvent += OnCameraProfileReceived;

      // Closing runs on the UI thread; _closing is set first so profiles still being delivered
      // from the queue thread are dropped rather than drawn into a closing window.
      _mainView.Closing += (sender, e) =>
      {
        _closing = true;

        // Settings are saved before the cameras are stopped, so a hang or exception in the SDK
        // shutdown does not lose window settings.
        Settings.Instance.Save();

        var cameraCount = 0;
        if (_camera.CameraIds != null)
        {
          cameraCount = _camera.CameraIds.Count;
          foreach (var cameraId in _camera.CameraIds)
          {
            _camera.StopGrabbing(cameraId, 10);
          }

          _camera.Close();
        }
        // The wait grows with the sensor count, for example 1500 ms for three sensors, giving the
        // SDK time to finish before the process is forced to exit.
        Thread.Sleep(cameraCount * 500);
        Environment.Exit(Environment.ExitCode);
      };
    }

    /// <summary>
    /// Start camera connection
    /// </summary>
    /// <returns>true, if the connection established successfully</returns>
    private bool StartCamera()
    {
      // The wait cursor is set on this thread, and Join blocks it until discovery ends, so the
      // cursor shows for the whole discovery time.
      Cursor.Current = Cursors.WaitCursor;
      var openCamera = new Thread(OpenCameraConnection) {Priority = ThreadPriority.Normal};
      openCamera.Start();
      // Join makes the call synchronous; CameraIds and CameraStatuses are complete when the result
      // below is read.
      openCamera.Join();
      Cursor.Current = Cursors.Default;

      return _camera.CameraIds != null && _camera.CameraIds.Count > 0;
    }

    /// <summary>
    /// Start view models
    /// </summary>
    private void StartViewModels()
    {
      // Create view model for each camera
      _profileViewModels = new Dictionary<string, ProfileViewModel>();
      // idx counts only successfully initialized sensors, so views are packed into slots 1..4 in
      // order even if an earlier sensor failed.
      var idx = 1;
      foreach (var cameraStatus in _camera.CameraStatuses)
      {
        // OpenCameraConnection already showed the error dialog of each failed sensor, so only the
        // status is checked here.
        if (cameraStatus.Value == CameraStatusCode.Ok)
        {
          if (!Settings.Instance.WindowSettings.ContainsKey(cameraStatus.Key))
          {
            // A sensor seen for the first time gets one layer and an empty recipe, and these
            // defaults are written to the file on close.
            Settings.Instance.WindowSettings.Add(cameraStatus.Key, new Settings.WindowSetting() { Layers = 1, Recipe = "" });
          }

          // A sensor whose type could not be read gets type 0.
          var sensorType = _camera.SensorTypes.ContainsKey(cameraStatus.Key) ? _camera.SensorTypes[cameraStatus.Key] : 0;

          var viewModel = new ProfileViewModel(cameraStatus.Key, idx, sensorType);

          viewModel.LoadRecipeEvent += LoadRecipe;
          viewModel.MaximizeEvent += MaximizeProfile;

          // Add view to the main form
          switch (idx)
          {
            case 1:
              viewModel.View.CreateChart(idx);
              _mainView.ProfileView1.Children.Add(viewModel.View);
              break;
            case 2:
              viewModel.View.CreateChart(idx);
              _mainView.ProfileView2.Children.Add(viewModel.View);
              break;
            case 3:
              viewModel.View.CreateChart(idx);
              _mainView.ProfileView3.Children.Add(viewModel.View);
              break;
            case 4:
              viewModel.View.CreateChart(idx);
              _mainView.ProfileView4.Children.Add(viewModel.View);
              break;
          }

          // Keep track of view model
          _profileViewModels.Add(cameraStatus.Key, viewModel);

          // Initialize view model
          viewModel.Initialize();

          idx++;
        }
      }

      // Update UI depending on number of connected cameras
      OnPropertyChanged(nameof(IsProfileView2Visible));
      OnPropertyChanged(nameof(IsProfileView3Visible));
      OnPropertyChanged(nameof(IsProfileView4Visible));
      OnPropertyChanged(nameof(View1Columns));
      // The grid sizes depend on the visibility flags just raised, so this runs after them.
      UpdateProfileVisibility();
    }

    /// <summary>
    /// Open camera connection
    /// </summary>
    private void OpenCameraConnection()
    {
      if (!_camera.InitializeCameras())
      {
        return;
      }

      foreach (var cameraStatus in _camera.CameraStatuses)
      {
        // Each failing sensor gets its dialog here on the worker thread; the views are built later
        // for the sensors whose status is Ok.
        CheckCameraInitializeError(cameraStatus.Key, cameraStatus.Value);
      }
    }

    /// <summary>
    /// Check camera initialize error
    /// </summary>
    /// <param name="id">camera id</param>
    /// <param name="status">camera status</param>
    /// <returns>true, if the camera was initialized successfully</returns>
    private bool CheckCameraInitializeError(string id, CameraStatusCode status)
    {
      // Every case except Ok returns false; only the last group also stops grabbing on this
      // sensor, and the other sensors go on.
      switch (status)
      {
        case CameraStatusCode.Ok:
          return true;
        case CameraStatusCode.PeakExtractionError:
        case CameraStatusCode.XCalibrationFileError:
        case CameraStatusCode.CalibrationSensorMismatch:
          MessageBox.Show($"Calibration files are not correct for camera {id}.\n\nError code {status}\n\n" +
                          "Please, select correct calibration files and restart program.",
                          "Select calibration files");
          break;
        case CameraStatusCode.CalibrationFileOpenError:
          MessageBox.Show($"Calibration files are not correct for camera {id}.\n\nError code {status}\n\n" +
                          "Please, select correct calibration files and restart program.\n\n" +
                          "See CameraManager code how to set correct calibration path.",
                          "Select calibration files");
          break;
        case CameraStatusCode.SelfTestFailure:
          MessageBox.Show("Please check that the VEVO filter driver is correctly installed and enabled on the ethernet card.\n" +
                          "From Ethernet adapter enable Jumbo Frames by setting the value 9014 Bytes for the Packet size and set Receive Buffer Size to 2048.",
                          "Camera self test failed");
          break;
        case CameraStatusCode.UnexpectedError:
        case CameraStatusCode.UnsupportedSpeed:
        case CameraStatusCode.HeadCommandError:
        case CameraStatusCode.InvalidXml:
        case CameraStatusCode.SensorCommandError:
        case CameraStatusCode.SensorMemoryAllocationError:
        case CameraStatusCode.ZCalibrationFileError:
        case CameraStatusCode.CameraBusy:
        case CameraStatusCode.UnknownError:
          MessageBox.Show($"Could not initialize camera {id}.\n\nError code {status}", "Initialize sensor");
          _camera.StopGrabbing(id, 0);
          return false;
      }

      return false;
    }

    /// <summary>
    /// Camera profile received event handler. This method is called from a camera SDK
    /// profile thread. If the user interface updates cannot be completed before the next
    /// profile is received, the SDK may start to give CameraBusy error and will stop the
    /// profile stream.
    /// </summary>
    /// <param name="profile">profile</param>
    private void OnCameraProfileReceived(Profile profile)
    {
      try
      {
        // Profiles from sensors without a view model are dropped, and after closing starts all
        // profiles are dropped.
        if (!_profileViewModels.ContainsKey(profile.CameraId) || _closing)
        {
          return;
        }

        // Forward the profile to relevant view model
        _profileViewModels[profile.CameraId].OnCameraProfileReceived(profile);
      }
      catch (Exception e)
      {
        // Exceptions are caught here so a drawing failure does not reach the queue thread and stop
        // profile delivery for all sensors.
        Console.WriteLine(e);
      }
    }

    /// <summary>
    /// Load recipe
    /// </summary>
    /// <param name="id">camera id</param>
    /// <param name="recipe">recipe file name</param>
    /// <param name="layer">camera layer</param>
    private void LoadRecipe(string id, string recipe, int layer)
    {
      // Grabbing is stopped before the recipe is loaded and started again after, with a 10 ms
      // pause after each command; the load result is not checked, so grabbing restarts even if
      // loading failed.
      _camera.StopGrabbing(id, 10);
      _camera.LoadRecipe(id, recipe);
      // Clear old points
      if (_profileViewModels != null && _profileViewModels.ContainsKey(id))
      {
        // The old points are cleared before grabbing restarts so no points from the previous
        // recipe stay in the chart.
        _profileViewModels[id].Reset();
      }

      _camera.StartGrabbing(id, 10, layer);
    }

    /// <summary>
    /// Maximize profile view
    /// </summary>
    /// <param name="profileIndex">index to profile</param>
    /// <param name="maximize">true, if view should be maximized, false if restored</param>
    private void MaximizeProfile(int profileIndex, bool maximize)
    {
      // At most one view is maximized at a time; restoring any index clears all four flags.
      _maximized1 = profileIndex == 1 & maximize;
      _maximized2 = profileIndex == 2 & maximize;
      _maximized3 = profileIndex == 3 & maximize;
      _maximized4 = profileIndex == 4 & maximize;

      OnPropertyChanged(nameof(View1Columns));
      UpdateProfileVisibility();
    }

    /// <summary>
    /// Update profile visibility
    /// </summary>
    private void UpdateProfileVisibility()
    {
      // Each star size is 0, 1 or 2: 0 hides a column or row, 1 and 1 split evenly, and 2 fills
      // the space alone.
      int column0 = 0;
      int column1 = 0;
      int row0 = 0;
      int row1 = 0;

      if (!_maximized3 && !_maximized4)
      {
        // Column 0 is hidden only when view 3 or 4 is maximized, and fills the width when there
        // are fewer than three sensors or view 1 or 2 is maximized.
        column0 = (!_maximized1 && !_maximized2 && IsProfileView3Visible) ? 1 : 2;
      }

      if (!_maximized1 && !_maximized2 && IsProfileView3Visible)
      {
        column1 = (_maximized3 || _maximized4) ? 2 : 1;
      }

      if (!_maximized2 && !_maximized3)
      {
        // Row 0 is hidden when view 2 or 3 is maximized; with one sensor it has weight 2 and row 1
        // has 0, so it fills the height.
        row0 = (!_maximized1 && !_maximized4 && IsProfileView2Visible) ? 1 : 2;
      }

      if (!_maximized1 && !_maximized4 && IsProfileView2Visible)
      {
        row1 = (_maximized2 || _maximized3) ? 2 : 1;
      }

      _mainView.MainViewGrid.ColumnDefinitions[0].Width = new GridLength(column0, GridUnitType.Star);
      _mainView.MainViewGrid.ColumnDefinitions[1].Width = new GridLength(column1, GridUnitType.Star);
      _mainView.MainViewGrid.RowDefinitions[0].Height = new GridLength(row0, GridUnitType.Star);
      _mainView.MainViewGrid.RowDefinitions[1].Height = new GridLength(row1, GridUnitType.Star);
    }
  }
}
