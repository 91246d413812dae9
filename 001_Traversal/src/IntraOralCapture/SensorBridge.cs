/*
 * Wraps a native intraoral sensor bridge library. It declares its entry points and the callback
 * delegate types it uses, and exposes capture start, cancel and sensor listing. BeginCapture logs
 * the native state, reads the sensor's name, serial number and resolution, and stores them as the
 * current SensorInfo. Only then does it start the native capture. GetCurrentSensorInfo returns
 * whatever the last BeginCapture stored. Instance() creates the single object on first call
 * without any locking.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Storage;
using w;

namespace IntraOralCapture
{
	internal class SensorBridge
	{
		#region variables
		private const int NIOS_CHECK_START_MESSAGE = 1024;
		public const int StateIdle = 3072;
		public const int StateReady = 3073;
		public const int StateCapturing = 3074;
		public const int StateError = 3075;

        /// <summary>
        /// Null until BeginCapture first runs.
        /// </summary>
        private SensorInfo currentSensorInfo;
        private static SensorBridge instance;
		#endregion variables

		#region events
		/// <summary>
		/// Callbacks use StdCall while the imports use Cdecl. A delegate passed to the native
		/// setters has to stay referenced from managed code for as long as native code may call it,
		/// or the garbage collector can reclaim it.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		public delegate void ImageReceivedCallback(IntPtr imageBuffer, int imageSize);

		/// <summary>
		/// The native side passes the message as a UTF-16 string pointer.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		public delegate void LogCallback([MarshalAs(UnmanagedType.LPWStr)] string message);
		#endregion events

		#region dll必需方法
		/// <summary>
		/// 设置图像接收回调事件
		/// </summary>
		[DllImport("IntraOralBridge.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern void SetImageReceivedCallback(ImageReceivedCallback cb);

		/// <summary>
		/// 设置日志回调事件
		/// </summary>
		[DllImport("IntraOralBridge.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern void SetLogCallback(LogCallback cb);

		/// <summary>
		/// 停止采集
		/// </summary>
		[DllImport("IntraOralBridge.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void Cancel();

		/// <summary>
		/// 检测传感器
		/// </summary>
		[DllImport("IntraOralBridge.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern void CheckSensor();

		/// <summary>
		/// 获取传感器信息
		/// </summary>
		[DllImport("IntraOralBridge.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern void GetSensorInfo([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_EMPTY)] out string[] sensorInfoList);

		/// <summary>
		/// 获取传感器列表
		/// </summary>
		[DllImport("IntraOralBridge.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
		private static extern void GetSensorList([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_EMPTY)] out string[] sensorList);

		/// <summary>
		/// 获取状态
		/// </summary>
		[DllImport("IntraOralBridge.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern int GetState();

		/// <summary>
		/// 开始采集图像
		/// </summary>
		[DllImport("IntraOralBridge.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void StartCapture(int sensorIndex, int customerIndex, IntPtr hwnd);
		#endregion dll必需方法

		#region dll未使用方法
		/// <summary>
		/// 自定义消息
		/// </summary>
		[DllImport("IntraOralBridge.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern void OnUserMessage(int code, IntPtr data);
		#endregion dll未使用方法

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal SensorInfo GetCurrentSensorInfo()
        {
            // Gives null before any capture. When sensor info was not available it gives a
            // SensorInfo with null strings and PixelSize 0.
            return this.currentSensorInfo;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetCurrentSensorInfo(SensorInfo value)
        {
            this.currentSensorInfo = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private double ParsePixelSize(string resolution)
        {
            // The default gives 18 once scaled at the return.
            double pixelSize = 0.018;
            try
            {
                // Only the text before the first backslash is parsed. A string with no backslash
                // is parsed whole. With only AllowDecimalPoint allowed, a sign or surrounding
                // spaces make both attempts fail, which leads to the default.
                string[] parts = resolution.Split(new char[] { '\\' });
                // Invariant culture first; a comma decimal is retried after swapping ',' for '.',
                // so "0,025" becomes 0.025 and then 25.
                if (!double.TryParse(parts[0], NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out pixelSize)
                    && !double.TryParse(parts[0].Replace(',', '.'), NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out pixelSize))
                {
                    // A failed TryParse sets pixelSize to 0, so the default has to be restored here.
                    pixelSize = 0.018;
                }
            }
            catch (Exception ex)
            {
                // A null resolution throws in Split and lands here; pixelSize still holds 0.018, so the
                // caller gets 18.
                SessionStore.GetInstance().LogMessage(ResourceStrings.bfv(33242) + resolution + ResourceStrings.bfv(33316) + ex);
            }
            // The parsed value is scaled by 1000, so "0.025" becomes 25.
            return pixelSize * 1000.0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SensorBridge Instance()
        {
            if (instance == null)
            {
                instance = new SensorBridge();
            }
            return instance;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BeginCapture(int sensorIndex, int customerIndex, IntPtr hwnd)
        {
            // Logs the sensor index and the raw value of the native GetState call.
            SessionStore.GetInstance().LogMessage(ResourceStrings.bfv(33346) + sensorIndex + ResourceStrings.bfv(33408) + GetState());
            // Name, serial and resolution of the sensor. Mono cannot marshal the SAFEARRAY: then
            // the sensor reports no pixel size and the stored one is used.
            string[] info = null;
            try
            {
                // If the call throws, info stays null and the fallback below applies.
                GetSensorInfo(out info);
            }
            catch (Exception ex)
            {
                SessionStore.GetInstance().LogMessage(ex.Message);
            }
            // At least three entries are needed. A shorter array or null leads to an empty
            // SensorInfo. The info is stored before StartCapture, so it is in place when the
            // native capture begins.
            SetCurrentSensorInfo(info != null && info.Length > 2
                ? new SensorInfo { SensorName = info[0], SerialNumber = info[1], PixelSize = ParsePixelSize(info[2]) }
                : new SensorInfo());
            StartCapture(sensorIndex, customerIndex, hwnd);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<string> GetSensorNames()
        {
            List<string> sensorNames = new List<string>();
            // The out call replaces this array. A null or empty result leaves an empty list, so
            // callers never get null.
            string[] names = new string[0];
            GetSensorList(out names);
            if (names != null && names.Length > 0)
            {
                sensorNames = new List<string>(names);
            }
            // Each name is logged; nothing is logged when the list is empty.
            foreach (string name in sensorNames)
            {
                SessionStore.GetInstance().LogMessage(ResourceStrings.bfv(33448) + name);
            }
            return sensorNames;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CancelCapture()
        {
            // Static, so a capture can be cancelled without going through Instance().
            Cancel();
        }
    }
}
