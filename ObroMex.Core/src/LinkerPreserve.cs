using Akavache.Sqlite3;
using System;


namespace ObroMex.Core
{
    [Preserve]
    public static class LinkerPreserve
    {
        /// <summary>
        /// The static constructor is never meant to run; it references SQLitePersistentBlobCache so
        /// the linker keeps that type.
        /// </summary>
        static LinkerPreserve()
        {
            throw new Exception(typeof(SQLitePersistentBlobCache).FullName);
        }
    }
}
