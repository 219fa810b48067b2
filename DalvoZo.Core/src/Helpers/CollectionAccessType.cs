using System;

namespace DalvoZo.Core.Helpers
{
    [Flags]
    public enum CollectionAccessType
    {
        None = 0,
        /// <summary>
        /// Reading content: getting items, using Linq to Enumerate, querying Count
        /// </summary>
        Read = 1,
        /// <summary>
        /// Modifying existing content: update
        /// </summary>
        ModifyExistingContent = 2,
        /// <summary>
        /// Modifying the content changes the underlying collection: add, insert, remove, clear
        /// </summary>
        UpdatedContent = ModifyExistingContent | 4
    }
}
