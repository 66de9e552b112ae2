namespace RstInterfaces.Utils
{
    /// <summary>
    /// Glyphs of the icon font; each value is the glyph's code point.
    /// </summary>
    public enum IntelIcon
    {
    }
}
