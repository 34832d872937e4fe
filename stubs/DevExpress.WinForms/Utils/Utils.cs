// Stand-in for the DevExpress WinForms controls (v14.1), which cannot be had here; built on Mono's own Windows Forms.
// DevExpress.Utils: appearances, image collections and small helper types used by the program.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;

namespace DevExpress.Utils
{
    /// <summary>
    /// Declares appearance, image-collection and mouse-event types with only some of their
    /// DevExpress members; HorzAlignment here has no Center or Far value and Locations has no Right
    /// or Bottom, which DevExpress has.
    /// </summary>
    public enum DefaultBoolean { True, False, Default }

    public enum Locations { Default, Top, Left }

    public enum HorzAlignment { Default, Near }

    public class TextOptions
    {
        public HorzAlignment HAlignment { get; set; }
    }

    public class AppearanceOptions
    {
        public bool UseFont { get; set; }
    }

    /// <summary>Colours and font used to paint an element; null/empty values fall back to the owner's.</summary>
    public class AppearanceObject
    {
        private readonly AppearanceOptions _options = new AppearanceOptions();
        private readonly TextOptions _textOptions = new TextOptions();
        private Font _font;

        internal event EventHandler Changed;

        public Color BackColor { get; set; }
        public Color ForeColor { get; set; }

        public Font Font
        {
            get { return _font ?? Control.DefaultFont; }
            set
            {
                _font = value;
                _options.UseFont = value != null;
                if (Changed != null) Changed(this, EventArgs.Empty);
            }
        }

        internal bool HasFont { get { return _font != null; } }

        public AppearanceOptions Options { get { return _options; } }
        public TextOptions TextOptions { get { return _textOptions; } }

        public void DrawBackground(GraphicsCache cache, Rectangle bounds)
        {
            Color c = BackColor.IsEmpty ? SystemColors.Window : BackColor;
            cache.Graphics.FillRectangle(cache.GetSolidBrush(c), bounds);
        }

        public void DrawString(GraphicsCache cache, string text, Rectangle bounds)
        {
            TextFormatFlags flags = TextFormatFlags.WordBreak | TextFormatFlags.EndEllipsis;
            Color c = ForeColor.IsEmpty ? SystemColors.ControlText : ForeColor;
            TextRenderer.DrawText(cache.Graphics, text ?? "", Font, bounds, c, flags);
        }
    }

    /// <summary>
    /// Empty in this stub, unlike DevExpress, whose SuperToolTip holds title and content items.
    /// </summary>
    public class SuperToolTip
    {
    }

    /// <summary>Mouse arguments that can be marked handled; wraps plain MouseEventArgs.</summary>
    public class DXMouseEventArgs : MouseEventArgs
    {
        public DXMouseEventArgs(MouseButtons button, int clicks, int x, int y, int delta)
            : base(button, clicks, x, y, delta)
        {
        }

        public bool Handled { get; set; }

        public static DXMouseEventArgs GetMouseArgs(MouseEventArgs e)
        {
            var dx = e as DXMouseEventArgs;
            return dx ?? new DXMouseEventArgs(e.Button, e.Clicks, e.X, e.Y, e.Delta);
        }
    }

    public class LayoutUpgradeEventArgs : EventArgs
    {
        public LayoutUpgradeEventArgs(string previousVersion)
        {
            PreviousVersion = previousVersion;
        }

        public string PreviousVersion { get; private set; }
    }

    public delegate void LayoutUpgradeEventHandler(object sender, LayoutUpgradeEventArgs e);

    /// <summary>Serialized image list as stored in form resources.</summary>
    [Serializable]
    /// <summary>
    /// The images of an ImageCollection as a designer stores them in a .resx: here one PNG strip
    /// of square images side by side.
    /// </summary>
    [TypeConverter(typeof(ImageCollectionStreamerConverter))]
    public class ImageCollectionStreamer
    {
        public ImageCollectionStreamer()
        {
            Images = new List<Image>();
        }

        internal List<Image> Images { get; private set; }
    }

    /// <summary>Images of an ImageCollection with optional key names.</summary>
    public class Images
    {
        private readonly List<Image> _list = new List<Image>();
        private readonly Dictionary<int, string> _keys = new Dictionary<int, string>();

        internal Images()
        {
        }

        internal List<Image> List { get { return _list; } }

        public Image this[int index]
        {
            get { return index >= 0 && index < _list.Count ? _list[index] : null; }
        }

        /// <summary>
        /// Key names are stored but nothing reads them: this stub has no lookup of an image by key
        /// name, which DevExpress Images offers.
        /// </summary>
        public void SetKeyName(int index, string name)
        {
            _keys[index] = name;
        }
    }

    public class ImageCollection : Component, ISupportInitialize
    {
        private readonly Images _images = new Images();

        public ImageCollection(IContainer container)
        {
            if (container != null) container.Add(this);
        }

        public Images Images { get { return _images; } }

        public ImageCollectionStreamer ImageStream
        {
            get
            {
                var s = new ImageCollectionStreamer();
                s.Images.AddRange(_images.List);
                return s;
            }
            set
            {
                _images.List.Clear();
                if (value != null) _images.List.AddRange(value.Images);
            }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class ImageCollectionStreamerConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(byte[]) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            var bytes = value as byte[];
            if (bytes == null)
                return base.ConvertFrom(context, culture, value);

            var streamer = new ImageCollectionStreamer();
            using (var strip = new Bitmap(new System.IO.MemoryStream(bytes)))
            {
                int size = strip.Height;
                for (int x = 0; x + size <= strip.Width; x += size)
                    streamer.Images.Add(strip.Clone(new Rectangle(x, 0, size, size), strip.PixelFormat));
            }
            return streamer;
        }
    }
}
