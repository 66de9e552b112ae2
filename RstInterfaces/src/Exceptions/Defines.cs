using RstInterfaces.Exceptions;

namespace RST
{
    /// <summary>
    /// Constants shared by the models.
    /// </summary>
    public static class Defines
    {
        public const ErrorCode RST_FAILURE = ErrorCode.InternalError;
    }
}
