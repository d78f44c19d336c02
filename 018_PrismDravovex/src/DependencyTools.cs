/*
 * Static helpers for inspecting WPF element state: listing dependency properties through
 * TypeDescriptor, yielding the Binding objects behind local bindings, searching the visual tree
 * downward (Seek, FindFirst) or upward (FindAncestor, FindAncestorPopup), testing whether an
 * element is shown inside a given ancestor, and wrapping value-changed subscriptions. The downward
 * searches share one recursive depth-first walk that fills a caller-owned list and can abort
 * early.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Collections;
using System.Windows.Controls;
using System.Windows.Data;
using Prism.Runtime.Base.Exceptions;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Controls.Primitives;

namespace Prism.Dravovex
{
	public static class DependencyTools
	{
		#region GetProperties

		/// <summary>
		/// Get dependecy propties from this objec
		/// </summary>
		public static IList<DependencyProperty> GetAttachedProperties(object element)
		{
			if (element == null)
				throw new ArgumentNullException("element");

			List<DependencyProperty> result = new List<DependencyProperty>();

			// The filter asks for properties with set and unset values alike, so attached
			// properties are listed whether or not this element has a value for them; FromProperty
			// returns null for plain CLR property descriptors, which are dropped.
			TypeDescriptor.GetProperties(element, new Attribute[] { new PropertyFilterAttribute(PropertyFilterOptions.SetValues | PropertyFilterOptions.UnsetValues | PropertyFilterOptions.Valid) })
				.Cast<PropertyDescriptor>().ToList()
				.ForEach(pd =>
				{
					DependencyPropertyDescriptor dpd = DependencyPropertyDescriptor.FromProperty(pd);

					if (dpd != null && dpd.IsAttached)
						result.Add(dpd.DependencyProperty);
				});

			return result;
		}


		/// <summary>
		/// Get dependecy propties from this objec
		/// </summary>
		public static IList<DependencyProperty> GetProperties(object element)
		{
			if (element == null)
				throw new ArgumentNullException("element");

			List<DependencyProperty> result = new List<DependencyProperty>();

			// Same query as GetAttachedProperties without the IsAttached test, so both ordinary
			// and attached dependency properties are returned.
			TypeDescriptor.GetProperties(element, new Attribute[] { new PropertyFilterAttribute(PropertyFilterOptions.SetValues | PropertyFilterOptions.UnsetValues | PropertyFilterOptions.Valid) })
				.Cast<PropertyDescriptor>().ToList()
				.ForEach(pd =>
				{
					DependencyPropertyDescriptor dpd = DependencyPropertyDescriptor.FromProperty(pd);

					if (dpd != null)
						result.Add(dpd.DependencyProperty);
				});

			return result;
		}

		#endregion GetProperties

		#region EnumBindings

		/// <summary>
		/// EnumerateBindings
		/// </summary>
		public static IEnumerable<Binding> EnumerateBindings(DependencyObject element)
		{
			// As an iterator method, this null check runs only when enumeration begins, not at the
			// call itself.
			if (element == null)
				throw new ArgumentNullException("element");

			var localValueEnumerator = element.GetLocalValueEnumerator();

			while (localValueEnumerator.MoveNext())
			{
				LocalValueEntry entry = localValueEnumerator.Current;

				if (BindingOperations.IsDataBound(element, entry.Property))
				{
					// Only plain Binding expressions pass; MultiBinding and PriorityBinding store
					// other expression types and are skipped.
					BindingExpression expression = entry.Value as BindingExpression;

					if (expression == null)
						continue;

					Binding binding = expression.ParentBinding;

					yield return binding;
				}
			}
		}

		#endregion EnumBindings

		#region VisualTree Seek

		/// <summary>
		/// Seek - .
		/// </summary>
		private static bool SeekHelper<T>(DependencyObject d, Predicate<T> predicate, Predicate<T> stopPredicate, List<T> result) where T : DependencyObject
		{
			// Pre-order depth-first walk. Returning false means the stop predicate fired, and it
			// unwinds every level; a null node counts as an ordinary leaf.
			if (d == null)
				return true;

			if (d is T)
			{
				if (predicate == null || predicate((T)d))
				{
					result.Add((T)d);

					// The stop predicate is only tried on elements already accepted, so the
					// element that ends the search is included; for example, stopPredicate e =>
					// true yields at most one match.
					if (stopPredicate != null && stopPredicate((T)d))
						return false;
				}
			}

			int count = VisualTreeHelper.GetChildrenCount(d);

			for (int i = 0; i < count; i++)
			{
				if (!SeekHelper(VisualTreeHelper.GetChild(d, i), predicate, stopPredicate, result))
					return false;
			}

			return true;
		}

		public static List<T> Seek<T>(DependencyObject d, Predicate<T> predicate) where T : DependencyObject
		{
			return Seek<T>(d, predicate, null);
		}

		public static List<T> Seek<T>(DependencyObject d, Predicate<T> predicate, Predicate<T> stopPredicate) where T : DependencyObject
		{
			List<T> result = new List<T>();
			SeekHelper(d, predicate, stopPredicate, result);
			return result;
		}

		public static T FindAncestor<T>(this DependencyObject d) where T : FrameworkElement
		{
			return FindAncestor<T>(d, null);
		}

		public static T FindAncestor<T>(this DependencyObject d, Predicate<T> predicate) where T : FrameworkElement
		{
			T result = null;

			// The start node itself is tested first, then each visual parent until the root, whose
			// parent is null.
			while (d != null)
			{
				if (d is T)
				{
					if (predicate == null || predicate((T)d))
					{
						result = (T)d;
						break;
					}
				}

				d = VisualTreeHelper.GetParent(d);
			}

			return result;
		}

		/// <summary>
		/// FindAncestorPopup - .
		/// </summary>
		public static T FindAncestorPopup<T>(this DependencyObject d) where T : Popup
		{
			T result = null;

			// A popup's content is not visually parented to the Popup; this finds the nearest
			// element (d included) whose logical Parent is a T and returns that parent.
			FrameworkElement fe = FindAncestor<FrameworkElement>(d, e => e.Parent is T);

			if(fe != null)
				result = (T)fe.Parent;

			return result;
		}

		/// <summary>
		/// FindFirst - .
		/// </summary>
		public static T FindFirst<T>(this DependencyObject d) where T : FrameworkElement
		{
			// Collects every match in the subtree and takes the first in pre-order, so the whole
			// tree is walked even when an early node matches.
			List<T> range = DependencyTools.Seek<T>(d , e => true);
			return range.Count > 0 ? range[0] : default(T);
		}
		public static T FindFirst<T>(this DependencyObject d, Predicate<T> predicate) where T : FrameworkElement
		{
			List<T> range = DependencyTools.Seek<T>(d, e => predicate == null || predicate(e));
			return range.Count > 0 ? range[0] : default(T);
		}
		public static T FindFirst<T>(DependencyObject d, String name) where T : FrameworkElement
		{
			List<T> range = DependencyTools.Seek<T>(d, e => e.Name == name);
			return range.Count > 0 ? range[0] : default(T);
		}

		#endregion VisualTree Seek

		#region Visibility
		public static bool IsVisible(UIElement child, UIElement parent)
		{
			if (child == null || parent == null) return false;

			// Checked before the identity test, so an unloaded element passed as both arguments
			// still yields false.
			if (child is FrameworkElement && !((FrameworkElement)child).IsLoaded) return false;

			if (child == parent) return true;

			// && binds tighter than ||: a Popup fails only when fully transparent and closed,
			// while any other element fails when transparent or not Visible.
			if(child is Popup && child.Opacity == 0 && !((Popup)child).IsOpen || !(child is Popup) && (child.Opacity == 0 || child.Visibility != Visibility.Visible)) 
				return false;

			// Climbs by visual parent, then FrameworkElement.Parent, then the logical tree;
			// reaching a root without meeting parent ends with null and therefore false.
			var uie = VisualTreeHelper.GetParent(child) as UIElement;

			if (null == uie && child is FrameworkElement) 
			{
				var fe = child as FrameworkElement;
				uie = fe.Parent as UIElement;
			}

			if (null == uie) 
				uie = LogicalTreeHelper.GetParent(child) as UIElement;

			return IsVisible(uie, parent);
		}
		#endregion




		#region Reflection Helpers

		/// <summary>
		/// RemoveValueChanged
		/// </summary>
		public static void RemoveValueChanged(DependencyObject o, DependencyProperty property, EventHandler callback)
		{
			PrismNullArgumentException.VerifyNotNull(o, "o");
			PrismNullArgumentException.VerifyNotNull(property, "property");
			PrismNullArgumentException.VerifyNotNull(callback, "callback");

			// The descriptor is looked up for o's runtime type; passing the same property, object
			// and callback as to AddValueChanged detaches that handler.
			DependencyPropertyDescriptor propdesc = DependencyPropertyDescriptor.FromProperty(property, o.GetType());

			propdesc.RemoveValueChanged(o, callback);
		}

		/// <summary>
		/// AddValueChanged
		/// </summary>
		public static void AddValueChanged(DependencyObject o, DependencyProperty property, EventHandler callback, bool agreeRisk)
		{
			PrismNullArgumentException.VerifyNotNull(o, "o");
			PrismNullArgumentException.VerifyNotNull(property, "property");
			PrismNullArgumentException.VerifyNotNull(callback, "callback");

			// The descriptor holds on to callback and o until RemoveValueChanged is called, so
			// callers must opt in explicitly.
			if (!agreeRisk)
				throw new InvalidOperationException("Developer must agree to the risk of having a memory leak without releasing the handler with RemoveValueChanged");

			DependencyPropertyDescriptor propdesc = DependencyPropertyDescriptor.FromProperty(property, o.GetType());

			propdesc.AddValueChanged(o, callback);
		}

		#endregion Reflection Helpers

	}
}
