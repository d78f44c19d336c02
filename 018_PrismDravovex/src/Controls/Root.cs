/*
 * Sets up a root element that requires a non-empty id, generating a new GUID string when none is
 * given. It marks itself as a root, starts at an empty location with a minimum size of 1×1, has no
 * focus visual and accepts drops.
 */
namespace Prism.Dravovex.Controls
{
  using System;
  using System.Windows;
  using Prism.Runtime.Base.Exceptions;

  public class Root : LMNT
  {
    static Root()
    {
    }

    public Root()
      : this(Guid.NewGuid().ToString())
    {
    }

    public Root(string eid)
      : base(eid)
    {
      PrismNullArgumentException.VerifyNotNullOrEmpty(eid, "eid");

      IsRootLmnt = true;

      Location = Points.Empty;
      MinHeight = 1d;
      MinWidth = 1d;
      FocusVisualStyle = null;
      AllowDrop = true;
    }
  }
}
