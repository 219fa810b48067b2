using System;

namespace DalvoZo.Core.Utilities
{
    /// <summary>
    /// Names the localization resource key that describes an enum value.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class LocalizedDescriptionAttribute : Attribute
    {
        public LocalizedDescriptionAttribute(string resourceKey)
        {
            ResourceKey = resourceKey;
        }

        public string ResourceKey { get; }
    }
}
