// Stand-in for Prodige.Drawing: Canvas, the WinForms control that shows a Picture and turns mouse
// input into the input events of the picture's elements.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Prodige.Drawing
{
    public class Canvas : Control
    {
        private Picture _picture;
        private Size _padding = Size.Empty;
        private bool _autoSize;
        private readonly List<Element> _hovered = new List<Element>();
        private List<Element> _pressed = new List<Element>();

        public Canvas()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw
                | ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor, true);
        }

        /// <summary>The picture shown; with AutoSizePicture it is sized to the client area less the padding.</summary>
        [DefaultValue(null)]
        public Picture Picture
        {
            get { return _picture; }
            set
            {
                if (_picture == value) return;
                if (_picture != null && _picture._canvas == this) _picture._canvas = null;
                ClearHover();
                _picture = value;
                if (_picture != null) _picture._canvas = this;
                FitPicture();
                Invalidate();
            }
        }

        /// <summary>Distance of the picture from the control's left and top (and right and bottom when auto-sized).</summary>
        public Size PicturePadding
        {
            get { return _padding; }
            set { _padding = value; FitPicture(); Invalidate(); }
        }

        public bool AutoSizePicture
        {
            get { return _autoSize; }
            set { _autoSize = value; FitPicture(); Invalidate(); }
        }

        private void FitPicture()
        {
            if (_autoSize && _picture != null)
            {
                Size s = ClientSize - new Size(2 * _padding.Width, 2 * _padding.Height);
                if (s.Width > 0 && s.Height > 0) _picture.Size = new FSize(s);
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            FitPicture();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_picture == null) return;
            e.Graphics.TranslateTransform(_padding.Width, _padding.Height);
            _picture.RenderTo(e.Graphics);
        }

        /// <summary>A client point in the picture's page coordinates.</summary>
        private PointF ToPage(Point client)
        {
            using (Matrix m = _picture.GetViewTransform(false))
                return Element.Map(m, new PointF(client.X - _padding.Width, client.Y - _padding.Height), true);
        }

        /// <summary>The enabled, visible elements under the point: the innermost first, up to the picture.</summary>
        private List<Element> HitChain(PointF page)
        {
            var chain = new List<Element>();
            Element hit;
            if (_picture.HitTest(page, out hit))
                for (Element e = hit; e != null && e != _picture; e = e.Parent)
                    if (e.Enabled) chain.Add(e);
            if (_picture.Enabled) chain.Add(_picture);
            return chain;
        }

        private ElementMouseEventArgs Args(MouseEventArgs e, PointF page, Element target)
        {
            return new ElementMouseEventArgs(e, page, target.PointPageToElement(page));
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_picture == null) return;
            PointF page = ToPage(e.Location);
            List<Element> chain = HitChain(page);
            UpdateHover(chain, e);
            foreach (Element el in chain) el.OnMouseMove(Args(e, page, el));
        }

        private void UpdateHover(List<Element> chain, MouseEventArgs e)
        {
            var args = new InputEventArgs(e.X, e.Y, e.Button);
            foreach (Element el in _hovered.ToArray())
                if (!chain.Contains(el))
                {
                    _hovered.Remove(el);
                    el.OnMouseLeave(args);
                }
            bool entered = false;
            for (int i = chain.Count - 1; i >= 0; i--)
                if (!_hovered.Contains(chain[i]))
                {
                    _hovered.Add(chain[i]);
                    chain[i].OnMouseEnter(args);
                    entered = true;
                }
            if (entered) ResetMouseEventArgs();
        }

        private void ClearHover()
        {
            var args = new InputEventArgs();
            foreach (Element el in _hovered.ToArray()) el.OnMouseLeave(args);
            _hovered.Clear();
            _pressed.Clear();
        }

        protected override void OnMouseHover(EventArgs e)
        {
            base.OnMouseHover(e);
            Point p = PointToClient(MousePosition);
            var args = new InputEventArgs(p.X, p.Y, MouseButtons);
            foreach (Element el in _hovered.ToArray()) el.OnMouseHover(args);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            ClearHover();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (_picture == null) return;
            PointF page = ToPage(e.Location);
            _pressed = HitChain(page);
            foreach (Element el in _pressed) el.OnMouseDown(Args(e, page, el));
        }

        /// <summary>Raises MouseUp on the elements under the pointer, then Click on those that were also pressed.</summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (_picture == null) return;
            PointF page = ToPage(e.Location);
            List<Element> chain = HitChain(page);
            foreach (Element el in chain) el.OnMouseUp(Args(e, page, el));
            var args = new InputEventArgs(e.X, e.Y, e.Button);
            foreach (Element el in chain)
                if (_pressed.Contains(el)) el.OnClick(args);
            _pressed.Clear();
        }
    }
}
