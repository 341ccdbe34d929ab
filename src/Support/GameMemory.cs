namespace Support
{
    using System;
    using System.Text;

    /// <summary>
    /// Reads text from the memory of the running game (the process of the window of class "mohaa").
    /// </summary>
    public sealed class GameMemory
    {
        /// <summary>
        /// Up to length characters at address in the game process, cut at the first zero byte;
        /// an empty string when the game is not running or the memory cannot be read.
        /// </summary>
        public string GetProcessInfoB(int address, int length)
        {
            int processId;
            IntPtr window = NativeMethods.FindWindow("mohaa", null);
            if (window == IntPtr.Zero || NativeMethods.GetWindowThreadProcessId(window, out processId) == 0)
            {
                return string.Empty;
            }
            byte[] data = Read(processId, address, length);
            return data == null ? string.Empty : Encoding.ASCII.GetString(data).Split('\0')[0];
        }

        internal static byte[] Read(int processId, long address, int length)
        {
            try
            {
                IntPtr process = NativeMethods.OpenProcess(NativeMethods.PROCESS_VM_READ, false, processId);
                if (process == IntPtr.Zero)
                {
                    return null;
                }
                byte[] buffer = new byte[length];
                int read;
                bool ok = NativeMethods.ReadProcessMemory(process, new IntPtr(address), buffer, length, out read);
                NativeMethods.CloseHandle(process);
                return ok && read == length ? buffer : null;
            }
            catch
            {
                return null;
            }
        }
    }
}
