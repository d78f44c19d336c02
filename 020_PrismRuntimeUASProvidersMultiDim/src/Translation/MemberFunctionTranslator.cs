/*
 * Turns member-returning calculation functions from the question-composition model into trees of
 * MDX elements built through MDXElementFactory. The public Translate entry point picks a private
 * handler by the function's lower-cased full type name. Each handler reads the function's named
 * parameters and translates sub-expressions through MemberExpressionTranslator,
 * NonSlicerTranslator, NumericExpressionTranslator or MeasuredValueTranslator. It then wires the
 * results into element parameter slots by index. Dimension context, scope and TranslationInfo are
 * handed on to those translators, and several handlers pass null instead of the dimensional scope.
 * Many handlers end with the same pattern, ItemTuple index 0 then ItemMember index 0, to pull one
 * member out of a set.
 */
using System;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.MdxObjectModel;

namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.Translation
{
  /// <summary>
  /// Holds only static handlers; the one shared value is the namespace constant used for dispatch.
  /// </summary>
  internal sealed class MemberFunctionTranslator
  {
    /// <summary>
    /// Kept in lower case so it can be compared directly with the lower-cased type name in
    /// Translate; a type outside this namespace, or with another class name, matches no case and
    /// reaches the default throw.
    /// </summary>
    private const string DATA_NAMESPACE = "prism.libraries.questioncomposition.data";

    /// <summary>
    /// Emits the parent of a member. If the dimension is listed in CubeDimensionsWithAllLevel the
    /// result is a plain Parent element. Otherwise it is StrToMember(IIF(Ordinal(Level(m)) = 0,
    /// "root", "parent")), so a first-level member maps to the dimension's root member instead of
    /// its Parent. When useDoubleQuotes is set each delimiting quote is written twice, the form an
    /// MDX string literal uses to hold a quote character, so the whole expression can sit inside
    /// another quoted string.
    /// </summary>
    private static IElement Translate_ParentFunction(ParentFunction function, IDimension dimensionContext, TranslationScope scope, IDimensionEnumerator dimensionalScope, TranslationInfo tInfo, bool useDoubleQuotes)
    {
      // The dimension comes from the parameter looked up by name, while the member translated on
      // the next lines is read by index 0.
      IMemberExpression memberExpression = (IMemberExpression)((FunctionBase)function).Parameters["Member Expression"].Value.AsIAssignable;
      Dimension dimension = (Dimension)memberExpression.ParentDimension;
      IElement memberCalculation = MemberExpressionTranslator.Translate(((FunctionBase)function).Parameters[0].Value.AsIAssignable as IMemberExpression, dimensionContext, scope, dimensionalScope, tInfo);
      // The lookup key is the dimension's Name, so the dictionary has to be keyed by the same
      // names the model uses.
      if (tInfo.CubeDimensionsWithAllLevel.ContainsKey(((DimensionBase)dimension).Name))
      {
        // Direct path: Parent(memberCalculation) with no top-level check.
        IElement result = MDXElementFactory.CreateElement("Parent");
        result.Parameters[0].Value = memberCalculation;
        return result;
      }
      else
      {
        // LevelMember followed by Ordinal gives the depth of the member's level; 0 means the
        // member sits on the first level.
        IElement currentLevel = MDXElementFactory.CreateElement("LevelMember");
        currentLevel.Parameters[0].Value = memberCalculation;

        IElement levelOrdinal = MDXElementFactory.CreateElement("Ordinal");
        levelOrdinal.Parameters[0].Value = currentLevel;

        IElement isTopLevel = MDXElementFactory.CreateElement("Equal");
        isTopLevel.Parameters[0].Value = levelOrdinal;
        // Compared with the literal 0.0, so the IIF takes its true branch only for first-level
        // members.
        isTopLevel.Parameters[1].Value = (IElement)StaticNumericElement.Create(0.0);

        IElement iif = MDXElementFactory.CreateElement("IIFString");
        iif.Parameters[0].Value = isTopLevel;
        // True branch: the dimension's first member on its first level (Levels[0].Members[0]) is
        // translated, rendered with StringValue and wrapped in quotes.
        iif.Parameters[1].Value = (IElement)StaticStringElement.Create((useDoubleQuotes ? "\"\"" : "\"") + MemberExpressionTranslator.Translate((IMemberExpression)((DimensionBase)dimension).Levels[0].Members[0], dimensionContext, scope, dimensionalScope, tInfo).StringValue() + (useDoubleQuotes ? "\"\"" : "\""));

        IElement parent = MDXElementFactory.CreateElement("Parent");
        parent.Parameters[0].Value = memberCalculation;
        // False branch: the Parent element is rendered to text and quoted the same way, so both
        // branches are strings and IIFString can choose between them.
        iif.Parameters[2].Value = (IElement)StaticStringElement.Create((useDoubleQuotes ? "\"\"" : "\"") + parent.StringValue() + (useDoubleQuotes ? "\"\"" : "\""));

        // StrToMember turns the chosen string back into a member, which is why both branches were
        // built as quoted text.
        IElement result = MDXElementFactory.CreateElement("StrToMember");
        result.Parameters[0].Value = iif;
        return result;
      }
    }

    /// <summary>
    /// Emits an ancestor of a member. The member may be given directly or as a dimension. When the
    /// level argument is a Level object the result is AncestorLevel(member, level); for any other
    /// level expression the handler returns the root member of the function's parent dimension, the
    /// first member of its first level.
    /// </summary>
    private static IElement Translate_AncestorFunction(AncestorFunction function, IDimension dimensionContext, TranslationScope scope, IDimensionEnumerator dimensionalScope, TranslationInfo tInfo, bool useDoubleQuotes)
    {
      IAssignable memberExpressionAssignable = ((FunctionBase)function).Parameters["Member Expression"].Value.AsIAssignable;

      IMemberExpression memberExpression;
      // Three shapes are accepted: a member expression is used as is, a dimension is wrapped so it
      // means that dimension's current member, and anything else throws InvalidOperationException
      // carrying the runtime type's full name.
      if (memberExpressionAssignable is IMemberExpression) 
      {
        memberExpression = memberExpressionAssignable as IMemberExpression;
      }
      else if (memberExpressionAssignable is IDimension)
      {
        // A new CurrentFunction gets the dimension assigned to its first parameter;
        // Translate_CurrentFunction renders this as CurrentMember of that dimension.
        memberExpression = new CurrentFunction();
        ((FunctionBase)(memberExpression as CurrentFunction)).Parameters[0].Assign(new IAssignable[] { memberExpressionAssignable as IDimension });
      }
      else
      {
        throw new System.InvalidOperationException(memberExpressionAssignable.GetType().FullName);
      }

      ILevelExpression levelExpression = (ILevelExpression)((FunctionBase)function).Parameters["Level Expression"].Value.AsIAssignable;

      // Only the concrete Level class takes this path; other ILevelExpression implementations fall
      // through to the root-member result below.
      if (levelExpression is Level)
      {
        IElement memberExpr = MemberExpressionTranslator.Translate(memberExpression, dimensionContext, scope, dimensionalScope, tInfo);
        IElement levelExpr = NonSlicerTranslator.Translate(levelExpression, dimensionContext, scope, dimensionalScope, tInfo);
        IElement ancestorExpression = MDXElementFactory.CreateElement("AncestorLevel");
        ancestorExpression.Parameters[0].Value = memberExpr;
        ancestorExpression.Parameters[1].Value = levelExpr;
        return ancestorExpression;
      }

      // The dimension here is read from the function object itself, not from the member expression
      // argument.
      Dimension dimension = (Dimension)((Prism.Libraries.QuestionComposition.Data.Calculations.Functions.MemberFunctionBase)function).ParentDimension;

      // Same root choice as in Translate_ParentFunction: first member of the first level.
      IElement root = MemberExpressionTranslator.Translate((IMemberExpression)((DimensionBase)dimension).Levels[0].Members[0], dimensionContext, scope, dimensionalScope, tInfo);
      return root;
    }

    /// <summary>
    /// Emits CurrentMember(Dimension), with the dimension name in the first tag of the Dimension
    /// element. The "Dimension Expression" parameter is either a dimension, used directly, or a
    /// level, whose parent dimension is used. A value that is neither fails the cast in the else
    /// branch.
    /// </summary>
    private static IElement Translate_CurrentFunction(CurrentFunction function, IDimension dimensionContext, TranslationScope scope, IDimensionEnumerator dimensionalScope, TranslationInfo tInfo)
    {
      IElement currentMember = MDXElementFactory.CreateElement("CurrentMember");
      IElement dimension = MDXElementFactory.CreateElement("Dimension");
      currentMember.Parameters[0].Value = dimension;
      IDimension dim;
      if (((FunctionBase)function).Parameters["Dimension Expression"].Value.AsIAssignable is IDimension)
      {
        dim = ((FunctionBase)function).Parameters["Dimension Expression"].Value.AsIAssignable as Dimension;
      }
      else  //should be a ILevelExpression if not an IDimension
      {                
        dim = ((ILevelExpression)(ILevel)((FunctionBase)function).Parameters["Dimension Expression"].Value.AsIAssignable).ParentDimension;
      }          

      // The Dimension element was already attached to currentMember above; setting its tag
      // afterwards still shows in the result because the same object is referenced.
      dimension.Tags[0].Value = dim.Name;
      return currentMember;
    }

    /// <summary>
    /// Emits the last member of a dimension expression as Tail(MembersMetadata(dim),
    /// 1).Item(0).Item(0). Tail with count 1 leaves a one-tuple set holding the final member,
    /// ItemTuple 0 takes that tuple and ItemMember 0 takes its only member. Translate also routes
    /// the Now function here.
    /// </summary>
    private static IElement Translate_LastMemberFunction(LastMemberFunction function, IDimension dimensionContext, TranslationScope scope, IDimensionEnumerator dimensionalScope, TranslationInfo tInfo)
    {
      IElement arg0 = NonSlicerTranslator.Translate(((FunctionBase)function).Parameters["Dimension Expression"].Value.AsIAssignable, dimensionContext, scope, dimensionalScope, tInfo);
      IElement metadata = MDXElementFactory.CreateElement("MembersMetadata");
      metadata.Parameters[0].Value = arg0;
      IElement tail = MDXElementFactory.CreateElement("Tail");
      tail.Parameters[0].Value = metadata;
      tail.Parameters[1].Value = (IElement)StaticNumericElement.Create(1);
      IElement itemTuple = MDXElementFactory.CreateElement("ItemTuple");
      itemTuple.Parameters[0].Value = tail;
      itemTuple.Parameters[1].Value = (IElement)StaticNumericElement.Create(0);
      IElement itemMember = MDXElementFactory.CreateElement("ItemMember");
      itemMember.Parameters[0].Value = itemTuple;
      itemMember.Parameters[1].Value = (IElement)StaticNumericElement.Create(0);
      return itemMember;
    }

    /// <summary>
    /// Mirror of Translate_LastMemberFunction using Head instead of Tail, so the single tuple kept
    /// holds the first member of the set rather than the last.
    /// </summary>
    private static IElement Translate_FirstMemberFunction(FirstMemberFunction function, IDimension dimensionContext, TranslationScope scope, IDimensionEnumerator dimensionalScope, TranslationInfo tInfo)
    {
      IElement arg0 = NonSlicerTranslator.Translate(((FunctionBase)function).Parameters["Dimension Expression"].Value.AsIAssignable, dimensionContext, scope, dimensionalScope, tInfo);
      IElement metadata = MDXElementFactory.CreateElement("MembersMetadata");
      metadata.Parameters[0].Value = arg0;
      IElement head = MDXElementFactory.CreateElement("Head");
      head.Parameters[0].Value = metadata;
      head.Parameters[1].Value = (IElement)StaticNumericElement.Create(1);
      IElement itemTuple = MDXElementFactory.CreateElement("ItemTuple");
      itemTuple.Parameters[0].Value = head;
      itemTuple.Parameters[1].Value = (IElement)StaticNumericElement.Create(0);
      IElement itemMember = MDXElementFactory.CreateElement("ItemMember");
      itemMember.Parameters[0].Value = itemTuple;
      itemMember.Parameters[1].Value = (IElement)StaticNumericElement.Create(0);
      return itemMember;
    }

    /// <summary>
    /// Emits ParallelPeriod(level, count, member) with the dimensional scope passed as null to each
    /// sub-translation. The stored "Time Period Count" is negated before translation, so a count of
    /// 2 is emitted as -2 and a count of -1 as 1. The optional "Time Period" member fills the third
    /// slot only when assigned; otherwise that slot is left as created.
    /// </summary>
    private static IElement Translate_ParallelPeriodFunction(ParallelPeriodFunction function, IDimension dimensionContext, TranslationScope scope, IDimensionEnumerator dimensionalScope, TranslationInfo tInfo)
    {
      IElement element = MDXElementFactory.CreateElement("ParallelPeriod");
      element.Parameters[0].Value = NonSlicerTranslator.Translate(((FunctionBase)function).Parameters["Time Level"].Value.AsIAssignable, dimensionContext, scope, null, tInfo);
      // The cast requires the count to be a StaticNumber literal; a computed numeric expression
      // fails here.
      StaticNumber expr = (StaticNumber)((FunctionBase)function).Parameters["Time Period Count"].Value.AsIAssignable;
      // Goes through double via the StaticNumber conversions and multiplies by -1.
      expr = (StaticNumber)((double)expr * (double)-1);
      element.Parameters[1].Value = NumericExpressionTranslator.Translate(expr, dimensionContext, scope, null, tInfo);
      if (((FunctionBase)function).Parameters["Time Period"].IsAssigned)
      {
        element.Parameters[2].Value = MemberExpressionTranslator.Translate(((FunctionBase)function).Parameters["Time Period"].Value.AsIAssignable as IMemberExpression, dimensionContext, scope, null, tInfo);
      }
      return element;
    }

    /// <summary>
    /// Emits the first time member at "Time Level" where the measured value is non-empty.
    /// NonEmptyCrossJoin(levelSet, {measure}) keeps only the time members with data for the
    /// measure. Item(0).Item(0) then takes the first tuple and its first member, which is the time
    /// member because the level set is the first argument. With "Time Period" assigned the
    /// candidates are the Descendants of that member at the level, for example the months of one
    /// year; otherwise they are all members of the level.
    /// </summary>
    private static IElement Translate_FirstNonEmptyPeriodFunction(FirstNonEmptyPeriodFunction function, IDimension dimensionContext, TranslationScope scope, IDimensionEnumerator dimensionalScope, TranslationInfo tInfo)
    {
      IElement measuredValue = MeasuredValueTranslator.Translate(((FunctionBase)function).Parameters["Measured Value"].Value.AsIAssignable as Prism.Libraries.QuestionComposition.Data.MeasuredValue, dimensionContext, scope, dimensionalScope, tInfo).TranslationElement;
      // The measure becomes a one-element set so it can serve as the second argument of the cross
      // join.
      Set set = (Set)MDXElementFactory.CreateElement("Set");
      set.Elements.Add(measuredValue);
      IElement nonEmptyCrossJoin = MDXElementFactory.CreateElement("NonEmptyCrossJoin");
      nonEmptyCrossJoin.Parameters[1].Value = (IElement)set;
      IElement levelExpression = null;
      if (((FunctionBase)function).Parameters["Time Period"].IsAssigned)
      {
        levelExpression = MDXElementFactory.CreateElement("Descendants");
        levelExpression.Parameters[0].Value = MemberExpressionTranslator.Translate(((FunctionBase)function).Parameters["Time Period"].Value.AsIAssignable as IMemberExpression, dimensionContext, scope, null, tInfo);
        levelExpression.Parameters[1].Value = NonSlicerTranslator.Translate(((FunctionBase)function).Parameters["Time Level"].Value.AsIAssignable, dimensionContext, scope, dimensionalScope, tInfo);
      }
      else
      {
        levelExpression = MDXElementFactory.CreateElement("AllMembers");
        levelExpression.Parameters[0].Value = NonSlicerTranslator.Translate(((FunctionBase)function).Parameters["Time Level"].Value.AsIAssignable, dimensionContext, scope, dimensionalScope, tInfo);
      }
      nonEmptyCrossJoin.Parameters[0].Value = levelExpression;
      // One zero element serves as the index for both ItemTuple and ItemMember; the same object is
      // attached twice.
      StaticNumericElement zero = (StaticNumericElement)MDXElementFactory.CreateElement("StaticNumericElement");
      zero.Value = 0;
      IElement itemTuple = MDXElementFactory.CreateElement("ItemTuple");
      itemTuple.Parameters[0].Value = nonEmptyCrossJoin;
      itemTuple.Parameters[1].Value = (IElement)zero;
      IElement itemMember = MDXElementFactory.CreateElement("ItemMember");
      itemMember.Parameters[0].Value = itemTuple;
      itemMember.Parameters[1].Value = (IElement)zero;
      return itemMember;
    }

    /// <summary>
    /// Same candidate set as the first-non-empty case, but the tuple index is Count(set) - 1, so
    /// the last non-empty time member is picked. Example: if five months have data the index is 5 -
    /// 1 = 4, the fifth tuple. When no period has data the count is 0 and the index evaluates to
    /// -1.
    /// </summary>
    private static IElement Translate_LastNonEmptyPeriodFunction(LastNonEmptyPeriodFunction function, IDimension dimensionContext, TranslationScope scope, IDimensionEnumerator dimensionalScope, TranslationInfo tInfo)
    {
      IElement measuredValue = MeasuredValueTranslator.Translate(((FunctionBase)function).Parameters["Measured Value"].Value.AsIAssignable as Prism.Libraries.QuestionComposition.Data.MeasuredValue, dimensionContext, scope, dimensionalScope, tInfo).TranslationElement;
      Set set = (Set)MDXElementFactory.CreateElement("Set");
      set.Elements.Add(measuredValue);
      IElement nonEmptyCrossJoin = MDXElementFactory.CreateElement("NonEmptyCrossJoin");
      nonEmptyCrossJoin.Parameters[1].Value = (IElement)set;
      IElement levelExpression = null;
      if (((FunctionBase)function).Parameters["Time Period"].IsAssigned)
      {
        levelExpression = MDXElementFactory.CreateElement("Descendants");
        levelExpression.Parameters[0].Value = MemberExpressionTranslator.Translate(((FunctionBase)function).Parameters["Time Period"].Value.AsIAssignable as IMemberExpression, dimensionContext, scope, null, tInfo);
        levelExpression.Parameters[1].Value = NonSlicerTranslator.Translate(((FunctionBase)function).Parameters["Time Level"].Value.AsIAssignable, dimensionContext, scope, null, tInfo);
      }
      else
      {
        levelExpression = MDXElementFactory.CreateElement("AllMembers");
        levelExpression.Parameters[0].Value = NonSlicerTranslator.Translate(((FunctionBase)function).Parameters["Time Level"].Value.AsIAssignable, dimensionContext, scope, null, tInfo);
      }
      nonEmptyCrossJoin.Parameters[0].Value = levelExpression;
      StaticNumericElement zero = (StaticNumericElement)MDXElementFactory.CreateElement("StaticNumericElement");
      zero.Value = 0;
      // The count is taken over the same NonEmptyCrossJoin element that ItemTuple indexes, so that
      // element object appears twice in the tree.
      IElement countSet = MDXElementFactory.CreateElement("CountSet");
      countSet.Parameters[0].Value = nonEmptyCrossJoin;
      IElement subtraction = MDXElementFactory.CreateElement("Subtraction");
      subtraction.Parameters[0].Value = countSet;
      StaticNumericElement one = (StaticNumericElement)MDXElementFactory.CreateElement("StaticNumericElement");
      one.Value = 1;
      subtraction.Parameters[1].Value = (IElement)one;
      IElement itemTuple = MDXElementFactory.CreateElement("ItemTuple");
      itemTuple.Parameters[0].Value = nonEmptyCrossJoin;
      itemTuple.Parameters[1].Value = subtraction;
      IElement itemMember = MDXElementFactory.CreateElement("ItemMember");
      itemMember.Parameters[0].Value = itemTuple;
      // ItemMember still uses index 0, the time member; only the tuple position differs from the
      // first-non-empty case.
      itemMember.Parameters[1].Value = (IElement)zero;
      return itemMember;
    }

    /// <summary>
    /// Narrows the non-empty candidates with Filter(set, measure &lt;&gt; 0 And Not
    /// IsEmpty(measure)) and takes the first surviving tuple's time member. A period qualifies only
    /// when both tests hold. Example: monthly values empty, 0, 7, 3 give the month holding 7, since
    /// the cross join drops the empty month and the filter drops the zero.
    /// </summary>
    private static IElement Translate_FirstNonZeroPeriodFunction(FirstNonZeroPeriodFunction function, IDimension dimensionContext, TranslationScope scope, IDimensionEnumerator dimensionalScope, TranslationInfo tInfo)
    {
      IElement measuredValue = MeasuredValueTranslator.Translate(((FunctionBase)function).Parameters["Measured Value"].Value.AsIAssignable as Prism.Libraries.QuestionComposition.Data.MeasuredValue, dimensionContext, scope, dimensionalScope, tInfo).TranslationElement;
      Set set = (Set)MDXElementFactory.CreateElement("Set");
      set.Elements.Add(measuredValue);
      IElement nonEmptyCrossJoin = MDXElementFactory.CreateElement("NonEmptyCrossJoin");
      nonEmptyCrossJoin.Parameters[1].Value = (IElement)set;
      IElement levelExpression = null;
      if (((FunctionBase)function).Parameters["Time Period"].IsAssigned)
      {
        levelExpression = MDXElementFactory.CreateElement("Descendants");
        levelExpression.Parameters[0].Value = MemberExpressionTranslator.Translate(((FunctionBase)function).Parameters["Time Period"].Value.AsIAssignable as IMemberExpression, dimensionContext, scope, null, tInfo);
        levelExpression.Parameters[1].Value = NonSlicerTranslator.Translate(((FunctionBase)function).Parameters["Time Level"].Value.AsIAssignable, dimensionContext, scope, null, tInfo);
      }
      else
      {
        levelExpression = MDXElementFactory.CreateElement("AllMembers");
        levelExpression.Parameters[0].Value = NonSlicerTranslator.Translate(((FunctionBase)function).Parameters["Time Level"].Value.AsIAssignable, dimensionContext, scope, null, tInfo);
      }
      nonEmptyCrossJoin.Parameters[0].Value = levelExpression;
      StaticNumericElement zero = (StaticNumericElement)MDXElementFactory.CreateElement("StaticNumericElement");
      zero.Value = 0;
      IElement condition = MDXElementFactory.CreateElement("NotEqual");
      // The translated measure element is referenced from the set, the inequality and IsEmpty; it
      // is one shared object, so changing it after this point changes all three.
      condition.Parameters[0].Value = measuredValue;
      condition.Parameters[1].Value = (IElement)zero;
      IElement not = MDXElementFactory.CreateElement("Not");
      IElement isEmpty = MDXElementFactory.CreateElement("IsEmpty");
      isEmpty.Parameters[0].Value = measuredValue;
      not.Parameters[0].Value = isEmpty;
      IElement and = MDXElementFactory.CreateElement("And");
      and.Parameters[0].Value = condition;
      and.Parameters[1].Value = not;
      IElement filter = MDXElementFactory.CreateElement("Filter");
      filter.Parameters[0].Value = nonEmptyCrossJoin;
      filter.Parameters[1].Value = and;
      IElement itemTuple = MDXElementFactory.CreateElement("ItemTuple");
      itemTuple.Parameters[0].Value = filter;
      itemTuple.Parameters[1].Value = (IElement)zero;
      IElement itemMember = MDXElementFactory.CreateElement("ItemMember");
      itemMember.Parameters[0].Value = itemTuple;
      itemMember.Parameters[1].Value = (IElement)zero;
      return itemMember;
    }

    /// <summary>
    /// Last-non-zero counterpart of the handler above: same Filter, with tuple index Count(filter)
    /// - 1. Example: values empty, 0, 7, 3, 0 leave 7 and 3 after filtering, the count is 2, the
    /// index is 1, and the result is the period holding 3.
    /// </summary>
    private static IElement Translate_LastNonZeroPeriodFunction(LastNonZeroPeriodFunction function, IDimension dimensionContext, TranslationScope scope, IDimensionEnumerator dimensionalScope, TranslationInfo tInfo)
    {
      IElement measuredValue = MeasuredValueTranslator.Translate(((FunctionBase)function).Parameters["Measured Value"].Value.AsIAssignable as Prism.Libraries.QuestionComposition.Data.MeasuredValue, dimensionContext, scope, dimensionalScope, tInfo).TranslationElement;
      Set set = (Set)MDXElementFactory.CreateElement("Set");
      set.Elements.Add(measuredValue);
      IElement nonEmptyCrossJoin = MDXElementFactory.CreateElement("NonEmptyCrossJoin");
      nonEmptyCrossJoin.Parameters[1].Value = (IElement)set;
      IElement levelExpression = null;
      if (((FunctionBase)function).Parameters["Time Period"].IsAssigned)
      {
        levelExpression = MDXElementFactory.CreateElement("Descendants");
        levelExpression.Parameters[0].Value = MemberExpressionTranslator.Translate(((FunctionBase)function).Parameters["Time Period"].Value.AsIAssignable as IMemberExpression, dimensionContext, scope, null, tInfo);
        levelExpression.Parameters[1].Value = NonSlicerTranslator.Translate(((FunctionBase)function).Parameters["Time Level"].Value.AsIAssignable, dimensionContext, scope, null, tInfo);
      }
      else
      {
        levelExpression = MDXElementFactory.CreateElement("AllMembers");
        levelExpression.Parameters[0].Value = NonSlicerTranslator.Translate(((FunctionBase)function).Parameters["Time Level"].Value.AsIAssignable, dimensionContext, scope, null, tInfo);
      }
      nonEmptyCrossJoin.Parameters[0].Value = levelExpression;
      StaticNumericElement zero = (StaticNumericElement)MDXElementFactory.CreateElement("StaticNumericElement");
      zero.Value = 0;
      IElement condition = MDXElementFactory.CreateElement("NotEqual");
      condition.Parameters[0].Value = measuredValue;
      condition.Parameters[1].Value = (IElement)zero;
      IElement not = MDXElementFactory.CreateElement("Not");
      IElement isEmpty = MDXElementFactory.CreateElement("IsEmpty");
      isEmpty.Parameters[0].Value = measuredValue;
      not.Parameters[0].Value = isEmpty;
      IElement and = MDXElementFactory.CreateElement("And");
      and.Parameters[0].Value = condition;
      and.Parameters[1].Value = not;
      IElement filter = MDXElementFactory.CreateElement("Filter");
      filter.Parameters[0].Value = nonEmptyCrossJoin;
      filter.Parameters[1].Value = and;
      // Counting the filtered set, not the unfiltered cross join, keeps the index within the
      // tuples that passed the non-zero test.
      IElement countSet = MDXElementFactory.CreateElement("CountSet");
      countSet.Parameters[0].Value = filter;
      IElement subtraction = MDXElementFactory.CreateElement("Subtraction");
      subtraction.Parameters[0].Value = countSet;
      StaticNumericElement one = (StaticNumericElement)MDXElementFactory.CreateElement("StaticNumericElement");
      one.Value = 1;
      subtraction.Parameters[1].Value = (IElement)one;
      IElement itemTuple = MDXElementFactory.CreateElement("ItemTuple");
      itemTuple.Parameters[0].Value = filter;
      itemTuple.Parameters[1].Value = subtraction;
      IElement itemMember = MDXElementFactory.CreateElement("ItemMember");
      itemMember.Parameters[0].Value = itemTuple;
      itemMember.Parameters[1].Value = (IElement)zero;
      return itemMember;
    }

    /// <summary>
    /// Emits Lead(member, count), the member "Member Count" positions away from the given member on
    /// its level. The count goes through NumericExpressionTranslator, so it need not be a literal.
    /// </summary>
    private static IElement Translate_RelativeFunction(RelativeFunction function, IDimension dimensionContext, TranslationScope scope, IDimensionEnumerator dimensionalScope, TranslationInfo tInfo)
    {
      IElement relativeMembers = MDXElementFactory.CreateElement("Lead");
      relativeMembers.Parameters[0].Value = MemberExpressionTranslator.Translate(((FunctionBase)function).Parameters["Member Expression"].Value.AsIAssignable as IMemberExpression, dimensionContext, scope, dimensionalScope, tInfo);
      relativeMembers.Parameters[1].Value = NumericExpressionTranslator.Translate(((FunctionBase)function).Parameters["Member Count"].Value.AsIAssignable, dimensionContext, scope, dimensionalScope, tInfo);
      return relativeMembers;
    }

    /// <summary>
    /// Shared by FirstChild and LastChild; the element type name chosen in Translate is the only
    /// difference. Parameters are read through IParameterized because the function arrives typed as
    /// IFunction.
    /// </summary>
    private static IElement Translate_FirstLastChildFunction(IFunction function, IDimension dimensionContext, string functionElementType, TranslationScope scope, IDimensionEnumerator dimensionalScope, TranslationInfo tInfo)
    {
      IElement firstOrLastChild = MDXElementFactory.CreateElement(functionElementType);
      firstOrLastChild.Parameters[0].Value = MemberExpressionTranslator.Translate(((IParameterized)function).Parameters["Member Expression"].Value.AsIAssignable as IMemberExpression, dimensionContext, scope, dimensionalScope, tInfo);
      return firstOrLastChild;
    }

    /// <summary>
    /// Resolves a dimension from "Dimension Expression": a level gives its parent dimension, a
    /// slicer its Dimensionality, and a dimension is used as is. It returns the translation of that
    /// dimension's root member, the first member of its first level. The checks run in that order,
    /// which decides the branch when a value implements more than one of these interfaces. Any
    /// other argument throws InvalidOperationException.
    /// </summary>
    private static IElement Translate_AllFunction(AllFunction function, IDimension dimensionContext, TranslationScope scope, IDimensionEnumerator dimensionalScope, TranslationInfo tInfo)
    {
      IDimension dimension = null;
      Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer slicer = null;
      // Determine the context
      if (((FunctionBase)function).Parameters["Dimension Expression"].Value.AsIAssignable is ILevel)
      {        
        dimension = (((FunctionBase)function).Parameters["Dimension Expression"].Value.AsIAssignable as ILevel as ILevelExpression).ParentDimension;
        slicer = Prism.Libraries.QuestionComposition.Data.Slicers.Selection.DescendantsSlicer.Create(((FunctionBase)function).Parameters["Dimension Expression"].Value.AsIAssignable as ILevel);
      }
      else if (((FunctionBase)function).Parameters["Dimension Expression"].Value.AsIAssignable is Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer)
      {
        slicer = ((FunctionBase)function).Parameters["Dimension Expression"].Value.AsIAssignable as Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer;
        dimension = slicer.Dimensionality;
      }
      else if (((FunctionBase)function).Parameters["Dimension Expression"].Value.AsIAssignable is Prism.Libraries.QuestionComposition.Data.IDimension)
      {
        dimension = ((FunctionBase)function).Parameters["Dimension Expression"].Value.AsIAssignable as Prism.Libraries.QuestionComposition.Data.IDimension;
        slicer = Prism.Libraries.QuestionComposition.Data.Slicers.Selection.DescendantsSlicer.Create(dimension.LastLevel);
      }
      else
      {
        throw new System.InvalidOperationException("Unexpected parameter in all function.");
      }

      // Whichever branch ran, the returned element depends only on the resolved dimension.
      IMember root = ((IDimension)dimension).Levels[0].Members[0] as IMember;
      return MemberExpressionTranslator.Translate((IMemberExpression)root, dimensionContext, scope, dimensionalScope, tInfo);
    }

    /// <summary>
    /// Finds the first member of the dimension whose attribute equals a value, as
    /// Filter(AllMembers(dim), prop(dim.CurrentMember) = value).Item(0).Item(0). The attribute
    /// defaults to "Caption" and is lower-cased. "uniquename" is read with UniqueNameMetadata and
    /// every other name with Properties("name"). Example: attribute "Code" with value "X1" becomes
    /// Properties("code") compared with the translated "X1".
    /// </summary>
    private static IElement Translate_MemberByAttributeFunction(MemberByAttributeFunction function, IDimension dimensionContext, TranslationScope scope, IDimensionEnumerator dimensionalScope, TranslationInfo tInfo)
    {
      // The parameter has to hold a Dimension, since its Name is read further down.
      Dimension dimension = ((FunctionBase)function).Parameters["Dimension Expression"].Value.AsIAssignable as Dimension;

      // Filter(Scope, Member)
      IElement filter = MDXElementFactory.CreateElement("Filter");

      IElement scope1 = MDXElementFactory.CreateElement("AllMembers");
      // The scope set is AllMembers of a member reference built from the dimension name.
      scope1.Parameters[0].Value = TranslationHelper.CreateMember((dimension as DimensionBase).Name);
      filter.Parameters[0].Value = scope1;

      IElement equal = MDXElementFactory.CreateElement("Equal");
      filter.Parameters[1].Value = equal;

      // Press the attribute name arg to a lower case for comparison purposes.
      String attributeArgument;
      // An unassigned attribute name falls back to "Caption"; an assigned one has to be a
      // StaticString, converted with its explicit string cast.
      if (((FunctionBase)function).Parameters["Attribute Name"].IsAssigned)
      {
        attributeArgument = (string)(((FunctionBase)function).Parameters["Attribute Name"].Value.AsIAssignable as StaticString);
      }
      else
      {
        attributeArgument = "Caption";
      }
      // Lower-casing makes the UniqueName check case-insensitive, and the lowered name is also
      // what goes into the Properties call.
      attributeArgument = attributeArgument.ToLower();

      // Special case for UniqueName so we can translate using UniqueNameMetadata instead of Properties
      IElement propertyString = TranslationHelper.CreateMember((dimension as DimensionBase).Name + ".CurrentMember");
      if (attributeArgument == "UniqueName".ToLower())
      {
        IElement uniqueNameMetadata = MDXElementFactory.CreateElement("UniqueNameMetadata");
        uniqueNameMetadata.Parameters[0].Value = propertyString;
        equal.Parameters[0].Value = uniqueNameMetadata;
      }
      else
      {
        IElement properties = MDXElementFactory.CreateElement("Properties");
        StaticStringElement attribute = MDXElementFactory.CreateElement("StaticStringElement") as StaticStringElement;
        // The attribute name is wrapped in double quotes to form an MDX string literal.
        attribute.Value = "\"" + attributeArgument + "\"";
        properties.Parameters[0].Value = propertyString;
        properties.Parameters[1].Value = (IElement)attribute;
        equal.Parameters[0].Value = properties;
      }

      // A numeric value is translated as a number so it compares against a numeric-typed property,
      // while a StaticString goes through NonSlicerTranslator.
      if (((FunctionBase)function).Parameters["Attribute Value"].Value.AsIAssignable is INumericExpression)
      {
        //in MDSchema the member property will be typed correctly so we can coerce the ALAL parameter literal into a numeric
        equal.Parameters[1].Value = NumericExpressionTranslator.Translate(((FunctionBase)function).Parameters["Attribute Value"].Value.AsIAssignable, dimensionContext, scope, dimensionalScope, tInfo);
      }
      else if (((FunctionBase)function).Parameters["Attribute Value"].Value.AsIAssignable is StaticString)
      {        
        equal.Parameters[1].Value = NonSlicerTranslator.Translate(((FunctionBase)function).Parameters["Attribute Value"].Value.AsIAssignable, dimensionContext, scope, dimensionalScope, tInfo);        
      }      

      // Filter(Scope, Member).Item(0).Item(0)
      StaticNumericElement zero = MDXElementFactory.CreateElement("StaticNumericElement") as StaticNumericElement;      
      // Shared index element used for both ItemTuple and ItemMember.
      zero.Value = 0;

      IElement itemTuple = MDXElementFactory.CreateElement("ItemTuple");
      itemTuple.Parameters[0].Value = filter;
      itemTuple.Parameters[1].Value = (IElement)zero;

      IElement itemMember = MDXElementFactory.CreateElement("ItemMember");
      itemMember.Parameters[0].Value = itemTuple;
      itemMember.Parameters[1].Value = (IElement)zero;
      return itemMember;
    }

    /// <summary>
    /// Emits DefaultMemberDimension(Dimension) with the dimension name as the first tag of the
    /// Dimension element; the "Dimension Expression" parameter has to hold a Dimension, since its
    /// Name is read.
    /// </summary>
    private static IElement Translate_DefaultFunction(DefaultFunction function, IDimension dimensionContext, TranslationScope scope, IDimensionEnumerator dimensionalScope, TranslationInfo tInfo)
    {       
      Dimension dimension = ((FunctionBase)function).Parameters["Dimension Expression"].Value.AsIAssignable as Dimension;

      IElement dimensionExpression = MDXElementFactory.CreateElement("Dimension");
      dimensionExpression.Tags[0].Value = ((DimensionBase)dimension).Name;

      IElement defaultMember = MDXElementFactory.CreateElement("DefaultMemberDimension");
      defaultMember.Parameters[0].Value = dimensionExpression;

      return defaultMember;      
    }

    /// <summary>
    /// Overload that keeps single quotes, for callers that do not nest the result inside another
    /// string.
    /// </summary>
    public static IElement Translate(IMemberFunction function, IDimension dimensionContext, TranslationScope scope, IDimensionEnumerator dimensionalScope, TranslationInfo tInfo)
    {
      return Translate(function, dimensionContext, scope, dimensionalScope, tInfo, false);
    }

    /// <summary>
    /// Dispatches on the runtime type's full name, lower-cased, for example the name ending in
    /// calculations.functions.parentfunction. The 'as' conversions below succeed because the name
    /// match pins the exact class. Only the Parent and Ancestor handlers take useDoubleQuotes, and
    /// of these only Parent's output depends on it.
    /// </summary>
    public static IElement Translate(IMemberFunction function, IDimension dimensionContext, TranslationScope scope, IDimensionEnumerator dimensionalScope, TranslationInfo tInfo, bool useDoubleQuotes)
    {
      string t = function.GetType().ToString().ToLower();

      switch (t)
      {
        case DATA_NAMESPACE + ".calculations.functions.parentfunction":
          return Translate_ParentFunction(function as ParentFunction, dimensionContext, scope, dimensionalScope, tInfo, useDoubleQuotes);

        case DATA_NAMESPACE + ".calculations.functions.currentfunction":
          return Translate_CurrentFunction(function as CurrentFunction, dimensionContext, scope, dimensionalScope, tInfo);

        case DATA_NAMESPACE + ".calculations.functions.parallelperiodfunction":
          return Translate_ParallelPeriodFunction(function as ParallelPeriodFunction, dimensionContext, scope, dimensionalScope, tInfo);

        case DATA_NAMESPACE + ".calculations.functions.firstnonemptyperiodfunction":
          return Translate_FirstNonEmptyPeriodFunction(function as FirstNonEmptyPeriodFunction, dimensionContext, scope, dimensionalScope, tInfo);

        case DATA_NAMESPACE + ".calculations.functions.lastnonemptyperiodfunction":
          return Translate_LastNonEmptyPeriodFunction(function as LastNonEmptyPeriodFunction, dimensionContext, scope, dimensionalScope, tInfo);

        case DATA_NAMESPACE + ".calculations.functions.firstnonzeroperiodfunction":
          return Translate_FirstNonZeroPeriodFunction(function as FirstNonZeroPeriodFunction, dimensionContext, scope, dimensionalScope, tInfo);

        case DATA_NAMESPACE + ".calculations.functions.lastnonzeroperiodfunction":
          return Translate_LastNonZeroPeriodFunction(function as LastNonZeroPeriodFunction, dimensionContext, scope, dimensionalScope, tInfo);

        case DATA_NAMESPACE + ".calculations.functions.relativefunction":
          return Translate_RelativeFunction(function as RelativeFunction, dimensionContext, scope, dimensionalScope, tInfo);

        case DATA_NAMESPACE + ".calculations.functions.firstchildfunction":
          // FirstChild and LastChild share one handler and differ only in the element type name
          // passed.
          return Translate_FirstLastChildFunction((IFunction)function, dimensionContext, "FirstChild", scope, dimensionalScope, tInfo);

        case DATA_NAMESPACE + ".calculations.functions.lastchildfunction":
          return Translate_FirstLastChildFunction((IFunction)function, dimensionContext, "LastChild", scope, dimensionalScope, tInfo);

        case DATA_NAMESPACE + ".calculations.functions.ancestorfunction":
          return Translate_AncestorFunction(function as AncestorFunction, dimensionContext, scope, dimensionalScope, tInfo, useDoubleQuotes);

        case DATA_NAMESPACE + ".calculations.functions.lastmemberfunction":
          return Translate_LastMemberFunction(function as LastMemberFunction, dimensionContext, scope, dimensionalScope, tInfo);

        case DATA_NAMESPACE + ".calculations.functions.firstmemberfunction":
          return Translate_FirstMemberFunction(function as FirstMemberFunction, dimensionContext, scope, dimensionalScope, tInfo);

        case DATA_NAMESPACE + ".calculations.functions.nowfunction":
          // Now has no handler of its own: a fresh LastMemberFunction receives Now's first
          // parameter value, read as an assignable enumerator. The result is the last member of
          // that dimension expression.
          LastMemberFunction LastMemberForNowFunction = new LastMemberFunction();
          (LastMemberForNowFunction as FunctionBase).Parameters[0].Assign((IAssignableEnumerator)((IParameterized)function).Parameters[0].Value.AsReadOnlyDictionary);
          return Translate_LastMemberFunction(LastMemberForNowFunction, dimensionContext, scope, dimensionalScope, tInfo);

        case DATA_NAMESPACE + ".calculations.functions.allfunction":
          return Translate_AllFunction(function as AllFunction, dimensionContext, scope, dimensionalScope, tInfo);

        case DATA_NAMESPACE + ".calculations.functions.memberbyattributefunction":
          return Translate_MemberByAttributeFunction(function as MemberByAttributeFunction, dimensionContext, scope, dimensionalScope, tInfo);

        case DATA_NAMESPACE + ".calculations.functions.defaultfunction":
          return Translate_DefaultFunction(function as DefaultFunction, dimensionContext, scope, dimensionalScope, tInfo);

        default:
          // Reached for any member function type not listed above, including types with the same
          // class name in another namespace; the message carries the lower-cased type name.
          throw new System.InvalidOperationException("MemberFunctionTranslator.Translate(): Unknown or unimplemented type (" + t + ").");
      }
    }
  }
}
