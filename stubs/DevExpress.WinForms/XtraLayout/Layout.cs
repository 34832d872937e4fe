// Stand-in for the DevExpress WinForms controls (v14.1), which cannot be had here; built on Mono's own Windows Forms.
// DevExpress.XtraLayout: a layout control that places its items' controls by the items' Location/Size,
// stretching the parts that can grow to fill the control, with draggable splitters and XML save/restore.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using DevExpress.Utils;
using DevExpress.XtraLayout.Utils;

namespace DevExpress.XtraLayout.Utils
{
    public enum InsertType { Left, Right, Top, Bottom }

    public struct Padding
    {
        public Padding(int left, int right, int top, int bottom)
            : this()
        {
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;
        }

        public int Left { get; set; }
        public int Right { get; set; }
        public int Top { get; set; }
        public int Bottom { get; set; }
    }
}

namespace DevExpress.XtraLayout
{
    public enum SizeConstraintsType { Default, SupportHorzAlignment, Custom }

    /// <summary>
    /// An item of a layout group. Location and Size are in the parent group's design space; the
    /// layout control maps that space onto the group's actual area.
    /// </summary>
    public abstract class BaseLayoutItem : ISupportInitialize
    {
        private string _text;

        protected BaseLayoutItem()
        {
            TextVisible = true;
        }

        public string Name { get; set; }
        public string CustomizationFormText { get; set; }
        public Point Location { get; set; }
        public Size Size { get; set; }
        public Size TextSize { get; set; }
        public bool TextVisible { get; set; }

        public string Text
        {
            get { return _text; }
            set { _text = value; Owner?.Relayout(); }
        }

        internal LayoutControlGroup Parent { get; set; }
        internal LayoutControl OwnerControl { get; set; }
        internal Rectangle Bounds { get; set; }

        internal LayoutControl Owner
        {
            get
            {
                BaseLayoutItem i = this;
                while (i.Parent != null) i = i.Parent;
                return i.OwnerControl;
            }
        }

        /// <summary>Puts this item next to baseItem, taking half of baseItem's place.</summary>
        public void Move(BaseLayoutItem baseItem, InsertType insertType)
        {
            if (baseItem == null || baseItem == this || baseItem.Parent == null) return;
            var owner = Owner ?? baseItem.Owner;
            if (Parent != null) Parent.Items.Remove(this);
            Rectangle r = new Rectangle(baseItem.Location, baseItem.Size);
            Rectangle mine, rest;
            switch (insertType)
            {
                case InsertType.Left:
                    mine = new Rectangle(r.X, r.Y, r.Width / 2, r.Height);
                    rest = new Rectangle(mine.Right, r.Y, r.Width - mine.Width, r.Height);
                    break;
                case InsertType.Right:
                    rest = new Rectangle(r.X, r.Y, r.Width - r.Width / 2, r.Height);
                    mine = new Rectangle(rest.Right, r.Y, r.Width / 2, r.Height);
                    break;
                case InsertType.Top:
                    mine = new Rectangle(r.X, r.Y, r.Width, r.Height / 2);
                    rest = new Rectangle(r.X, mine.Bottom, r.Width, r.Height - mine.Height);
                    break;
                default:
                    rest = new Rectangle(r.X, r.Y, r.Width, r.Height - r.Height / 2);
                    mine = new Rectangle(r.X, rest.Bottom, r.Width, r.Height / 2);
                    break;
            }
            baseItem.Location = rest.Location;
            baseItem.Size = rest.Size;
            Location = mine.Location;
            Size = mine.Size;
            baseItem.Parent.Items.Add(this);
            if (owner != null) owner.Relayout();
        }

        /// <summary>Brings an item back from the customization list next to baseItem.</summary>
        public void RestoreFromCustomization(BaseLayoutItem baseItem, InsertType insertType)
        {
            Move(baseItem, insertType);
        }

        /// <summary>Brings an item back from the customization list at the bottom of the root group.</summary>
        public void RestoreFromCustomization()
        {
            if (Parent != null || OwnerControl != null) return;
            var owner = LayoutControl.LastOwnerOf(this);
            if (owner == null || owner.Root == null) return;
            Rectangle all = owner.Root.DesignExtent();
            Location = new Point(0, all.Bottom);
            if (Size.IsEmpty) Size = new Size(Math.Max(all.Width, 100), 100);
            owner.Root.Items.Add(this);
            owner.Relayout();
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            Owner?.Relayout();
        }

