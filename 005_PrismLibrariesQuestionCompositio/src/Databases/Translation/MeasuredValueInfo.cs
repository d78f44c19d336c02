/*
 * Holds what MeasuredValueTranslator.GetInfo collects from a measured value: its measure, the
 * slicers built from its members, and the distinct levels and dimensions those slicers cover.
 */
using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
	internal class MeasuredValueInfo
  {
    private List<IMemberFunction> memberFunctions;
    private List<ISlicer> slicers;
    private LevelReadOnlyCollection slicerLevels;
    private DimensionReadOnlyCollection slicerDimensions;
    private IMemberExpression measure;

    /// <summary>
    /// All collections start empty and callers fill them through the getters. Only Measure can be
    /// replaced, and it stays null until set.
    /// </summary>
    public MeasuredValueInfo()
    {
      this.memberFunctions = new List<IMemberFunction>();
      this.slicerLevels = new LevelReadOnlyCollection();
      this.slicerDimensions = new DimensionReadOnlyCollection();
      this.slicers = new List<ISlicer>();
    }

    public List<IMemberFunction> MemberFunctions
    {
      get { return memberFunctions; }
    }

    public List<ISlicer> Slicers
    {
      get { return slicers; }
    }

    public LevelReadOnlyCollection SlicerLevels
    {
      get { return slicerLevels; }
    }

    public DimensionReadOnlyCollection SlicerDimensions
    {
      get { return slicerDimensions; }
    }

    public IMemberExpression Measure
    {
      get { return measure; }
      set { measure = value; }
    }
  }
}
