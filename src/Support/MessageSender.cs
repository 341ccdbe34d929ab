namespace Support
{
    using System;

    /// <summary>
    /// Types a line of text into the game window.
    /// </summary>
    public sealed class MessageSender
    {
        private const int WM_CHAR = 0x0102;

        /// <summary>
        /// Posts prefix, text and a line end to the window as typed characters.
        /// </summary>
        public void Send(string text, string prefix, IntPtr gameWindow)
        {
            if (gameWindow == IntPtr.Zero)
            {
                return;
            }
            foreach (char c in prefix + text + "\r")
            {
                NativeMethods.PostMessage(gameWindow, WM_CHAR, new IntPtr(c), IntPtr.Zero);
            }
        }
    }
}
