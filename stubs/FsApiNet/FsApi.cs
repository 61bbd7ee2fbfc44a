// Stand-in for the sensor SDK FsApi (FsApiNet.dll), which can't be had here. It is not the SDK: it
// simulates line-scanning height sensors in front of a flat target with one groove, so that both tools
// run and compute from what they are given. Only the members that the tools call are here.
// Sensors: the ids in the environment variable FSAPI_SENSORS (comma-separated); unset means one
// sensor, set and empty means none.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;

namespace OblaRa.FsApiNet.Model
{
    /// <summary>
    /// Status of every SDK call. Ok and Success are the same value.
    /// </summary>
    public enum CameraStatusCode
    {
        Ok = 0,
        Success = 0,
        SelfTestFailure,
        CalibrationFileOpenError,
        XCalibrationFileError,
        ZCalibrationFileError,
        CalibrationSensorMismatch,
        PeakExtractionError,
        UnexpectedError,
        UnsupportedSpeed,
        HeadCommandError,
        InvalidXml,
        SensorCommandError,
        SensorMemoryAllocationError,
        CameraBusy,
        UnknownError
    }

    public enum SortingOrder
    {
        Disabled
    }

    /// <summary>
    /// The simulated SDK. Heights are in micrometres; each sensor looks at a flat surface with a
    /// groove across the middle fifth of its line.
    /// </summary>
    public class FsApi
    {
        /// <summary>
        /// Binary header sent with each profile.
        /// </summary>
        public struct Header
        {
        }

        public delegate void LineCallback(int layerId, float[] zValues, float[] intensityValues, int lineLength, double xStep, Header header);

        public delegate void FrameCallback(byte[] image, int bytes, double receptionFreq);

        /// <summary>
        /// What FieldCalibrationStart measured. Block 1 (Z file only) holds the absolute deviations,
        /// block 2 (X file given) the groove measurements and the Z correction.
        /// </summary>
        public struct FieldCalibrationResults
        {
            public double averageStd;
            public double minimumStd;
            public double maximumStd;
            public double averageIntensity;
            public double usedPulseLength;
            public int calibrationBlock;
            public double averageAbsoluteDeviation;
            public double maximumAbsoluteDeviation;
            public double calculatedGrooveCorrection;
            public double numOfGrooveMeasurements;
            public double[] grooveMeasurements;
            public double[] profileStdDevValues;
            public double[] profileZValues;
        }

        private const double SurfaceHeight = 2000;
        private const double GrooveDepth = 120;
        private const double LayerStep = 50;
        private const double MeasuringRange = 4000;
        private const double NoiseSigma = 0.5;
        private const double XStep = 10;
        private const int CalibrationProfiles = 50;
        private const int IntensityLines = 100;
        private const double IntensitySeconds = 3;
        private const int GrabIntervalMs = 10;

        private readonly object _lock = new object();
        private readonly Dictionary<string, Sensor> _sensors = new Dictionary<string, Sensor>();

        private class IntensityRun
        {
            public DateTime Started;
            public bool Smooth;
            public double Gain;
            public readonly List<float[]> Lines = new List<float[]>();
            public double[] Correction;
        }

        private class Sensor
        {
            public readonly string Id;
            public readonly int Hash;
            public readonly Random Noise;
            public readonly Dictionary<string, object> Parameters;
            public readonly Dictionary<string, Dictionary<string, object>> Recipes = new Dictionary<string, Dictionary<string, object>>();
            public readonly Dictionary<int, LineCallback> LineCallbacks = new Dictionary<int, LineCallback>();
            public FrameCallback Frames;
            public bool Connected;
            public volatile bool Grabbing;
            public Thread GrabThread;
            public string ZFile;
            public string XFile;
            public double ZScale = 1;
            public double? CalibratedScale;
            public IntensityRun Intensity;

            public Sensor(string id)
            {
                Id = id;
                Hash = id.Aggregate(17, (h, c) => unchecked(h * 31 + c)) & 0x7fffffff;
                Noise = new Random(Hash);
                Parameters = new Dictionary<string, object>
                {
                    { "sensor_data_in_flash", 1 },
                    { "sensor_type", 1220 },
                    { "image_width", 512 },
                    { "image_height", 256 },
                    { "device_serial_number", (100000 + Hash % 900000).ToString(CultureInfo.InvariantCulture) },
                    { "peak_enable", 1 },
                    { "peak_x_unit", 1 },
                    { "peak_y_unit", 1 },
                    { "reg_pulse_width_float", 30.0 },
                    { "reg_pulse_freq", 20 },
                    { "peak_average_intensity_filter_length", 8 },
                    { "mtu", 1500 },
                    { "ifg", 12 },
                    { "max_point_count", 20000 }
                };
            }

