namespace DalvoZo.Core.ApiClient.Domain.Logging
{
    /// <summary>
    /// Represents log level.
    /// </summary>
    public enum LogLevel
    {
        /// <summary>
        /// Represents debug log level.
        /// </summary>
        Debug = 10,

        /// <summary>
        /// Represents information log level.
        /// </summary>
        Information = 20,

        /// <summary>
        /// Represents warning log level.
        /// </summary>
        Warning = 30,

        /// <summary>
        /// Represents error log level.
        /// </summary>
        Error = 40,

        /// <summary>
        /// Represents fatal log level.
        /// </summary>
        Fatal = 50
    }
}
