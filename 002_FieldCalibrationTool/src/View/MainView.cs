/*
 * Shows the sensor's calibration results in a WinForms window and turns each button click, and the
 * first showing of the window, into an event without arguments. The copy-reports event is the
 * exception: it carries the folder chosen in a dialog. A presenter subscribes to these events and
 * calls back through SetResults, ShowMessage, SetTitle and GetExpectedGrooveHeight, so the form
 * keeps no calibration state of its own. It only changes its text boxes, its title and whether
 * buttonSaveCalibration is enabled.
 */
namespace FieldCalibrationTool.View
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using OblaRa.FsApiNet.Model;

    /// <summary>
    /// The main window: its buttons raise the presenter's events, and the presenter shows the
    /// results, messages and title through IMainView.
    /// </summary>
    public partial class MainView : Form, IMainView
    {
        public event StartCalibrationHandler OnStartCalibration;
        public event StartIntensityCalibrationHandler OnStartIntensityCalibration;
        public event SaveCalibrationHandler OnSaveCalibration;
        public event CreateReportHandler OnCreateReport;
        public event CopyReportsHandler OnCopyReports;
        public event WindowShownHandler OnWindowShown;

        public MainView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the values that the CSV report writes, block 1 or block 2 as calibrationBlock says,
        /// and enables saving the calibration.
        /// </summary>
        public void SetResults(FsApi.FieldCalibrationResults results, int sensorType)
        {
            // The six common lines are always shown; with sensorType 1220 the first reads "Sensor
            // type: LCI1220". string.Format is given no provider, so the decimal separator follows
            // the current culture.
            var lines = new List<string>
            {
                "Sensor type: LCI" + sensorType,
                string.Format("Average standard deviation: {0:F3} um", results.averageStd),
                string.Format("Minimum standard deviation: {0:F3} um", results.minimumStd),
                string.Format("Maximum standard deviation: {0:F3} um", results.maximumStd),
                string.Format("Average intensity: {0:F1}", results.averageIntensity),
                string.Format("Used pulse length: {0} us", results.usedPulseLength)
            };
            // Any calibrationBlock other than 1 or 2 leaves only the six common lines.
            if (results.calibrationBlock == 1)
            {
                lines.Add(string.Format("Average absolute deviation: {0:F3} um", results.averageAbsoluteDeviation));
                lines.Add(string.Format("Maximum absolute deviation: {0:F3} um", results.maximumAbsoluteDeviation));
            }
            if (results.calibrationBlock == 2)
            {
                lines.Add(string.Format("Z correction: {0:F4}", results.calculatedGrooveCorrection));
                // Adds one line per groove measurement. The count is cast to int and each index is
                // read from grooveMeasurements, so the array must hold at least that many values.
                for (int i = 0; i < (int)results.numOfGrooveMeasurements; i++)
                {
                    lines.Add(string.Format("Measured groove height: {0:F3} um", results.grooveMeasurements[i]));
                }
            }
            textBoxResults.Lines = lines.ToArray();
            // Saving becomes possible only after results have been shown once, and nothing in this
            // class disables it again.
            buttonSaveCalibration.Enabled = true;
        }

        public void ShowMessage(string message, string caption)
        {
            MessageBox.Show(message, caption);
        }

        public void SetTitle(string title)
        {
            Text = title;
        }

        /// <summary>
        /// Returns the raw box text, unit included (for example "100 um"), and leaves the parsing
        /// to the caller.
        /// </summary>
        public string GetExpectedGrooveHeight()
        {
            return textBoxExpectedGrooveHeight.Text;
        }

        private void MainView_Shown(object sender, EventArgs e)
        {
            // Each handler uses ?.Invoke, so a click with no subscriber does nothing.
            OnWindowShown?.Invoke();
        }

        private void buttonStartCalibration_Click(object sender, EventArgs e)
        {
            OnStartCalibration?.Invoke();
        }

        private void buttonIntensityCalibration_Click(object sender, EventArgs e)
        {
            OnStartIntensityCalibration?.Invoke();
        }

        private void buttonSaveCalibration_Click(object sender, EventArgs e)
        {
            OnSaveCalibration?.Invoke();
        }

        private void buttonCreateReport_Click(object sender, EventArgs e)
        {
            OnCreateReport?.Invoke();
        }

        private void buttonCopyReports_Click(object sender, EventArgs e)
        {
            // The using block disposes the dialog. The event fires only when the user confirms a
            // folder, so cancelling raises nothing.
            using (var dialog = new FolderBrowserDialog { Description = "Copy the reports to" })
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    OnCopyReports?.Invoke(dialog.SelectedPath);
                }
            }
        }
    }
}
