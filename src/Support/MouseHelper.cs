namespace Support
{
    using System.Drawing;
    using System.Windows.Forms;

    public static class MouseHelper
    {
        public static Point GetCurrentCursorPosition()
        {
            return Cursor.Position;
        }
    }
}
