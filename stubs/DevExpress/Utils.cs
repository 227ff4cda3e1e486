// Stands in for DevExpress: DevExpress.Utils, .Utils.Drawing, .Utils.Menu, DevExpress.Data and DevExpress.LookAndFeel.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
	public enum DefaultBoolean { Default, True, False }
	public enum FormatType { None, Numeric, DateTime }
	public enum HorzAlignment { Default, Center }
	public enum ToolTipAnchor { Default }

	public class FormatInfo
	{
		public string FormatString { get; set; } = "";
		public FormatType FormatType { get; set; }

		internal string Format(object v)
		{
			if (v == null || v == DBNull.Value) return "";
			if (FormatType != FormatType.None && !string.IsNullOrEmpty(FormatString) && v is IFormattable f)
				return FormatString.Contains("{") ? string.Format(FormatString, v) : f.ToString(FormatString, null);
			return Convert.ToString(v);
		}
	}

	public class AppearanceOptions
	{
		public bool UseBackColor { get; set; }
		public bool UseTextOptions { get; set; }
	}

	public class TextOptions
	{
		public HorzAlignment HAlignment { get; set; }
	}

	public class AppearanceObject
	{
		Color backColor;
		internal event Action Changed;
		public Color ForeColor { get; set; }
		public Color BackColor { get => backColor; set { backColor = value; Changed?.Invoke(); } }
		public AppearanceOptions Options { get; } = new AppearanceOptions();
		public TextOptions TextOptions { get; } = new TextOptions();
		public Color GetForeColor() => ForeColor.IsEmpty ? SystemColors.ControlText : ForeColor;
	}

	public class SerializableAppearanceObject : AppearanceObject { }

	public class KeyShortcut
	{
		/// <summary>
		/// The key is ignored in this stub, unlike the DevExpress KeyShortcut, which keeps the key
		/// it is given.
		/// </summary>
		public KeyShortcut(Keys key) { }
	}

	public class SuperToolTip { }

	public class ToolTipControlInfo
	{
		public ToolTipControlInfo(object obj, string text) { Object = obj; Text = text; }
		public object Object { get; }
		public string Text { get; }
	}

	public class ToolTipControllerGetActiveObjectInfoEventArgs : EventArgs
	{
		internal ToolTipControllerGetActiveObjectInfoEventArgs(Control c, Point p) { SelectedControl = c; ControlMousePosition = p; }
		public ToolTipControlInfo Info { get; set; }
		public Control SelectedControl { get; }
		public Point ControlMousePosition { get; }
	}

	public delegate void ToolTipControllerGetActiveObjectInfoEventHandler(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e);

	/// <summary>Asks its handler for a tooltip over a control's point and shows it in a WinForms ToolTip.</summary>
	public class ToolTipController : Component
	{
		readonly ToolTip tip = new ToolTip();
		string shown;

		public ToolTipController(IContainer container) { container?.Add(this); }

		public event ToolTipControllerGetActiveObjectInfoEventHandler GetActiveObjectInfo;

		internal void Hover(Control c, Control surface, Point p)
		{
			var e = new ToolTipControllerGetActiveObjectInfoEventArgs(c, p);
			GetActiveObjectInfo?.Invoke(this, e);
			var text = e.Info?.Text;
			if (text == shown) return;
			shown = text;
			tip.SetToolTip(surface, text);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing) tip.Dispose();
			base.Dispose(disposing);
		}
	}
}

namespace DevExpress.Utils.Drawing
{
	/// <summary>Wraps the Graphics of a paint event.</summary>
	public class GraphicsCache
	{
		internal GraphicsCache(Graphics g) { Graphics = g; }
		public Graphics Graphics { get; }
		public void DrawImageUnscaled(Image image, Point p) => Graphics.DrawImageUnscaled(image, p);
		public void DrawImageUnscaled(Image image, Rectangle r) => Graphics.DrawImageUnscaled(image, r);
	}

	/// <summary>Something to draw; it draws itself whatever the painter (the grid's group row and its value text).</summary>
	public class ObjectInfoArgs
	{
		internal virtual void Draw(GraphicsCache cache) { }
	}

	public class ObjectPainter
	{
		public static void DrawObject(GraphicsCache cache, ObjectPainter painter, ObjectInfoArgs e) => e?.Draw(cache);
	}
}

namespace DevExpress.Utils.Menu
{
	public class DXPopupMenu { } // keeps the namespace NodeEditForm imports
}

namespace DevExpress.Data
{
	public enum ColumnSortOrder { None, Ascending, Descending }
	public enum UnboundColumnType { Bound, String }

	public class SelectionChangedEventArgs : EventArgs { }
	public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);
}

namespace DevExpress.LookAndFeel
{
	using DevExpress.Utils;

	public class UserLookAndFeel
	{
		public static UserLookAndFeel Default { get; } = new UserLookAndFeel();
		bool dark;
		/// <summary>
		/// Only stored here, and nothing in this stub reads it; in DevExpress it switches controls
		/// to the larger touch-friendly layout.
		/// </summary>
		public DefaultBoolean TouchUIMode { get; set; }
		public bool UseWindowsXPTheme { get; set; }

		/// <summary>A palette named "...Dark" paints the open forms (and XtraForms loaded later) dark; any other one restores the system colours.</summary>
		public void SetSkinStyle(string skin, string palette)
		{
			// The skin argument is ignored, so only the palette's name matters here; DevExpress
			// instead applies the named skin with that palette to its controls.
			dark = palette.EndsWith("Dark");
			foreach (Form f in Application.OpenForms)
				Paint(f);
		}

		internal void Paint(Control c)
		{
			c.BackColor = dark ? Color.FromArgb(45, 45, 48) : Color.Empty;
			c.ForeColor = dark ? Color.Gainsboro : Color.Empty;
			if (c is DataGridView g)
			{
				g.BackgroundColor = dark ? c.BackColor : SystemColors.Window;
				g.DefaultCellStyle.BackColor = dark ? Color.FromArgb(30, 30, 30) : SystemColors.Window;
				g.DefaultCellStyle.ForeColor = c.ForeColor;
			}
			foreach (Control x in c.Controls)
				Paint(x);
		}
	}
}
