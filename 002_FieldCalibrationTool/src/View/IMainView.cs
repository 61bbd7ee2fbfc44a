/*
 * Declares the main window's contract: user actions are raised as events that the presenter
 * subscribes to, and the presenter pushes results, messages and title text back through the
 * methods.
 */
using OblaRa.FsApiNet.Model;

namespace FieldCalibrationTool.View
{
    public delegate void StartCalibrationHandler();
    public delegate void StartIntensityCalibrationHandler();
    public delegate void SaveCalibrationHandler();
    public delegate void CreateReportHandler();
    public delegate void CopyReportsHandler(string path);
    public delegate void WindowShownHandler();

    public interface IMainView
    {
        #region Events

        event StartCalibrationHandler OnStartCalibration;
        event StartIntensityCalibrationHandler OnStartIntensityCalibration;

        event SaveCalibrationHandler OnSaveCalibration;

        event CreateReportHandler OnCreateReport;

        event CopyReportsHandler OnCopyReports;

        event WindowShownHandler OnWindowShown;

        #endregion
        /// <summary>
        /// sensorType is passed separately because it is not part of the library's results
        /// structure.
        /// </summary>
        void SetResults(FsApi.FieldCalibrationResults results, int sensorType);

        void ShowMessage(string message, string caption);

        void SetTitle(string title);

        /// <summary>
        /// The presenter parses only the text before the first space of this value.
        /// </summary>
        string GetExpectedGrooveHeight();
    }
}
