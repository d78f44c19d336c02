using System;
using System.Text;
using System.Collections;
using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;


namespace Prism.Libraries.QuestionComposition.Databases.QuickBooks.Translation
{
    /// <summary>
    /// A UAS class with static value that represents a string.
    /// </summary>
    public sealed class StaticStringElement : Element, IStaticStringElement
    {
        private string val;
        public bool useQuote;
        internal StaticStringElement(string val, string name)
        {
            this.val = val;
            this.Type = "StaticStringElement";
            this.Name = name;
            // Quoting is on by default, so values render as SQL string literals unless turned off.
            useQuote = true;
        }
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public string Value
        {
            get { return val; }
            set { val = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether or not to use quotations in the string.
        /// </summary>
		public bool UseQuat
		{
			get { return useQuote; }
			set { useQuote = value; }
		}

		/// <summary>
		/// Gets the current static element formula value (as text) in string format.
		/// </summary>
		public override string StringValue()
		{
			// A null Value gives an empty builder, so a quoted null renders as N''.
			StringBuilder str = new StringBuilder(this.Value);
			if (useQuote)
			{
				// Single quotes are doubled so the text cannot end the literal, e.g. O'Brien
				// becomes N'O''Brien'.
				str.Replace("'", "''"); 
				// The N prefix makes the literal Unicode so characters outside the server code
				// page survive.
				return @"N'" + str.ToString() + @"'";
			}
			else
			{
				// Without quoting the text is emitted raw with no escaping, so it goes straight
				// into the script.
				return (str.ToString());
			}
		}
        /// <summary>
        /// Clone this element.
        /// </summary>
        /// <returns>A clone of this element..</returns>
        public override object Clone()
        {
            StaticStringElement t = new StaticStringElement(this.val, this.Name);

            for (int i = 0; i < this.Parameters.Count; i++)
            {
                Parameter p = new Parameter(this.Parameters[i].Name, this.Parameters[i].Type);
                p.Optional = this.Parameters[i].Optional;
                p.Structure = this.Parameters[i].Structure;

                if (this.Parameters[i].Value != null)
                    p.Value = (IElement)((ICloneable)this.Parameters[i].Value).Clone();

                t.Parameters.Add(p);
            }

            for (int i = 0; i < this.Tags.Count; i++)
            {
                Tag tag = new Tag(this.Tags[i].Name);
                tag.Value = this.Tags[i].Value;

                t.Tags.Add(tag);
            }
            // useQuote is copied after construction because the constructor always resets it to
            // true.
            t.useQuote = this.useQuote;
            t.Name = this.Name;
            t.Expression = this.Expression;
            t.Type = this.Type;
            t.NumberOfParameters = this.NumberOfParameters;
            t.NumberOfTags = this.NumberOfTags;
            t.TypesExplorer = this.TypesExplorer;
            return t;
        }
        /// <summary>
        /// Clone this element, taking into account references between objects.
        /// </summary>
        /// <param name="referencesList">References list.</param>
        /// <param name="index">Index.</param>
        /// <returns>Returns a clone of this element.</returns>
        public override IElement ReferencesClone(ArrayList referencesList, Hashtable index)
        {
            StaticStringElement t = new StaticStringElement(this.val, this.Name);
            for (int i = 0; i < this.Parameters.Count; i++)
            {
                Parameter p = new Parameter(this.Parameters[i].Name, this.Parameters[i].Type);
                p.Optional = this.Parameters[i].Optional;
                p.Structure = this.Parameters[i].Structure;

                if (this.Parameters[i].Value != null)
                    p.Value = this.Parameters[i].Value.ReferencesClone(referencesList, index);

                t.Parameters.Add(p);
            }

            for (int i = 0; i < this.Tags.Count; i++)
            {
                Tag tag = new Tag(this.Tags[i].Name);
                tag.Value = this.Tags[i].Value;

                t.Tags.Add(tag);
            }
            // As in Clone, the quoting flag has to be copied explicitly or the clone would always
            // quote.
            t.useQuote = this.useQuote;
            t.Name = this.Name;
            t.Expression = this.Expression;
            t.Type = this.Type;
            t.NumberOfParameters = this.NumberOfParameters;
            t.NumberOfTags = this.NumberOfTags;
            t.TypesExplorer = this.TypesExplorer;

            if (index.Contains(this))
                referencesList.Add(t);

            return t;
        }
    }
}
