using RstInterfaces.Verifiers;

namespace RstUtils.Verifiers
{
    /// <summary>
    /// Validates without the error list; callers read HasError and ErrorMessage afterwards.
    /// </summary>
    public static class VeriferExtension
    {
        public static bool Validate<T>(this IVerifier<T> verifier, T param) => verifier.Validate(param, out _);

        public static bool Validate(this IVerifier verifier) => verifier.Validate(out _);
    }
}
