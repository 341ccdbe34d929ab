namespace Support
{
    using System;
    using System.Text;

    /// <summary>
    /// Finds the executable of the process that owns a window.
    /// </summary>
    public sealed class ProcessPathResolver
    {
        /// <summary>
        /// The executable path of the window's process, or an empty string when there is none.
        /// </summary>
        public string GetProcessPath(IntPtr hwnd)
        {
            try
            {
                int processId;
                if (hwnd == IntPtr.Zero || NativeMethods.GetWindowThreadProcessId(hwnd, out processId) == 0 || processId == 0)
                {
                    return string.Empty;
                }
                IntPtr process = NativeMethods.OpenProcess(NativeMethods.PROCESS_QUERY_LIMITED_INFORMATION, false, processId);
                if (process == IntPtr.Zero)
                {
                    return string.Empty;
                }
                StringBuilder path = new StringBuilder(1024);
                int size = path.Capacity;
                bool found = NativeMethods.QueryFullProcessImageName(process, 0, path, ref size);
                NativeMethods.CloseHandle(process);
                return found ? path.ToString() : string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }
    }
}
