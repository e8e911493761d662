// Stand-in for Grasshopper's GUI: context-menu controls, the canvas, capsules and fonts
// (the real SDK is not served by any registry). The canvas draws into a bitmap.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Grasshopper.Kernel;

namespace Grasshopper.GUI
{
    /// <summary>A control hosted in a context menu; its key presses go to the handler.</summary>
    public class GH_MenuCustomControl
    {
        public delegate void KeyDownEventHandler(GH_MenuCustomControl sender, KeyEventArgs e);
        public GH_MenuCustomControl(ToolStrip menu, Control control, KeyDownEventHandler keydown, bool enabled, int width)
        {
            Control = control;
            control.Width = width;
            control.Enabled = enabled;
            Item = new ToolStripControlHost(control);
            menu.Items.Add(Item);
            if (keydown != null) hook(control, keydown);
        }
        void hook(Control c, KeyDownEventHandler keydown)
        {
            c.KeyDown += (s, e) => keydown(this, e);
            foreach (Control child in c.Controls) hook(child, keydown);
        }
        public Control Control { get; private set; }
        public ToolStripControlHost Item { get; private set; }
    }
}

namespace Grasshopper.GUI.Canvas
{
    public enum GH_Palette { Normal, Hidden, Locked, Warning, Error, White, Grey, Black, Pink, Blue, Brown, Transparent }
    public enum GH_CanvasChannel { Groups, Wires, Objects, Overlay, First, Last }
    public enum GH_ObjectResponse { Ignore, Capture, Release, Handled }

    public class GH_Viewport
    {
        public GH_Viewport(Size size) { Size = size; Zoom = 1f; }
        public Size Size { get; set; }
        public float Zoom { get; set; }
        public PointF Origin { get; set; }
        public RectangleF VisibleRegion { get { return new RectangleF(Origin.X, Origin.Y, Size.Width / Zoom, Size.Height / Zoom); } }
        public bool IsVisible(ref RectangleF rec, float padding)
        {
            RectangleF r = rec; r.Inflate(padding, padding);
            return VisibleRegion.IntersectsWith(r);
        }
    }

    public class GH_CanvasMouseEvent
    {
        public GH_CanvasMouseEvent(GH_Viewport viewport, MouseEventArgs e) { Viewport = viewport; Button = e.Button; Location = e.Location; }
        public GH_Viewport Viewport { get; private set; }
        public MouseButtons Button { get; private set; }
        public Point Location { get; private set; }
    }

    public class GH_CanvasDocumentChangedEventArgs : EventArgs
    {
        public GH_CanvasDocumentChangedEventArgs(GH_Document newDocument) { NewDocument = newDocument; }
        public GH_Document NewDocument { get; private set; }
    }

    /// <summary>The canvas: shows one document and renders its objects into a bitmap.</summary>
    public class GH_Canvas
    {
        public delegate void DocumentChangedEventHandler(GH_Canvas sender, GH_CanvasDocumentChangedEventArgs e);
        public event DocumentChangedEventHandler DocumentChanged;
        GH_Document mDoc;
        /// <summary>
        /// Draws into a fixed 800 by 600 bitmap, whereas Grasshopper's canvas is a Windows Forms
        /// control that paints on screen.
        /// </summary>
        public GH_Canvas()
        {
            Image = new Bitmap(800, 600);
            Graphics = Graphics.FromImage(Image);
            Viewport = new GH_Viewport(Image.Size);
        }
        public Bitmap Image { get; private set; }
        public Graphics Graphics { get; private set; }
        public GH_Viewport Viewport { get; private set; }
        public GH_Document Document
        {
            get { return mDoc; }
            set
            {
                GH_Document old = mDoc; mDoc = value;
                if (old != value && DocumentChanged != null) DocumentChanged(this, new GH_CanvasDocumentChangedEventArgs(value));
            }
        }
        /// <summary>
        /// Repaints at once into the bitmap and renders only the wires, objects and overlay
        /// channels, so the groups channel that Grasshopper also draws is skipped here.
        /// </summary>
        public void Refresh()
        {
            Graphics.Clear(Color.FromArgb(212, 208, 200));
            if (mDoc == null) return;
            foreach (IGH_DocumentObject o in mDoc.Objects)
            {
                if (o.Attributes == null) continue;
                o.Attributes.PerformLayout();
                foreach (GH_CanvasChannel c in new[] { GH_CanvasChannel.Wires, GH_CanvasChannel.Objects, GH_CanvasChannel.Overlay })
                    o.Attributes.RenderToCanvas(this, c);
            }
        }
    }

    public class GH_Capsule : IDisposable
    {
        readonly GH_Palette mPalette;
        readonly string mText;
        RectangleF mTextBox;
        float mOutputGrip = float.NaN;
        GH_Capsule(RectangleF box, RectangleF textbox, GH_Palette palette, string text)
        {
            Box = Rectangle.Round(box); mTextBox = textbox; mPalette = palette; mText = text;
        }
        public Rectangle Box { get; private set; }
        public static GH_Capsule CreateCapsule(RectangleF box, GH_Palette palette) { return new GH_Capsule(box, box, palette, null); }
        public static GH_Capsule CreateTextCapsule(RectangleF box, RectangleF textbox, GH_Palette palette, string text) { return new GH_Capsule(box, textbox, palette, text); }
        public void AddOutputGrip(float y) { mOutputGrip = y; }
        /// <summary>
        /// Only the Black and White palettes get their own fill here and every other palette is
        /// gray, while Grasshopper gives palettes such as Warning and Error their own colours; the
        /// hidden argument is ignored.
        /// </summary>
        public void Render(Graphics graphics, bool selected, bool locked, bool hidden)
        {
            Color fill = mPalette == GH_Palette.Black ? Color.FromArgb(50, 50, 50) : mPalette == GH_Palette.White ? Color.White : Color.Gray;
            if (locked) fill = Color.FromArgb(fill.A / 2, fill);
            using (GraphicsPath path = new GraphicsPath())
            {
                path.AddRectangle(Box);
                using (Brush b = new SolidBrush(fill)) graphics.FillPath(b, path);
                using (Pen p = new Pen(selected ? Color.Green : Color.Black)) graphics.DrawPath(p, path);
            }
            if (!float.IsNaN(mOutputGrip)) graphics.FillEllipse(Brushes.Black, Box.Right - 3, mOutputGrip - 3, 6, 6);
            if (!string.IsNullOrEmpty(mText))
                graphics.DrawString(mText, GH_FontServer.Standard, mPalette == GH_Palette.Black ? Brushes.White : Brushes.Black, mTextBox);
        }
        public void Dispose() { }
    }

    public static class GH_FontServer
    {
        static Font sStandard;
        public static Font Standard { get { return sStandard ?? (sStandard = new Font(FontFamily.GenericSansSerif, 8f)); } }
        public static SizeF MeasureString(string text, Font font)
        {
            using (Bitmap b = new Bitmap(1, 1))
            using (Graphics g = Graphics.FromImage(b)) return g.MeasureString(text ?? "", font);
        }
    }
}
