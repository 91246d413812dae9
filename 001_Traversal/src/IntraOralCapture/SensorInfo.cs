/*
 * Holds one sensor's name, serial number and scaled pixel size.
 */
namespace IntraOralCapture
{
	internal class SensorInfo
	{
		internal string SensorName;

        internal string SerialNumber;

        internal double PixelSize;
    }
}
