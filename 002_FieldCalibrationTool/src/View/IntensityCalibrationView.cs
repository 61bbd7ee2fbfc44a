/*
 * Runs an intensity calibration on the camera held in the FsApi object. Start checks and sends the
 * filter length, pulse width and gain, then starts the one-second progress timer. Each tick reads
 * a progress value and reloads the preview bitmap the camera writes. Stop ends the run and shows
 * the corrected bitmap, and Save writes the result to the setup view's intensity calibration path.
 * The buttons unlock in the order Start, Stop, Save, and closing the form stops the run.
 */
namespace FieldCalibrationTool.View
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using OblaRa.FsApiNet.Model;

    public partial class IntensityCalibrationView : Form
    {
        private readonly FsApi _camera;
        private readonly string _cameraId;
        private readonly ISetupView _setupView;

        public IntensityCalibrationView(FsApi camera, string cameraId, ISetupView setupView)
        {
            _camera = camera;
            _cameraId = cameraId;
            _setupView = setupView;
            InitializeComponent();
            // The timer only begins ticking after a start call that returns Ok.
            timerProgress.Tick += timer_Tick;
        }

        private void stop_Click(object sender, EventArgs e)
        {
            parameters.Enabled = true;
            timerProgress.Stop();
            // The old image is disposed before it is replaced, so its resources are freed.
            pictureBoxCorrected.Image?.Dispose();

            var resultPath = "CorrectedOutput.bmp";
            // The camera writes the corrected image to this relative path, and the code below
            // reads it back.
            _camera.IntensityCalibrationStop(_cameraId, resultPath);

            // Image.FromFile keeps the file locked until the image is disposed. Cloning and then
            // disposing releases the file so a later run can overwrite it.
            using (var img = Image.FromFile(resultPath))
            {
                pictureBoxCorrected.Image = (Image)img.Clone();
                pictureBoxCorrected.Update();
            }

            ResultTabControl.SelectTab(tabPageCorrected);
            buttonSave.Enabled = true;
            buttonStart.Enabled = true;
            buttonStop.Enabled = false;
        }

        private void start_Click_1(object sender, EventArgs e)
        {
            // Text that is no number is refused here, before any parameter is sent to the camera.
            if (!int.TryParse(comboBoxFilter.Text, out var filterLength) ||
                !double.TryParse(textBoxPulse.Text, out var pulse) ||
                !double.TryParse(textBoxGain.Text, out var gain))
            {
                MessageBox.Show(@"Filter length, pulse width and gain must be numbers.", @"Intensity Calibration",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            _camera.SetParameter(_cameraId, "peak_average_intensity_filter_length", filterLength);

            _camera.SetParameter(_cameraId, "reg_pulse_width_float", pulse);

            // Gain is clamped to a minimum of 0.05, so 0 or -1 becomes 0.05, while 1.0 passes
            // unchanged.
            if (gain < 0.05)
            {
                gain = 0.05;
            }

            var status = _camera.IntensityCalibrationStart(_cameraId,
                _setupView.XCalibrationFilePath,
                _setupView.ZCalibrationFilePath,
                _setupView.IntensityCalibrationFilePath,
                checkBoxSmooth.Checked,
                gain);

            // On any other status nothing changes and the timer stays stopped, so the user can
            // correct the input and retry.
            if (status == CameraStatusCode.Ok)
            {
                parameters.Enabled = false;
                
                // Stop stays disabled here until a timer tick reports progress above 20.
                buttonStop.Enabled = false;
                buttonSave.Enabled = false;
                buttonStart.Enabled = false;
                ResultTabControl.SelectTab(PreviewTabPage);
                timerProgress.Start();
            }
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            pictureBoxPreview.Image?.Dispose();

            var resultPath = "progress.bmp";
            var progress = _camera.IntensityCalibrationProgress(_cameraId, resultPath);

            // A progress of 20 keeps Stop disabled, while 20.5 enables it.
            if (progress > 20)
            {
                buttonStop.Enabled = true;
            }

            // F2 gives two decimals, so 37.5 shows as "37.50 %".
            labelProgress.Text = progress.ToString("F2") + @" %";

            using (var img = Image.FromFile(resultPath))
            {
                pictureBoxPreview.Image = (Image)img.Clone();
                pictureBoxPreview.Update();
            }
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            if (_camera.IntensityCalibrationSave(_cameraId, _setupView.IntensityCalibrationFilePath))
            {
                MessageBox.Show(@"The calibration file " + _setupView.IntensityCalibrationFilePath +
                    @" was saved successfully.", @"Intensity Calibration");
            }
            else
            {
                MessageBox.Show(@"Failed to save the calibration file: " + _setupView
                    .IntensityCalibrationFilePath + @".",
                    @"Intensity Calibration",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
            }
        }

        private void IntensityCalibrationView_FormClosing(object sender, FormClosingEventArgs e)
        {
            pictureBoxPreview.Image?.Dispose();
            pictureBoxCorrected.Image?.Dispose();
            // The stop call is made even when no run is active, and it passes an empty result
            // path.
            _camera.IntensityCalibrationStop(_cameraId, "");
            timerProgress.Stop();
        }
    }
}
