/*
 * Serializable result holding light array items plus string arrays of selected items and selected
 * data items.
 */
namespace LanveRel.IntelliAppServices.Data.Results
{
  using System;

  [Serializable]
  public class LightArrayResult
  {
    public LightArrayItem[] Items { get; set; }
    public string[] SelectedItems { get; set; }
    public string[] SelectedDataItems { get; set; }
  }
}