            public string FlashFile(string axis) => axis + "-calibration_" + Parameters["device_serial_number"] + ".dat";

            public double Number(string name) => Convert.ToDouble(Parameters[name], CultureInfo.InvariantCulture);

            public int PointCount => (int)Math.Min(Number("image_width"), Number("max_point_count"));
        }

        /// <summary>
        /// Discovers the sensors named in FSAPI_SENSORS; count and ids are replaced by what was
        /// found. Any earlier session is closed first.
        /// </summary>
        public CameraStatusCode Open(ref int count, ref List<string> ids, int timeout)
        {
            Close();
            var names = Environment.GetEnvironmentVariable("FSAPI_SENSORS");
            var found = names == null
                ? new List<string> { "sensor1" }
                : names.Split(',').Select(n => n.Trim()).Where(n => n.Length > 0).Distinct().ToList();
            lock (_lock)
            {
                foreach (var id in found)
                {
                    _sensors[id] = new Sensor(id);
                }
            }
            count = found.Count;
            ids = found;
            return CameraStatusCode.Ok;
        }

        public CameraStatusCode Close()
        {
            List<Sensor> sensors;
            lock (_lock)
            {
                sensors = _sensors.Values.ToList();
                _sensors.Clear();
            }
            foreach (var sensor in sensors)
            {
                StopGrabbing(sensor);
            }
            return CameraStatusCode.Ok;
        }

        public CameraStatusCode Connect(string id, string localAddress = null)
        {
            lock (_lock)
            {
                if (!_sensors.TryGetValue(id ?? "", out var sensor))
                {
                    return CameraStatusCode.UnknownError;
                }
                sensor.Connected = true;
                return CameraStatusCode.Ok;
            }
        }

        public CameraStatusCode IsConnected(string id)
        {
            lock (_lock)
            {
                return Find(id, out _);
            }
        }

        public CameraStatusCode GetParameter(string id, string name, out int value)
        {
            value = 0;
            lock (_lock)
            {
                var status = Find(id, out var sensor);
                if (status != CameraStatusCode.Ok)
                {
                    return status;
                }
                if (name == "grabbing")
                {
                    value = sensor.Grabbing ? 1 : 0;
                    return CameraStatusCode.Ok;
                }
                if (!sensor.Parameters.TryGetValue(name, out var stored) || stored is string)
                {
                    return CameraStatusCode.SensorCommandError;
                }
                value = Convert.ToInt32(stored, CultureInfo.InvariantCulture);
                return CameraStatusCode.Ok;
            }
        }

        public CameraStatusCode GetParameter(string id, string name, ref string value)
        {
            lock (_lock)
            {
                var status = Find(id, out var sensor);
                if (status != CameraStatusCode.Ok)
                {
                    return status;
                }
                if (name == "sensor_calibration_file")
                {
                    value = sensor.ZFile ?? sensor.FlashFile("z");
                }
                else if (name == "sensor_x_calibration_file")
                {
                    value = sensor.XFile ?? sensor.FlashFile("x");
                }
                else if (sensor.Parameters.TryGetValue(name, out var stored))
                {
                    value = Convert.ToString(stored, CultureInfo.InvariantCulture);
                }
                else
                {
                    return CameraStatusCode.SensorCommandError;
                }
                return CameraStatusCode.Ok;
            }
        }

        public CameraStatusCode SetParameter(string id, string name, int value) => Set(id, name, value);

        public CameraStatusCode SetParameter(string id, string name, double value) => Set(id, name, value);

        /// <summary>
        /// A null calibration file selects the one in flash; load_recipe and save_recipe take the
        /// recipe name.
        /// </summary>
        public CameraStatusCode SetParameter(string id, string name, string value) => Set(id, name, value);

