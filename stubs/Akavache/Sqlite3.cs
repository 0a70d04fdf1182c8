// Stand-in for Akavache's SQLite back end: the type and attribute names ObroMex mentions.
using System;

namespace Akavache.Sqlite3
{
    public sealed class SQLitePersistentBlobCache
    {
        private SQLitePersistentBlobCache()
        {
        }
    }
}

namespace Akavache.Sqlite3.Internal
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class IgnoreAttribute : Attribute
    {
    }
}
