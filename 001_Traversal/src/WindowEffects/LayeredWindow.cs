/*
 * Makes a whole window partly transparent by turning on its layered extended style and setting an
 * alpha value. If the user32 calls cannot be bound, it sets Form.Opacity instead.
 */
namespace WindowEffects
{
    #region using

    using System;
    using System.Runtime.InteropServices;

    #endregion using

    internal class LayeredWindow
    {
        #region Constants

        [DllImport("user32.dll", EntryPoint = "GetWindowLong")]
        private static extern uint GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, uint dwNewLong);

        [DllImport("user32.dll", EntryPoint = "SetLayeredWindowAttributes")]
        private static extern bool SetLayeredWindowAttributes(IntPtr hWnd, uint crKey, byte bAlpha, uint dwFlags);

        private const int GwlExStyle = -20;

        /// <summary>
        /// OR-ed into the extended style so that the layered attributes below take effect.
        /// </summary>
        private const int WsExLayered = 0x00080000;

        private const int LwaAlpha = 2;

        private const int LwaColorKey = 1;

        #endregion Constants
        #region Public Methods and Operators
        /// <summary>
        /// opacity maps directly only within 0–255, because it is cast to byte; 128 gives alpha
        /// 128, or 128/255.0 ≈ 0.50 in the fallback.
        /// </summary>
        internal static void SetOpacity(IntPtr handle, int opacity)
        {
            try
            {
                // Reads the current extended style first so that existing bits are kept. This must
                // run before SetLayeredWindowAttributes, which affects only layered windows.
                SetWindowLong(handle, GwlExStyle, GetWindowLong(handle, GwlExStyle) | WsExLayered);
                // LwaAlpha selects alpha blending, so the colour key argument is ignored.
                SetLayeredWindowAttributes(handle, 0U, (byte)opacity, LwaAlpha);
            }
            catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
            {
                // No user32 (Mono): the form's own opacity gives the same whole-window alpha.
                ((System.Windows.Forms.Form)System.Windows.Forms.Control.FromHandle(handle)).Opacity = (byte)opacity / 255.0;
            }
        }
        #endregion Public Methods and Operators
    }
}
