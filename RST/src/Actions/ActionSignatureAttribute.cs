/*
 * Marks an action with the tokens that name it, and tests whether an '@'-separated string carries
 * every one of those tokens.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RST.Actions
{
    public class ActionSignatureAttribute : Attribute
    {
        List<string> _signature;

        public ActionSignatureAttribute(params string[] signature)
        {
            _signature = new List<string>(signature);
        }

        public IReadOnlyList<string> Signature => _signature;

        /// <summary>
        /// Returns true only if every stored token is one of the input's '@'-separated parts, in
        /// any order; extra parts are ignored, so "A@B@C" matches a signature of A and B.
        /// </summary>
        public Boolean CheckSignature(String signature)
        {
            List<string> args = signature.Split(new[] { '@' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            var intersect = _signature.Intersect(args);
            return intersect.Count()== _signature.Count();
        }
    }
}
