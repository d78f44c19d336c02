/*
 * Holds an image element for a page: the image shown, its file path and its tooltip markup. Each
 * setter returns early on an unchanged value, marks the document dirty only when asked to, and
 * raises a property-change notification. Image type and hash are worked out from the current image
 * on first read and cached. Every instance starts with one shared default image, loaded from an
 * embedded resource by the static constructor and never disposed. Add places a new instance on a
 * page and has the image-loading command run with a file name once the element exists.
 */
#region Using Directives

using System;
using System.Drawing;
using System.Reflection;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.AES.Serialization;

using LanveRel.Visualization.Canvas;

using Prism.Runtime.Common.Resources;

using LanveRel.InformationSharing.Commands;
#endregion

namespace LanveRel.InformationSharing.Documents
{
    [AttachContextCommand( "LanveRel.InformationSharing.Commands.ReloadImageCommand", PrismEnvironmentType.Production )]
    [AttachContextCommand( "LanveRel.InformationSharing.Commands.LoadImageCommand", PrismEnvironmentType.Production )]
    public class ImageDocument : ElementDocument, ICommandsManagedThemed
    {
        public const string _RootNode = "ImageDocument";
        /// <summary>
        /// Only this constructor chain creates a Theme. The DID and environment constructors leave
        /// _theme null, so Theme returns null until its setter runs.
        /// </summary>
        public ImageDocument( string title, IContext parent )
            : base( title, parent )
        {
            _theme = new Theme( this );
            _theme.UpdateContextCommands();
            UpdateCommands();
        }

        public ImageDocument( IContext parent )
            : this( string.Empty, parent )
        {
        }

        /// <summary>
        /// Unlike the title constructor, this one builds no Theme of its own.
        /// </summary>
        public ImageDocument( Prism.Runtime.AES.Host.Environment env, string DID )
            : base( env, DID )
        {
            UpdateCommands();
        }

        public ImageDocument( IContext parent, string did )
            : base( parent, did )
        {
            UpdateCommands();
        }

        private static Image oDefaultImage;
        /// <summary>
        /// Runs once per type. The image comes from a manifest resource in the assembly that
        /// defines ResourceExtractor. If that resource is missing, the stream is null and
        /// Image.FromStream throws. That error then surfaces as a TypeInitializationException the
        /// first time ImageDocument is used.
        /// </summary>
        static ImageDocument()
        {
            oDefaultImage = Image.FromStream(
                Assembly.GetAssembly( typeof( ResourceExtractor ) ).GetManifestResourceStream( "Prism.Runtime.Common.Resources.Images.ImageWidget_DefaultImage.jpg" ),
                true );
        }
        /// <summary>
        /// Every instance begins with a reference to the same static image, which is why Dispose
        /// compares against oDefaultImage before disposing.
        /// </summary>
        private Image oImage = oDefaultImage;
        private string oImagePath = String.Empty;
        private string _tooltipMarkup = String.Empty;
        private Theme _theme;
        /// <summary>
        /// A null value here means the type has not been computed yet, or must be recomputed.
        /// </summary>
        private string _imageType;
        private string _imageHashCode;


        public string TooltipMarkup
        {
            get { return _tooltipMarkup; }
        }

        public string ImagePath
        {
            get { return oImagePath; }
        }

        /// <summary>
        /// gets the type of an image.
        /// Commonly used image types include bmp, jpg, etc.
        /// </summary>
        public string ImageType
        {
            get
            {
                // The type is worked out on first read and cached until the image is swapped by a
                // dirtying update.
                if( _imageType == null && Image != null )
                    _imageType = Image.GetImageType();
                return _imageType;
            }
            internal set
            {
                _imageType = value;
            }
        }

        /// <summary>
        /// Gets a hash code of this image.
        /// </summary>
        public string ImageHashCode
        {
            // Only a Bitmap yields a hash. For any other Image subclass the cache stays null, so
            // each read checks again and returns null.
            get
            {
                if( _imageHashCode == null )
                {
                    if( Image as Bitmap != null )
                        _imageHashCode = ( Image as Bitmap ).GetHash();
                }
                return _imageHashCode;
            }
            internal set
            {
                _imageHashCode = value;
            }
        }

        public Image Image
        {
            get { return oImage; }
        }

        /// <summary>
        /// Uses string equality, so setting the same path fires no event and leaves the dirty flag
        /// untouched.
        /// </summary>
        public virtual void SetImagePath( string value, bool makeDirty )
        {
            if( oImagePath == value ) return;
            oImagePath = value;
            if( makeDirty ) IsDirty = true;
            RaisePropertyChanged( "ImagePath" );
        }

