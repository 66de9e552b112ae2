/*
 * Visual style choices Default, HighContrast and Dark, with values 0 to 2.
 */
namespace RstInterfaces.Base
{
    public enum StyleEnum
    {
        Default,
        HighContrast,
        Dark
    }
}
