/*
 * Collects validation messages in a tree, where each node has a name, its own messages and
 * sub-results for nested parts. NotNull and NotEmpty add a "name is missing" message and return
 * whether the value passed, so a caller can skip deeper checks on a missing object. AnyResult
 * searches the whole tree, and ResultOrNull, ThrowOnAnyResult and ToString build on it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Sysabex.Licensing.Server.Services.Dto.Common.Ex;

namespace Sysabex.Licensing.Server.Services.Dto.Common
{
    /// <summary>
    /// What is wrong with a request: messages of this level and results of its parts.
    /// </summary>
    [DataContract]
    public class ValidationResult
    {
        [DataMember]
        public string Name;

        [DataMember]
        public IList<string> Messages = new List<string>();

        [DataMember]
        public IList<ValidationResult> SubResults = new List<ValidationResult>();

        public ValidationResult(string name)
        {
            Name = name;
        }

        public void AddMessage(string message)
        {
            Messages.Add(message);
        }

        public bool NotNull(object value, string name)
        {
            if (value == null)
                AddMessage(name + " is missing");
            return value != null;
        }

        public bool NotEmpty(string value, string name)
        {
            if (string.IsNullOrEmpty(value))
                AddMessage(name + " is missing");
            return !string.IsNullOrEmpty(value);
        }

        public void AddSubResult(ValidationResult result)
        {
            SubResults.Add(result);
        }

        public bool AnyResult()
        {
            // The check recurses, so a message at any depth makes the whole tree count as a
            // result.
            return Messages.Any() || SubResults.Any(r => r.AnyResult());
        }

        /// <summary>
        /// This result when anything is wrong, else null.
        /// </summary>
        public ValidationResult ResultOrNull()
        {
            return AnyResult() ? this : null;
        }

        public void ThrowOnAnyResult()
        {
            if (AnyResult())
                throw new ValidateRequestEx("Invalid Request: " + this);
        }

        public override string ToString()
        {
            // Sub-results without messages anywhere below them are left out. Example: "License"
            // holding "Identifier is missing" and a sub-result "Def" holding "X" prints "License:
            // Identifier is missing; Def: X".
            var parts = Messages.Concat(SubResults.Where(r => r.AnyResult()).Select(r => r.ToString()));
            return Name + ": " + string.Join("; ", parts);
        }
    }
}