        /// <summary>
        /// Compares references, so passing the current image object again skips the notification
        /// and the command refresh entirely.
        /// </summary>
        public virtual void SetImage( Image value, bool makeDirty )
        {
            if( oImage == value ) return;
            oImage = value;
            // Type and hash are refreshed on dirtying updates; load paths that pass false keep the
            // values read with the image.
            if( makeDirty )
            {
                IsDirty = true;
                // Both caches are cleared first, so a null image leaves them null. A non-Bitmap
                // image leaves the hash null.
                _imageType = null;
                _imageHashCode = null;
                if( value != null )
                {
                    ImageType = value.GetImageType();
                    if( value as Bitmap != null )
                        ImageHashCode = ( value as Bitmap ).GetHash();
                }
            }
            RaisePropertyChanged( "Image" );
            // Runs after every real change so that IMG_ReloadImage tracks whether an image is now
            // present.
            UpdateMISCCommands();
        }

        public virtual void SetTooltipMarkup( string value, bool makeDirty )
        {
            if( _tooltipMarkup == value ) return;
            // Null is stored as an empty string, so TooltipMarkup never returns null.
            if( value == null ) value = String.Empty; _tooltipMarkup = value;
            if( makeDirty ) IsDirty = true;
            RaisePropertyChanged( "TooltipMarkup" );
        }

        /// <summary>
        /// The base is disposed first. The shared default image is skipped because disposing it
        /// would break every other instance still showing it. After disposal, Image returns null.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if( oImage != null && oImage != oDefaultImage )
            {
                oImage.Dispose();
                oImage = null;
            }
        }


        /// <summary>
        /// Reload needs both write access and an image. Since instances start with the default
        /// image, Reload is enabled from the start unless the document is read-only.
        /// </summary>
        protected override void UpdateMISCCommands()
        {
            base.UpdateMISCCommands();
            this.UpdateCommandState( "IMG_ReloadImage", !ReadOnly && Image != null );
            this.UpdateCommandState( "IMG_LoadImage", !ReadOnly );
        }

        public override void SetElementData( object data )
        {
        }

        #region IThemed Members

        /// <summary>
        /// This document declares no border, font or body-colour support, so each definition getter
        /// returns null.
        /// </summary>
        public ThemeBorderDef ContextedBorderDefinition
        {
            get { return null; }
        }

        public bool SupportBorderChanges
        {
            get { return false; }
        }

        public ThemeFontDef ContextedFontDefinition
        {
            get { return null; }
        }

        public bool SupportFontChanges
        {
            get { return false; }
        }

        public bool SupportBodyColorChanges
        {
            get { return false; }
        }

        public ThemeColorDef ContextedBodyColorDefinition
        {
            get { return null; }
        }

        public virtual bool IsThemeRoot
        {
            get { return false; }
        }

        public virtual void CreateCustomDefinitions( CustomDefinitions defs )
        {
        }

        public virtual IThemed ThemeRoot
        {
            get
            {
                // Null when the parent does not implement IThemed.
                return Parent as IThemed;
            }
        }

        public virtual Theme Theme
        {
            get
            {
                return _theme;
            }
            // The value must be non-null, because the setter immediately calls
            // UpdateContextCommands on it.
            set
            {
                _theme = value;
                (_theme as Theme).UpdateContextCommands();
            }
        }

        public ThemeBodyColorDefs BodyColorDefs
        {
            get
            {
                // Returns the type's default value, so this document declares no body-colour,
                // border or font definitions of its own.
                return default( ThemeBodyColorDefs );
            }
        }

        public ThemeBorderDefs BorderDefs
        {
            get
            {
                return default( ThemeBorderDefs );
            }
        }

        public ThemeFontDefs FontDefs
        {
            get
            {
                return default( ThemeFontDefs );
            }
        }
        #endregion

        /// <summary>
        /// Adds an image document as a context.
        /// </summary>
        internal static void Add( string fileName, Point location, Canvas canvas, PageDocument pdoc )
        {
            // The location is snapped to the canvas grid before creation. The handler is stored
            // before Execute so that the new document can load fileName through its IMG_LoadImage
            // command as soon as it exists.
            AddElementCommand cmdAdd = ( pdoc.CreateContextCommand( "AddElement" ) as AddElementCommand );
            cmdAdd.InitLocation = Canvas.FitToGridSize( location, canvas.GridSize );
            cmdAdd.GiveContextAfterAddition = true;
            cmdAdd.AfterCreationHandler = (edoc) =>
            {
                ( edoc.CreateContextCommand( "IMG_LoadImage" ) as LoadImageCommand ).Execute( fileName );
            };
            cmdAdd.Execute( typeof( ImageDocument ) );
        }
    }
}
