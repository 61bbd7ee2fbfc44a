using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using OblaRa.FsApiNet.Model;

namespace PelteRa.Model
{
  internal class CameraManager
  {
    #region Public fields
    public List<string> CameraIds;
    public Dictionary<string, CameraStatusCode> CameraStatuses;
    public Dictionary<string, int> SensorTypes;

    /// <summary>
    /// ConcurrentQueue.Count is a snapshot; it can change before the caller uses it.
    /// </summary>
    public int QueueLength => _queue.Count;
    #endregion

    #region Private types, const and fields

    private const int NotModified = -1;
    /// <summary>
    /// At 30000 the oldest profile is dropped on each new one, so the queue holds at most 30000
    /// profiles plus any enqueued at the same moment.
    /// </summary>
    private const int QueueMaxLength = 30000;
    private const int SensorDiscoveryTimeout = 2000;
    /// <summary>
    /// Maximum number of points per profile. This component does not know how many points device
    /// software actually can send. MaxPointCount should be set based on component requirement, not
    /// based what device software is assumed to send.
    /// </summary>
    private const int MaxPointCount = 20000;

    /// <summary>
    /// Peak unit when X and Y are in micrometers
    /// </summary>
    private const int PeakUnitMicrometer = 1;

    /// <summary>
    /// Camera object
    /// </summary>
    private FsApi _camera;
    private readonly ConcurrentQueue<Profile> _queue;

    private bool _exitRequested;

    private struct Settings
    {
      internal string ZCalibrationFile;
      internal string XCalibrationFile;
    }
    private Settings _settings;
    #endregion

    #region Events

    public delegate void ProfileReceivedHandler(Profile profile);
    public event ProfileReceivedHandler OnProfileReceivedEvent;

    #endregion

    /// <summary>
    /// Constructor
    /// </summary>
    public CameraManager()
    {
      CameraIds = new List<string>();
      CameraStatuses = new Dictionary<string, CameraStatusCode>();
      SensorTypes = new Dictionary<string, int>();

      // Initialize thread environment
      _queue = new ConcurrentQueue<Profile>();

      // QueueThread is used for displaying profiles. QueueThread priority is highest to have smoothest possible
      // user interface. Higher priority should make also callback thread to respond faster, which is
      // needed to avoid CameraBusy errors.
      // Highest priority needs also QueueMaxLength and QueueThread delay to prevent the display from loading
      // the CPU 100%. If the CPU is 100% busy, the priorities won't work.
      var queueThread = new Thread(QueueThread) { Priority = ThreadPriority.Highest };
      // The queue thread starts in the constructor, before any sensor opens, and runs until
      // _exitRequested is set.
      queueThread.Start();
    }

    /// <summary>
    /// Close camera
    /// </summary>
    public void Close()
    {
      _exitRequested = true;

      if (CameraIds == null)
      {
        return;
      }

      foreach (var cameraId in CameraIds)
      {
        // An empty id is skipped; the remaining sensors are still stopped and the SDK closed.
        if (string.IsNullOrEmpty(cameraId))
        {
          continue;
        }

        _camera.StopGrabbing(cameraId);
        _camera.RemoveLineCallback(cameraId);
      }

      // The pause lets callbacks already in progress finish before the SDK is closed; before
      // InitializeCameras there is no SDK to close.
      Thread.Sleep(500);
      _camera?.Close();
    }

    /// <summary>
    /// Initialize VEA library communication to the sensor device.
    /// This method opens connection to the device.
    /// </summary>
    public bool InitializeCameras()
    {
      var cameraCount = 1;

      if (_camera == null)
      {
        _camera = new FsApi();
      }

      // CameraIds is passed by ref, so the SDK fills or replaces the list; a non-Ok status or zero
      // sensors both end initialization with the queue thread stopped.
      if (_camera.Open(ref cameraCount, ref CameraIds, SensorDiscoveryTimeout) != CameraStatusCode.Ok || cameraCount == 0)
      {
        if (cameraCount == 0)
        {
          _camera.Close();
        }

        _exitRequested = true;
        return false;
      }

      // Camera initializations can be executed in threads for faster boot time
      foreach (var id in CameraIds)
      {
        // Sensors are initialized one after another; CameraStatuses.Add throws if the SDK reports
        // the same id twice.
        var statusCode = InitializeCamera(id);

        CameraStatuses.Add(id, statusCode);
      }

      return true;
    }

