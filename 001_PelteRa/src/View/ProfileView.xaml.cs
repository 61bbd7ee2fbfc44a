/*
 * Hosts a Windows Forms chart inside a WPF control and draws up to ten profile layers as point
 * series. Profiles arrive through SetProfile, which stores the latest list under a lock and starts
 * a 200 ms poll timer. Each timer tick copies that list and queues a redraw on the dispatcher
 * captured at construction. The Loaded and Unloaded handlers gate input and release the timer.
 * CreateChart must run before a profile is drawn, since the redraw and the mouse-wheel zoom both
 * work on the chart it builds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using System.Windows.Threading;
using PelteRa.Model;
using PelteRa.ViewModel;
using Timer = System.Timers.Timer;
using UserControl = System.Windows.Controls.UserControl;
using MouseEventArgs = System.Windows.Forms.MouseEventArgs;

namespace PelteRa.View
{
    /// <summary>
    /// Interaction logic for ProfileView.xaml
    /// </summary>
    public partial class ProfileView : UserControl
    {
        private readonly List<Profile> _profiles;
        /// <summary>
        /// Captured in the constructor, so it is the dispatcher of the thread that built the
        /// control; redraws requested from timer threads are queued onto it.
        /// </summary>
        private readonly Dispatcher _uiDispatcher;
        private Chart _chart;
        private Timer _pollTimer;
        private bool _loaded;
        private int _chartId;
        /// <summary>
        /// Holds the camera id of the last non-null profile in the most recent accepted SetProfile
        /// list.
        /// </summary>
        public string CameraId;

        public ProfileView()
        {
            InitializeComponent();
            _uiDispatcher = Dispatcher.CurrentDispatcher;
            _profiles = new List<Profile>();
        }

        public void CreateChart(int chartId)
        {
            _chartId = chartId;

            _chart =
                new Chart
                {
                    Name = string.Format("ProfileChart{0}", _chartId),
                    Dock = DockStyle.Fill
                };

            var chartArea =
                new ChartArea
                {
                    Name = string.Format("ChartArea{0}", _chartId)
                };

            _chart.ChartAreas.Add(chartArea);

            // One series per layer index 0 to 9; ShowProfile draws list entry i into Series[i],
            // matching the ten-entry list that ProfileViewModel passes in.
            for (int i = 0; i < 10; i++)
            {
                var series =
                    new Series
                    {
                        ChartType = SeriesChartType.FastPoint,
                        ChartArea = string.Format("ChartArea{0}", _chartId),
                        Name = string.Format("Profile{0}", i),
                        MarkerSize = 2
                    };
                _chart.Series.Add(series);
            }

            // The secondary Y axis starts at 0 to 255; the mouse-wheel handler rescales it and
            // restores this range when it resets the zoom.
            _chart.ChartAreas[0].AxisY2.Minimum = 0;
            _chart.ChartAreas[0].AxisY2.Maximum = 255;
            // Three decimals by default; the wheel handler switches to six when the visible span
            // drops below 0.01.
            _chart.ChartAreas[0].AxisX.LabelStyle.Format = "{0:0.000}";
            _chart.ChartAreas[0].AxisY.LabelStyle.Format = "{0:0.000}";

            _chart.MouseWheel += ChartOnMouseWheel;

            // The host lets the Windows Forms chart sit in the WPF grid; each call adds another
            // host to GridChart.
            var winFormsHost = new WindowsFormsHost { Child = _chart };
            GridChart.Children.Add(winFormsHost);
        }

        /// <summary>
        /// Ignored while the control is not loaded, so profiles arriving before the control is on
        /// screen, or after it left, are dropped.
        /// </summary>
        public void SetProfile(List<ProfileViewModel.ProfileInfo> profiles)
        {
            if (!ControlIsAvailable())
                return;

            lock (_profileLock)
            {
                // The whole list is replaced under the lock, so a tick copying it never sees a
                // half-built list.
                _profiles.Clear();

                // A layer with no profile yet stays as a null entry, so positions in _profiles
                // match layer numbers and each layer keeps its own series.
                foreach (var profileInfo in profiles)
                {
                    _profiles.Add(profileInfo.Profile);
                    if (profileInfo.Profile != null)
                    {
                        CameraId = profileInfo.Profile.CameraId;
                    }
                }

                // The poll timer is created on the first accepted call, and again after an unload
                // released it; later calls only replace the profile list.
                if (_pollTimer != null)
                    return;

                // A System.Timers.Timer raises Elapsed on a thread-pool thread, which is why the
                // list is locked and drawing is sent through the dispatcher.
                _pollTimer = new Timer { Interval = 200, Enabled = true };
                _pollTimer.Elapsed += OnPollProfiles;
            }
        }

        /// <summary>
        /// Guards _profiles and _pollTimer, which are shared by SetProfile's caller, timer threads
        /// and the Unloaded handler.
        /// </summary>
        private readonly object _profileLock = new object();
        private void OnPollProfiles(object sender, EventArgs e)
        {
            // The timer is disabled while a tick is being handled so ticks do not pile up; it is
            // re-enabled after the redraw has been queued, unless an unload released it.
            var timer = (Timer)sender;
            timer.Enabled = false;

            // Copying under the lock gives the queued redraw its own list that later SetProfile
            // calls cannot alter, although the Profile objects themselves are shared.
            var profiles = new List<Profile>();
            lock (_profileLock)
            {
                foreach (var profile in _profiles)
                {
                    profiles.Add(profile);
                }
            }

            // With an empty list no redraw is queued, and the chart keeps its previous points.
            if (profiles.Count > 0)
                ShowProfile(profiles);

            lock (_profileLock)
            {
                // If an unload disposed the timer or a new timer replaced it, this one no longer
                // matches the field and stays off.
                if (timer == _pollTimer)
                    timer.Enabled = true;
            }
        }

        private void ShowProfile(List<Profile> profiles)
        {
            // BeginInvoke returns at once, so the tick re-enables the timer before drawing
            // finishes; the chart is only touched on the UI thread.
            _uiDispatcher.BeginInvoke(new Action(() =>
            {
                // All series are cleared first, so a layer that is null in this list shows no
                // points.
                foreach (Series series in _chart.Series)
                {
                    series.Points?.Clear();
                }

                // Bounds start at zero and are not reset per layer, so they always include 0 and
                // accumulate across layers; z values all between 5 and 10 give yMin 0 and yMax 10.
                double xMin = 0, xMax = 0, yMin = 0, yMax = 0;

                for (int i = 0; i < profiles.Count; i++)
                {
                    var profile = profiles[i];
                    if (profile == null)
                        continue;

                    for (int sample = 0; sample < profile.LineLength; sample++)
                    {
                        // NOTE: XStep is in microns, and Z values are in microns.  Convert both to mm, since it's easier to read.
                        var x = sample * profile.XStep / 1000.0;
                        // For example, XStep 20 at sample 100 gives x 2.0, and a Z value of 1500
                        // gives z 1.5.
                        var z = profile.ZValues[sample] / 1000.0;

                        // Samples whose converted z exceeds 200, such as a raw value of 250000,
                        // are neither plotted nor counted in the bounds.
                        if (z > 200)
                            continue;

                        _chart.Series[i].Points.AddXY(x, z);

                        xMin = Math.Min(xMin, x);
                        xMax = Math.Max(xMax, x);
                        yMin = Math.Min(yMin, z);
                        yMax = Math.Max(yMax, z);
                    }

                    var areaX = _chart.ChartAreas[0].AxisX;
                    var areaY = _chart.ChartAreas[0].AxisY;

                    // These checks can only widen the axis limits, never narrow them, and they run
                    // after each layer using the bounds gathered so far.
                    if (xMax > areaX.Maximum)
                        areaX.Maximum = xMax;
                    if (yMax > areaY.Maximum)
                        areaY.Maximum = yMax;
                    if (xMin < areaX.Minimum)
                        areaX.Minimum = xMin;
                    if (yMin < areaY.Minimum)
                        areaY.Minimum = yMin;
                }
            }));
        }

        private void ProfileViewOnLoaded(object sender, RoutedEventArgs e)
        {
            // SetProfile accepts data only while this flag is set.
            _loaded = true;
        }

        /// <summary>
        /// Stops and releases the poll timer when the view leaves the screen; profiles are ignored
        /// until it is loaded again.
        /// </summary>
        private void ProfileViewOnUnloaded(object sender, RoutedEventArgs e)
        {
            _loaded = false;
            lock (_profileLock)
            {
                // Disposing and nulling under the lock pairs with the identity check in
                // OnPollProfiles, so a tick already running does not re-enable the released timer.
                _pollTimer?.Dispose();
                _pollTimer = null;
            }
        }

        private bool ControlIsAvailable()
        {
            return _loaded;
        }


        /// <summary>
        /// Zooms around the cursor: scrolling forward halves each visible span, and scrolling back
        /// makes it eight times wider. With an X view of 0 to 10 and the cursor at 4, zooming in
        /// gives 1.5 to 6.5 and zooming out gives -36 to 44.
        /// </summary>
        private void ChartOnMouseWheel(object sender, MouseEventArgs e)
        {
            var chart = (Chart)sender;
            var xAxis = chart.ChartAreas[0].AxisX;
            var yAxis1 = chart.ChartAreas[0].AxisY;
            var yAxis2 = chart.ChartAreas[0].AxisY2;
            var xMin = 0.0;
            var xMax = 0.0;
            var yMin1 = 0.0;
            var yMax1 = 0.0;
            var yMin2 = 0.0;
            var yMax2 = 0.0;

            // Exceptions from any of the chart calls below are caught and dropped, so a failed
            // zoom does not leave the event handler.
            try
            {
                var xAxisMin = xAxis.ScaleView.ViewMinimum;
                var xAxisMax = xAxis.ScaleView.ViewMaximum;
                var yAxisMin = yAxis1.ScaleView.ViewMinimum;
                var yAxisMax = yAxis1.ScaleView.ViewMaximum;
                var y2AxisMin = yAxis2.ScaleView.ViewMinimum;
                var y2AxisMax = yAxis2.ScaleView.ViewMaximum;

                if (e.Delta > 0)
                {
                    xMin = xAxis.PixelPositionToValue(e.Location.X) - (xAxisMax - xAxisMin) / 4;
                    xMax = xAxis.PixelPositionToValue(e.Location.X) + (xAxisMax - xAxisMin) / 4;
                    yMin1 = yAxis1.PixelPositionToValue(e.Location.Y) - (yAxisMax - yAxisMin) / 4;
                    yMax1 = yAxis1.PixelPositionToValue(e.Location.Y) + (yAxisMax - yAxisMin) / 4;
                    yMin2 = yAxis2.PixelPositionToValue(e.Location.Y) - (y2AxisMax - y2AxisMin) / 4;
                    yMax2 = yAxis2.PixelPositionToValue(e.Location.Y) + (y2AxisMax - y2AxisMin) / 4;
                }
                else if (e.Delta < 0)
                {
                    // Once the secondary Y span is above 125, scrolling back resets all three axes
                    // and restores 0 to 255 on the secondary axis instead of widening further.
                    if (y2AxisMax - y2AxisMin > 125)
                    {
                        xAxis.ScaleView.ZoomReset();
                        yAxis1.ScaleView.ZoomReset();
                        yAxis2.ScaleView.ZoomReset();
                        yAxis2.Minimum = 0;
                        yAxis2.Maximum = 255;
                        return;
                    }

                    xMin = xAxis.PixelPositionToValue(e.Location.X) - 4 * (xAxisMax - xAxisMin);
                    xMax = xAxis.PixelPositionToValue(e.Location.X) + 4 * (xAxisMax - xAxisMin);
                    yMin1 = yAxis1.PixelPositionToValue(e.Location.Y) - 4 * (yAxisMax - yAxisMin);
                    yMax1 = yAxis1.PixelPositionToValue(e.Location.Y) + 4 * (yAxisMax - yAxisMin);
                    yMin2 = yAxis2.PixelPositionToValue(e.Location.Y) - 4 * (y2AxisMax - y2AxisMin);
                    yMax2 = yAxis2.PixelPositionToValue(e.Location.Y) + 4 * (y2AxisMax - y2AxisMin);
                }

                // A zero Delta leaves all six bounds at 0 and is stopped here, as is any span too
                // small to zoom into.
                if (Math.Abs(xMin - xMax) < 0.000001 || Math.Abs(yMin1 - yMax1) < 0.000001 || Math.Abs(yMin2 - yMax2) < 0.000001)
                    return;
                
                xAxis.ScaleView.Zoom(xMin, xMax);
                yAxis1.ScaleView.Zoom(yMin1, yMax1);
                // The secondary axis is rescaled through its limits rather than ScaleView, rounded
                // to 2 decimals when the span exceeds 0.1 and to 6 otherwise; for example, 12.3456
                // becomes 12.35.
                yAxis2.Minimum = Math.Round(yMin2, yMax2 - yMin2 > 0.1 ? 2 : 6);
                yAxis2.Maximum = Math.Round(yMax2, yMax2 - yMin2 > 0.1 ? 2 : 6);

                // Labels switch to six decimals when the span is under 0.01, so close tick values
                // stay distinguishable.
                _chart.ChartAreas[0].AxisX.LabelStyle.Format = Math.Abs(xMax - xMin) < 0.01 ? "{0:0.000000}" : "{0:0.000}";
                _chart.ChartAreas[0].AxisY.LabelStyle.Format = Math.Abs(yMax1 - yMin1) < 0.01 ? "{0:0.000000}" : "{0:0.000}";
            }
            catch
            {
            }
        }

    }
}
