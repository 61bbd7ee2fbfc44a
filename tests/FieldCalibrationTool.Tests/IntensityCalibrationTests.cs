/*
 * Drives the intensity calibration end to end, starting from the main window's
 * buttonIntensityCalibration. The tests fill the filter, pulse and gain boxes, then check the
 * progress label, the preview and corrected images, the saved file and the messages shown. Open
 * and Run are shared steps: Open must come before Run, and Run must finish before buttonSave is
 * clicked.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace FieldCalibrationTool.Tests
{
    /// <summary>
    /// The intensity calibration through the real main window, presenter and IntensityCalibrationView.
    /// </summary>
    public class IntensityCalibrationTests
    {
        private static Form Open(Ui ui, string intensityFile)
        {
            Ui.Click(ui.Main, "buttonIntensityCalibration");
            Ui.Setup("Intensity calibration setup", ui.File("z.dat", "1"), ui.File("x.dat", ""), intensityFile);
            return Ui.Wait("IntensityCalibrationView");
        }

        private static void Run(Form view)
        {
            Ui.Type(view, "comboBoxFilter", "8");
            Ui.Type(view, "textBoxPulse", "30");
            Ui.Type(view, "textBoxGain", "1.0");
            Ui.Click(view, "buttonStart");
            // The progress label and the preview are checked only once buttonStop is enabled. The
            // first word of labelProgress, parsed in the current culture, must exceed 20, so a
            // label such as "35 ..." passes.
            Ui.Until(() => Ui.On(view, () => Ui.Control(view, "buttonStop").Enabled), "stop never enabled");
            Assert.True(double.Parse(Ui.Read(view, "labelProgress").Split(' ')[0], CultureInfo.CurrentCulture) > 20);
            Assert.True(Ui.On(view, () => ((PictureBox)Ui.Control(view, "pictureBoxPreview")).Image != null));
            Ui.Click(view, "buttonStop");
            // A corrected image is expected only after stopping, so the test waits for it instead
            // of checking at once.
            Ui.Until(() => Ui.On(view, () => ((PictureBox)Ui.Control(view, "pictureBoxCorrected")).Image != null), "no corrected image");
        }

        [Fact]
        public void RunStopAndSaveWritesTheIntensityCalibration()
        {
            using (var ui = new Ui())
            {
                var file = ui.File("intensity.dat");
                var view = Open(ui, file);
                Run(view);

                Ui.Click(view, "buttonSave");
                Assert.Equal("The calibration file " + file + " was saved successfully.", Ui.Message("Intensity Calibration"));
                // The saved intensity calibration must have exactly 512 lines.
                Assert.Equal(512, File.ReadAllLines(file).Length);
            }
        }

        [Fact]
        public void SaveThatCannotWriteSaysItFailed()
        {
            using (var ui = new Ui())
            {
                // The "missing" folder is never created, so the file cannot be written there. The
                // failure message must name this full path.
                var file = Path.Combine(ui.Folder, "missing", "intensity.dat");
                var view = Open(ui, file);
                Run(view);

                Ui.Click(view, "buttonSave");
                Assert.Equal("Failed to save the calibration file: " + file + ".", Ui.Message("Intensity Calibration"));
            }
        }

        [Fact]
        public void StartWithTextThatIsNoNumberSaysSo()
        {
            using (var ui = new Ui())
            {
                var view = Open(ui, ui.File("intensity.dat"));
                Ui.Type(view, "textBoxPulse", "thirty");
                Ui.Click(view, "buttonStart");

                Assert.Equal("Filter length, pulse width and gain must be numbers.", Ui.Message("Intensity Calibration"));
                // The parameters panel must still be enabled after the rejected start, so the user
                // can correct the text.
                Assert.True(Ui.On(view, () => Ui.Control(view, "parameters").Enabled));
            }
        }

        [Fact]
        public void ClosingWithoutARunReturnsToTheMainWindow()
        {
            using (var ui = new Ui())
            {
                var view = Open(ui, ui.File("intensity.dat"));
                Ui.Click(view, "button1");

                // Passes only when the main window is the only open form. The intensity file must
                // not exist, because nothing was saved.
                Ui.Until(() => !Ui.On(ui.Main, () => Application.OpenForms.Cast<Form>().Any(f => f != ui.Main)), "a window stays open");
                Assert.False(File.Exists(ui.File("intensity.dat")));
            }
        }
    }
}
