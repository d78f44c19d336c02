namespace LanveRel.IntelliAppServices.Data
{
  using System;

  /// <summary>
  /// Attribute to mark a Widget of being possibly not dependant of the selections (often
  /// the case when having different resolution levels on the same dimensionality).
  /// </summary>
  [AttributeUsage(AttributeTargets.Class, AllowMultiple=false)]
  public class NotDataBoundAttribute : Attribute
  {
    /// <summary>
    /// AllowMultiple is false, so a widget class carries this attribute at most once.
    /// </summary>
    public NotDataBoundAttribute(){}
  }
}