    /// <summary>
    /// Initialize camera
    /// </summary>
    /// <param name="id">camera id</param>
    /// <returns>camera status</returns>
    private CameraStatusCode InitializeCamera(string id)
    {

      int sensorDataInFlash;
      var calibrationError = CameraStatusCode.CalibrationFileOpenError;
      var calibrationErrorX = CameraStatusCode.CalibrationFileOpenError;

      // Client connection to device
      var statusCode = _camera.Connect(id);
      // A self test failure does not stop initialization; the rest of setup runs and the failure
      // is returned at the end so it is still reported.
      var selfTestFailed = (statusCode == CameraStatusCode.SelfTestFailure);

      // The camera self test fails if the computer doesn't have VEA software filter driver installed on the
      // computers NIC, or the driver is installed but not enabled in the driver properties.
      if (selfTestFailed)
      {
        statusCode = CameraStatusCode.Ok;
      }

      else if (statusCode != CameraStatusCode.Ok)
      {
        return statusCode;
      }


      // Read camera static recipe values
      statusCode = _camera.GetParameter(id, "sensor_data_in_flash", out sensorDataInFlash);
      if (statusCode != CameraStatusCode.Ok)
      {
        return statusCode;
      }

      // Set profile limit to be static. Width can have more or less points. Add or remove some depending on width in your host application.
      _camera.SetParameter(id, "max_point_count", MaxPointCount);

      // Z Calibration selection
      // We have either file in flash or we set calibration files from program setup
      if (sensorDataInFlash == 1)
      {
        // A null file name selects calibration stored in the sensor flash; if flash data is not
        // reported, both errors stay at their initial non-Ok value and the fixed files below are
        // tried instead.
        _settings.ZCalibrationFile = null; // Use from flash.
        calibrationError = _camera.SetParameter(id, "sensor_calibration_file", _settings.ZCalibrationFile);
        if (calibrationError != CameraStatusCode.Ok)
        {
          return calibrationError;
        }
        _settings.XCalibrationFile = null; // Use from flash.
        calibrationErrorX = _camera.SetParameter(id, "sensor_x_calibration_file", _settings.XCalibrationFile);
        if (calibrationErrorX != CameraStatusCode.Ok)
        {
          return calibrationErrorX;
        }
      }
      if (calibrationError != CameraStatusCode.Ok)
      {
        // This fallback runs only when no flash calibration was set, and any failure here is
        // reported as CalibrationFileOpenError, whatever the SDK returned.
        _settings.ZCalibrationFile = @"C:\FocalSpec\Calibration\z-calibration_.dat";
        calibrationError = _camera.SetParameter(id, "sensor_calibration_file", _settings.ZCalibrationFile);
        if (calibrationError != CameraStatusCode.Ok)
        {
          _settings.ZCalibrationFile = null;
          return CameraStatusCode.CalibrationFileOpenError;
        }
      }
      // X Calibration selection
      // We have either file in flash or we set calibration files from program setup

      if (calibrationErrorX != CameraStatusCode.Ok)
      {
        _settings.XCalibrationFile = @"C:\FocalSpec\Calibration\x-calibration_.dat";
        calibrationErrorX = _camera.SetParameter(id, "sensor_x_calibration_file", _settings.XCalibrationFile);
        if (calibrationErrorX != CameraStatusCode.Ok)
        {
          _settings.XCalibrationFile = null;
          return CameraStatusCode.CalibrationFileOpenError;
        }
      }
          
      // Set unit for peak Y coordinates, where the unit is 1/1000 of a millimeter. 
      statusCode = _camera.SetParameter(id, "peak_y_unit", PeakUnitMicrometer);
      if (statusCode != CameraStatusCode.Ok)
      {
        return statusCode;
      }
      // When flash calibration is used the file name is read back from the sensor so the settings
      // hold the name actually in use.
      if (_settings.ZCalibrationFile == null)
      {
        string calibrationFile = null;
        statusCode = _camera.GetParameter(id, "sensor_calibration_file", ref calibrationFile);
        if (statusCode != CameraStatusCode.Ok)
        {
          return statusCode;
        }

        _settings.ZCalibrationFile = calibrationFile;
      }

      // Set unit for peak X coordinates, where the unit is 1/1000 of a millimeter. 
      statusCode = _camera.SetParameter(id, "peak_x_unit", PeakUnitMicrometer);
      if (statusCode != CameraStatusCode.Ok)
      {
        return statusCode;
      }
      if (_settings.XCalibrationFile == null)
      {
        string calibrationFile = null;
        statusCode = _camera.GetParameter(id, "sensor_x_calibration_file", ref calibrationFile);
        if (statusCode != CameraStatusCode.Ok)
        {
          return statusCode;
        }

        _settings.XCalibrationFile = calibrationFile;
      }

      int sensorType;
      statusCode = _camera.GetParameter(id, "sensor_type", out sensorType);
      // The sensor type is stored even when reading it failed, in which case the stored value is
      // whatever the out parameter held.
      SensorTypes[id] = sensorType;
      if (statusCode != CameraStatusCode.Ok)
      {
        return statusCode;
      }
      
      // Add camera callback and start grabbing
      statusCode = SetLayer(id, 1);

      if (!selfTestFailed)
      {
        return statusCode;
      }

      return CameraStatusCode.SelfTestFailure;
    }