        internal virtual bool IsFixedX { get { return false; } }
        internal virtual bool IsFixedY { get { return false; } }
    }

    public class LayoutControlItem : BaseLayoutItem
    {
        private Control _control;

        public LayoutControlItem()
        {
            TextToControlDistance = 5;
        }

        public Control Control
        {
            get { return _control; }
            set { _control = value; Owner?.Relayout(); }
        }

        /// <summary>
        /// MinSize and SizeConstraintsType are only stored in this stub. Layout never reads them,
        /// so an item can be mapped smaller than MinSize. DevExpress, by contrast, uses them to
        /// constrain the item's size.
        /// </summary>
        public Size MinSize { get; set; }
        public SizeConstraintsType SizeConstraintsType { get; set; }
        /// <summary>
        /// Only Top is told apart here. Every other TextLocation, Bottom and Right included, puts
        /// the text to the left of the control, unlike DevExpress, which places the text on the
        /// named side.
        /// </summary>
        public Locations TextLocation { get; set; }
        public int TextToControlDistance { get; set; }

        internal bool ShowsText { get { return TextVisible && !string.IsNullOrEmpty(Text); } }

        internal override bool IsFixedX { get { return _control is ButtonBase; } }
        internal override bool IsFixedY { get { return Size.Height > 0 && Size.Height <= 40; } }
    }

    public class EmptySpaceItem : BaseLayoutItem
    {
        public EmptySpaceItem()
        {
            TextVisible = false;
        }

        internal override bool IsFixedY { get { return Size.Height > 0 && Size.Height <= 40; } }
    }

    /// <summary>A bar between items; dragging it moves the edge between its neighbours.</summary>
    public class SplitterItem : BaseLayoutItem
    {
        public SplitterItem()
        {
            TextVisible = false;
        }

        /// <summary>
        /// Stored but never read in this stub: no hot-track highlight is drawn when the pointer is
        /// over a splitter, and only a splitter being dragged is filled. In DevExpress, this
        /// setting turns that highlight on.
        /// </summary>
        public bool AllowHotTrack { get; set; }

        internal bool IsVertical { get { return Size.Width <= Size.Height; } }

        internal override bool IsFixedX { get { return IsVertical; } }
        internal override bool IsFixedY { get { return !IsVertical; } }
    }

    public class LayoutGroupItemCollection : IEnumerable
    {
        private readonly LayoutControlGroup _owner;
        private readonly List<BaseLayoutItem> _items = new List<BaseLayoutItem>();

        internal LayoutGroupItemCollection(LayoutControlGroup owner)
        {
            _owner = owner;
        }

        public int Count { get { return _items.Count; } }

        public BaseLayoutItem this[int index] { get { return _items[index]; } }

        public void Add(BaseLayoutItem item)
        {
            if (item.Parent != null) item.Parent.Items.Remove(item);
            item.Parent = _owner;
            _items.Add(item);
            _owner.Owner?.Relayout();
        }

        public void AddRange(BaseLayoutItem[] items)
        {
            foreach (var i in items) Add(i);
        }

        public void Remove(BaseLayoutItem item)
        {
            if (_items.Remove(item))
            {
                var owner = _owner.Owner;
                item.Parent = null;
                if (owner != null) owner.Forget(item);
            }
        }

        internal List<BaseLayoutItem> List { get { return _items; } }

