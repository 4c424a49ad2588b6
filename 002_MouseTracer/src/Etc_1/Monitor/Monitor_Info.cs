using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

using MouseTracer.Data;

namespace MouseTracer.Etc_1.Monitor
{
    public static class Monitor_Info
    {
        // 현재 모니터 확대배율 (1 = 100 %)
        public static float _CurrMonitor_ZoomFactor = 1;

        [DllImport("user32.dll")]
        private static extern IntPtr MonitorFromPoint(System.Drawing.Point pt, uint dwFlags);

        [DllImport("shcore.dll")]
        private static extern int GetDpiForMonitor(IntPtr hmonitor, int dpiType, out uint dpiX, out uint dpiY);

        [DllImport("user32.dll")]
        private static extern uint GetDpiForWindow(IntPtr hwnd);

        // 자동감지 상태일 때, 커서가 있는 모니터의 확대배율을 읽는다.
        public static void Get_CurrMotitor_Info()
        {
            if (Program_Settings._Is_CurrMonitor_AutoZoomFactor == true)
            {
                uint dpi_x, dpi_y;
                GetDpiForMonitor(MonitorFromPoint(System.Windows.Forms.Cursor.Position, 2), 0, out dpi_x, out dpi_y);
                _CurrMonitor_ZoomFactor = dpi_x / 96f;
            }
        }

        // 창이 있는 모니터의 DPI로 확대배율을 정한다.
        public static void Get_ScalingFactor(IntPtr hwnd)
        {
            _CurrMonitor_ZoomFactor = GetDpiForWindow(hwnd) / 96f;
        }

        public static IntPtr Get_WindowHandle(Window window)
        {
            return new WindowInteropHelper(window).Handle;
        }
    }
}
