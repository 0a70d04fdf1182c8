// Stand-in for MvvmCross namespaces that ObroMex imports: the enumerable helper it calls, and (since a namespace
// exists only when it holds a type) an empty anchor for each namespace it imports but uses nothing from.
using System.Collections;

namespace MvvmCross.Binding.Extensions
{
    public static class MvxEnumerableExtensions
    {
        public static int Count(this IEnumerable items)
        {
            var count = 0;
            if (items != null)
            {
                foreach (var item in items)
                {
                    count++;
                }
            }

            return count;
        }
    }
}

namespace MvvmCross.Binding.Attributes
{
    internal static class NamespaceAnchor
    {
    }
}

namespace MvvmCross.Presenters.Attributes
{
    internal static class NamespaceAnchor
    {
    }
}

namespace MvvmCross.UI
{
    internal static class NamespaceAnchor
    {
    }
}

namespace MvvmCross.Platforms.Android.WeakSubscription
{
    internal static class NamespaceAnchor
    {
    }
}
