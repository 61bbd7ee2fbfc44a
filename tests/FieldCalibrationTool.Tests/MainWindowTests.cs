/*
 * Runs the main window and its presenter as a user would. It starts with and without a sensor,
 * runs field calibrations from Z and X files, saves a corrected Z file, writes CSV and GIF reports
 * and copies them to a folder. Calibrate and Report are shared steps, and Value turns the lines
 * read back from textBoxResults into numbers. Some tests chain steps, so a saved calibration file
 * or a written report becomes the input of the next step.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace FieldCalibrationTool.Tests
{
    /// <summary>
    /// Start, field calibration, saving, reports and copying through the real main window and presenter,
    /// as Program.Main joins them.
    /// </summary>
    public class MainWindowTests
    {
        /// <summary>
        /// Takes only the first number after "name: ", so for repeated lines such as "Measured
        /// groove height" only the first counts. Digits, dots and commas are captured and parsed in
        /// the current culture, the same culture the view formats with. For example, "Z correction:
        /// 1.6667" gives 1.6667.
        /// </summary>
        private static double Value(string results, string name) =>
            double.Parse(Regex.Match(results, name + @": ([\d.,]+)").Groups[1].Value, CultureInfo.CurrentCulture);

        /// <summary>
        /// Field calibration in the main window with the Z and X files and "100 um" expected.
        /// </summary>
        private static string Calibrate(Ui ui, string zScale = "1")
        {
            // The old text is kept so the wait ends only when new results replace it. Without it,
            // a second calibration in the same test would return the previous results at once.
            var before = Ui.Read(ui.Main, "textBoxResults");
            Ui.Type(ui.Main, "textBoxExpectedGrooveHeight", "100 um");
            Ui.Click(ui.Main, "buttonStartCalibration");
            Ui.Setup("Field calibration setup", ui.File("z.dat", zScale), ui.File("x.dat", ""));
            Ui.Until(() => Ui.Read(ui.Main, "textBoxResults") != before, "no results");
            return Ui.Read(ui.Main, "textBoxResults");
        }

        private static void Report(Ui ui, string name, string serialNumber)
        {
            Ui.Click(ui.Main, "buttonCreateReport");
            var dialog = Ui.Wait("Create report");
            Ui.Type(dialog, "textBoxFileName", name);
            Ui.Type(dialog, "textBoxSerialNumber", serialNumber);
            Ui.Click(dialog, "buttonOK");
            // The step is done only when the dialog has closed and the GIF exists under
            // Ui.Reports, because the callers check the report files right after.
            Ui.Until(() => !dialog.Visible && File.Exists(Path.Combine(Ui.Reports, name + ".GIF")), "no report");
        }

        [Fact]
        public void TitleNamesTheSensorWhenStartedFromAnotherFolder()
        {
            using (var ui = new Ui(fromElsewhere: true))
            {
                // Only the first three parts of the FsApi assembly version are expected in the
                // title.
                var version = typeof(OblaRa.FsApiNet.Model.FsApi).Assembly.GetName().Version.ToString(3);
                Ui.Until(() => Ui.On(ui.Main, () => ui.Main.Text).Contains("S/N"), "no title");
                // The title must list the tool version, a three-part firmware version, a MAC
                // address in upper-case hex beginning with 02, and a six-digit sensor serial
                // number, separated by " | ".
                Assert.Matches(@"^Field Calibration Tool v\. " + Regex.Escape(version) +
                    @" \| Firmware v\. \d+\.\d+\.\d+ \| MAC address: 02(:[0-9A-F]{2}){5} \| LCI sensor S/N: \d{6}$",
                    Ui.On(ui.Main, () => ui.Main.Text));
            }
        }

        [Fact]
        public void NoSensorSaysSoAndReportsNotAvailable()
        {
            // A single space in FSAPI_SENSORS must lead to "Camera was not found." at start. The
            // finally block deletes the variable again, so later tests run without it.
            Environment.SetEnvironmentVariable("FSAPI_SENSORS", " ");
            try
            {
                using (var ui = new Ui(_ => Assert.Equal("Camera was not found.", Ui.Message("Initialize sensor"))))
                {
                    Ui.Until(() => Ui.On(ui.Main, () => ui.Main.Text).Contains("S/N"), "no title");
                    // Without a sensor, the firmware, MAC address and serial number all read N/A.
                    Assert.EndsWith("Firmware v. N/A | MAC address: N/A | LCI sensor S/N: N/A", Ui.On(ui.Main, () => ui.Main.Text));
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("FSAPI_SENSORS", null);
            }
        }

        [Fact]
        public void FieldCalibrationShowsTheGrooveAndTheZCorrection()
        {
            using (var ui = new Ui())
            {
                // With the Z file at "0.5", the groove measures about 60 um against the 100 um
                // typed in, so the Z correction lies near 100 / 60 ≈ 1.667.
                var results = Calibrate(ui, "0.5");

                Assert.Contains("Sensor type: LCI1220", results);
                Assert.InRange(Value(results, "Measured groove height"), 59, 61);
                Assert.InRange(Value(results, "Z correction"), 1.65, 1.68);
                Assert.InRange(Value(results, "Average standard deviation"), 0.1, 1);
            }
        }

        [Fact]
        public void CalibrationWithoutXFileShowsTheAbsoluteDeviations()
        {
            using (var ui = new Ui())
            {
                Ui.Click(ui.Main, "buttonStartCalibration");
                // An empty X path gives results with absolute deviations and no Z correction.
                Ui.Setup("Field calibration setup", ui.File("z.dat", "1"), "");
                Ui.Until(() => Ui.Read(ui.Main, "textBoxResults").Contains("Maximum absolute deviation"), "no results");

                var results = Ui.Read(ui.Main, "textBoxResults");
                Assert.InRange(Value(results, "Average absolute deviation"), 0, 0.5);
                Assert.DoesNotContain("Z correction", results);
            }
        }

        [Fact]
        public void FailingStartSaysCalibrationFailed()
        {
            using (var ui = new Ui())
            {
                Ui.Click(ui.Main, "buttonStartCalibration");
                var setup = Ui.Wait("Field calibration setup");
                // Before anything is typed, the setup dialog proposes a Z file name that starts
                // with "z-calibration_".
                Assert.StartsWith("z-calibration_", Ui.Read(setup, "textBoxZ"));
                Ui.Setup("Field calibration setup", ui.File("missing.dat"), "");

                Assert.Equal("Calibration failed.\n\nError code CalibrationFileOpenError", Ui.Message("Calibrating sensor"));
            }
        }

        [Fact]
        public void SavedCalibrationMeasuresTheExpectedHeight()
        {
            using (var ui = new Ui())
            {
                Calibrate(ui, "0.5");
                Ui.Click(ui.Main, "buttonSaveCalibration");
                Ui.SaveAs("Save the Z calibration file", "corrected.dat");
                Ui.Until(() => File.Exists(ui.File("corrected.dat")), "not saved");

                // The saved file's text becomes the Z file of a second calibration, which must now
                // measure the expected 100 um.
                var results = Calibrate(ui, File.ReadAllText(ui.File("corrected.dat")));
                Assert.InRange(Value(results, "Measured groove height"), 99, 101);
            }
        }

        [Fact]
        public void SaveAfterAFailedCalibrationSaysItFailed()
        {
            using (var ui = new Ui())
            {
                // A successful calibration runs first, so the save fails because of the later
                // failed run, not for lack of any result. No file may be written.
                Calibrate(ui);
                Ui.Click(ui.Main, "buttonStartCalibration");
                Ui.Setup("Field calibration setup", ui.File("missing.dat"), "");
                Ui.Message("Calibrating sensor");

                Ui.Click(ui.Main, "buttonSaveCalibration");
                Ui.SaveAs("Save the Z calibration file", "corrected.dat");
                Assert.Equal("Saving the calibration failed.\n\nError code UnexpectedError", Ui.Message("Saving calibration"));
                Assert.False(File.Exists(ui.File("corrected.dat")));
            }
        }

        [Fact]
        public void ReportWritesTheCsvWithTheTypedSerialNumberAndTheGif()
        {
            using (var ui = new Ui())
            {
                Calibrate(ui);
                Report(ui, "report-a", "SN-42");

                var csv = File.ReadAllText(Path.Combine(Ui.Reports, "report-a.CSV"));
                Assert.Contains("Serial Number;SN-42", csv);
                Assert.Contains("Z Correction: ", csv);
                // The CSV separates fields with semicolons, and the typed "100 um" appears as a
                // value and a unit in separate fields.
                Assert.Contains("Expected Groove Height;100;um", csv);
                Assert.True(new FileInfo(Path.Combine(Ui.Reports, "report-a.GIF")).Length > 0);
            }
        }

        [Fact]
        public void CancelledReportWritesNothing()
        {
            using (var ui = new Ui())
            {
                Ui.Click(ui.Main, "buttonCreateReport");
                var dialog = Ui.Wait("Create report");
                Ui.Type(dialog, "textBoxFileName", "cancelled");
                Ui.Click(dialog, "buttonCancel");
                Ui.Until(() => !dialog.Visible, "dialog open");

                // Cancelling must leave no CSV behind.
                Assert.False(File.Exists(Path.Combine(Ui.Reports, "cancelled.CSV")));
            }
        }

        [Fact]
        public void CopyReportsCopiesEveryReport()
        {
            using (var ui = new Ui())
            {
                Calibrate(ui);
                Report(ui, "report-b", "SN-7");
                // The target folder is created first, and both the GIF and the CSV of the report
                // must arrive there.
                var target = Directory.CreateDirectory(Path.Combine(ui.Folder, "copies")).FullName;

                Ui.Click(ui.Main, "buttonCopyReports");
                Ui.ChooseFolder(target);

                Ui.Until(() => File.Exists(Path.Combine(target, "report-b.GIF")), "not copied");
                Assert.True(File.Exists(Path.Combine(target, "report-b.CSV")));
            }
        }
    }
}
