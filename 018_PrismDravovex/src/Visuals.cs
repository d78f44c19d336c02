/*
 * Helpers for locating visuals under a point and mapping visuals to screen coordinates. The
 * hit-test methods wrap VisualTreeHelper.HitTest with filter callbacks that gather or pick
 * elements of type T. The DPI helpers share a lazily filled device-DPI cache and rescale device
 * pixels by 96 / DPI, while the screen helpers pass points to Windows Forms Screen lookups.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using System.Windows.Media;
using System.Windows.Controls;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Win32;
using System.Windows.Forms;

namespace Prism.Dravovex
{
	/// <summary>
	/// Visual tools
	/// </summary>
	public static class Visuals
	{
		#region HitTest

		/// <summary>
		/// HitTest - .
		/// </summary>
		public static List<T> HitTest<T>(Visual visual, Point point, Predicate<T> addPredicate, Predicate<T> drillThroughPredicate) where T : DependencyObject
		{
			List<T> cresult = new List<T>();

			// The result callback stops at the first visual hit, so the list holds the T elements
			// the filter met before that point; a false drillThroughPredicate keeps the element
			// but skips its subtree.
			VisualTreeHelper.HitTest(
				visual,
				o =>
				{
					if (o is T)
					{
						T el = (T)o;

						if (addPredicate == null || addPredicate(el))
							cresult.Add(el);

						if (drillThroughPredicate == null || drillThroughPredicate(el))
							return HitTestFilterBehavior.Continue;
						else
							return HitTestFilterBehavior.ContinueSkipSelfAndChildren;
					}
					else
					{
						return HitTestFilterBehavior.Continue;
					}
				},
				result => HitTestResultBehavior.Stop,
				new PointHitTestParameters(point));

			return cresult;
		}

		/// <summary>
		/// HitTest - .
		/// </summary>
		public static T HitTestFor<T>(Visual visual, Point point, Predicate<T> predicate) where T : DependencyObject
		{
			T resultLmnt = null;

			VisualTreeHelper.HitTest(
				visual,
				o =>
				{
					HitTestFilterBehavior hfb = 	HitTestFilterBehavior.Continue;

					if (o is T)
					{
						T el = (T)o;

						if (predicate == null || predicate(el))
						{
							resultLmnt = el;

							// Returning Stop from the filter ends the whole hit test, so
							// resultLmnt is the first accepted T in traversal order.
							hfb = HitTestFilterBehavior.Stop;
						}
					}

					return hfb;
					 
				},
				result => HitTestResultBehavior.Stop,
				new PointHitTestParameters(point));

			return resultLmnt;
		}

		#endregion HitTest

		#region Visual DPI Translator

		/// <summary>
		/// GetScreenBounds - .
		/// </summary>
		public static Rect GetScreenBounds(Point p)
		{
			return Rects.Convert(Screen.FromPoint(Points.Convert(p)).WorkingArea);
		}

		/// <summary>
		/// GetScreenBounds - .
		/// </summary>
		public static Rect GetScreenBounds(this Visual v)
		{
			// WorkingArea is the screen area minus taskbars and docked bars.
			return Rects.Convert(GetScreen(v).WorkingArea);
		}

        /// <summary>
        /// TrimDpi
        /// </summary>
        /// <param name="i">Integer indicator based on WPF.</param>
        /// <returns>Indicator based on current DPI resolution.</returns>
        public static int TrimDpi(this int i)
        {
			// NaN marks the cache as unfilled, so the system DPI is read once. Only the X DPI is
			// used: at 144 DPI, 150 becomes round(150 * 96 / 144) = 100.
			if (Points.IsNan(_deviceDpi))
				_deviceDpi = Points.Convert(Win32GDI.GetDpi());

            return (int)Math.Round(i * (96.0 / _deviceDpi.X));
        }

        /// <summary>
        /// TrimDpi
        /// </summary>
        /// <param name="d">Indicator based on WPF.</param>
        /// <returns>Indicator based on current DPI resolution.</returns>
        public static double TrimDpi(this double d)
        {
			if (Points.IsNan(_deviceDpi))
				_deviceDpi = Points.Convert(Win32GDI.GetDpi());

            return d * (96.0 / _deviceDpi.X);
        }

		/// <summary>
		/// Device DPI present cache
		/// </summary>
		private static Point _deviceDpi = Points.NanPoint;

		/// <summary>
		/// PointToScreenDpiAware - .
		/// </summary>
		internal static Point PointToScreenDpiAwareCore(Visual v, Point p)
		{
			if (Points.IsNan(_deviceDpi))
				_deviceDpi = Points.Convert(Win32GDI.GetDpi());

			// If PointToScreen throws, Points.Empty is scaled and returned instead.
			Point rp = Points.Empty;

			try
			{
				rp = v.PointToScreen(p);
			}
			catch
			{
			}

            // Here X and Y each use their own axis DPI, unlike TrimDpi.
            rp.X *= 96.0 / _deviceDpi.X;
			rp.Y *= 96.0 / _deviceDpi.Y;

			return rp;
		}

		/// <summary>
		/// PointToScreenDpiAware - .
		/// </summary>
		public static Point PointToScreenDpiAware(this Visual v, Point p)
		{
			// PointToScreen needs a PresentationSource, so a visual not connected to one yields
			// Points.Empty.
			if (PresentationSource.FromDependencyObject(v) == null)
				return Points.Empty;
			else
				return PointToScreenDpiAwareCore(v, p);
		}

		/// <summary>
		/// The element's offset inside its visual parent.
		/// </summary>
		public static Point GetPosition(this Visual v)
		{
			Vector offset = VisualTreeHelper.GetOffset(v);
			return new Point(offset.X, offset.Y);
		}

		/// <summary>
		/// GetElementDesktopBounds - .
		/// </summary>
		public static Rect GetElementDesktopBounds(this UIElement v)
		{
			// The Rect constructor orders the corners, so the result is valid even when the mapped
			// corners come out swapped.
			if (PresentationSource.FromDependencyObject(v) == null)
				return Rects.Empty;

			Point p1 = Points.Empty;
			Point p2 = Points.Empty;

			try
			{
				p1 = PointToScreenDpiAwareCore(v, new Point(0, 0));
				// RenderSize gives the far corner in local units before both points are mapped to
				// DPI-scaled screen coordinates.
				p2 = PointToScreenDpiAwareCore(v, new Point(v.RenderSize.Width, v.RenderSize.Height));
			}
			catch
			{
			}

			return new Rect(p1, p2);
		}

		/// <summary>
		/// GetScreen - .
		/// </summary>
		public static System.Windows.Forms.Screen GetScreen(Point p)
		{
			System.Drawing.Point fp = Points.Convert(p); 
			return System.Windows.Forms.Screen.FromPoint(fp); 
		}

		/// <summary>
		/// GetScreen - .
		/// </summary>
		public static System.Windows.Forms.Screen GetScreen(Visual v)
		{
			// Chooses the screen holding the visual's top-left corner, in device pixels.
			return GetScreen(PresentationSource.FromDependencyObject(v) == null ? Points.Empty : v.PointToScreen(new Point(0, 0))); 
		}

		#endregion Visual DPI Translator

	}
}
