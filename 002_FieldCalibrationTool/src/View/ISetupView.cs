/*
 * Contract for the setup dialog that supplies the calibration file paths used by the calibration
 * and intensity flows.
 */
using System.Windows.Forms;

namespace FieldCalibrationTool.View
{
    public interface ISetupView
    {
        string ZCalibrationFilePath { get; }
        string XCalibrationFilePath { get; }
        string IntensityCalibrationFilePath { get; }

        bool IsZCalibrationFileSet { get; }

        bool IsXCalibrationFileSet { get; }

        bool IsIntensityCalibrationFileSet { get; }

        /// <summary>
        /// The presenter continues only when this returns DialogResult.OK.
        /// </summary>
        DialogResult ShowDialog(bool intensityCalibration);
    }
}
