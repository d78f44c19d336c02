/*
 * Builds the rectangle background for a node item and the named styles that colour it. The
 * constructor first calls InitializeComponent, which creates the rectangle (drawn with the
 * "Highlight" style) and the "Standart", "Highlight", "Selected" and "Replace" styles; the last
 * three each name an earlier style as their base. It then replaces the Standart and Highlight fill
 * and border gradients with themed colours. Finally it clones Highlight into a new "Error" style
 * with fixed colours and adds it.
 */
using Prodige.Drawing;
using Prodige.Drawing.Styles;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using Prism.Runtime.Common.Drawing;

namespace LanveRel.InformationSharing.Views.WidgetDataEditor
{
	/// <summary>
	/// Draws the background of the node item.
	/// </summary>
	[DisplayName( "" )]
	[SerializableType( SerializableType.Mode.Replace )]
	public class ItemBackground : Picture
	{
		/// <summary>
		/// The drawn background.
		/// </summary>
		[SuppressMessage( "Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors" )]
		internal Prodige.Drawing.Rectangle Background;

		/// <summary>
		/// Initializes a new instance of the <see cref="ItemBackground"/> class.
		/// When using this constructor, a diagram instance of this class can not be created.
		/// </summary>
		public ItemBackground()
		{
			// Must run first, because the lookups below index Styles by name, and those styles
			// exist only after InitializeComponent has added them.
			InitializeComponent();

			//Setting standard gradient
			var gradientFill = Styles[ "Standart" ].Fill as GradientFill;
			// Each override is guarded by an as-cast, so a style whose fill or stroke fill is not
			// a GradientFill keeps its designer colours instead of throwing.
			if( gradientFill != null )
			{
				gradientFill.StartColor = ThemedColors.ListItemGradientLight;
				gradientFill.EndColor = ThemedColors.ListItemGradientDark;
			}

			//Setting standard border
			var standardGradientFill = ( ( Fill )Styles[ "Standart" ].Stroke.Fill ) as GradientFill;
			if( standardGradientFill != null )
			{
				standardGradientFill.StartColor = ThemedColors.ListItemGradientBorderLight;
				standardGradientFill.EndColor = ThemedColors.ListItemGradientBorderDark;
			}

			//Setting highlight
			var highlightGradientFill = Styles[ "Highlight" ].Fill as GradientFill;
			if( highlightGradientFill != null )
			{
				highlightGradientFill.StartColor = ThemedColors.ListItemGradientLightHover;
				highlightGradientFill.EndColor = ThemedColors.ListItemGradientDarkHover;
			}

			//Setting highlight border
			var highlightBorderGradientFill = ( ( Fill )Styles[ "Highlight" ].Stroke.Fill ) as GradientFill;
			if( highlightBorderGradientFill != null )
			{
				highlightBorderGradientFill.StartColor = ThemedColors.ListItemGradientBorderLightHover;
				highlightBorderGradientFill.EndColor = ThemedColors.ListItemGradientBorderDarkHover;
			}

			// Adding error background
			var errorNodeStyle = Styles[ "Highlight" ].Clone();
			// Cloned after Highlight has been rethemed, so Error starts from Highlight's settings
			// as they stand after the overrides above; the new name is how it will be found in
			// Styles once added.
			errorNodeStyle.Name = "Error";

			//Setting error gradient
			var errorGradientFill = errorNodeStyle.Fill as GradientFill;
			if( errorGradientFill != null )
			{
				errorGradientFill.StartColor = Color.FromArgb( 255, 185, 181 );
				errorGradientFill.EndColor = Color.FromArgb( 255, 137, 130 );
			}

			// Setting error gradient for border
			var errorBorderGradientFill = ( ( Fill )errorNodeStyle.Stroke.Fill ) as GradientFill;
			if( errorBorderGradientFill != null )
			{
				errorBorderGradientFill.StartColor = Color.FromArgb( 178, 83, 83 );
				errorBorderGradientFill.EndColor = Color.FromArgb( 145, 65, 65 );
			}

			Styles.Add( errorNodeStyle );
		}

		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// </summary>
		[SuppressMessage( "Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Initilization will be as complex that it is" )]
		private void InitializeComponent()
		{
			var linearGradientFill1 = new LinearGradientFill();
			var stroke1 = new Stroke( linearGradientFill1 );
			var linearGradientFill2 = new LinearGradientFill();
			var linearGradientFill3 = new LinearGradientFill();
			var linearGradientFill4 = new LinearGradientFill();
			var linearGradientFill5 = new LinearGradientFill();
			var pathGradientFill1 = new PathGradientFill( GradientType.Path );
			var stroke2 = new Stroke( pathGradientFill1 );
			Background = new Prodige.Drawing.Rectangle();
			( ( ISupportInitialize )this ).BeginInit();
			Background.CornerRadii = new Radii( ( float )2, ( float )2 );
			Background.Location = new Vector( ( float )-1.525879E-05, ( float )0.1249924 );
			Background.Size = new FSize( ( float )139.776, ( float )30.208 );
			Background.Style = "Highlight";
			Elements.AddRange( new Element[] {
			                                 	Background} );
			linearGradientFill1.Angle = ( ( float )90 );
			linearGradientFill1.EndColor = Color.FromArgb( 158, 166, 172 );
			linearGradientFill1.StartColor = Color.FromArgb( 208, 220, 234 );
			stroke1.Width = ( ( float )1 );
			linearGradientFill2.Angle = ( ( float )90 );
			linearGradientFill2.EndColor = Color.FromArgb( 211, 216, 226 );
			linearGradientFill2.StartColor = Color.FromArgb( 239, 240, 244 );
			linearGradientFill3.EndColor = Color.FromArgb( 191, 138, 13 );
			linearGradientFill3.StartColor = Color.FromArgb( 255, 242, 191 );
			linearGradientFill4.EndColor = Color.FromArgb( 241, 184, 55 );
			linearGradientFill4.StartColor = Color.FromArgb( 255, 233, 143 );
			linearGradientFill5.Angle = ( ( float )270 );
#pragma warning disable 612,618
			pathGradientFill1.FocusPoint = new Vector( ( float )0.5, ( float )0.4963504 );
			pathGradientFill1.FocusScaling = new Scaling( ( float )0.77, ( float )0 );
			pathGradientFill1.GammaCorrection = true;
			pathGradientFill1.GradientColors.AddRange( new GradientColor[] {
			                                                               	new GradientColor( ( float )0, Color.FromArgb( 0, 0, 0 ) ),
			                                                               	new GradientColor( (float)0.282, Color.White ),
			                                                               	new GradientColor( (float)0.675, Color.White ),
			                                                               	new GradientColor( ( float )1, Color.FromArgb( 64, 64, 64 ) )} );
			pathGradientFill1.PathType = PathType.PrismLightShape;
	#pragma warning restore 612,618
			stroke2.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
			stroke2.Width = ( ( float )3 );
			Styles.Add( new Style( "Standart", stroke1, linearGradientFill2 , null , null));
			Styles.Add( new Style( "Highlight", new Stroke( linearGradientFill3 ), linearGradientFill4, null ,
					null, "Standart" ));
			Styles.Add( new Style( "Selected", null, linearGradientFill5,null,null,"Highlight"));
			Styles.Add( new Style( "Replace", stroke2, null, null,null,"Highlight"));
			( ( ISupportInitialize )this ).EndInit();
		}
	}
}
