/*
 * The data layers wrap each SqlException in this exception with IsHandled false, and
 * ExceptionUtility sets IsHandled once it has logged it.
 */
using System;

namespace Brarolio.Helper
{
    public class CustomApplicationException : Exception
    {
        public CustomApplicationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public bool IsApplicationError { get; set; }

        public bool IsHandled { get; set; }
    }

    public enum ErrorTypeKeyEnum
    {
        GenericException
    }
}
