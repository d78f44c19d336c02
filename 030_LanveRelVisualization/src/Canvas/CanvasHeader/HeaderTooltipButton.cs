/*
 * A header button that, on mouse enter, asks the element for tooltip content through its
 * "HeaderButton_Tooltip_Execute" method. It shows the returned TooltipData and highlights any
 * elements the handler named, then hides the tooltip and clears the highlight on leave.
 */
using System.Collections.Generic;
using LanveRel.Visualization.Canvas.Common;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.Common.Controls;
using LanveRel.Visualization.Canvas.Interfaces;
using Prism.Runtime.Base.Exceptions;
using System.Xml.Serialization;


namespace LanveRel.Visualization.Canvas.CanvasHeader
{
    public class HeaderTooltipButton : HeaderButtonBase
    {

        #region FIELDS & PROPERTIES


        public const string _Key = "HeaderButton_Tooltip";

        /// <summary>
        /// Arguments from the last hover; kept so leave knows whether a highlight must be cleared,
        /// and reset on each SetElement.
        /// </summary>
        private TooltipButtonArgs _lastArgs = null ;

        #endregion

        public HeaderTooltipButton(Canvas owner)
            : base(owner , _Key)
        {
            _image = ResourceExtractor.GetImage("CanvasHeaderButtons.tooltip.png");
            // The default arrow cursor replaces the base hand cursor.
            _cursor = System.Windows.Forms.Cursors.Default;
        }

        protected internal override void SetElement(ICanvasHeaderOwner element)
        {
            this._lastArgs = null;
            base.SetElement(element);
        }
        /// <summary>
        /// Hides whatever tooltip is current, not only its own, and clears highlighting only when
        /// the last hover added some.
        /// </summary>
        protected internal override void TriggerMouseLeave()
        {
            base.TriggerMouseLeave();
            _owner.HideTooltip();
            if (_lastArgs != null && _lastArgs.HasElementsToHighlight)
            {
                _owner.Highlight.Clear();
                _owner.Invalidate();
            }
        }

        /// <summary>
        /// The handler fills Result and ElementsToHighlight; when Result is not TooltipData nothing
        /// is shown or highlighted. Highlights are added between BeginUpdate and EndUpdate.
        /// </summary>
        protected internal override void TriggerMouseEnter()
        {
            base.TriggerMouseEnter();

            _lastArgs = new TooltipButtonArgs(this );
            this.ExecuteButton(_lastArgs);

            if (_lastArgs.Result is TooltipData == false)  return;
            

            int delayedShowInterval = 0;
            TooltipData tooltip = _lastArgs.Result as TooltipData ;
            this.PrepareTooltip(tooltip, out delayedShowInterval);
            _owner.ShowTooltipDelayed(tooltip, delayedShowInterval);

            if (_lastArgs.HasElementsToHighlight)
            {
                _owner.Highlight.BeginUpdate(true );
                for (int i = 0; i < _lastArgs.ElementsToHighlight.Count ; i++)
                {
                    _owner.Highlight.Add(_lastArgs.ElementsToHighlight[i] );
                }
                _owner.Highlight.EndUpdate();
            }
        }

        

    }

    public class TooltipButtonArgs : ButtonExeArgs
    {

        private List<string> _elementsToHighlight = null ;

        public TooltipButtonArgs(HeaderButtonBase button) : base(button) { }

        /// <summary>
        /// Reads the field directly, so checking it never creates the list.
        /// </summary>
        public bool HasElementsToHighlight { get { return _elementsToHighlight != null && _elementsToHighlight.Count > 0; } }

        /// <summary>
        /// Created on first access, so handlers can add names without a null check.
        /// </summary>
        public List<string> ElementsToHighlight
        {
            get
            {
                if (_elementsToHighlight == null) { _elementsToHighlight = new List<string>(); }
                return _elementsToHighlight; 
            }

        }
    }
}