    /// <summary>
    /// Start grabbing.
    /// </summary>
    /// <param name="id">camera id</param>
    /// <param name="timeToSleep">Sleep time after command in millisecond.</param>
    /// <returns>0 if success, NotModified if grabbing already started, error code if error</returns>
    public int StartGrabbing(string id, int timeToSleep)
    {
      // Check if grabbing already. Starting grabbing is ignored if already grabbing.
      var status = (int)_camera.GetParameter(id, "grabbing", out var grabbing);
      if (timeToSleep > 0)
      {
        Thread.Sleep(timeToSleep);
      }
      if (status != 0)
      {
        return status;
      }
      if (grabbing == 1)
      {
        // Start grabbing request ignored.
        return NotModified;
      }
    
      return (int)_camera.StartGrabbing(id);
    }

    /// <summary>
    /// Start grabbing and define data layer to be collected.
    /// </summary>
    /// <param name="id">camera id</param>
    /// <param name="timeToSleep">Sleep time after command in millisecond.</param>
    /// <param name="layer">layer</param>
    /// <returns>0 if success, error code if error</returns>
    public int StartGrabbing(string id, int timeToSleep, int layer)
    {
      // Select correct layer
      var statusCode = SetLayer(id, layer);
      if (statusCode != CameraStatusCode.Ok)
      {
        return (int)statusCode;
      }
      
      // The layer callbacks are replaced first, then grabbing starts; a layer error is returned as
      // its numeric status.
      return StartGrabbing(id, timeToSleep);
    }

    public int StopGrabbing(string id, int timeToSleep)
    {
      // Check grabbing before calling stop. Stopping grabbing is ignored if not grabbing.
      var status = (int)_camera.GetParameter(id, "grabbing", out int grabbing);
      if (status != 0)
      {
        return status;
      }
      if (grabbing == 0)
      {
        status = NotModified;
      }
      else
      {
        status = (int)_camera.StopGrabbing(id);
      }
      // The sleep follows the stop command so the sensor has time to settle before the next
      // command.
      if (timeToSleep > 0)
      {
        Thread.Sleep(timeToSleep);
      }

      return status;
    }

    /// <summary>
    /// Load recipe
    /// </summary>
    /// <param name="id">camera id</param>
    /// <param name="recipe">recipe name</param>
    /// <returns>error code</returns>
    public CameraStatusCode LoadRecipe(string id, string recipe)
    {
      return _camera.SetParameter(id, "load_recipe", recipe);
    }

    /// <summary>
    /// Save recipe
    /// </summary>
    /// <param name="id">camera id</param>
    /// <param name="recipe">recipe name</param>
    /// <returns>error code</returns>
    public CameraStatusCode SaveRecipe(string id, string recipe)
    {
      return _camera.SetParameter(id, "save_recipe", recipe);
    }

    /// <summary>
    /// Set callback for set layer
    /// </summary>
    /// <param name="id">camera id</param>
    /// <param name="layer">layer</param>
    /// <returns>error code</returns>

    private CameraStatusCode SetLayer(string id, int layer)
    {
      var statusCode = CameraStatusCode.Ok;

      // Add camera callback for profiles
      _camera.RemoveLineCallback(id);
      _camera.SetLineSortingOrder(id, SortingOrder.Disabled); // Use default profile order.
      var lineCallback = GetLineCallback(id);
      // One callback is registered for each of layers 0 to layer-1; only the status of the last
      // registration is returned, and layer 0 or below registers none and returns Ok.
      for (var i = 0; i < layer; i++)
      {
        statusCode = _camera.SetLineCallback(id, i, lineCallback);
      }

      return statusCode;
    }

    /// <summary>
    /// Get line callback based on camera id.
    /// </summary>
    /// <param name="id">camera id</param>
    /// <returns>callback</returns>
    private FsApi.LineCallback GetLineCallback(string id)
    {
      // Each position in CameraIds has its own callback method, so the callback can name its
      // sensor; a fifth sensor or an unknown id shares the first callback and its profiles are
      // labeled with the first sensor id.
      switch (CameraIds.IndexOf(id))
      {
        case 0:
          return LineCallback1;
        case 1:
          return LineCallback2;
        case 2:
          return LineCallback3;
        case 3:
          return LineCallback4;
        default:
          return LineCallback1;
      }
    }

