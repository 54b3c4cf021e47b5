/*
 * Exception with no fields of its own; the protected constructor restores it from
 * SerializationInfo, and the public one builds an empty instance.
 */
using System;
using System.Security.Permissions;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;

namespace ModuleSupport
{
    [Serializable()]
    class OpenMPWithMultipleAppdomainsException : Exception
    {
        protected OpenMPWithMultipleAppdomainsException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public OpenMPWithMultipleAppdomainsException()
        {
        }
    }
}
