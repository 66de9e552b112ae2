/*
 * Alert levels with the values None 0, Warning 1 and Error 2.
 */
namespace RstInterfaces.Base
{
    public enum AlertLevels
    {
        None,
        Warning,
        Error
    }
}
