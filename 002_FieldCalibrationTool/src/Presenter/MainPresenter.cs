/*
 * Drives the tool's main window: it reacts to the view's events by opening and connecting the
 * first camera found, running a field calibration, grabbing one raw frame and handing everything
 * to a shared Results object for display and reporting. DiscoverCameras runs before each
 * calibration so that identity fields, settings and calibration file names come from the connected
 * camera. A calibration run starts the library calculation, then grabs frames while the imageTaken
 * flag coordinates the polling loop with FrameGrabberCallback. Report creation writes into a
 * Reports folder under the current directory, and CopyReportsHandler copies that folder's files
 * elsewhere.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FieldCalibrationTool.Model;
using FieldCalibrationTool.View;
using OblaRa.FsApiNet.Model;
using System.Windows.Forms;
using System.Reflection;
using OblaRa.FieldCalibrationTool.View;
using System.Threading;
using System.Linq;

namespace FieldCalibrationTool.Presenter
{
    internal class MainPresenter
    {
        private readonly IMainView imainView;
        /// <summary>
        /// Shared by the calibration, report and title code; one instance lives as long as the
        /// presenter.
        /// </summary>
        private readonly Results CalibrationResults = new Results();
        /// <summary>
        /// Set by the most recent start handler; SaveCalibrationHandler reads its Z calibration
        /// path as the suggested file name.
        /// </summary>
        private ISetupView setupview;
        private FsApi _camera;
        private string cameraId;
        private string pathReport;
        private string _zcalibrationFile;
        private string _xcalibrationFile;

        /// <summary>
        /// Grab state: -1 means frames are not yet accepted, 0 means the next frame of the right
        /// size is taken, and 1 means one has been stored.
        /// </summary>
        private int imageTaken = -1;
        /// <summary>
        /// Static, so the last title text built stays readable without a presenter instance.
        /// </summary>
        public static string FsSystemInfo;

        public MainPresenter(IMainView imainView, Action showMainView)
        {
            this.imainView = imainView;
            this.imainView.OnStartCalibration += StartCalibrationHandler;
            this.imainView.OnStartIntensityCalibration += StartIntensityCalibration;
            this.imainView.OnSaveCalibration += SaveCalibrationHandler;
            this.imainView.OnCreateReport += CreateReportHandler;
            this.imainView.OnCopyReports += CopyReportsHandler;
            this.imainView.OnWindowShown += UpdateFsSystemInfo;

            // Relative to the current directory at startup; the folder is created if missing, and
            // an existing one is left as is.
            pathReport = Path.Combine(Directory.GetCurrentDirectory(), "Reports");
            Directory.CreateDirectory(pathReport);

            // The camera is opened and connected before the main view is shown, so discovery
            // messages can appear before the window.
            _camera = new FsApi();
            DiscoverCameras();
            showMainView();
        }

        /// <summary>
        /// Runs at garbage collection or process exit and wipes the saved settings, then closes the
        /// camera if it still reports connected.
        /// </summary>
        ~MainPresenter()
        {
            Properties.Settings.Default.Reset();
            Properties.Settings.Default.Save();

            if (cameraId != null && _camera.IsConnected(cameraId) == CameraStatusCode.Success)
            {
                _camera.Close();
            }
        }

        public void FrameGrabberCallback(byte[] image, int bytes, double receptionFreq)
        {
            //If the number of bytes doesn't match the expected image we ignore them
            //this is to prevent take images with height profiles already calculated
            if (imageTaken != 0)
            {
                return;
            }

            // The size must equal width times height as read from the camera, for example 2048 ×
            // 600 = 1,228,800 bytes; any other size is ignored.
            if (bytes != CalibrationResults.CameraWidth * CalibrationResults.CameraHeight)
            {
                return;
            }

            // Setting 1 both stops further frames from being stored and ends the polling loop in
            // StartCalibrationHandler.
            imageTaken = 1;

            CalibrationResults.SetImage(image, bytes);
        }

        /// <summary>
        /// Reopens the camera connection and returns false on any failed step, showing a message
        /// only for open, no-camera and connect failures.
        /// </summary>
        public bool DiscoverCameras()
        {
            //If the camera was initialized we close it so we are able to discover and update everything
            if (cameraId != null && _camera.IsConnected(cameraId) == CameraStatusCode.Success)
            {
                _camera.Close();
            }

            List<string> foundCameras = null;
            int numberCamerasFound;

            //If the camera is not initialized we initialize it
            if (cameraId == null || _camera.IsConnected(cameraId) != CameraStatusCode.Success)
            {
                numberCamerasFound = 1;
                // numberCamerasFound goes in as 1 and comes back as the count actually found; the
                // third argument is passed as 500.
                var status = _camera.Open(ref numberCamerasFound, ref foundCameras, 500);

                if (status != CameraStatusCode.Success)
                {
                    imainView.ShowMessage(string.Format("Could not initialize camera.\n\nError code {0}", status), "Initialize sensor");
                    Cursor.Current = Cursors.Default;
                    return (status == CameraStatusCode.Success);
                }
                if (numberCamerasFound == 0)
                {
                    _camera.Close();
                    imainView.ShowMessage("Camera was not found.", "Initialize sensor");
                    Cursor.Current = Cursors.Default;
                    CalibrationResults.SerialNumber = "N/A";
                    CalibrationResults.CameraMac = "N/A";
                    CalibrationResults.DeviceVersion = "N/A";
                    return false;
                }

                // With several cameras only the first in the returned list is used.
                cameraId = foundCameras.First();

                status = _camera.Connect(cameraId, null);
                if (status != CameraStatusCode.Success)
                {
                    imainView.ShowMessage(string.Format("Could not initialize camera.\n\nError code {0}", status), "Initialize sensor");
                    Cursor.Current = Cursors.Default;
                    return (status == CameraStatusCode.Success);
                }

                // Saved settings belong to one camera id; a different id resets them before the
                // new id is stored.
                if (Properties.Settings.Default.CameraId != cameraId)
                {
                    Properties.Settings.Default.Reset();
                    Properties.Settings.Default.CameraId = cameraId;
                }

                int sensorDataInFlash = 0;
                status = _camera.GetParameter(cameraId, "sensor_data_in_flash", out sensorDataInFlash);
                // Calibration files, sensor type and serial number are read only when the sensor
                // reports its data in flash; otherwise these fields keep their earlier values.
                if (status == CameraStatusCode.Success && sensorDataInFlash == 1)
                {
                    status = _camera.SetParameter(cameraId, "peak_y_unit", 1);
                    if (status != CameraStatusCode.Success)
                    {
                        // Every failure in this block returns false without a message, and
                        // settings read so far are not saved.
                        return (status == CameraStatusCode.Success);
                    }
                    status = _camera.GetParameter(cameraId, "sensor_calibration_file", ref _zcalibrationFile);
                    if (status != CameraStatusCode.Success)
                    {
                        return (status == CameraStatusCode.Success);
                    }
                    if (_zcalibrationFile != null)
                    {
                        Properties.Settings.Default.zCalibFile = _zcalibrationFile;
                    }

                    status = _camera.SetParameter(cameraId, "peak_x_unit", 1);
                    if (status != CameraStatusCode.Success)
                    {
                        return (status == CameraStatusCode.Success);
                    }
                    status = _camera.GetParameter(cameraId, "sensor_x_calibration_file", ref _xcalibrationFile);
                    if (status != CameraStatusCode.Success)
                    {
                        return (status == CameraStatusCode.Success);
                    }
                    if (_xcalibrationFile != null)
                    {
                        Properties.Settings.Default.xCalibFile = _xcalibrationFile;
                    }

                    status = _camera.GetParameter(cameraId, "sensor_type", out CalibrationResults.SensorType);
                    if (status != CameraStatusCode.Success)
                    {
                        return (status == CameraStatusCode.Success);
                    }

                    status = _camera.GetParameter(cameraId, "device_serial_number", ref CalibrationResults.SerialNumber);
                    if (status != CameraStatusCode.Success)
                    {
                        return (status == CameraStatusCode.Success);
                    }

                    if (CalibrationResults.SerialNumber != null)
                    {
                        Properties.Settings.Default.SerialNumber = CalibrationResults.SerialNumber;
                    }
                    else
                    {
                        CalibrationResults.SerialNumber = "N/A";
                    }
                }

                //Save settings and reload
                Properties.Settings.Default.Save();
                Properties.Settings.Default.Reload();

                //Try to set the above values matching the camera model
                _camera.SetParameter(cameraId, "mtu", 9014);
                // Return codes of these two calls are not checked, so failure here does not stop
                // discovery.
                _camera.SetParameter(cameraId, "ifg", 20);

                _camera.GetDeviceVersion(cameraId, ref CalibrationResults.DeviceVersion);
                // CameraMac is filled from the library's serial number call, while SerialNumber
                // comes from the device_serial_number parameter.
                _camera.GetSerialNumber(cameraId, ref CalibrationResults.CameraMac);
            }

            return true;
        }

        public void StartIntensityCalibration()
        {
            if (!DiscoverCameras())
            {
                return;
            }

            // true asks the setup dialog for the intensity variant; the calibration flow passes
            // false.
            setupview = new SetupView();
            if (setupview.ShowDialog(true) != DialogResult.OK)
            {
                return;
            }

            if (cameraId == null || _camera.IsConnected(cameraId) != CameraStatusCode.Success)
            {
                return;
            }

            // The intensity window shares the presenter's camera object and id, and reads its file
            // paths from the setup view.
            IntensityCalibrationView intensityview = new IntensityCalibrationView(_camera, cameraId, setupview);
            intensityview.ShowDialog();
        }


        public void StartCalibrationHandler()
        {
            Cursor.Current = Cursors.WaitCursor;

            var status = DiscoverCameras();
            // The title is refreshed even when discovery failed, so it shows "N/A" fields or the
            // last known values.
            UpdateFsSystemInfo();
            if (!status)
            {
                Cursor.Current = Cursors.Default;
                return;
            }

            setupview = new SetupView();
            if (setupview.ShowDialog(false) != DialogResult.OK)
            {
                return;
            }

            Cursor.Current = Cursors.WaitCursor;

            //Verify that the camera is initialized
            if (cameraId != null && _camera.IsConnected(cameraId) == CameraStatusCode.Success)
            {

                // Only the text before the first space is parsed, so "250 um" gives 250.0;
                // unparsable text leaves the list empty and no expected height is sent.
                string stringExpectedGrooveHeight = imainView.GetExpectedGrooveHeight().Split(' ')[0];
                CalibrationResults.grooveHeightsExpected.Clear();
                double aux;

                if (Double.TryParse(stringExpectedGrooveHeight, out aux))
                {
                    CalibrationResults.grooveHeightsExpected.Add(aux);
                }

                // On success the library fills CalculationResults in place, and that object later
                // drives the view and the report.
                var calibrationStatus = _camera.FieldCalibrationStart(cameraId, setupview.XCalibrationFilePath, setupview.ZCalibrationFilePath, CalibrationResults.grooveHeightsExpected, ref CalibrationResults.CalculationResults);

                if (calibrationStatus != CameraStatusCode.Success)
                {
                    imainView.ShowMessage(string.Format("Calibration failed.\n\nError code {0}", calibrationStatus), "Calibrating sensor");
                    return;
                }

                Thread.Sleep(500);
                // Dropping the previous frame means a run that grabs no new frame produces no GIF.
                CalibrationResults.ClearImage();
                _camera.GetParameter(cameraId, "sensor_type", out CalibrationResults.SensorType);
                _camera.SetFrameGrabberCallback(cameraId, FrameGrabberCallback);

                //Special cases of sensor type that use 50 kHz instead of 20 kHz
                if (CalibrationResults.SensorType == 1220 || CalibrationResults.SensorType > 1600)
                {
                    _camera.SetParameter(cameraId, "reg_pulse_freq", 50);
                }
                else
                {
                    _camera.SetParameter(cameraId, "reg_pulse_freq", 20);
                }

                Thread.Sleep(10);

                //Since we don't want to have to deal with height profiles we turn off initially
                _camera.SetParameter(cameraId, "peak_enable", 0);

                // Width and height are read after the pulse and peak settings and before grabbing
                // starts, so the callback's size check uses the camera's current dimensions.
                _camera.GetParameter(cameraId, "image_width", out CalibrationResults.CameraWidth);
                _camera.GetParameter(cameraId, "image_height", out CalibrationResults.CameraHeight);

                // Reset before StartGrabbing so that no frame is stored until the loop moves the
                // state to 0.
                imageTaken = -1;

                _camera.StartGrabbing(cameraId);

                //FOR NOW JUST TAKE ONE IMAGE = ~8 seconds
                for (int times = 0; times < 800; times++)
                {
                    if (imageTaken == 1)
                    {
                        Thread.Sleep(10);
                        break;
                    }

                    if (times == 5)
                    {
                        imageTaken = 0; //We were not able to grab a raw image so we just don't wait for them
                    }

                    Thread.Sleep(10);
                }

                _camera.StopGrabbing(cameraId);
                // The callback is unhooked so later frames cannot replace the stored image or
                // change imageTaken.
                _camera.SetFrameGrabberCallback(cameraId, null);

                imainView.SetResults(CalibrationResults.CalculationResults, CalibrationResults.SensorType);
            }

            Cursor.Current = Cursors.Default;
        }

        public void SaveCalibrationHandler()
        {
            var dialog = new SaveFileDialog
            {
                DefaultExt = ".dat",
                Filter = string.Format("Calibration file (*{0})|*{0}", ".dat"),
                Title = "Save the Z calibration file",
                FileName = setupview.ZCalibrationFilePath
            };

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // Saves the calibration held by the library to the chosen file; it does not use
                // the Results object.
                var status = _camera.FieldCalibrationSave(cameraId, dialog.FileName);
                if (status != CameraStatusCode.Success)
                {
                    imainView.ShowMessage(string.Format("Saving the calibration failed.\n\nError code {0}", status), "Saving calibration");
                }
            }
        }

        public void CreateReportHandler()
        {
            // The current serial number is stored in settings before the dialog opens.
            if (CalibrationResults.SerialNumber != null)
            {
                Properties.Settings.Default.SerialNumber = CalibrationResults.SerialNumber;
            }

            IReportParametersView reportparametersview = new ReportParametersView();

            reportparametersview.ShowDialog(pathReport);
            // An empty file name from the dialog is treated as cancel, and nothing is written.
            if (String.IsNullOrEmpty(reportparametersview.FileName))
            {
                return;
            }
            string csvfilename = Path.Combine(pathReport, reportparametersview.FileName);
            // The serial number typed in the dialog replaces the one read from the camera, and
            // later titles use it.
            CalibrationResults.SerialNumber = reportparametersview.SerialNumber;
            // ".CSV" is appended to the chosen name, and any GIF is written next to it with the
            // same base name.
            CalibrationResults.CreateCSVReport(csvfilename + ".CSV");
        }

        public void CopyReportsHandler(string path)
        {
            // Only top-level files are copied, and existing files of the same name at the
            // destination are overwritten.
            foreach (String filePath in Directory.GetFiles(pathReport))
            {
                string fileName = Path.GetFileName(filePath);
                if (fileName != null)
                {
                    string destFile = Path.Combine(path, fileName);
                    File.Copy(filePath, destFile, true);
                }
            }
        }
        public void UpdateFsSystemInfo()
        {
            // The version shown as the tool version is taken from the FsApiNet.dll the tool runs
            // with, whatever the current folder, formatted as Major.Minor.Build, for example 3.2.1.
            Assembly fsApi = typeof(FsApi).Assembly;
            AssemblyName fsApiName = fsApi.GetName();
            Version fsApiVersion = fsApiName.Version;

            CalibrationResults.SoftwareVersion = String.Format("{0}.{1}.{2}", fsApiVersion.Major, fsApiVersion.Minor, fsApiVersion.Build);
            FsSystemInfo = "Field Calibration Tool v. " + CalibrationResults.SoftwareVersion;

            // Each optional part is appended only when known; for example a firmware value with no
            // MAC or serial gives "Field Calibration Tool v. x.y.z | Firmware v. …".
            if (CalibrationResults.DeviceVersion != null)
            {
                FsSystemInfo += " | Firmware v. " + CalibrationResults.DeviceVersion;
            }
            if (CalibrationResults.CameraMac != null)
            {
                FsSystemInfo += " | MAC address: " + CalibrationResults.CameraMac;
            }
            if (CalibrationResults.SerialNumber != null)
            {
                FsSystemInfo += " | LCI sensor S/N: " + CalibrationResults.SerialNumber;
            }

            imainView.SetTitle(FsSystemInfo);
        }
    }
}
