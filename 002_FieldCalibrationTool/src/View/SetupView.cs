/*
 * A modal dialog that collects the Z and X calibration file paths and, for an intensity
 * calibration only, an intensity calibration file path. ShowDialog(bool) sets the title, shows or
 * hides the intensity row, fills Z and X from the stored settings and then runs the form; the
 * caller reads the path properties and the Is…Set flags after it returns. The Browse buttons pass
 * their text box and a new file dialog to Browse.
 */
namespace OblaRa.FieldCalibrationTool.View
{
    using System;
    using System.Windows.Forms;
    using global::FieldCalibrationTool.Properties;
    using global::FieldCalibrationTool.View;

    /// <summary>
    /// Asks for the calibration files: Z and X, and for an intensity calibration also the intensity
    /// calibration file. Z and X start from the names the sensor reported.
    /// </summary>
    public partial class SetupView : Form, ISetupView
    {
        public SetupView()
        {
            InitializeComponent();
        }

        public string ZCalibrationFilePath => textBoxZ.Text;

        public string XCalibrationFilePath => textBoxX.Text;

        public string IntensityCalibrationFilePath => textBoxIntensity.Text;

        /// <summary>
        /// "Set" only means the text is non-empty; whether the file exists is not checked here.
        /// </summary>
        public bool IsZCalibrationFileSet => !string.IsNullOrEmpty(ZCalibrationFilePath);

        public bool IsXCalibrationFileSet => !string.IsNullOrEmpty(XCalibrationFilePath);

        public bool IsIntensityCalibrationFileSet => !string.IsNullOrEmpty(IntensityCalibrationFilePath);

        public DialogResult ShowDialog(bool intensityCalibration)
        {
            Text = intensityCalibration ? "Intensity calibration setup" : "Field calibration setup";
            // The intensity text box is hidden but not cleared, so if the same form is shown again
            // its earlier text remains in IntensityCalibrationFilePath.
            labelIntensity.Visible = textBoxIntensity.Visible = buttonBrowseIntensity.Visible = intensityCalibration;
            // Z and X are overwritten from the settings on every showing, which discards edits
            // from an earlier showing.
            textBoxZ.Text = Settings.Default.zCalibFile;
            textBoxX.Text = Settings.Default.xCalibFile;
            return ShowDialog();
        }

        private static void Browse(TextBox textBox, FileDialog dialog)
        {
            // The dialog is disposed here, so each call needs a new dialog, as the handlers pass.
            using (dialog)
            {
                dialog.FileName = textBox.Text;
                dialog.Filter = "Calibration file (*.dat)|*.dat|All files (*.*)|*.*";
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    textBox.Text = dialog.FileName;
                }
            }
        }

        private void buttonBrowseZ_Click(object sender, EventArgs e)
        {
            Browse(textBoxZ, new OpenFileDialog { Title = "Z calibration file" });
        }

        private void buttonBrowseX_Click(object sender, EventArgs e)
        {
            Browse(textBoxX, new OpenFileDialog { Title = "X calibration file" });
        }

        private void buttonBrowseIntensity_Click(object sender, EventArgs e)
        {
            // A save dialog with OverwritePrompt off lets a file that does not exist yet be named,
            // and an existing one be picked without asking.
            Browse(textBoxIntensity, new SaveFileDialog { Title = "Intensity calibration file", OverwritePrompt = false });
        }
    }
}