        public IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }
    }

    public class LayoutControlGroup : BaseLayoutItem
    {
        private readonly LayoutGroupItemCollection _items;

        public LayoutControlGroup()
        {
            _items = new LayoutGroupItemCollection(this);
            GroupBordersVisible = true;
        }

        public LayoutGroupItemCollection Items { get { return _items; } }

        /// <summary>
        /// Stored only. ClientRect applies just Padding when borders are hidden, whereas in
        /// DevExpress this setting decides whether indents are kept around the items of a group
        /// without borders.
        /// </summary>
        public DefaultBoolean EnableIndentsWithoutBorders { get; set; }
        public bool GroupBordersVisible { get; set; }
        public Utils.Padding Padding { get; set; }

        internal float FactorX { get; set; }
        internal float FactorY { get; set; }

        /// <summary>Adds item to this group next to baseItem.</summary>
        public void AddItem(BaseLayoutItem item, BaseLayoutItem baseItem, InsertType insertType)
        {
            item.Move(baseItem, insertType);
        }

        internal bool ShowsBorder { get { return GroupBordersVisible; } }

        /// <summary>Area of the group left for its items.</summary>
        internal Rectangle ClientRect(Rectangle r, Font font)
        {
            var p = Padding;
            if (!ShowsBorder) return new Rectangle(r.X + p.Left, r.Y + p.Top, Math.Max(0, r.Width - p.Left - p.Right), Math.Max(0, r.Height - p.Top - p.Bottom));
            int caption = TextVisible ? font.Height + 6 : 2;
            return new Rectangle(r.X + p.Left + 3, r.Y + caption + p.Top, Math.Max(0, r.Width - p.Left - p.Right - 6), Math.Max(0, r.Height - caption - p.Top - p.Bottom - 3));
        }

        internal Rectangle DesignExtent()
        {
            int w = 0, h = 0;
            foreach (var i in _items.List)
            {
                w = Math.Max(w, i.Location.X + i.Size.Width);
                h = Math.Max(h, i.Location.Y + i.Size.Height);
            }
            return new Rectangle(0, 0, w, h);
        }

        internal IEnumerable<BaseLayoutItem> AllItems()
        {
            foreach (var i in _items.List)
            {
                yield return i;
                var g = i as LayoutControlGroup;
                if (g != null) foreach (var c in g.AllItems()) yield return c;
            }
        }
    }

    /// <summary>
    /// Places the controls of its items. Inside each group, items are mapped from their design
    /// Location/Size: thin parts (splitters, one-line rows, buttons) keep their size and the rest
    /// share the remaining space in proportion. Items without any Size are stacked top to bottom.
    /// </summary>
    public class LayoutControl : Control, ISupportInitialize
    {
        private static readonly List<WeakReference> _controls = new List<WeakReference>();
        private readonly HashSet<BaseLayoutItem> _known = new HashSet<BaseLayoutItem>();
        private LayoutControlGroup _root;
        private int _updateCount;
        private SplitterItem _dragSplitter;
        private Point _dragStart;

        public LayoutControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            lock (_controls) _controls.Add(new WeakReference(this));
        }

        public LayoutControlGroup Root
        {
            get { return _root; }
            set
            {
                if (_root != null) _root.OwnerControl = null;
                _root = value;
                if (_root != null) _root.OwnerControl = this;
                Relayout();
            }
        }

        /// <summary>
        /// Only stored. This stub shows no customization menu on right-click whatever the value,
        /// unlike DevExpress, where true lets the user open that menu.
        /// </summary>
        public bool AllowCustomizationMenu { get; set; }

        public string LayoutVersion { get; set; }

        public event LayoutUpgradeEventHandler LayoutUpgrade;

        public void BeginUpdate()
        {
            _updateCount++;
        }

        public void EndUpdate()
        {
            if (_updateCount > 0) _updateCount--;
            Relayout();
        }

        public void BeginInit()
        {
            BeginUpdate();
        }

        public void EndInit()
        {
            EndUpdate();
        }

        internal static LayoutControl LastOwnerOf(BaseLayoutItem item)
        {
            lock (_controls)
            {
                foreach (var w in _controls)
                {
                    var lc = w.Target as LayoutControl;
                    if (lc != null && lc._known.Contains(item)) return lc;
                }
            }
            return null;
        }

        internal void Forget(BaseLayoutItem item)
        {
            Relayout();
        }

        internal void Relayout()
        {
            if (_updateCount > 0 || IsDisposed) return;
            PerformLayout();
            Invalidate();
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            if (_updateCount > 0 || _root == null) return;
            var placed = new HashSet<BaseLayoutItem>();
            LayoutItem(_root, ClientRectangle, placed);
            foreach (var lci in _known.OfType<LayoutControlItem>())
                if (lci.Control != null && !placed.Contains(lci))
                    lci.Control.Visible = false;
        }

        private void LayoutItem(BaseLayoutItem item, Rectangle r, HashSet<BaseLayoutItem> placed)
        {
            item.Bounds = r;
            _known.Add(item);
            placed.Add(item);
            var lci = item as LayoutControlItem;
            var group = item as LayoutControlGroup;
            if (group != null)
            {
                LayoutGroup(group, group.ClientRect(r, Font), placed);
                return;
            }
            if (lci == null || lci.Control == null) return;
            Rectangle c = Rectangle.Inflate(r, -2, -2);
            if (lci.ShowsText)
            {
                Size ts = lci.TextSize.Width > 0 ? lci.TextSize : TextRenderer.MeasureText(lci.Text, Font);
                if (lci.TextLocation == Locations.Top)
                    c = new Rectangle(c.X, c.Y + ts.Height + 2, c.Width, c.Height - ts.Height - 2);
                else
                    c = new Rectangle(c.X + ts.Width + lci.TextToControlDistance, c.Y, c.Width - ts.Width - lci.TextToControlDistance, c.Height);
            }
            if (lci.Control.Parent != this) Controls.Add(lci.Control);
            lci.Control.Dock = DockStyle.None;
            lci.Control.Bounds = new Rectangle(c.X, c.Y, Math.Max(0, c.Width), Math.Max(0, c.Height));
            lci.Control.Visible = true;
        }

        private void LayoutGroup(LayoutControlGroup g, Rectangle client, HashSet<BaseLayoutItem> placed)
        {
            var items = g.Items.List;
            if (items.Count == 0) return;
            if (items.All(i => i.Size.IsEmpty))
            {
                int h = client.Height / items.Count;
                for (int k = 0; k < items.Count; k++)
                    LayoutItem(items[k], new Rectangle(client.X, client.Y + k * h, client.Width, h), placed);
                return;
            }
            float fx, fy;
            var mapX = BuildAxis(items, i => i.Location.X, i => i.Size.Width, i => i.IsFixedX, client.X, client.Width, out fx);
            var mapY = BuildAxis(items, i => i.Location.Y, i => i.Size.Height, i => i.IsFixedY, client.Y, client.Height, out fy);
            g.FactorX = fx;
            g.FactorY = fy;
            foreach (var i in items)
            {
                int x1 = mapX(i.Location.X), x2 = mapX(i.Location.X + i.Size.Width);
                int y1 = mapY(i.Location.Y), y2 = mapY(i.Location.Y + i.Size.Height);
                LayoutItem(i, new Rectangle(x1, y1, x2 - x1, y2 - y1), placed);
            }
        }

        /// <summary>
        /// Maps design coordinates of one axis to pixels: intervals covered by a fixed item keep
        /// their length, the others are scaled to take the remaining space.
        /// </summary>
        private static Func<int, int> BuildAxis(List<BaseLayoutItem> items, Func<BaseLayoutItem, int> start, Func<BaseLayoutItem, int> length,
            Func<BaseLayoutItem, bool> isFixed, int origin, int actual, out float factor)
        {
            var edges = new SortedSet<int> { 0 };
            foreach (var i in items)
            {
                edges.Add(start(i));
                edges.Add(start(i) + length(i));
            }
            var e = edges.ToArray();
            var fixedInterval = new bool[Math.Max(0, e.Length - 1)];
            int fixedTotal = 0, stretchTotal = 0;
            for (int k = 0; k < e.Length - 1; k++)
            {
                int a = e[k], b = e[k + 1];
                fixedInterval[k] = items.Any(i => isFixed(i) && start(i) <= a && start(i) + length(i) >= b);
                if (fixedInterval[k]) fixedTotal += b - a;
                else stretchTotal += b - a;
            }
            float f = stretchTotal > 0 ? Math.Max(0, actual - fixedTotal) / (float)stretchTotal : 1f;
            factor = f;
            return v =>
            {
                float pos = 0;
                for (int k = 0; k < e.Length - 1 && e[k] < v; k++)
                {
                    int len = Math.Min(v, e[k + 1]) - e[k];
                    pos += fixedInterval[k] ? len : len * f;
                }
                return origin + (int)Math.Round(pos);
            };
        }

        /// <summary>Form auto-scaling scales the items' design sizes along with the controls.</summary>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
            if (_root == null || (factor.Width == 1f && factor.Height == 1f)) return;
            Func<int, float, int> s = (v, f) => (int)Math.Round(v * f);
            foreach (var i in new BaseLayoutItem[] { _root }.Concat(_root.AllItems()))
            {
                i.Location = new Point(s(i.Location.X, factor.Width), s(i.Location.Y, factor.Height));
                i.Size = new Size(s(i.Size.Width, factor.Width), s(i.Size.Height, factor.Height));
                i.TextSize = new Size(s(i.TextSize.Width, factor.Width), s(i.TextSize.Height, factor.Height));
            }
            Relayout();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_root == null) return;
            PaintItem(e.Graphics, _root, _root);
        }

        private void PaintItem(Graphics g, BaseLayoutItem item, LayoutControlGroup root)
        {
            var group = item as LayoutControlGroup;
            if (group != null)
            {
                if (group.ShowsBorder && item != root || group.ShowsBorder && item == root && group.TextVisible)
                {
                    Rectangle r = group.Bounds;
                    ControlPaint.DrawBorder(g, r, SystemColors.ControlDark, ButtonBorderStyle.Solid);
                    if (group.TextVisible)
                    {
                        var cap = new Rectangle(r.X + 1, r.Y + 1, r.Width - 2, Font.Height + 4);
                        g.FillRectangle(SystemBrushes.ControlLight, cap);
                        TextRenderer.DrawText(g, group.Text ?? "", Font, new Rectangle(cap.X + 4, cap.Y, cap.Width - 4, cap.Height), ForeColor,
                            TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
                    }
                }
                foreach (var child in group.Items.List) PaintItem(g, child, root);
                return;
            }
            var lci = item as LayoutControlItem;
            if (lci != null && lci.ShowsText && lci.Control != null)
            {
                Rectangle r = Rectangle.Inflate(lci.Bounds, -2, -2);
                Rectangle t = lci.TextLocation == Locations.Top
                    ? new Rectangle(r.X, r.Y, r.Width, Font.Height + 2)
                    : new Rectangle(r.X, r.Y, lci.Control.Left - r.X, Math.Min(r.Height, Math.Max(lci.Control.Height, Font.Height + 2)));
                TextRenderer.DrawText(g, lci.Text, Font, t, ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            }
            var sp = item as SplitterItem;
            if (sp != null && sp == _dragSplitter)
                g.FillRectangle(SystemBrushes.ControlDark, sp.Bounds);
        }

        private SplitterItem SplitterAt(Point p)
        {
            if (_root == null) return null;
            foreach (var i in _root.AllItems())
            {
                var sp = i as SplitterItem;
                if (sp != null && Rectangle.Inflate(sp.Bounds, 1, 1).Contains(p)) return sp;
            }
            return null;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left) return;
            _dragSplitter = SplitterAt(e.Location);
            _dragStart = e.Location;
            if (_dragSplitter != null) Capture = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            var sp = _dragSplitter ?? SplitterAt(e.Location);
            Cursor = sp == null ? Cursors.Default : sp.IsVertical ? Cursors.VSplit : Cursors.HSplit;
        }

        /// <summary>Moves the edge under the splitter: items ending at it grow, items starting after it shrink.</summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            var sp = _dragSplitter;
            _dragSplitter = null;
            Capture = false;
            if (sp == null || sp.Parent == null) return;
            var g = sp.Parent;
            bool vertical = sp.IsVertical;
            float f = vertical ? g.FactorX : g.FactorY;
            int pixels = vertical ? e.X - _dragStart.X : e.Y - _dragStart.Y;
            if (f <= 0 || pixels == 0)
            {
                Invalidate();
                return;
            }
            int d = (int)Math.Round(pixels / f);
            int s1 = vertical ? sp.Location.X : sp.Location.Y;
            int s2 = s1 + (vertical ? sp.Size.Width : sp.Size.Height);
            foreach (var i in g.Items.List)
            {
                if (i == sp) continue;
                int a = vertical ? i.Location.X : i.Location.Y;
                int len = vertical ? i.Size.Width : i.Size.Height;
                if (a + len == s1) d = Math.Max(d, -(len - 20));
                if (a == s2) d = Math.Min(d, len - 20);
            }
            foreach (var i in g.Items.List)
            {
                if (i == sp) continue;
                int a = vertical ? i.Location.X : i.Location.Y;
                int len = vertical ? i.Size.Width : i.Size.Height;
                if (a + len == s1) Resize(i, vertical, a, len + d);
                else if (a == s2) Resize(i, vertical, a + d, len - d);
            }
            Resize(sp, vertical, s1 + d, s2 - s1);
            Relayout();
        }

        private static void Resize(BaseLayoutItem i, bool horizontalAxis, int start, int length)
        {
            if (horizontalAxis)
            {
                i.Location = new Point(start, i.Location.Y);
                i.Size = new Size(length, i.Size.Height);
            }
            else
            {
                i.Location = new Point(i.Location.X, start);
                i.Size = new Size(i.Size.Width, length);
            }
        }

        /// <summary>Writes the layout version and every named item's group, place and size.</summary>
        public void SaveLayoutToXml(string xmlFile)
        {
            // Only named items below the root are written, each with just its parent's name,
            // location and size. DevExpress serializes many more of each item's properties.
            var items = new XElement("property", new XAttribute("name", "Items"));
            if (_root != null)
                foreach (var i in _root.AllItems().Where(i => !string.IsNullOrEmpty(i.Name)))
                    items.Add(new XElement("property", new XAttribute("name", i.Name),
                        new XAttribute("parent", i.Parent == null ? "" : i.Parent.Name ?? ""),
                        new XAttribute("x", i.Location.X), new XAttribute("y", i.Location.Y),
                        new XAttribute("width", i.Size.Width), new XAttribute("height", i.Size.Height)));
            new XDocument(new XElement("XtraSerializer", new XAttribute("version", "1.0"), new XAttribute("application", "LayoutControl"),
                new XElement("property", new XAttribute("name", "#LayoutVersion"), LayoutVersion ?? ""),
                items)).Save(xmlFile);
        }

        /// <summary>Applies a saved layout, then raises LayoutUpgrade when it was saved under another version.</summary>
        public void RestoreLayoutFromXml(string xmlFile)
        {
            var doc = XDocument.Load(xmlFile);
            var props = doc.Root.Elements("property").ToList();
            var version = props.Where(p => (string)p.Attribute("name") == "#LayoutVersion").Select(p => p.Value).FirstOrDefault() ?? "";
            var itemsEl = props.FirstOrDefault(p => (string)p.Attribute("name") == "Items");
            if (_root != null && itemsEl != null)
            {
                BeginUpdate();
                try
                {
                    var byName = new Dictionary<string, BaseLayoutItem>();
                    byName[_root.Name ?? ""] = _root;
                    foreach (var i in _root.AllItems().Where(i => !string.IsNullOrEmpty(i.Name))) byName[i.Name] = i;
                    foreach (var el in itemsEl.Elements("property"))
                    {
                        BaseLayoutItem item;
                        if (!byName.TryGetValue((string)el.Attribute("name") ?? "", out item)) continue;
                        BaseLayoutItem parent;
                        if (byName.TryGetValue((string)el.Attribute("parent") ?? "", out parent) && parent is LayoutControlGroup && parent != item && item.Parent != parent)
                            ((LayoutControlGroup)parent).Items.Add(item);
                        item.Location = new Point(Int(el, "x"), Int(el, "y"));
                        item.Size = new Size(Int(el, "width"), Int(el, "height"));
                    }
                }
                finally
                {
                    EndUpdate();
                }
            }
            if (version != (LayoutVersion ?? "") && LayoutUpgrade != null)
                LayoutUpgrade(this, new LayoutUpgradeEventArgs(version));
        }

        private static int Int(XElement el, string name)
        {
            int v;
            int.TryParse((string)el.Attribute(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out v);
            return v;
        }

        protected override void Dispose(bool disposing)
        {
            lock (_controls) _controls.RemoveAll(w => !w.IsAlive || w.Target == this);
            base.Dispose(disposing);
        }
    }
}
