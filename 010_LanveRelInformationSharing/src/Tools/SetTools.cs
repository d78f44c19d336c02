namespace LanveRel.InformationSharing.Tools
{
    /// <summary>
    /// Holds the characters that are not allowed in set captions.
    /// </summary>
  internal class SetTools
  {
    /// <summary>
    /// Square brackets may not appear in a set caption.
    /// </summary>
    public static readonly char[] InvalidCaptionChars = new char[] { '[', ']' };

  }
}