        private CameraStatusCode Set(string id, string name, object value)
        {
            lock (_lock)
            {
                var status = Find(id, out var sensor);
                if (status != CameraStatusCode.Ok)
                {
                    return status;
                }
                var text = value as string;
                switch (name)
                {
                    case "sensor_calibration_file":
                        if (text != null && !File.Exists(text))
                        {
                            return CameraStatusCode.CalibrationFileOpenError;
                        }
                        LoadZCalibration(sensor, text);
                        return CameraStatusCode.Ok;
                    case "sensor_x_calibration_file":
                        if (text != null && !File.Exists(text))
                        {
                            return CameraStatusCode.XCalibrationFileError;
                        }
                        sensor.XFile = text;
                        return CameraStatusCode.Ok;
                    case "load_recipe":
                        if (string.IsNullOrEmpty(text))
                        {
                            return CameraStatusCode.SensorCommandError;
                        }
                        if (sensor.Recipes.TryGetValue(text, out var saved))
                        {
                            foreach (var parameter in saved)
                            {
                                sensor.Parameters[parameter.Key] = parameter.Value;
                            }
                        }
                        sensor.Parameters["active_recipe"] = text;
                        return CameraStatusCode.Ok;
                    case "save_recipe":
                        if (string.IsNullOrEmpty(text))
                        {
                            return CameraStatusCode.SensorCommandError;
                        }
                        sensor.Recipes[text] = new Dictionary<string, object>(sensor.Parameters);
                        return CameraStatusCode.Ok;
                }
                sensor.Parameters[name] = value;
                return CameraStatusCode.Ok;
            }
        }

        public CameraStatusCode GetDeviceVersion(string id, ref string version)
        {
            lock (_lock)
            {
                var status = Find(id, out var sensor);
                if (status == CameraStatusCode.Ok)
                {
                    version = string.Format("{0}.{1}.{2}", 1 + sensor.Hash % 3, sensor.Hash / 3 % 10, sensor.Hash / 30 % 100);
                }
                return status;
            }
        }

        /// <summary>
        /// The sensor's MAC address.
        /// </summary>
        public CameraStatusCode GetSerialNumber(string id, ref string mac)
        {
            lock (_lock)
            {
                var status = Find(id, out var sensor);
                if (status == CameraStatusCode.Ok)
                {
                    var bytes = BitConverter.GetBytes(sensor.Hash).Concat(new[] { (byte)(sensor.Hash >> 5) });
                    mac = "02:" + string.Join(":", bytes.Select(b => b.ToString("X2")));
                }
                return status;
            }
        }

        public CameraStatusCode SetLineSortingOrder(string id, SortingOrder order) => Set(id, "sorting_order", (int)order);

        public CameraStatusCode SetLineCallback(string id, int layer, LineCallback callback) => WithSensor(id, sensor => sensor.LineCallbacks[layer] = callback);

        public CameraStatusCode RemoveLineCallback(string id) => WithSensor(id, sensor => sensor.LineCallbacks.Clear());

        /// <summary>
        /// Raw frames are sent to this callback while grabbing with peak_enable 0.
        /// </summary>
        public CameraStatusCode SetFrameGrabberCallback(string id, FrameCallback callback) => WithSensor(id, sensor => sensor.Frames = callback);

        public CameraStatusCode StartGrabbing(string id)
        {
            lock (_lock)
            {
                var status = Find(id, out var sensor);
                if (status != CameraStatusCode.Ok || sensor.Grabbing)
                {
                    return status;
                }
                sensor.Grabbing = true;
                sensor.GrabThread = new Thread(() => Grab(sensor)) { IsBackground = true };
                sensor.GrabThread.Start();
                return CameraStatusCode.Ok;
            }
        }

        public CameraStatusCode StopGrabbing(string id)
        {
            Sensor sensor;
            lock (_lock)
            {
                var status = Find(id, out sensor);
                if (status != CameraStatusCode.Ok)
                {
                    return status;
                }
            }
            StopGrabbing(sensor);
            return CameraStatusCode.Ok;
        }

        private static void StopGrabbing(Sensor sensor)
        {
            sensor.Grabbing = false;
            var thread = sensor.GrabThread;
            if (thread != null && thread != Thread.CurrentThread)
            {
                thread.Join();
            }
        }

