using System;
using System.Windows.Forms;
using FieldCalibrationTool.Presenter;
using FieldCalibrationTool.View;

namespace FieldCalibrationTool
{
    internal static class Program
    {
        /// <summary>
        /// The start: the presenter connects the sensor, then runs the main window with the action
        /// it is handed.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            var mainView = new MainView();
            new MainPresenter(mainView, () => Application.Run(mainView));
        }
    }
}
