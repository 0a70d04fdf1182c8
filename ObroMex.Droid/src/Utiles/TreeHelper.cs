/*
 * Extension helpers that walk Android view and fragment trees, either down through every
 * descendant or up through ancestors until one of the wanted type is found.
 */
using System.Collections.Generic;

using Android.Support.V4.App;
using Android.Views;

namespace ObroMex.Droid.Utiles
{
    public static class TreeHelper
	{
		/// <summary>
		/// Yields matches lazily in depth-first order, a parent before its own children; the
		/// starting group itself is never yielded.
		/// </summary>
		public static IEnumerable<T> FindAllChildernByType<T>(this ViewGroup viewGroup) where T : View
		{
			for (var i = 0; i < viewGroup.ChildCount; i++)
			{
				var child = viewGroup.GetChildAt(i);
				if (child != null && child is T)
				{
					yield return (T)child;
				}

				if (child is ViewGroup group)
				{
					foreach (var item in FindAllChildernByType<T>(group))
					{
						yield return item;
					}
				}
			}
		}

		public static T FindViewParent<T>(this IViewParent child) where T : View
		{
			// The search starts at the parent, so the child itself is never returned; null means
			// no ancestor of type T exists.
			var parent = child.Parent;

			if(parent == null)
			{
				return null;
			}

			if(parent is T viewParent)
			{
				return viewParent;
			}
			else
			{
				return FindViewParent<T>(parent);
			}
		}

		public static T FindFragmentParent<T>(Fragment child) where T : Fragment
		{
			// Same walk over ParentFragment links; returns null when no enclosing fragment is a T.
			var parent = child.ParentFragment;

			if (parent == null)
			{
				return null;
			}

			if (parent is T viewParent)
			{
				return viewParent;
			}
			else
			{
				return FindFragmentParent<T>(parent);
			}
		}

		public static void EnableDisableViewGroup(ViewGroup viewGroup, bool enabled)
		{
			// Every descendant is switched, but the group itself keeps its own Enabled state.
			int childCount = viewGroup.ChildCount;

			for (int i = 0; i < childCount; i++)
			{
				View view = viewGroup.GetChildAt(i);
				view.Enabled = enabled;
				if (view is ViewGroup group)
				{
					EnableDisableViewGroup(group, enabled);
				}
			}
		}
	}
}
