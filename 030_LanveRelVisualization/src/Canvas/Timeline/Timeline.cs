/*
 * Drives per-element animations for a canvas from a UI timer that the constructor starts at once.
 * Elements and their Animation objects are registered with AddElement and taken out with
 * RemoveElement. On each tick every live element advances its animation, and visible elements get
 * a callback. Elements that also draw themselves are kept in a second list that the canvas paints
 * through the two Draw methods. Dispose, or a tick that finds the host gone, stops the timer and
 * clears every collection; after that, public calls return early because the host is null.
 */
using System;
using System.Collections.Generic;
using Prism.Runtime.Base.Exceptions;
using System.Drawing;
using System.Windows.Forms;
using LanveRel.Visualization.Canvas.Common;
using Prism.Runtime.Common.Timers;

namespace LanveRel.Visualization.Canvas.Timeline
{
    public class Timeline:IDisposable
    {
        /// <summary>
        /// Interval passed to UITimerWorker when the timer is created.
        /// </summary>
        internal const int TimeLineTick = 45;
        /// <summary>
        /// Counts ticks that got through the whole element loop; ticks that end early with no
        /// elements are not counted.
        /// </summary>
        private int _tickcnt;
        private LanveRel.Visualization.Canvas.Canvas _host;
        private List<IAnimated> _currElements;
        private List<ISelfAnimated> _selfRendering;
        /// <summary>
        /// Maps each element to its animation; the value may be null when AddElement was given a
        /// null animation.
        /// </summary>
        private Dictionary<IAnimated, Animation> _animations;
        private UITimerWorker _timeLine;
        internal Timeline(LanveRel.Visualization.Canvas.Canvas host)
        {            
            // The host is required because a null host is how the rest of the class recognises a
            // disposed timeline.
            PrismNullArgumentException.VerifyNotNull(host, "host");
            _host = host;            
            MakeSureTimelineInitialized();
        }
       
        public LanveRel.Visualization.Canvas.Canvas Host
        {
            get { return _host; }
        }
        #region Animation Data Dispose

