/*
 * Scaling adorner that hosts a new ScaleAdornerContent, stretched over the adorned element, and
 * ignores focus and hit testing.
 */
using System.Windows;
using Prism.Dravovex.Controls;
using Prism.Dravovex.Managers.Content;


namespace Prism.Dravovex.Managers.Scaling
{
    public class ScaleAdorner : ContentAdorner<ScaleAdornerContent>
    {
                
        internal ScaleAdorner(UIElement element) : base(element, new ScaleAdornerContent())
        {
            this.Name = "ScaleAdorner";
            this.Focusable = false;
            this.IsHitTestVisible = false;
            this.ClipToBounds = false;
            
            this.StretchContent = true;
        }
    }
}
