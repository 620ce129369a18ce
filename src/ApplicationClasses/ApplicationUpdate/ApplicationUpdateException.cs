using System;

namespace MultiDocWebView.ApplicationClasses.ApplicationUpdate
{
    /// <summary>
    /// Exception thrown when application update operations fail
    /// </summary>
    public class ApplicationUpdateException : Exception
    {
        public ApplicationUpdateException(string message) : base(message) { }
        public ApplicationUpdateException(string message, Exception innerException) : base(message, innerException) { }
    }
}
