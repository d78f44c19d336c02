/*
 * Extends the window manager's glass frame into a WPF window's client area. It stops early when
 * glass is off or the handle is zero. Otherwise it makes both the WPF background and the HWND
 * composition background transparent so the frame can show through, passes the margin to
 * DwmExtendFrameIntoClientArea, and maps the outcome to ExtendGlassRequestResult.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Prism.Runtime.Common.Win32;
using Prism.Runtime.Base.Win32;
using Prism.Dravovex.Windows;

namespace Prism.Dravovex
{
   public static class  WindowTools
   {
      public enum ExtendGlassRequestResult
      {
         NotSupported,
         InvalidHwnd,
         Success,
         RequestDeniedByDwm
      }

      public static ExtendGlassRequestResult ExtendWindowGlass(WindowBase w, Thickness margin)
      {
         // The WindowBase overload supplies the window's own Handle.
         return WindowTools.ExtendWindowGlass((Window)w, w.Handle, margin);
      }

      public static ExtendGlassRequestResult ExtendWindowGlass(Window w, IntPtr handle, Thickness margin)
      {
         if (!Hwnds.IsGlassEnabled())
         {
            return ExtendGlassRequestResult.NotSupported;
         }
         if (handle == IntPtr.Zero)
         {
            return ExtendGlassRequestResult.InvalidHwnd;
         }

         w.Background = System.Windows.Media.Brushes.Transparent;
         var hwndSource = HwndSource.FromHwnd(handle);
         hwndSource.CompositionTarget.BackgroundColor = System.Windows.Media.Colors.Transparent;
         // Set the Hwnd to be transparent
         
         // Set the backdrop to black/"glass" (DWM composited frame)
         var dwmm = new MARGINS
         {
            cxLeftWidth = (int)margin.Left,
            cyTopHeight = (int)margin.Top,
            cxRightWidth = (int)margin.Right,
            cyBottomHeight = (int)margin.Bottom
         };
         // The int casts truncate margins to whole pixels, so 2.7 becomes 2. The call returns an
         // HRESULT: zero is success, and every other value is reported as RequestDeniedByDwm.
         int result = Hwnds.DwmExtendFrameIntoClientArea(handle, ref dwmm);
         if (result == 0)
            return ExtendGlassRequestResult.Success;
         return ExtendGlassRequestResult.RequestDeniedByDwm;
      }
   }
}