        /// <summary>
        /// Sends a profile to every registered layer, or a raw frame when peaks are off, until
        /// grabbing stops.
        /// </summary>
        private void Grab(Sensor sensor)
        {
            while (sensor.Grabbing)
            {
                var profiles = new List<Action>();
                lock (_lock)
                {
                    if (sensor.Number("peak_enable") != 0)
                    {
                        var count = sensor.PointCount;
                        foreach (var callback in sensor.LineCallbacks)
                        {
                            Measure(sensor, callback.Key, count, out var z, out var intensity);
                            profiles.Add(() => callback.Value(callback.Key, z, intensity, count, XStep, new Header()));
                        }
                    }
                    else if (sensor.Frames != null)
                    {
                        var frames = sensor.Frames;
                        var image = Frame(sensor);
                        profiles.Add(() => frames(image, image.Length, 1000.0 / GrabIntervalMs));
                    }
                }
                profiles.ForEach(send => send());
                Thread.Sleep(GrabIntervalMs);
            }
        }

        /// <summary>
        /// One raw frame of image_width x image_height bytes: each column is bright at the row of
        /// its measured height.
        /// </summary>
        private static byte[] Frame(Sensor sensor)
        {
            var width = (int)sensor.Number("image_width");
            var height = (int)sensor.Number("image_height");
            var image = new byte[width * height];
            Measure(sensor, 0, width, out var z, out _);
            for (var column = 0; column < width; column++)
            {
                var row = (int)Math.Round(z[column] / MeasuringRange * (height - 1));
                image[Math.Max(0, Math.Min(height - 1, row)) * width + column] = 255;
            }
            return image;
        }

        private static bool InGroove(int point, int count) => point >= count * 2 / 5 && point < count * 3 / 5;

        /// <summary>
        /// One profile of the target as the sensor measures it: layer n lies n steps deeper, every
        /// height is multiplied by the Z calibration's scale, and the intensity falls off toward the
        /// ends of the line in proportion to the pulse width.
        /// </summary>
        private static void Measure(Sensor sensor, int layer, int count, out float[] z, out float[] intensity)
        {
            z = new float[count];
            intensity = new float[count];
            var pulse = sensor.Number("reg_pulse_width_float");
            var half = Math.Max(1, (count - 1) / 2.0);
            for (var i = 0; i < count; i++)
            {
                var height = SurfaceHeight - layer * LayerStep - (InGroove(i, count) ? GrooveDepth : 0);
                var noise = Math.Sqrt(-2 * Math.Log(1 - sensor.Noise.NextDouble())) * Math.Cos(2 * Math.PI * sensor.Noise.NextDouble());
                z[i] = (float)(height * sensor.ZScale + noise * NoiseSigma);
                var x = (i - half) / half;
                intensity[i] = (float)Math.Min(255, 8 * pulse * (1 - 0.6 * x * x) + sensor.Noise.NextDouble());
            }
        }

        /// <summary>
        /// The first number of the Z calibration file is its height scale; a file with none, or the
        /// calibration in flash (null), gives 1.
        /// </summary>
        private static void LoadZCalibration(Sensor sensor, string file)
        {
            var match = file == null ? Match.Empty : Regex.Match(File.ReadAllText(file), @"[-+]?\d+(\.\d+)?([eE][-+]?\d+)?");
            sensor.ZFile = file;
            sensor.ZScale = match.Success ? double.Parse(match.Value, CultureInfo.InvariantCulture) : 1;
        }

