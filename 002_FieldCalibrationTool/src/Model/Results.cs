/*
 * Collects what a field calibration run produced: device identity strings, the library's
 * calculation results, expected groove heights and one optional raw camera frame. It writes them
 * out as a semicolon-separated CSV report and, when a frame is held, as a grayscale GIF beside it.
 * The presenter fills the public fields and calls SetImage from its frame callback before
 * CreateCSVReport runs. ClearImage drops the frame so a later report carries no old picture.
 * CameraWidth and CameraHeight start at 2048 by 600, and the presenter overwrites them with values
 * read from the camera.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using OblaRa.FsApiNet.Model;

namespace FieldCalibrationTool.Model
{
    class Results
    {
        /// <summary>
        /// Filled by reference by the library's calibration call; calibrationBlock decides which
        /// optional sections the report gets.
        /// </summary>
        public FsApi.FieldCalibrationResults CalculationResults;
        public string CameraMac;
        public string DeviceVersion;
        public string SerialNumber;
        public string SoftwareVersion;
        public int SensorType;
        /// <summary>
        /// Holds the caller's array itself, not a copy, so the GIF shows whatever that array
        /// contains when the report is written.
        /// </summary>
        private byte[] rawImage;
        private long rawImageBytes;
        /// <summary>
        /// The presenter clears this list and adds at most one parsed value per run; it is reported
        /// only when calibrationBlock is 2.
        /// </summary>
        public List<double> grooveHeightsExpected = new List<double>();

        /// <summary>
        /// Also used as the bitmap row length (stride) and as the cap on profile rows, so it must
        /// match the frame's real row width.
        /// </summary>
        public int CameraWidth = 2048;
        public int CameraHeight = 600;

        public void CreateCSVReport(string path)
        {
            const char separator = ';';
            var content = new StringBuilder();

            content.AppendLine("Field Calibration Report");

            content.AppendLine("FieldCalibrationTool v. " + SoftwareVersion);
            content.AppendLine("Date" + separator + System.DateTime.Now);
            content.AppendLine("Serial Number" + separator + SerialNumber);
            content.AppendLine("MAC Address" + separator + CameraMac);
            content.AppendLine("Firmware Version" + separator + DeviceVersion);
            content.AppendLine("Sensor Type" + separator + " LCI" + SensorType);
            content.AppendLine();
            
            // Each value row reads label;value;unit, for example "Average Standard
            // Deviation;1.5;um", because {1} is the separator and {0} the value.
            content.AppendLine(string.Format("Average Standard Deviation{1}{0}{1}um", CalculationResults.averageStd, separator));
            content.AppendLine(string.Format("Minimum Standard Deviation{1}{0}{1}um", CalculationResults.minimumStd, separator));
            content.AppendLine(string.Format("Maximum Standard Deviation{1}{0}{1}um", CalculationResults.maximumStd, separator));
            content.AppendLine(string.Format("Average Intensity{1}{0}", CalculationResults.averageIntensity, separator));
            content.AppendLine(string.Format("Used pulse length{1}{0}{1}us", CalculationResults.usedPulseLength, separator));
            
            // If there was a Z calibration file it means that block 1 of the result is populated.
            if (CalculationResults.calibrationBlock == 1)
            {
                content.AppendLine();
                content.AppendLine(string.Format("Average Absolute Deviation{1}{0}{1}um", CalculationResults.averageAbsoluteDeviation, separator));
                content.AppendLine(string.Format("Maximum Absolute Deviation{1}{0}{1}um", CalculationResults.maximumAbsoluteDeviation, separator));
            }

            // If there was a X calibration file it means that block 2 of the result is populated.
            if (CalculationResults.calibrationBlock == 2)
            {
                content.AppendLine();
                content.AppendLine(string.Format("Z Correction: {0}", CalculationResults.calculatedGrooveCorrection));
                // The row count comes from numOfGrooveMeasurements, not from the array length.
                for (int i = 0; i < (int)CalculationResults.numOfGrooveMeasurements; i++)
                {
                    content.AppendLine(string.Format("Measure Groove Height{1}{0}{1}um", CalculationResults.grooveMeasurements[i], separator));
                }
                foreach (double groove in grooveHeightsExpected)
                {
                    content.AppendLine(string.Format("Expected Groove Height{1}{0}{1}um", groove, separator));
                }
            }

            content.AppendLine();
            content.AppendLine("Profile");
            content.AppendLine("Index" + separator + "Z [um]" + separator + "StDev [um]");
            if (CalculationResults.profileStdDevValues != null)
            {
                // Rows stop at CameraWidth even if the profile array is longer, so one row is
                // written per image column at most.
                for (int i = 0; i < CalculationResults.profileStdDevValues.Length; i++)
                {
                    if (i == CameraWidth)
                        break;
                    // Each row is index;Z;StdDev, for example "0;12.3;0.4". Z is read at the same
                    // index, so profileZValues must be at least as long as the rows written.
                    content.AppendLine(string.Format("{0}{3}{1}{3}{2}",i, CalculationResults.profileZValues[i],CalculationResults.profileStdDevValues[i], separator));
                }
            }

            // The CSV is written before the image, so it stays on disk even if the GIF step
            // throws.
            File.WriteAllText(path, content.ToString());

            if (rawImage != null)
            {
                // Rows are derived from the byte count: 1,228,800 bytes at width 2048 gives a
                // height of 600.
                int height = (int)rawImageBytes / CameraWidth;

                // The array is pinned while the bitmap reads from it, so the garbage collector
                // cannot move it.
                GCHandle pinned = GCHandle.Alloc(rawImage, GCHandleType.Pinned);
                try
                {
                    //Create the bitmap object using the constructor which accepts an unsafe pointer
                    using (Image img = new Bitmap(CameraWidth, height, CameraWidth, PixelFormat.Format8bppIndexed, pinned.AddrOfPinnedObject()))
                    {
                        ColorPalette pal = img.Palette;

                        // Maps each palette index y to the gray level (y, y, y), so raw 8-bit
                        // pixel values appear as brightness.
                        for (int y = 0; y < pal.Entries.Length; y++)
                            pal.Entries[y] = Color.FromArgb(255, y, y, y);
                        img.Palette = pal;
                        // The GIF takes the report's name with its extension replaced, for example
                        // "run.CSV" becomes "run.GIF".
                        string newpath = Path.ChangeExtension(path, "GIF");
                        img.Save(newpath, ImageFormat.Gif);
                    }
                }
                finally
                {
                    pinned.Free();
                }

            }

        }

        /// <summary>
        /// Called from the frame callback; bytes sets the image height used when the GIF is
        /// written.
        /// </summary>
        public void SetImage(byte[] rawImageReceived, int bytes)
        {
            rawImage = rawImageReceived;
            rawImageBytes = bytes;
        }

        /// <summary>
        /// Only the array is dropped; rawImageBytes keeps its old value but is not read while the
        /// array is null.
        /// </summary>
        public void ClearImage()
        {
            rawImage = null;
        }
    }
}
