using System;

namespace DalvoZo.Core.Helpers
{
    /// <summary>
    /// An error whose message is shown to the user as it is.
    /// </summary>
    public sealed class CustomException : Exception
    {
        public CustomException(string message) : base(message)
        {
        }
    }
}
