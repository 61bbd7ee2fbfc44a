/*
 * Contract for the report dialog that returns the file name and serial number.
 */
using System.Windows.Forms;

namespace FieldCalibrationTool.View
{
    interface IReportParametersView
    {
        string FileName{ get; }

        string SerialNumber{ get; }
        /// <summary>
        /// path is the Reports folder; an empty FileName after closing means no report.
        /// </summary>
        DialogResult ShowDialog(string path);
    }
}
