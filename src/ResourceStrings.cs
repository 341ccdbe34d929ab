namespace MOHAAC
{
    /// <summary>
    /// The program's own strings are hidden in its original build and are not part of this source.
    /// DecodeString decodes nothing and holds no text: it returns a marker made from the id alone,
    /// the same for the same id, so that every caller runs. The bar lets a marker stand where a
    /// file dialog filter ("description|pattern") is expected.
    /// </summary>
    public static class ResourceStrings
    {
        public static string DecodeString(int id)
        {
            return "[" + id + "|" + id + "]";
        }
    }
}
