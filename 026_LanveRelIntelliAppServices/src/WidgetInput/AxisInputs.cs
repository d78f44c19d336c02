/*
 * Holds the inputs for one panel axis, in a static part and a dynamic part, each created on first
 * access. The read properties merge whichever parts have data, static first and dynamic second. A
 * part counts only when it exists and reports HasData. So reading StaticInput or DynamicInput
 * creates an empty part but does not make HasData true.
 */
using System;
using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Tools;
using Prism.Libraries.QuestionComposition.Tools.Collections;
using Prism.Runtime.Base.Exceptions;
using Object = System.Object;
using SlicerCollection = Prism.Libraries.QuestionComposition.Data.Slicers.SlicerCollection;

namespace LanveRel.IntelliAppServices.WidgetInput
{
  public class AxisInputs
  {
    /// <summary>
    /// Set once by the constructor and never changed.
    /// </summary>
    private PanelType oAxis;
    private StaticInput oStaticInput;
    private DynamicInput oDynamicInput;

    #region Initialization
    public AxisInputs(PanelType axis)
    {
      oAxis = axis;
    }
    #endregion

    #region Methods
    public void Clear()
    {
      // Parts without data are skipped. Parts never created stay uncreated.
      if (HasStaticInput)
      {
        StaticInput.Clear();
      }
      if (HasDynamicInput)
      {
        DynamicInput.Clear();
      }
    }
    #endregion

    #region Properties
    public DimensionDictionary Dimensions
    {
      get
      {
        DimensionDictionary dd = new DimensionDictionary();
        // Dimensions are kept once each by UniqueName, static ones first, so the first occurrence
        // wins.
        if (HasStaticInput)
        {
          for (int i = 0; i < StaticInput.Data.Count; i++)
          {
            if (dd.Contains(StaticInput.Data[i].Dimensionality.UniqueName) == false)
            {
              dd.Add(StaticInput.Data[i].Dimensionality);
            }
          }
        }

        if (HasDynamicInput)
        {
          for (int i = 0; i < DynamicInput.Data.Count; i++)
          {
            if (dd.Contains(DynamicInput.Data[i].Dimensionality.UniqueName) == false)
            {
              dd.Add(DynamicInput.Data[i].Dimensionality);
            }
          }
        }

        return dd;
      }
    }

    public bool HasDynamicInput
    {
      // Tests the field before the property so this check never creates the part.
      get { return (oDynamicInput != null && DynamicInput.HasData); }
    }
    public DynamicInput DynamicInput
    {
      get
      {
        if (oDynamicInput == null)
        {
          oDynamicInput = new DynamicInput();
        }
        return oDynamicInput;
      }
    }

    public SetCollection Data
    {
      get
      {
        SetCollection sets = new SetCollection();
        if (HasStaticInput)
        {
          // Both parts go in through AddAndReplace, unlike ReadOnlySetCollection, which uses Add.
          sets.AddAndReplace(StaticInput.Data);
        }
        if (HasDynamicInput)
        {
          sets.AddAndReplace(DynamicInput.Data);
        }

        return sets;
      }
    }

    public SlicerCollection DataAsSlicers
    {
      // Builds a fresh Data collection on every read.
      get { return Data.SlicerCollection; }
    }
    public bool HasStaticInput
    {
      get { return oStaticInput != null && oStaticInput.HasData; }
    }
    public bool HasData
    {
      get { return HasStaticInput || HasDynamicInput; }
    }
    public StaticInput StaticInput
    {
      get
      {
        if (oStaticInput == null)
        {
          oStaticInput = new StaticInput();
        }
        return oStaticInput;
      }
    }
    public PanelType Axis
    {
      get { return oAxis; }
    }
    #endregion

    #region Methods
    public bool IsAll()
    {
      // A part with no data counts as all, so with no data at all the result is true.
      return (!HasStaticInput || StaticInput.IsAll()) && (!HasDynamicInput || DynamicInput.IsAll());
    }
    #endregion

    public SetCollection ReadOnlySetCollection
    {
      get
      {
        SetCollection asc = new SetCollection();
        if (HasStaticInput)
        {
          asc.Add((IEnumerable<Set>)StaticInput.Data);
        }
        if (HasDynamicInput)
        {
          asc.Add((IEnumerable<Set>)DynamicInput.Data);
        }

        return asc;
      }
    }

    public LevelDictionary GetLevels(IDimension d)
    {
      // Stays null when neither part has data. Otherwise static levels are extended with the
      // dynamic ones through AddRange.
      LevelDictionary levels = null;
      if (HasStaticInput)
      {
        levels = StaticInput.GetLevels(d);
      }
      if (HasDynamicInput)
      {
        if (levels == null)
        {
          levels = DynamicInput.GetLevels(d);
        }
        else
        {
          levels.AddRange(DynamicInput.GetLevels(d));
        }
      }

      return levels;
    }

    public bool IsDefinedWith(IDimension d)
    {
      if (d == null)
      {
        // A null dimension throws before either part is checked.
        throw new System.NullReferenceException("Non null param!");
      }
      bool isDefined = false;

      if (HasStaticInput)
      {
        isDefined = StaticInput.IsDefinedWith(d);
      }
      // The dynamic part is consulted only when the static part does not define the dimension.
      // With no data at all, the result is false.
      if (!isDefined && HasDynamicInput)
      {
        isDefined = DynamicInput.IsDefinedWith(d);
      }

      return isDefined;
    }
  }
}
