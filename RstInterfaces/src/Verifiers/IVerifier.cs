/*
 * Verifier contracts: both forms expose HasError and ErrorMessage and return ErrorCode values from
 * Validate.
 */
using RstInterfaces.Exceptions;
using System.Collections.Generic;

namespace RstInterfaces.Verifiers
{
    public interface IVerifierBase
    {
        bool HasError { get; }
        string ErrorMessage { get; }
    }

    /// <summary>
    /// Contravariant: an IVerifier&lt;object&gt; can be used where an IVerifier&lt;string&gt; is
    /// expected.
    /// </summary>
    public interface IVerifier<in T> : IVerifierBase
    {
        bool Validate(T param, out IEnumerable<ErrorCode> errors);
    }

    public interface IVerifier : IVerifierBase
    {
        bool Validate(out IEnumerable<ErrorCode> errors);
    }
}