    #region Callbacks

    /// <summary>
    /// Line callback for camera1
    /// </summary>
    /// <param name="layerId">layerId</param>
    /// <param name="zValues">z values</param>
    /// <param name="intensityValues">intensity values</param>
    /// <param name="lineLength">line length</param>
    /// <param name="xStep">X scale</param>
    /// <param name="header">binary header within serial data</param>
    private void LineCallback1(int layerId, float[] zValues, float[] intensityValues, int lineLength, double xStep, FsApi.Header header)
    {
      LineCallback(CameraIds[0], layerId, zValues, intensityValues, lineLength, xStep, header);
    }

    /// <summary>
    /// Line callback for camera2
    /// </summary>
    /// <param name="layerId">layerId</param>
    /// <param name="zValues">z values</param>
    /// <param name="intensityValues">intensity values</param>
    /// <param name="lineLength">line length</param>
    /// <param name="xStep">X scale</param>
    /// <param name="header">binary header within serial data</param>
    private void LineCallback2(int layerId, float[] zValues, float[] intensityValues, int lineLength, double xStep, FsApi.Header header)
    {
      LineCallback(CameraIds[1], layerId, zValues, intensityValues, lineLength, xStep, header);
    }

    /// <summary>
    /// Line callback for camera3
    /// </summary>
    /// <param name="layerId">layerId</param>
    /// <param name="zValues">z values</param>
    /// <param name="intensityValues">intensity values</param>
    /// <param name="lineLength">line length</param>
    /// <param name="xStep">X scale</param>
    /// <param name="header">binary header within serial data</param>
    private void LineCallback3(int layerId, float[] zValues, float[] intensityValues, int lineLength, double xStep, FsApi.Header header)
    {
      LineCallback(CameraIds[2], layerId, zValues, intensityValues, lineLength, xStep, header);
    }

    /// <summary>
    /// Line callback for camera4
    /// </summary>
    /// <param name="layerId">layerId</param>
    /// <param name="zValues">z values</param>
    /// <param name="intensityValues">intensity values</param>
    /// <param name="lineLength">line length</param>
    /// <param name="xStep">X scale</param>
    /// <param name="header">binary header within serial data</param>
    private void LineCallback4(int layerId, float[] zValues, float[] intensityValues, int lineLength, double xStep, FsApi.Header header)
    {
      LineCallback(CameraIds[3], layerId, zValues, intensityValues, lineLength, xStep, header);
    }

    /// <summary>
    /// Line callback for camera 
    /// </summary>
    /// <param name="id">camera id</param>
    /// <param name="layerId">layerId</param>
    /// <param name="zValues">z values</param>
    /// <param name="intensityValues">intensity values</param>
    /// <param name="lineLength">line length</param>
    /// <param name="xStep">X scale</param>
    /// <param name="header">binary header within serial data</param>
    private void LineCallback(string id, int layerId, float[] zValues, float[] intensityValues, int lineLength, double xStep, FsApi.Header header)
    {
      // After exit is requested, arriving profiles are discarded without allocation.
      if (_exitRequested)
      {
        return;
      }

      var profile = new Profile(id, layerId, zValues, intensityValues, lineLength, xStep, header);

      // Enqueue happens before the length check, so the oldest profile is dropped, not the newest.
      _queue.Enqueue(profile);
      // QueueMaxLength is needed to prevent the memory full
      if (QueueLength > QueueMaxLength)
      {
        _queue.TryDequeue(out profile);
      }
    }

    /// <summary>
    /// Queue thread
    /// </summary>
    private void QueueThread()
    {
      while (!_exitRequested)
      {
        try
        {
          Profile profile = null;
          // Any and TryDequeue are separate steps; TryDequeue can still fail, leaving profile null
          // so nothing is raised this round.
          if (_queue.Any())
          {
            if (!_queue.TryDequeue(out profile))
            {
              Thread.Sleep(0);
            }
          }
          else
          {
            // Idle, no need to busy wait
            Thread.Sleep(1);
          }

          try
          {
            // Is someone listening?
            if (OnProfileReceivedEvent != null && profile != null)
            {
              // The event runs on this queue thread, not the UI thread, and profiles are delivered
              // one at a time in arrival order.
              OnProfileReceivedEvent(profile);
            }
          }
          catch
          {
            // lost packets are handled elsewhere
          }
        }
        catch
        {
          // loose queued packets
        }
      }
    }

    #endregion
  }
}
