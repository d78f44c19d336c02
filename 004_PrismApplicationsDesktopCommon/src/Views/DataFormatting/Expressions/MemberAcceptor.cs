/*
 * Collects the completion candidates that NQuery reports through its member-completion callbacks
 * and turns them into items for an Actipro completion session. Members and placeholders are
 * grouped by name in one dictionary, keywords go into a list, and functions and calculations are
 * grouped by name in their own tables. Nothing reaches the session until FlushBuffer runs.
 * FlushBuffer appends members, calculations, functions and keywords in that order, and collapses
 * names shared by several members into one item marked as ambiguous. Function and calculation
 * items are rebuilt by looking each name up in the Functions and Calculations collections, and
 * every tooltip comes from a MemberDisplay built from those same two collections.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

using ActiproSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt;
using ActiproSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation;

using NQuery;
using NQuery.Runtime;

using LanveRel.InformationSourceManager.Expressions.Syntax;

namespace Prism.Applications.Desktop.Common.Views.DataFormatting.Expressions
{
	internal sealed class MemberAcceptor : IMemberCompletionAcceptor
	{
		/// <summary>
		/// Selects which square brackets the Mask methods put around inserted text. Both is 4
		/// rather than Left|Right, so a combined value of 3 falls to the default branch and returns
		/// the name with no brackets.
		/// </summary>
		public enum BracketizeModes
		{
			None = 0,
			Right = 1,
			Left = 2,
			Both = 4
		}

		public MemberAcceptor(CompletionSession members,
							Functions functions,
							Calculations calculations)
		{
			this.Members = members;

			this.Functions = functions;
			this.Calculations = calculations;

			this.MemberDisplay = new MemberDisplay(functions, calculations);
		}

		/// <summary>
		/// The mode is read when each member or placeholder is accepted, so changing it afterwards
		/// does not alter entries already buffered.
		/// </summary>
		private BracketizeModes _bracketMode = BracketizeModes.Both;
		public BracketizeModes BracketMode
		{
			get { return _bracketMode; }
			set { _bracketMode = value; }
		}

		private CompletionSession _members;
		/// <summary>
		/// This is the session whose Items list receives every flushed entry.
		/// </summary>
		public CompletionSession Members
		{
			get { return _members; }
			private set { _members = value; }
		}

		private Functions _functions;
		public Functions Functions
		{
			get { return _functions; }
			private set { _functions = value; }
		}

		private Calculations _calculations;
		public Calculations Calculations
		{
			get { return _calculations; }
			private set { _calculations = value; }
		}

		private MemberDisplay _memberDisplay;
		public MemberDisplay MemberDisplay
		{
			get { return _memberDisplay; }
			private set { _memberDisplay = value; }
		}

		// CodeEditor function images
		private IImageSourceProvider _measureImage;
		private IImageSourceProvider _dimensionImage;
		private IImageSourceProvider _calculationImage;

		// Additional CodeEditor images
		private IImageSourceProvider _placeholderImage;

		/// <summary>
		/// Only the keys are read when flushing; the Function objects are fetched again from
		/// Functions by name.
		/// </summary>
		Dictionary<string, List<InvocableBinding>> _functionsTable = new Dictionary<string, List<InvocableBinding>>();
		Dictionary<string, List<CalculatedBinding>> _calculationsTable = new Dictionary<string, List<CalculatedBinding>>();

		/// <summary>
		/// Entries are keyed by their unbracketed name with the default case-sensitive comparer, so
		/// "Sales" and "sales" stay separate and are never reported as ambiguous.
		/// </summary>
		Dictionary<string, List<EntryBase>> _memberEntries = new Dictionary<string, List<EntryBase>>();
		List<EntryBase> _placeholderEntries = new List<EntryBase>();
		List<EntryBase> _keywordEntries = new List<EntryBase>();

		/// <summary>
		/// A null or empty name is returned unchanged; for example, "Sales" becomes "[Sales]".
		/// </summary>
		private static string MaskIdentifier(string name)
		{
			if (string.IsNullOrEmpty(name)) return name;
			return string.Format("[{0}]", name);
		}

		/// <summary>
		/// With Left, "Sales" gives "[Sales"; with Right it gives "Sales]".
		/// </summary>
		private static string MaskIdentifier(string name, BracketizeModes mode)
		{
			if (string.IsNullOrEmpty(name)) return name;

			switch (mode)
			{
				case BracketizeModes.Both:
					return string.Format("[{0}]", name);

				case BracketizeModes.Left:
					return string.Format("[{0}", name);

				case BracketizeModes.Right:
					return string.Format("{0}]", name);

				case BracketizeModes.None:
					return name;

				default:
					return name;
			}
		}

		private static string MaskParameter(string name)
		{
			if (string.IsNullOrEmpty(name)) return name;
			if (!name.StartsWith("@") && !name.StartsWith("[@"))
			{
				if (name.StartsWith("["))
					name = name.Insert(1, "@");
				else
					name = "@" + name;
			}
			return string.Format("[{0}]", name);
		}

		private static string MaskParameter(string name, BracketizeModes mode)
		{
			if (string.IsNullOrEmpty(name)) return name;
			if (!name.StartsWith("@") && !name.StartsWith("[@"))
			{
				if (name.StartsWith("["))
					name = name.Insert(1, "@");
				else
					name = "@" + name;
			}

			switch (mode)
			{
				case BracketizeModes.Both:
					return string.Format("[{0}]", name);

				case BracketizeModes.Left:
					return string.Format("[{0}", name);

				case BracketizeModes.Right:
					return string.Format("{0}]", name);

				case BracketizeModes.None:
				default:
					return name;
			}
		}

		/// <summary>
		/// Entries that share a Name collect in one list, and AddBufferedMembers later turns such a
		/// list into a single ambiguous item.
		/// </summary>
		private void Add(EntryBase entry)
		{
			if (!_memberEntries.TryGetValue(entry.Name, out List<EntryBase> duplicates))
			{
				duplicates = new List<EntryBase>();
				_memberEntries.Add(entry.Name, duplicates);
			}

			duplicates.Add(entry);
		}

		/// <summary>
		/// This bypasses the buffer: the item appears in the session at once and is never merged
		/// with entries of the same name.
		/// </summary>
		private void AddWithoutDuplicationCheck(EntryBase entry)
		{
			Members.Items.Add(new CompletionItem(entry.Name, entry.Image, entry.Description, entry.PreText, entry.PostText, entry.Type));
		}

        /// <summary>
        /// The buffers are not cleared here, so a second call appends every item again.
        /// </summary>
        public void FlushBuffer()
        {
            AddBufferedMembers();
            AddBufferedPlaceholders();
            AddBufferedCalculations();
            AddBufferedFunctions();
            AddBufferedKeyWords();
        }


		/// <summary>
		/// Keywords are not grouped, so a keyword accepted twice yields two items.
		/// </summary>
		private void AddBufferedKeyWords()
		{
            _keywordEntries.ForEach(k =>
                Members.Items.Add(new CompletionItem(k.Name, k.Image, k.Description, k.PreText, k.PostText, k.Type))
                );
		}

		private void AddBufferedPlaceholders()
		{
		}

		/// <summary>
		/// Method to deal with potentially ambiguous member entries.
		/// </summary>
		private void AddBufferedMembers()
		{
			// A name with one entry becomes a normal item; otherwise the descriptions of all its
			// entries are joined into a single tooltip.
			foreach (string key in _memberEntries.Keys)
			{
				List<EntryBase> duplicates = _memberEntries[key];
				EntryBase entry = duplicates[0];

				if (duplicates.Count == 1)
					Members.Items.Add(new CompletionItem(key, entry.Image, entry.Description, entry.PreText, entry.PostText, entry.Type));
				else
				{
					// For example, two members named "Region" give one "Region" item with an error
					// image and a red heading, followed by both descriptions separated by blank
					// lines. Text is inserted from the first entry.
					StringBuilder sb = new StringBuilder();
					sb.Append("<span style=\"text-decoration: underline; color: red\">Ambiguous name -- choose from the following:</span>");
					foreach (EntryBase ebs in duplicates)
					{
						sb.Append("<br/><br/>");
						sb.Append(ebs.Description.GetContent().ToString());
					}

					HtmlContentProvider dataTip = new HtmlContentProvider(sb.ToString());
					CommonImageSourceProvider image = new CommonImageSourceProvider(CommonImage.DialogError);
					Members.Items.Add(new CompletionItem(key, image, dataTip, duplicates.First().PreText, duplicates.First().PostText, entry.Type));
				}
			}
		}

		/// <summary>
		/// Method to deal with potentially ambiguous function entries.
		/// </summary>
		private void AddBufferedFunctions()
		{
			// Without a Functions collection, every buffered function name is dropped.
			if (Functions == null)
				return;

			foreach (string key in _functionsTable.Keys)
			{
				// Only results of type Function are kept; a name with no matches adds no item.
				List<Function> invocables =
							Functions[key, true].OfType<Function>().ToList<Function>();

				if (invocables != null && invocables.Count() != 0)
				{
					// The inserted text is the bare name, which ignores BracketMode, unlike
					// members.
					EntryBase entry = new FunctionEntry(key, MemberDisplay.GetFunctionsDescription(invocables), key, null);
					Members.Items.Add(new CompletionItem(entry.Name, entry.Image, entry.Description, entry.PreText, entry.PostText, entry.Type));
				}
			}
		}

		/// <summary>
		/// Method to deal with potentially ambiguous calculation entries.
		/// </summary>
		private void AddBufferedCalculations()
		{
			// Without a Calculations collection, every buffered calculation name is dropped.
			if (Calculations == null)
				return;

			foreach (string key in _calculationsTable.Keys)
			{
				List<Calculation> calculations =
							Calculations[key, true].OfType<Calculation>().ToList<Calculation>();

				if (calculations != null && calculations.Count() != 0)
				{
					// As with functions, the inserted text is the unbracketed name.
					EntryBase entry = new CalculationEntry(key, MemberDisplay.GetCalculationsDescription(calculations), key, null);
					Members.Items.Add(new CompletionItem(entry.Name, entry.Image, entry.Description, entry.PreText, entry.PostText, entry.Type));
				}
			}
		}

		#region IMemberAcceptor Interface

		public void AcceptTable(NQuery.Runtime.TableBinding table)
		{
		}

		public void AcceptTableRef(NQuery.Runtime.TableRefBinding tableRef)
		{
		}

		public void AcceptColumnRef(NQuery.Runtime.ColumnRefBinding columnRef)
		{
		}

		public void AcceptProperty(NQuery.Runtime.PropertyBinding property)
		{
		}

		/// <summary>
		/// A keyword is inserted as itself with an empty post-text.
		/// </summary>
		public void AcceptKeyword(string keyword)
		{
			_keywordEntries.Add(new KeywordEntry(keyword, MemberDisplay.GetKeywordDescription(keyword), keyword, string.Empty));
		}

		public void AcceptAggregate(NQuery.Runtime.AggregateBinding aggregate)
		{
		}

		/// <summary>
		/// Functions are only grouped by name here; AddBufferedFunctions resolves them when the
		/// buffer is flushed.
		/// </summary>
		public void AcceptFunction(NQuery.Runtime.FunctionBinding function)
		{
			this.AddInvocable(function);
		}

		public void AcceptCalculation(NQuery.Runtime.CalculatedBinding calculation)
		{
			this.AddCalculatable(calculation);
		}

		/// <summary>
		/// Only these four binding types are buffered, and any other member is ignored. The raw
		/// name is used as the key and label, while the inserted text is masked by BracketMode.
		/// </summary>
		public void AcceptMember(NQuery.Runtime.MemberBinding member)
		{
			if (member is MeasureBinding)
				this.Add(new MeasureEntry(((Binding)member).Name, this.MemberDisplay.GetMemberDescription(member), MaskIdentifier(((Binding)member).Name, this.BracketMode), null));
			else if (member is TextDimensionBinding)
				this.Add(new TextDimensionEntry(((Binding)member).Name, this.MemberDisplay.GetMemberDescription(member), MaskIdentifier(((Binding)member).Name, this.BracketMode), null));
			else if (member is NumericDimensionBinding)
				this.Add(new NumericDimensionEntry(((Binding)member).Name, this.MemberDisplay.GetMemberDescription(member), MaskIdentifier(((Binding)member).Name, this.BracketMode), null));
			else if (member is TimeDimensionBinding)
				this.Add(new TimeDimensionEntry(((Binding)member).Name, this.MemberDisplay.GetMemberDescription(member), MaskIdentifier(((Binding)member).Name, this.BracketMode), null));
		}

		public void AcceptMethod(NQuery.Runtime.MethodBinding method)
		{
		}

		public void AcceptParameter(NQuery.Runtime.ParameterBinding parameter)
		{
		}

		public void AcceptPlaceholder(NQuery.Runtime.PlaceholderBinding placeholder)
		{
			// Placeholders share the member dictionary, so a placeholder and a member with the
			// same name merge into one ambiguous item. With Both, "w" is inserted as "[@w]".
			this.Add(new PlaceholderEntry(placeholder.Name, this.MemberDisplay.GetPlaceholderDesciption(placeholder), MaskParameter(placeholder.Name, this.BracketMode), null));
		}

		public void AcceptConstant(NQuery.Runtime.ConstantBinding constant)
		{
		}

		public void AcceptRelation(NQuery.Runtime.TableRefBinding parentBinding, NQuery.Runtime.TableRefBinding childBinding, TableRelation relation)
		{
		}

		/// <summary>
		/// Bindings are grouped by Name, and repeats of a name add to that name's existing list.
		/// </summary>
		private void AddInvocable(InvocableBinding invocable)
		{
			List<InvocableBinding> new_invocable;
			if (!_functionsTable.TryGetValue(invocable.Name, out new_invocable))
			{
				new_invocable = new List<InvocableBinding>();
				_functionsTable.Add(invocable.Name, new_invocable);
			}

			new_invocable.Add(invocable);
		}

		private void AddCalculatable(CalculatedBinding calculation)
		{
			List<CalculatedBinding> new_calculation;
			if (!_calculationsTable.TryGetValue(calculation.Name, out new_calculation))
			{
				new_calculation = new List<CalculatedBinding>();
				_calculationsTable.Add(calculation.Name, new_calculation);
			}

			new_calculation.Add(calculation);
		}

		#endregion
	}
}
