namespace MOHAAC
{
    /// <summary>
    /// Callback of EnumWindows: the window handle and the value passed to EnumWindows.
    /// </summary>
    public delegate bool EnumWindowsProc(int hWnd, int lParam);
}