        /// <summary>
        /// Measures CalibrationProfiles profiles with the given Z (and X) calibration and fills the
        /// results from them.
        /// </summary>
        public CameraStatusCode FieldCalibrationStart(string id, string xFile, string zFile, List<double> grooveHeightsExpected, ref FieldCalibrationResults results)
        {
            lock (_lock)
            {
                var status = CheckFiles(id, xFile, zFile, true, out var sensor);
                if (status != CameraStatusCode.Ok)
                {
                    return status;
                }
                var block2 = !string.IsNullOrEmpty(xFile);
                LoadZCalibration(sensor, zFile);
                if (block2)
                {
                    sensor.XFile = xFile;
                }
                var count = sensor.PointCount;
                var sum = new double[count];
                var squares = new double[count];
                double intensities = 0;
                for (var p = 0; p < CalibrationProfiles; p++)
                {
                    Measure(sensor, 0, count, out var z, out var intensity);
                    for (var i = 0; i < count; i++)
                    {
                        sum[i] += z[i];
                        squares[i] += z[i] * (double)z[i];
                        intensities += intensity[i];
                    }
                }
                var mean = sum.Select(s => s / CalibrationProfiles).ToArray();
                var std = squares.Select((s, i) => Math.Sqrt(Math.Max(0, s / CalibrationProfiles - mean[i] * mean[i]))).ToArray();
                var flat = Enumerable.Range(0, count).Where(i => !InGroove(i, count)).Select(i => mean[i]).ToList();
                var flatMean = flat.Average();
                results = new FieldCalibrationResults
                {
                    profileZValues = mean,
                    profileStdDevValues = std,
                    averageStd = std.Average(),
                    minimumStd = std.Min(),
                    maximumStd = std.Max(),
                    averageIntensity = intensities / (count * CalibrationProfiles),
                    usedPulseLength = sensor.Number("reg_pulse_width_float"),
                    calibrationBlock = block2 ? 2 : 1,
                    calculatedGrooveCorrection = 1
                };
                if (block2)
                {
                    var groove = flatMean - Enumerable.Range(0, count).Where(i => InGroove(i, count)).Average(i => mean[i]);
                    results.grooveMeasurements = new[] { groove };
                    results.numOfGrooveMeasurements = 1;
                    if (grooveHeightsExpected != null && grooveHeightsExpected.Count > 0)
                    {
                        results.calculatedGrooveCorrection = grooveHeightsExpected[0] / groove;
                    }
                }
                else
                {
                    results.averageAbsoluteDeviation = flat.Average(h => Math.Abs(h - flatMean));
                    results.maximumAbsoluteDeviation = flat.Max(h => Math.Abs(h - flatMean));
                }
                sensor.CalibratedScale = sensor.ZScale * results.calculatedGrooveCorrection;
                return CameraStatusCode.Ok;
            }
        }

        /// <summary>
        /// Writes the Z calibration of the last field calibration, its scale multiplied by the Z
        /// correction.
        /// </summary>
        public CameraStatusCode FieldCalibrationSave(string id, string file)
        {
            lock (_lock)
            {
                var status = Find(id, out var sensor);
                if (status != CameraStatusCode.Ok || sensor.CalibratedScale == null)
                {
                    return status == CameraStatusCode.Ok ? CameraStatusCode.UnexpectedError : status;
                }
                return Write(() => File.WriteAllText(file, sensor.CalibratedScale.Value.ToString("R", CultureInfo.InvariantCulture) + Environment.NewLine))
                    ? CameraStatusCode.Ok
                    : CameraStatusCode.UnexpectedError;
            }
        }

        /// <summary>
        /// Starts gathering the intensity along the line with the pulse width and filter length set.
        /// </summary>
        public CameraStatusCode IntensityCalibrationStart(string id, string xFile, string zFile, string intensityFile, bool smooth, double gain)
        {
            lock (_lock)
            {
                var status = CheckFiles(id, xFile, zFile, false, out var sensor);
                if (status == CameraStatusCode.Ok)
                {
                    LoadZCalibration(sensor, zFile);
                    sensor.XFile = xFile;
                    sensor.Intensity = new IntensityRun { Started = DateTime.UtcNow, Smooth = smooth, Gain = gain };
                }
                return status;
            }
        }

        /// <summary>
        /// Percentage gathered, rising to 100 over IntensitySeconds; writes an 8-bit BMP preview of
        /// what has been gathered.
        /// </summary>
        public double IntensityCalibrationProgress(string id, string previewFile)
        {
            lock (_lock)
            {
                if (Find(id, out var sensor) != CameraStatusCode.Ok || sensor.Intensity == null)
                {
                    return 0;
                }
                var run = Gather(sensor);
                var width = sensor.PointCount;
                WriteBmp(previewFile, width, IntensityLines, (column, row) => row < run.Lines.Count ? run.Lines[row][column] : 0);
                return run.Lines.Count * 100.0 / IntensityLines;
            }
        }

        /// <summary>
        /// Ends the run and works out the per-column correction; for a non-empty path, writes the
        /// corrected image there.
        /// </summary>
        public CameraStatusCode IntensityCalibrationStop(string id, string correctedFile)
        {
            lock (_lock)
            {
                var status = Find(id, out var sensor);
                if (status != CameraStatusCode.Ok || sensor.Intensity == null || sensor.Intensity.Correction != null)
                {
                    return status;
                }
                var run = Gather(sensor);
                if (run.Lines.Count == 0)
                {
                    sensor.Intensity = null;
                    return CameraStatusCode.Ok;
                }
                var width = run.Lines[0].Length;
                var means = Enumerable.Range(0, width).Select(c => run.Lines.Average(line => line[c])).ToArray();
                if (run.Smooth)
                {
                    var half = Math.Max(1, (int)sensor.Number("peak_average_intensity_filter_length")) / 2;
                    means = means.Select((m, c) => means.Skip(Math.Max(0, c - half)).Take(c + half + 1 - Math.Max(0, c - half)).Average()).ToArray();
                }
                var target = means.Average();
                run.Correction = means.Select(m => run.Gain * target / Math.Max(m, 1)).ToArray();
                if (!string.IsNullOrEmpty(correctedFile))
                {
                    WriteBmp(correctedFile, width, run.Lines.Count, (column, row) => run.Lines[row][column] * run.Correction[column]);
                }
                return CameraStatusCode.Ok;
            }
        }

