/*
 * Builds KPI formulas from a template. GetFormula picks a builder for the template, and each
 * builder creates a KPIFormula for the given dimension, adds named parameters bound to variables
 * that prompt the user for choices, and then calls GenerateSet on the formula. The Aggregation and
 * ClosingBalance templates share one builder. ContributionToTotal gets measure, slicer and level
 * parameters.
 */
using System;

namespace Prism.Libraries.QuestionComposition.KPI
{
	public class KPIFormulaFactory
	{
		protected static KPIFormulaFactory factory; 
		protected KPIFormulaFactory()
		{
		}

		public static IKPIFormula GetFormula(KPIFormulaTemplate template, Data.IDimension dimension)
		{
			if (factory == null)
			{
				factory = new KPIFormulaFactory();
			}
			IKPIFormula formula = null;
			// Any template without a case here leaves formula null, and that null is what the
			// caller gets back.
			switch (template)
			{
				case KPIFormulaTemplate.Aggregation:
					formula = AggregationParameters(dimension);
					break;
				case KPIFormulaTemplate.ClosingBalance:
					formula = AggregationParameters(dimension);
					break;
				case KPIFormulaTemplate.ContributionToTotal:
					formula = GenerateContributionFormula(dimension, template);
					break;
			}
			return formula;
		}

		/// <summary>
		/// Create required parameters
		/// </summary>
		/// <returns></returns>
		protected static IKPIFormula GenerateGrowthOverPrevPeriod()
		{
			return null;
		}

		protected static IKPIFormula GenerateContributionFormula(Data.IDimension dimension, KPIFormulaTemplate template)
		{
			IKPIFormula formula = new KPIFormula(dimension);
			// From GetFormula this test always passes, because only ContributionToTotal reaches
			// this method; any other template would get just the level parameter below.
			if (template.Equals(KPIFormulaTemplate.ContributionToTotal))
			{
				// The parameter is created with the formula as its owner, bound to a measure
				// variable whose text is the user prompt, and only then added to the formula's
				// list.
				Data.Parameterization.Parameter parameter = new Prism.Libraries.QuestionComposition.Data.Parameterization.Parameter(formula as KPIFormula, "pKPI1", Prism.Libraries.QuestionComposition.Data.Parameterization.ParameterValueTypes.Measure, false);

				Data.Parameterization.Variables.MeasureVariable var = new QuestionComposition.Data.Parameterization.Variables.MeasureVariable("Choose a measure for your contribution total");
				parameter.Assign(var);
				formula.Parameters.Add(parameter);

				parameter = new Prism.Libraries.QuestionComposition.Data.Parameterization.Parameter(formula as KPIFormula, "pKPI2", Prism.Libraries.QuestionComposition.Data.Parameterization.ParameterValueTypes.Slicer, false);

				Data.Parameterization.Variables.SlicerVariable svar = new QuestionComposition.Data.Parameterization.Variables.SlicerVariable(dimension, false);
				// Don't make the slicer assignment to allow the users to choose their own slicer
				parameter.Assign();
			
				formula.Parameters.Add(parameter);
			}

			// The level parameter is added for every template and restricted to the formula's
			// dimension through Dimensionality.
			Data.Parameterization.Parameter param = new Prism.Libraries.QuestionComposition.Data.Parameterization.Parameter(formula as KPIFormula, "paramKPI1", Prism.Libraries.QuestionComposition.Data.Parameterization.ParameterValueTypes.Level, false);

			Data.Parameterization.Variables.LevelVariable lvar = new QuestionComposition.Data.Parameterization.Variables.LevelVariable("Choose a level:");
			lvar.Dimensionality = dimension;
			param.Assign(lvar);
			formula.Parameters.Add(param);
			
			// Tags each parameter added so far with ContributionToTotal: two for that template
			// (pKPI1 and pKPI2), plus paramKPI1.
			for (int i = 0; i < formula.Parameters.Count; i++)
			{
				formula.Parameters[i].Tag = KPIFormulaTemplate.ContributionToTotal;
			}

			formula.GenerateSet();
			return formula;
		}

		protected static IKPIFormula AggregationParameters(Data.IDimension dimension)
		{
			IKPIFormula formula = new KPIFormula(dimension);
			// paramKPI1 is added to the list before its variable is assigned, unlike the other
			// parameters in this class.
			Data.Parameterization.Parameter parameter = new Prism.Libraries.QuestionComposition.Data.Parameterization.Parameter(formula as KPIFormula, "paramKPI1", Prism.Libraries.QuestionComposition.Data.Parameterization.ParameterValueTypes.KPITextList, false);
			formula.Parameters.Add(parameter);

			Data.Parameterization.Variables.CustomVariable var = new QuestionComposition.Data.Parameterization.Variables.CustomVariable("KPI", Prism.Libraries.QuestionComposition.Data.Parameterization.ParameterValueTypes.KPITextList);
			parameter.Assign(var);

			parameter = new Prism.Libraries.QuestionComposition.Data.Parameterization.Parameter(formula as KPIFormula, "paramKPI2", Prism.Libraries.QuestionComposition.Data.Parameterization.ParameterValueTypes.Measure, false);
			Data.Parameterization.Variables.MeasureVariable mvar = new QuestionComposition.Data.Parameterization.Variables.MeasureVariable("Choose measure:");
			parameter.Assign(mvar);
			formula.Parameters.Add(parameter);

			// The set must be generated before the lines below read formula.Set.Parameters.
			formula.GenerateSet();
			// Takes the first set parameter and fills in its four assignable aggregation choices
			// as static strings: SUM, AVG, Minimum and Maximum.
			Data.Sets.SetParameter sparam = formula.Set.Parameters[0] as Data.Sets.SetParameter;
			sparam.AssignableItems.Add((Data.StaticString)"SUM");
			sparam.AssignableItems.Add((Data.StaticString)"AVG");
			sparam.AssignableItems.Add((Data.StaticString)"Minimum");
			sparam.AssignableItems.Add((Data.StaticString)"Maximum");
			return formula;
		}
	}
}
