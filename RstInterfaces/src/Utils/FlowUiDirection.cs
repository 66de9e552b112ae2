/*
 * Horizontal flow direction, left to right or right to left. LeftToRight is the zero default.
 */
namespace RstInterfaces.Utils
{
    public enum FlowUiDirection
    {
        LeftToRight,
        RightToLeft
}
}