        private void DisposeAnimations()
        {
            if (_animations == null)
                return;
            foreach (KeyValuePair<IAnimated, Animation> entry in _animations)
            {
                if (entry.Value != null)
                    entry.Value.Dispose();
            }
            _animations = null;
            _selfRendering = null;
        }
        /// <summary>
        /// Calls HandleOnLeaveTimeLine before Dispose so the animation can react while it is still
        /// usable, then drops it from the map and from the self-drawing list; _currElements is not
        /// touched here.
        /// </summary>
        private void DisposeAndRemoveAnimation(IAnimated animated)
        {
            if (_animations == null||animated==null)
                return;
            Animation anim = null;
            _animations.TryGetValue(animated, out anim);
            if (anim != null)
            {
                anim.HandleOnLeaveTimeLine();
                anim.Dispose();                
            }
            _animations.Remove(animated);
            ISelfAnimated selfAnim = animated as ISelfAnimated;
            if (selfAnim != null)
            {
                _selfRendering.Remove(selfAnim);
            }


        }
        #endregion
        #region Initialization
        /// <summary>
        /// Creates only what is missing, so a second call never starts a second timer.
        /// </summary>
        private void MakeSureTimelineInitialized()
        {
            if (_host == null)
            {
                throw new InvalidOperationException("Cannot create timer for disposed Timeline");
            }
            if (_currElements == null)
                _currElements = new List<IAnimated>();
            if (_selfRendering == null)
                _selfRendering = new List<ISelfAnimated>();
            if (_animations == null)
                _animations = new Dictionary<IAnimated, Animation>();
            if (_timeLine != null)
                return;
            _timeLine = new UITimerWorker(TimeLineTick);
            _timeLine.Tick += new EventHandler(Timeline_Tick);
            _timeLine.Start();

        }
        #endregion
        #region Host Invocations Purpose
        private delegate void RemoveElementHandler(IAnimated handler);
        private delegate void AddElementHandler(IAnimated handler,Animation animation);
        #endregion
        #region RemoveElement
        /// <summary>
        /// Removes element from the time line
        /// </summary>
        /// <param name="element"></param>
        public void RemoveElement(IAnimated element)
        {
            if (_host == null ||_currElements==null||_animations==null)
            {
                return;
            }
            if (element == null)
            {                
                return;
            }
            // Marshals onto the host's UI thread so the removal happens on the thread that runs
            // the UI timer ticks.
            if (_host.InvokeRequired)
            {
                _host.Invoke(new RemoveElementHandler(RemoveElement), new object[] { element });
                return;
            }
            
            lock (this)
            {
                _currElements.Remove(element);
                ISelfAnimated selfAnim = element as ISelfAnimated;
                if (selfAnim != null)
                {
                    _selfRendering.Remove(selfAnim);
                }
                DisposeAndRemoveAnimation(element);
               
            }
            
        }
        #endregion
        #region Add Element
        /// <summary>
        /// Adding the same element twice does not duplicate it in either list, but the second call
        /// replaces its animation in the map.
        /// </summary>
        public void AddElement(IAnimated element, Animation animation)
        {
            if (_host == null)
            {
                return;
            }
            if (element == null)
            {
              
                return;
            }
          
            lock (this)
            {
                if (!_currElements.Contains(element))
                {
                    _currElements.Add(element);
                }
                if (element as ISelfAnimated != null)
                {
                    ISelfAnimated selfAnim = element as ISelfAnimated;
                    if (!_selfRendering.Contains(selfAnim))
                    {
                        _selfRendering.Add(selfAnim);
                    }
                }
                // Indexer assignment instead of Add, so re-adding an element overwrites its
                // animation rather than throwing.
                _animations[element] = animation;

            }
        }
        /// <summary>
        /// Reads the map without taking the lock.
        /// </summary>
        public Animation GetAnimation(IAnimated element)
        {
            if (_host == null)
                return null;
            Animation anim = null;
            _animations.TryGetValue(element, out anim);
            return anim;
        }
        #endregion
        #region  Timeline Ticks
        private void Timeline_Tick(object sender, EventArgs e)
        {
            lock (this)
            {
                // The host is null only after Dispose, so a late tick shuts the timer down instead
                // of touching cleared collections.
                if (_host == null || _currElements == null)
                {
                    if (_timeLine != null)
                    {
                        _timeLine.Stop();
                        Dispose();
                    }
                    return;
                }
                if (_currElements == null || _currElements.Count == 0)
                {
                    return;
                }
                // Disposed elements are collected here and removed after the loop, which keeps the
                // index i valid while iterating.
                List<IAnimated> elementsToRemove = new List<IAnimated>();

                // One args object is shared by all elements in this tick, so their invalidation
                // requests add up and the host is invalidated once at the end.
                TimelineArgs eventArgs = new TimelineArgs(_host);
                
                try
                {
                    int i = 0;
                    Animation anim = null;
                    Rectangle viewCanvasWorld = _host.CurrentDisplayRectangleInCanvasWorld;
                    while (i < _currElements.Count)
                    {
                        if (_currElements[i].Disposed)
                        {
                            elementsToRemove.Add(_currElements[i]);
                            i++;
                            continue;
                        }

                        // An element that moved to another canvas loses its animation but stays in
                        // _currElements; on later ticks the map lookup misses and the branch below
                        // runs for it.
                        if (_currElements[i].Canvas != _host)
                        {
                            DisposeAndRemoveAnimation(_currElements[i]);
                            i++;
                            continue;
                        }
                        
                        anim = null;
                        if (!_animations.TryGetValue(_currElements[i], out anim))
                        {
                            DisposeAndRemoveAnimation(_currElements[i]);
                            i++;
                            continue;
                        }
                        // IncreaseTicks returning false marks the animation as finished, and the
                        // element is scheduled for removal. A null animation skips counting and is
                        // still ticked below.
                        if (anim != null && (!anim.IncreaseTicks()))
                        {
                            elementsToRemove.Add(_currElements[i]);
                            i++;
                            continue;

                        }
                        // The first tick that finds the animation inactive calls
                        // HandleOnEnterTimeLine.
                        if (anim != null && (!anim.IsActive))
                        {
                            anim.HandleOnEnterTimeLine();
                        }
                        // The off-screen check comes after IncreaseTicks, so hidden elements still
                        // advance their animation but get no tick callback. For example, an
                        // element whose CanvasWorldRect lies wholly outside the visible rectangle
                        // still counts down its ticks.
                        if (!viewCanvasWorld.IntersectsWith(_currElements[i].CanvasWorldRect))
                        {
                            i++;
                            continue;
                        }
                        eventArgs.CurrAnimation = anim;

                        if (_currElements[i] != null)
                        {
                            _currElements[i].HandleTimelineTick(eventArgs);
                        }
                        i++;
                    }
                   
                    // Only elements that set Invalidate on the shared args cause a repaint,
                    // limited to the region they accumulated.
                    if (eventArgs.Invalidate && _host != null)
                    {
                        _host.Invalidate(eventArgs.InvalidationRegion);
                    }
                }
                finally
                {
                    // Disposed in finally so the args are released even when an element's tick
                    // handler throws.
                    if (eventArgs != null)
                        eventArgs.Dispose();
                }
                // Finished or disposed elements leave both the animation map and the element list.
                for (int i = 0; i < elementsToRemove.Count; i++)
                {
                    DisposeAndRemoveAnimation(elementsToRemove[i]);
                    _currElements.Remove(elementsToRemove[i]);
                }
                _tickcnt++;
           
            }
        }
        #endregion
        #region Drawing
        /// <summary>
        /// Draws only self-animated elements positioned in canvas-world coordinates; the
        /// control-world counterpart below draws the rest, so each element is drawn by exactly one
        /// of the two.
        /// </summary>
        internal void DrawSelfAnimatedInCanvasWorld(ExtendedGraphics eg)
        {
            if (_selfRendering == null || _selfRendering.Count == 0)
                return;
            for (int i = 0; i < _selfRendering.Count; i++)
            {
                if (_selfRendering[i].IsCanvasWorld)
                    _selfRendering[i].Draw(eg);
            }
        }
        internal void DrawSelfAnimatedInControlWorld(ExtendedGraphics eg)
        {
            if (_selfRendering == null || _selfRendering.Count == 0)
                return;
            for (int i = 0; i < _selfRendering.Count; i++)
            {
                if (!_selfRendering[i].IsCanvasWorld)
                    _selfRendering[i].Draw(eg);
            }
        }
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // A null host marks an earlier Dispose, so repeated calls do nothing.
            if (_host == null)
                return;
            if (_timeLine != null)
            {
                _timeLine.Stop();
                // Unhooking the handler stops a tick that is already queued from reaching a
                // cleared timeline through this subscription.
                _timeLine.Tick -= Timeline_Tick;
            }
            DisposeAnimations();
            _host = null;
            _timeLine = null;
            _selfRendering = null;
            _animations = null;
            _currElements = null;
        }

        #endregion
    }
}