        /// <summary>
        /// Writes the per-column correction of the finished run, one value a line; false when
        /// there is no finished run or the file can't be written.
        /// </summary>
        public bool IntensityCalibrationSave(string id, string file)
        {
            lock (_lock)
            {
                if (Find(id, out var sensor) != CameraStatusCode.Ok || sensor.Intensity?.Correction == null || string.IsNullOrEmpty(file))
                {
                    return false;
                }
                var lines = sensor.Intensity.Correction.Select(c => c.ToString("R", CultureInfo.InvariantCulture));
                return Write(() => File.WriteAllLines(file, lines));
            }
        }

        private IntensityRun Gather(Sensor sensor)
        {
            var run = sensor.Intensity;
            var due = Math.Min(IntensityLines, (int)((DateTime.UtcNow - run.Started).TotalSeconds / IntensitySeconds * IntensityLines));
            while (run.Lines.Count < due)
            {
                Measure(sensor, 0, sensor.PointCount, out _, out var intensity);
                run.Lines.Add(intensity);
            }
            return run;
        }

        private CameraStatusCode CheckFiles(string id, string xFile, string zFile, bool xOptional, out Sensor sensor)
        {
            var status = Find(id, out sensor);
            if (status != CameraStatusCode.Ok)
            {
                return status;
            }
            if (string.IsNullOrEmpty(zFile) || !File.Exists(zFile))
            {
                return CameraStatusCode.CalibrationFileOpenError;
            }
            if ((!xOptional || !string.IsNullOrEmpty(xFile)) && !File.Exists(xFile ?? ""))
            {
                return CameraStatusCode.XCalibrationFileError;
            }
            return CameraStatusCode.Ok;
        }

        private CameraStatusCode WithSensor(string id, Action<Sensor> change)
        {
            lock (_lock)
            {
                var status = Find(id, out var sensor);
                if (status == CameraStatusCode.Ok)
                {
                    change(sensor);
                }
                return status;
            }
        }

        private CameraStatusCode Find(string id, out Sensor sensor)
        {
            if (id != null && _sensors.TryGetValue(id, out sensor) && sensor.Connected)
            {
                return CameraStatusCode.Ok;
            }
            sensor = null;
            return CameraStatusCode.UnknownError;
        }

        private static bool Write(Action write)
        {
            try
            {
                write();
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
            {
                return false;
            }
        }

        /// <summary>
        /// An 8-bit grey BMP, rows stored bottom-up and padded to four bytes.
        /// </summary>
        private static void WriteBmp(string file, int width, int height, Func<int, int, double> pixel)
        {
            var stride = (width + 3) & ~3;
            const int headers = 14 + 40 + 256 * 4;
            using (var writer = new BinaryWriter(File.Create(file)))
            {
                writer.Write((byte)'B');
                writer.Write((byte)'M');
                writer.Write(headers + stride * height);
                writer.Write(0);
                writer.Write(headers);
                writer.Write(40);
                writer.Write(width);
                writer.Write(height);
                writer.Write((short)1);
                writer.Write((short)8);
                writer.Write(0);
                writer.Write(stride * height);
                writer.Write(2835);
                writer.Write(2835);
                writer.Write(256);
                writer.Write(0);
                for (var grey = 0; grey < 256; grey++)
                {
                    writer.Write(new[] { (byte)grey, (byte)grey, (byte)grey, (byte)0 });
                }
                for (var row = height - 1; row >= 0; row--)
                {
                    for (var column = 0; column < stride; column++)
                    {
                        writer.Write(column < width ? (byte)Math.Max(0, Math.Min(255, pixel(column, row))) : (byte)0);
                    }
                }
            }
        }
    }
}
