using System;
using OblaRa.FsApiNet.Model;
using static OblaRa.FsApiNet.Model.FsApi;

namespace PelteRa.Model
{
  public class Profile
  {
    /// <summary>
    /// Binary header
    /// </summary>
    public Header Header { get; }

    /// <summary>
    /// Camera embedded software sends an ASCII camera label, which can be usually the IP address, or an
    /// other identifier set by user. This string is included in the profile message to allow receiver to
    /// know from which camera the profile originated from.
    /// </summary>
    public string CameraId { get; }

    /// <summary>
    /// Layer ID has the index to the last active layer in the static recipe in camera SFTP source folder.
    /// </summary>
    public int LayerId { get; }

    /// <summary>
    /// List of Z values
    /// </summary>
    public float[] ZValues { get; }

    /// <summary>
    /// List of intensity values
    /// </summary>
    public float[] IntensityValues { get; }

    /// <summary>
    /// Line length
    /// </summary>
    public int LineLength { get; }

    /// <summary>
    /// X scale
    /// </summary>
    public double XStep { get; }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="cameraId">camera id</param>
    /// <param name="layerId">layer Id</param>
    /// <param name="zValues">z values</param>
    /// <param name="intensityValues">intensity values</param>
    /// <param name="lineLength">line length</param>
    /// <param name="xStep">X scale</param>
    /// <param name="header">binary header within serial data</param>
    public Profile(string cameraId, int layerId, float[] zValues, float[] intensityValues, int lineLength, double xStep, Header header)
    {
      Header = header;
      CameraId = cameraId;
      LayerId = layerId;
      LineLength = lineLength;
      XStep = xStep;

      // The arrays are copied because the SDK buffers passed to the callback are only used during
      // the call; the profile is read later on the queue thread.
      ZValues = new float[lineLength];
      IntensityValues = new float[lineLength];

      // Array.Copy throws if lineLength is larger than either source array or is negative;
      // lineLength 0 gives empty arrays.
      Array.Copy(zValues, ZValues, lineLength);
      Array.Copy(intensityValues, IntensityValues, lineLength);
    }
  }
}
