/*
 * Represents a background rectangle element with a header. Only the title constructor hides that
 * header. Theming allows body-colour and border changes but not font changes. A finished
 * ChangeBackColorCommand sets the theme's BodyColor, and ApplyBackgroundColor sets the MainColor
 * of DomainBodyColor. The definition flags extend the base set with DomainBodyColor and
 * DomainBorderOuterThickness.
 */
#region Using Directives

using System;

using Prism.Runtime.AES;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Serialization;

using Prism.Runtime.AES.Commands;

#endregion

namespace LanveRel.InformationSharing.Documents
{
	/// <summary>
	/// The backround rectangle.
	/// </summary>
	public class RectangleDocument: ElementWithHeaderDocument, ICommandsManagedThemed
	{
		public const string _RootNode = "RectangleDocument";

		public RectangleDocument( IContext parent)
			: this( string.Empty, parent )
		{
		}

		public RectangleDocument( string title, IContext parent )
			: base( title, parent )
		{
            // The DID and environment constructors leave ShowTitle at whatever the base sets.
            ShowTitle = false;
		}

		public RectangleDocument( IContext parent, String DID )
			: base( parent, DID )
		{
		}

		public RectangleDocument( Prism.Runtime.AES.Host.Environment env, string DID )
			: base( env, DID )
		{
		}

        public override void OnCommandExecutionFinished( ICommand source, CommandEventArgs e )
        {
            // The theme is updated before the base handler runs for the same command.
            if( source is ChangeBackColorCommand )
            {
                Theme.SetBodyColor( ThemeBodyColorDefs.BodyColor, ( source as ChangeBackColorCommand ).NewColor );
            }

            base.OnCommandExecutionFinished(source, e);
        }

        public override void SetElementData( object data )
        {
        }

        protected internal override void ApplyBackgroundColor( ChangeBackColorCommand cmd )
        {
            // Writes the main colour of the DomainBodyColor definition directly, separately from
            // the BodyColor update made when the command finishes.
            Theme[ThemeBodyColorDefs.DomainBodyColor].MainColor = cmd.NewColor;
        }

        #region ICommandsManagedThemed Members

        public bool SupportBodyColorChanges { get { return true; } }

        public bool SupportFontChanges { get { return false; } }

        public bool SupportBorderChanges { get { return true; } }

        public ThemeBorderDef ContextedBorderDefinition
        {
            get
            {
                // The border definition offered for editing is the one combining outer thickness
                // with outer colour.
                return Theme[ThemeBorderDefs.DomainBorderOuterThickness, ThemeBorderDefs.DomainBorderOuterColor];
            }
        }

        public ThemeColorDef ContextedBodyColorDefinition
        {
            get
            {
                return Theme.GetColorDef( ThemeBodyColorDefs.DomainBodyColor );
            }
        }

        public ThemeFontDef ContextedFontDefinition
        {
            get
            {
                return null;
            }
        }

        public override Theme Theme
        {
            get
            {
                return base.Theme;
            }
            set
            {
                base.Theme = value;
            }
        }

        public override ThemeBodyColorDefs BodyColorDefs
        {
            get
            {
                // Adds DomainBodyColor to whatever body-colour definitions the base declares.
                return base.BodyColorDefs | ThemeBodyColorDefs.DomainBodyColor;
            }
        }

        public override ThemeBorderDefs BorderDefs
        {
            get
            {
                // Only the outer thickness flag is added to the base border definitions.
                return base.BorderDefs | ThemeBorderDefs.DomainBorderOuterThickness;
            }
        }
        #endregion

    }
}
