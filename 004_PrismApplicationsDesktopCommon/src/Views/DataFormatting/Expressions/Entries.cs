using System;

using ActiproSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt;
using ActiproSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation;
using System.Windows.Media.Imaging;
using System.Windows;


namespace Prism.Applications.Desktop.Common.Views.DataFormatting.Expressions
{
    // Base intellisense entry with minimal functionality. Each derived class has it's own specific image needs.
    internal abstract class EntryBase
    {
        // Allows a label to discriminate functionality of what an expression member is
        public enum MemberType
        {
            Keyword,
            Function,
            Calculation, // A calculation defined in the repository
            Measure,     // A univariate measure
            TimeDimension, // A univariate time dimension
            NumericDimension, // A univariate numeric dimension
            TextDimension, // A univariate text dimension
            Placeholder // A placeholder fror univariate member like Measure, Dimension, ...
        }
        
        // The name of the intellisense item to be displayed
        private string _name;
        
        // The snippet of text that is inserted before the name of the item
        private string _preText;

        // The snippet of text that is inserted after the name of the item
        private string _postText;

        // The image that shows up next to the name of the item
        private IImageSourceProvider _image;

        // The longer description of the item displayed in a popup window next to the intellisense window
        private IContentProvider _description;

        // The derived class must implemente the sub-class returning the image adequate to the class instance
        public abstract IImageSourceProvider Image { get; }

        // The derived class must implemente this property that identify the type of instance
        public abstract MemberType Type { get; }
        
        // Constructor forcing its initialization
        public EntryBase(string name, IContentProvider description, string preText, string postText)
        {
            Name = name;
            PreText = preText;
            PostText = postText;
            Description = description;
        }
        
        // Name property accessor
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        // Pre-text property accessor
        public string PreText
        {
            get { return _preText; }
            set { _preText = value; }
        }

        // Post-text property accessor
        public string PostText
        {
            get { return _postText; }
            set { _postText = value; }
        }

        // Description property accessor
        public IContentProvider Description
        {
            get { return _description; }
            set { _description = value; }
        }

        /// <summary>
        /// Loads the bitmap from a pack URI; a bad path or missing resource throws here.
        /// </summary>
        protected static IImageSourceProvider GetImage(string uri)
        {
            DirectImageSourceProvider provider = null;
            provider = new DirectImageSourceProvider(new BitmapImage(new Uri(uri)));
            return provider;

        }
    }

    // A calculation defined by user
    internal class CalculationEntry : EntryBase
    {
        /// <summary>
        /// Static, so the icon is loaded once and shared by every calculation entry.
        /// </summary>
        private static IImageSourceProvider _image;

        public CalculationEntry(string name, IContentProvider description, string preText, string postText)
            : base(name, description, preText, postText)
        {
        }

        public override MemberType Type
        {
            get { return MemberType.Calculation; }
        }

        public override IImageSourceProvider Image
        {
            get
            {
                // Lazy load without a lock; concurrent first access at worst loads the image
                // twice.
                if (_image == null)
                    _image = GetImage("pack://application:,,,/Prism.Applications.Desktop.Common;component/Resources/images/DataFormatting/calculator_arrow_16.png");
                return _image;
            }
        }
    }
    // A time dimension
    internal class TimeDimensionEntry : EntryBase
    {
        /// <summary>
        /// Shared across all time-dimension entries; the icon comes from the LanveRel.Abacus.UI
        /// assembly, which must be loadable.
        /// </summary>
        private static IImageSourceProvider _image;

        public TimeDimensionEntry(string name, IContentProvider description, string preText, string postText)
            : base(name, description, preText, postText)
        {
        }

        public override MemberType Type
        {
            get { return MemberType.TimeDimension; }
        }

        public override IImageSourceProvider Image
        {
            get
            {
                if (_image == null)
                    _image = GetImage("pack://application:,,,/LanveRel.Abacus.UI;component/Resources/Images/columnDateTime.png");
                return _image;
        }
    }
    }

    // A numeric dimension
    internal class NumericDimensionEntry : EntryBase
    {
        /// <summary>
        /// Shared across all numeric-dimension entries and loaded on first use.
        /// </summary>
        private static IImageSourceProvider _image;

        public NumericDimensionEntry(string name, IContentProvider description, string preText, string postText)
            : base(name, description, preText, postText)
        {
        }

        public override MemberType Type
        {
            get { return MemberType.NumericDimension; }
        }

        public override IImageSourceProvider Image
        {
            get
            {
                if (_image == null)
                    _image = GetImage("pack://application:,,,/LanveRel.Abacus.UI;component/Resources/Images/columnDouble.png");
                return _image;
            }
        }
    }
    // A text dimension
    internal class TextDimensionEntry : EntryBase
    {
        /// <summary>
        /// Shared across all text-dimension entries and loaded on first use.
        /// </summary>
        private static IImageSourceProvider _image;

        public TextDimensionEntry(string name, IContentProvider description, string preText, string postText)
            : base(name, description, preText, postText)
        {
        }

        public override MemberType Type
        {
            get { return MemberType.TextDimension; }
        }

        public override IImageSourceProvider Image
        {
            get
            {
                if (_image == null)
                    _image = GetImage("pack://application:,,,/LanveRel.Abacus.UI;component/Resources/Images/columnText.png");
                return _image;
            }
        }
    }
}
