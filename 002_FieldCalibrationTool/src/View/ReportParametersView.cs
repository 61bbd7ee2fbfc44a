namespace OblaRa.FieldCalibrationTool.View
{
    using System.Windows.Forms;
    using global::FieldCalibrationTool.Properties;
    using global::FieldCalibrationTool.View;

    /// <summary>
    /// Asks for the report's file name and the sensor's serial number; FileName is empty after
    /// Cancel.
    /// </summary>
    public partial class ReportParametersView : Form, IReportParametersView
    {
        public ReportParametersView()
        {
            InitializeComponent();
        }

        public string FileName => textBoxFileName.Text;

        public string SerialNumber => textBoxSerialNumber.Text;

        /// <summary>
        /// Shows the folder the report is written to, with the serial number last stored.
        /// </summary>
        public DialogResult ShowDialog(string path)
        {
            labelFolder.Text = "Reports folder: " + path;
            textBoxSerialNumber.Text = Settings.Default.SerialNumber;
            var result = ShowDialog();
            if (result != DialogResult.OK)
            {
                textBoxFileName.Text = string.Empty;
            }
            return result;
        }
    }
}
