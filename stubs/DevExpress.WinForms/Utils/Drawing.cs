// Stand-in for the DevExpress WinForms controls (v14.1), which cannot be had here; built on Mono's own Windows Forms.
// DevExpress.Utils.Drawing: graphics cache and the small painter model used for custom drawing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace DevExpress.Utils.Drawing
{
    [Flags]
    public enum ObjectState { Normal = 0, Hot = 1, Pressed = 2 }

    /// <summary>Wraps a Graphics and caches the solid brushes drawn with it.</summary>
    public class GraphicsCache : IDisposable
    {
        private readonly Dictionary<Color, SolidBrush> _brushes = new Dictionary<Color, SolidBrush>();

        public GraphicsCache(Graphics graphics)
        {
            Graphics = graphics;
        }

        public Graphics Graphics { get; private set; }

        public Brush GetSolidBrush(Color color)
        {
            SolidBrush b;
            if (!_brushes.TryGetValue(color, out b))
            {
                b = new SolidBrush(color);
                _brushes[color] = b;
            }
            return b;
        }

        public void Dispose()
        {
            foreach (var b in _brushes.Values) b.Dispose();
            _brushes.Clear();
        }
    }

    /// <summary>A graphics context for measuring when no paint event is at hand.</summary>
    public class GraphicsInfo
    {
        private Bitmap _bitmap;

        public Graphics Graphics { get; private set; }

        public void AddGraphics(Graphics graphics)
        {
            if (graphics == null)
            {
                _bitmap = new Bitmap(1, 1);
                graphics = Graphics.FromImage(_bitmap);
            }
            Graphics = graphics;
        }

        public void ReleaseGraphics()
        {
            if (_bitmap != null)
            {
                Graphics.Dispose();
                _bitmap.Dispose();
                _bitmap = null;
            }
            Graphics = null;
        }
    }

    /// <summary>What a painter needs to draw one element: where, in which state, with which cache.</summary>
    public class ObjectInfoArgs
    {
        public Rectangle Bounds { get; set; }
        public GraphicsCache Cache { get; set; }
        public ObjectState State { get; set; }
    }

    public class ObjectPainter
    {
        public virtual void DrawObject(ObjectInfoArgs e)
        {
        }

        internal virtual Size CalcObjectMinBounds(ObjectInfoArgs e)
        {
            return Size.Empty;
        }

        public static void DrawObject(GraphicsCache cache, ObjectPainter painter, ObjectInfoArgs e)
        {
            if (painter == null || e == null) return;
            e.Cache = cache;
            painter.DrawObject(e);
        }
    }

    public class DrawElementInfo
    {
        public DrawElementInfo(ObjectPainter painter, ObjectInfoArgs info)
        {
            ElementPainter = painter;
            ElementInfo = info;
            Visible = true;
        }

        public ObjectPainter ElementPainter { get; private set; }
        public ObjectInfoArgs ElementInfo { get; private set; }
        public bool Visible { get; set; }
    }

    public class DrawElementInfoCollection : IEnumerable
    {
        private readonly List<DrawElementInfo> _items = new List<DrawElementInfo>();

        internal void Add(DrawElementInfo item)
        {
            _items.Add(item);
        }

        /// <summary>Width is the sum of the visible elements' widths, height their maximum.</summary>
        public Size CalcMinSize(Graphics g, ref bool canDrawMore)
        {
            int w = 0, h = 0;
            foreach (var e in _items)
            {
                if (!e.Visible) continue;
                Size s = e.ElementPainter.CalcObjectMinBounds(e.ElementInfo);
                w += s.Width;
                h = Math.Max(h, s.Height);
            }
            return new Size(w, h);
        }

        public IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }
    }

    /// <summary>A column header: bounds, caption and inner glyphs (sort, filter).</summary>
    public class HeaderObjectInfoArgs : ObjectInfoArgs
    {
        private readonly DrawElementInfoCollection _inner = new DrawElementInfoCollection();

        public string Caption { get; set; }
        public Rectangle CaptionRect { get; set; }
        public DrawElementInfoCollection InnerElements { get { return _inner; } }
    }
}
