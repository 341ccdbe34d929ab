namespace Support
{
    using System.Drawing;

    /// <summary>
    /// The program's pictures. The art is not part of this source: each is a blank placeholder.
    /// </summary>
    public static class ImageResources
    {
        public static Bitmap question_white_icon
        {
            get { return new Bitmap(16, 16); }
        }

        public static Bitmap XYCoords
        {
            get { return new Bitmap(160, 120); }
        }
    }
}
