// Stands in for DevExpress: DevExpress.XtraEditors (XtraForm, editors with a bindable EditValue, simple containers, XtraInputBox).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
	/// <summary>
	/// Imitates DevExpress editors and containers by wrapping plain WinForms controls: each editor
	/// keeps its value in EditValue and shows it in one inner control. A value set from code passes
	/// through Normalize and Show with the setting flag raised, so the inner control's change
	/// events are not taken as user input. Text the user types goes through OnUserText to
	/// SetFromUser, which raises EditValueChanged. Each Binding added to an editor gets a Parse
	/// handler that converts the value with Members.To; on bad input it writes back the bound
	/// object's current value instead. List editors copy their entries into a ComboBox on each
	/// Fill.
	/// </summary>
	public enum LabelAutoSizeMode { Default, None, Horizontal, Vertical }
	public enum PopupFilterMode { Default, StartsWith, Contains }
	public enum RadioGroupItemsLayout { Default, Column, Flow }
	public enum SplitFixedPanel { None, Panel1, Panel2 }
	public enum AnimationMode { Default, EnableAll, DisableAll }

	public static class WindowsFormsSettings
	{
		/// <summary>
		/// This is only stored in this stub and nothing here reads it, while DevExpress uses it to
		/// turn control animations on or off.
		/// </summary>
		public static AnimationMode AnimationMode { get; set; }
	}

	public class CustomItemDisplayTextEventArgs : CustomDisplayTextEventArgs
	{
		public CustomItemDisplayTextEventArgs(object value, string displayText) : base(value, displayText) { }
	}
	public delegate void CustomItemDisplayTextEventHandler(object sender, CustomItemDisplayTextEventArgs e);

	/// <summary>Image settings of buttons, bar items and columns.</summary>
	public class ImageOptions
	{
		Image image;
		internal event Action Changed;
		public Image Image { get => image; set { image = value; Changed?.Invoke(); } }
		public Image LargeImage { get; set; }
		public int ImageIndex { get; set; } = -1;
	}

	public class XtraFormIconOptions
	{
		readonly Form form;
		internal XtraFormIconOptions(Form form) { this.form = form; }
		public Icon Icon { get => form.Icon; set => form.Icon = value; }
	}

	public class XtraForm : Form
	{
		public XtraForm() { IconOptions = new XtraFormIconOptions(this); }
		public XtraFormIconOptions IconOptions { get; }
		public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();

		protected override void OnLoad(EventArgs e)
		{
			UserLookAndFeel.Default.Paint(this);
			base.OnLoad(e);
		}
	}

	static class Members
	{
		/// <summary>Value of a property path ("a.b.c") read through type descriptors; null when a link is null.</summary>
		internal static object Get(object item, string path)
		{
			if (string.IsNullOrEmpty(path)) return item;
			foreach (var name in path.Split('.'))
			{
				if (item == null || item == DBNull.Value) return null;
				var pd = TypeDescriptor.GetProperties(item).Find(name, true);
				if (pd == null) return null;
				item = pd.GetValue(item);
			}
			return item;
		}

		/// <summary>Converts an editor value to a property's type, the way the binding would.</summary>
		internal static object To(object v, Type type)
		{
			if (v == null || v == DBNull.Value || type == null) return v == DBNull.Value ? null : v;
			var t = Nullable.GetUnderlyingType(type) ?? type;
			if (t == typeof(object) || t.IsInstanceOfType(v)) return v;
			if (v is string s && s.Trim() == "") return null;
			if (t.IsEnum) return v is string es ? Enum.Parse(t, es) : Enum.ToObject(t, v);
			return Convert.ChangeType(v, t, CultureInfo.CurrentCulture);
		}
	}

	/// <summary>Base of the editors: a control around one WinForms control, with a bindable EditValue.</summary>
	public class BaseEdit : Control
	{
		internal readonly RepositoryItem props;
		protected readonly Control inner;
		object editValue;
		protected bool setting;

		protected BaseEdit(RepositoryItem properties, Control innerControl)
		{
			props = properties;
			inner = innerControl;
			inner.Dock = DockStyle.Fill;
			Controls.Add(inner);
			props.Changed += ApplyProperties;
			inner.TextChanged += (s, e) => { if (!setting) OnUserText(); OnTextChanged(e); };
			DataBindings.CollectionChanged += (s, e) => { if (e.Action == CollectionChangeAction.Add && e.Element is Binding b) PrepareBinding(b); };
		}

		/// <summary>
		/// StyleController and ToolTip are only stored in this stub, while DevExpress editors take
		/// their appearance from the style controller and show the tool tip on hover.
		/// </summary>
		public object StyleController { get; set; }
		public string ToolTip { get; set; }

		public override string Text { get => inner.Text; set => inner.Text = value; }

		public object EditValue
		{
			get => ReadValue();
			set
			{
				value = Normalize(value == DBNull.Value ? null : value);
				if (Equals(value, ReadValue())) return;
				editValue = value;
				ShowValue(value);
				EditValueChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		public event EventHandler EditValueChanged;

		protected virtual object ReadValue() => editValue;
		protected virtual object Normalize(object v) => v;

		/// <summary>Shows the current value in the inner control.</summary>
		protected void ShowValue() => ShowValue(ReadValue());

		void ShowValue(object value)
		{
			setting = true;
			try { Show(value); }
			finally { setting = false; }
		}

		protected virtual void Show(object value) => inner.Text = DisplayText(value);
		protected virtual string DisplayText(object value) => Convert.ToString(value);
		protected virtual void OnUserText() { }
		protected virtual void ApplyProperties() { }

		/// <summary>A value the user entered: stored and announced so a binding writes it back.</summary>
		protected void SetFromUser(object v)
		{
			if (Equals(v, editValue)) return;
			editValue = v;
			EditValueChanged?.Invoke(this, EventArgs.Empty);
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			inner.Focus();
		}

		// Mono throws on null into a Nullable and on unparsable text; convert here and keep the old value on bad input.
		static void PrepareBinding(Binding b)
		{
			b.DataSourceNullValue = null;
			b.Parse += (s, e) =>
			{
				try { e.Value = Members.To(e.Value, e.DesiredType); }
				catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException || ex is ArgumentException)
				{
					var cur = b.BindingManagerBase?.Current;
					e.Value = cur == null ? null : Members.Get(cur, b.BindingMemberInfo.BindingField);
					b.Control.BeginInvoke(new Action(b.ReadValue));
				}
			};
		}
	}

	public class TextEdit : BaseEdit
	{
		public TextEdit() : this(new RepositoryItemTextEdit(), new TextBox()) { }
		protected TextEdit(RepositoryItem properties, Control innerControl) : base(properties, innerControl) { }

		public RepositoryItemTextEdit Properties => (RepositoryItemTextEdit)props;

		protected override void OnUserText() => SetFromUser(inner.Text);

		protected override void ApplyProperties()
		{
			if (inner is TextBox tb) tb.ReadOnly = props.ReadOnly;
		}
	}

	public class MemoEdit : TextEdit
	{
		public MemoEdit() : base(new RepositoryItemMemoEdit(), new TextBox { Multiline = true, ScrollBars = ScrollBars.Vertical }) { }
		public new RepositoryItemMemoEdit Properties => (RepositoryItemMemoEdit)props;

		// Mono's multiline TextBox keeps its last set height under Dock = Fill.
		protected override void OnSizeChanged(EventArgs e)
		{
			inner.Height = Height;
			base.OnSizeChanged(e);
		}
	}

	/// <summary>A text editor with extra buttons (all kinds but Combo) at its right.</summary>
	public class ButtonEdit : TextEdit
	{
		readonly FlowLayoutPanel strip = new FlowLayoutPanel { Dock = DockStyle.Right, AutoSize = true, WrapContents = false, Margin = Padding.Empty, Padding = Padding.Empty };
		readonly ToolTip tips = new ToolTip();

		protected ButtonEdit(RepositoryItem properties, Control innerControl) : base(properties, innerControl)
		{
			Controls.Add(strip);
			props.Buttons.Changed += BuildButtons;
		}

		public event ButtonPressedEventHandler ButtonClick;
		public event ButtonPressedEventHandler ButtonPressed;
		public event CustomDisplayTextEventHandler CustomDisplayText;

		protected override string DisplayText(object value)
		{
			var text = base.DisplayText(value);
			if (CustomDisplayText == null) return text;
			var e = new CustomDisplayTextEventArgs(value, text);
			CustomDisplayText(this, e);
			return e.DisplayText;
		}

		protected void AddStripControl(Control c) => strip.Controls.Add(c);

		void BuildButtons()
		{
			foreach (var c in strip.Controls.OfType<Button>().Where(x => x.Tag is EditorButton).ToList())
				c.Dispose();
			foreach (var eb in props.Buttons.Where(x => x.Visible && x.Kind != ButtonPredefines.Combo))
			{
				var b = new Button { Tag = eb, Width = 22, Height = Math.Max(20, Height), Margin = Padding.Empty, Image = eb.Image, TabStop = false };
				if (eb.Image == null) b.Text = Glyph(eb);
				tips.SetToolTip(b, eb.ToolTip);
				b.Click += (s, e) =>
				{
					var a = new ButtonPressedEventArgs(eb);
					ButtonPressed?.Invoke(this, a);
					ButtonClick?.Invoke(this, a);
				};
				strip.Controls.Add(b);
			}
		}

		static string Glyph(EditorButton b)
		{
			if (!string.IsNullOrEmpty(b.Caption)) return b.Caption;
			switch (b.Kind)
			{
				case ButtonPredefines.Ellipsis: return "…";
				case ButtonPredefines.Plus: return "+";
				case ButtonPredefines.Undo: return "↶";
				case ButtonPredefines.Clear: return "×";
				case ButtonPredefines.Search: return "🔍";
				default: return "?";
			}
		}
	}

	/// <summary>Number editor: text box plus ▲▼, null allowed; Spin may veto the default step.</summary>
	public class SpinEdit : ButtonEdit
	{
		public SpinEdit() : base(new RepositoryItemSpinEdit(), new TextBox())
		{
			var up = SpinButton(true);
			var down = SpinButton(false);
			var pair = new TableLayoutPanel { Width = 18, Height = 20, ColumnCount = 1, RowCount = 2, Margin = Padding.Empty };
			pair.Controls.Add(up, 0, 0);
			pair.Controls.Add(down, 0, 1);
			AddStripControl(pair);
			inner.KeyDown += (s, e) =>
			{
				if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down) { DoSpin(e.KeyCode == Keys.Up); e.Handled = true; }
			};
			inner.MouseWheel += (s, e) => DoSpin(e.Delta > 0);
		}

		public new RepositoryItemSpinEdit Properties => (RepositoryItemSpinEdit)props;
		public event SpinEventHandler Spin;

		Control SpinButton(bool up)
		{
			var b = new Button { Width = 18, Height = 10, Margin = Padding.Empty, TabStop = false };
			b.Paint += (s, e) => ControlPaint.DrawScrollButton(e.Graphics, b.ClientRectangle, up ? ScrollButton.Up : ScrollButton.Down, b.Enabled ? ButtonState.Normal : ButtonState.Inactive);
			b.Click += (s, e) => DoSpin(up);
			return b;
		}

		public decimal Value
		{
			get => EditValue is decimal d ? d : 0;
			set => EditValue = value;
		}

		protected override object Normalize(object v) => v == null || (v is string s && s.Trim() == "") ? null : (object)Convert.ToDecimal(v, CultureInfo.CurrentCulture);

		protected override string DisplayText(object value)
		{
			if (!(value is decimal d)) return base.DisplayText(value);
			return Properties.IsFloatValue ? d.ToString(CultureInfo.CurrentCulture) : Math.Round(d).ToString("0", CultureInfo.CurrentCulture);
		}

		protected override void OnUserText()
		{
			var t = inner.Text.Trim();
			if (t == "")
				SetFromUser(null);
			else if (decimal.TryParse(t, NumberStyles.Number, CultureInfo.CurrentCulture, out var d))
				SetFromUser(d);
		}

		void DoSpin(bool up)
		{
			if (props.ReadOnly || !Enabled) return;
			var e = new SpinEventArgs(up);
			Spin?.Invoke(this, e);
			if (e.Handled) return;
			var v = Value + (up ? Properties.Increment : -Properties.Increment);
			if (Properties.MaxValue > Properties.MinValue)
				v = Math.Min(Properties.MaxValue, Math.Max(Properties.MinValue, v));
			EditValue = v;
		}
	}

	/// <summary>Date editor on a DateTimePicker whose check box means "has a value".</summary>
	public class DateEdit : ButtonEdit
	{
		public DateEdit() : base(new RepositoryItemDateEdit(), new DateTimePicker { ShowCheckBox = true, Format = DateTimePickerFormat.Short, Checked = false })
		{
			Picker.ValueChanged += (s, e) => { if (!setting) SetFromUser(Picker.Checked ? (object)Picker.Value.Date : null); };
		}

		DateTimePicker Picker => (DateTimePicker)inner;
		public new RepositoryItemDateEdit Properties => (RepositoryItemDateEdit)props;

		protected override void Show(object value)
		{
			if (value is DateTime d && d >= Picker.MinDate && d <= Picker.MaxDate)
			{
				Picker.Value = d;
				Picker.Checked = true;
			}
			else
				Picker.Checked = false;
		}
	}

	/// <summary>Drop-down list editor on a ComboBox; list entries are copied from the editor's source at each fill.</summary>
	public abstract class PopupListEdit : ButtonEdit
	{
		readonly List<object> values = new List<object>(), items = new List<object>();

		protected PopupListEdit(RepositoryItem properties) : base(properties, new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList })
		{
			Combo.DropDown += (s, e) => { BeforePopup?.Invoke(this, e); Fill(); };
			Combo.SelectedIndexChanged += (s, e) => { if (!setting) OnUserText(); };
		}

		protected ComboBox Combo => (ComboBox)inner;
		public event EventHandler BeforePopup;

		protected abstract IEnumerable ListSource();
		protected virtual object ValueOf(object item) => item;
		protected virtual string ItemText(object item) => DisplayText(ValueOf(item));
		protected abstract bool Editable { get; }

		protected void Fill()
		{
			setting = true;
			try
			{
				Combo.DropDownStyle = Editable ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
				Combo.BeginUpdate();
				Combo.Items.Clear();
				values.Clear();
				items.Clear();
				foreach (var item in ListSource() ?? new object[0])
				{
					items.Add(item);
					values.Add(ValueOf(item));
					Combo.Items.Add(ItemText(item) ?? "");
				}
				Combo.EndUpdate();
			}
			finally { setting = false; }
			ShowValue();
		}

		protected override void Show(object value)
		{
			for (int n = 0; n < items.Count; n++)
			{
				var text = ItemText(items[n]) ?? "";
				if ((string)Combo.Items[n] != text) Combo.Items[n] = text;
			}
			var i = values.FindIndex(x => Equals(x, value));
			if (i < 0 && value != null) i = Combo.Items.IndexOf(DisplayText(value));
			if (Combo.SelectedIndex != i) Combo.SelectedIndex = i;
			if (i < 0 && Editable) Combo.Text = value == null ? "" : DisplayText(value);
		}

		protected override void OnUserText()
		{
			var i = Combo.SelectedIndex;
			if (i >= 0 && i < values.Count && Combo.Text == (string)Combo.Items[i])
				SetFromUser(values[i]);
			else if (Editable)
				SetFromUser(Combo.Text == "" ? null : Combo.Text);
		}

		protected override void ApplyProperties()
		{
			base.ApplyProperties();
			Fill();
		}

		// Mono lets Escape on an open list reach the form's CancelButton: it closes the list only.
		protected override bool ProcessDialogKey(Keys keyData)
		{
			if (keyData != Keys.Escape || !Combo.DroppedDown) return base.ProcessDialogKey(keyData);
			Combo.DroppedDown = false;
			return true;
		}
	}

	public class ComboBoxEdit : PopupListEdit
	{
		public ComboBoxEdit() : base(new RepositoryItemComboBox()) { }

		public RepositoryItemComboBox Properties => (RepositoryItemComboBox)props;
		protected override IEnumerable ListSource() => Properties.Items;
		protected override bool Editable => Properties.TextEditStyle != TextEditStyles.DisableTextEditor;
		protected override string ItemText(object item) => Properties.ItemText(this, item, DisplayText(item));

		public int SelectedIndex
		{
			get => Properties.Items.IndexOf(EditValue);
			set => EditValue = value >= 0 && value < Properties.Items.Count ? Properties.Items[value] : null;
		}
	}

	/// <summary>Lookup over a copied data source: value from ValueMember (or KeyMember), text from DisplayMember.</summary>
	public class LookUpEditBase : PopupListEdit
	{
		IBindingList watched;

		protected LookUpEditBase(RepositoryItemLookUpEditBase properties) : base(properties) { }

		RepositoryItemLookUpEditBase P => (RepositoryItemLookUpEditBase)props;

		protected override IEnumerable ListSource()
		{
			var ds = P.DataSource is IListSource ls ? ls.GetList() : P.DataSource as IEnumerable;
			if (!ReferenceEquals(ds, watched))
			{
				if (watched != null) watched.ListChanged -= OnListChanged;
				watched = ds as IBindingList;
				if (watched != null) watched.ListChanged += OnListChanged;
			}
			return ds;
		}

		void OnListChanged(object sender, ListChangedEventArgs e) => Fill();

		protected override bool Editable => P.AcceptEditorTextAsNewValue == DefaultBoolean.True;
		protected override object ValueOf(object item) => Members.Get(item, !string.IsNullOrEmpty(P.ValueMember) ? P.ValueMember : P.KeyMember);

		protected override string ItemText(object item) =>
			string.IsNullOrEmpty(P.DisplayMember) ? DisplayText(ValueOf(item)) : Convert.ToString(Members.Get(item, P.DisplayMember));

		protected override string DisplayText(object value)
		{
			if (!string.IsNullOrEmpty(P.DisplayMember) && value != null && ListSource() is IEnumerable src)
				foreach (var item in src)
					if (Equals(ValueOf(item), value)) return Convert.ToString(Members.Get(item, P.DisplayMember));
			return base.DisplayText(value);
		}
	}

	/// <summary>
	/// This stub shows the lookup as a ComboBox of display texts, where DevExpress opens a popup
	/// grid that can show several columns.
	/// </summary>
	public class LookUpEdit : LookUpEditBase
	{
		public LookUpEdit() : base(new RepositoryItemLookUpEdit()) { }
		public RepositoryItemLookUpEdit Properties => (RepositoryItemLookUpEdit)props;
	}

	/// <summary>
	/// This stub gives a plain drop-down list, while DevExpress's SearchLookUpEdit opens a grid
	/// popup with a search box.
	/// </summary>
	public class SearchLookUpEdit : LookUpEditBase
	{
		public SearchLookUpEdit() : base(new RepositoryItemSearchLookUpEdit()) { }
		public RepositoryItemSearchLookUpEdit Properties => (RepositoryItemSearchLookUpEdit)props;
	}

	/// <summary>Read-only text of the checked items, with a drop-down CheckedListBox to tick them.</summary>
	public class CheckedComboBoxEdit : ButtonEdit
	{
		public CheckedComboBoxEdit() : base(new RepositoryItemCheckedComboBoxEdit(), new TextBox { ReadOnly = true })
		{
			var drop = new Button { Text = "▼", Width = 20, Height = 20, Margin = Padding.Empty, TabStop = false };
			drop.Click += (s, e) => ShowList();
			inner.Click += (s, e) => ShowList();
			AddStripControl(drop);
			Properties.Items.Changed += ShowValue;
		}

		public RepositoryItemCheckedComboBoxEdit Properties => (RepositoryItemCheckedComboBoxEdit)props;

		protected override object ReadValue()
		{
			var ch = Properties.Items.Where(x => x.CheckState == CheckState.Checked).Select(x => Convert.ToString(x.Value)).ToList();
			return ch.Count == 0 ? null : string.Join(", ", ch);
		}

		protected override object Normalize(object v)
		{
			var names = new HashSet<string>(Convert.ToString(v).Split(',').Select(x => x.Trim()));
			foreach (var item in Properties.Items)
				item.state = names.Contains(Convert.ToString(item.Value)) ? CheckState.Checked : CheckState.Unchecked;
			return v;
		}

		protected override string DisplayText(object value)
		{
			var text = base.DisplayText(value);
			return value == null && string.IsNullOrEmpty(text) ? props.NullText : text;
		}

		void ShowList()
		{
			if (!Enabled || props.ReadOnly) return;
			var list = new CheckedListBox { CheckOnClick = true, BorderStyle = BorderStyle.None, IntegralHeight = false };
			foreach (var item in Properties.Items)
				list.Items.Add(item, item.CheckState == CheckState.Checked);
			list.Size = new Size(Math.Max(Width, 120), Math.Min(200, 4 + Math.Max(1, list.Items.Count) * list.ItemHeight));
			list.ItemCheck += (s, e) =>
			{
				((CheckedListBoxItem)list.Items[e.Index]).CheckState = e.NewValue;
				EditValueChangedByUser();
			};
			var host = new ToolStripControlHost(list) { Margin = Padding.Empty, Padding = Padding.Empty, AutoSize = false, Size = list.Size };
			var dd = new ToolStripDropDown { Padding = Padding.Empty };
			dd.Items.Add(host);
			dd.Closed += (s, e) => dd.Dispose();
			dd.Show(this, new Point(0, Height));
		}

		void EditValueChangedByUser() => BeginInvoke(new Action(() => { ShowValue(); SetFromUser(ReadValue()); }));
	}

	public class CheckEdit : BaseEdit
	{
		public CheckEdit() : base(new RepositoryItemCheckEdit(), new CheckBox())
		{
			Box.CheckedChanged += (s, e) =>
			{
				if (Box.Checked && Properties.RadioGroupIndex >= 0 && Parent != null)
					foreach (var other in Parent.Controls.OfType<CheckEdit>())
						if (other != this && other.Properties.RadioGroupIndex == Properties.RadioGroupIndex) other.Checked = false;
				if (!setting) SetFromUser(Box.Checked);
				CheckedChanged?.Invoke(this, e);
			};
			Box.CheckStateChanged += (s, e) => CheckStateChanged?.Invoke(this, e);
		}

		CheckBox Box => (CheckBox)inner;
		public RepositoryItemCheckEdit Properties => (RepositoryItemCheckEdit)props;
		public event EventHandler CheckedChanged;
		public event EventHandler CheckStateChanged;

		public bool Checked { get => Box.Checked; set => EditValue = value; }

		protected override object ReadValue() => Box.Checked;
		protected override void Show(object value) => Box.Checked = value is bool b && b;
		protected override void ApplyProperties() => Box.Text = Properties.Caption;
	}

	/// <summary>Radio buttons laid out in a flow panel; SelectedIndexChanged fires on any change.</summary>
	public class RadioGroup : BaseEdit
	{
		int selected = -1;

		public RadioGroup() : base(new RepositoryItemRadioGroup(), new FlowLayoutPanel { AutoScroll = true }) { }

		public RepositoryItemRadioGroup Properties => (RepositoryItemRadioGroup)props;
		public event EventHandler SelectedIndexChanged;

		public int SelectedIndex
		{
			get => selected;
			set
			{
				if (value < -1 || value >= Properties.Items.Count) value = -1;
				if (value == selected) return;
				Select(value);
				SetFromUser(ReadValue());
			}
		}

		protected override object ReadValue() => selected < 0 ? null : Properties.Items[selected].Value;

		protected override void Show(object value)
		{
			var i = Properties.Items.FindIndex(x => Equals(x.Value, value));
			Select(i);
		}

		void Select(int i)
		{
			if (i == selected) return;
			selected = i;
			var buttons = inner.Controls.OfType<RadioButton>().ToList();
			for (int n = 0; n < buttons.Count; n++)
				buttons[n].Checked = n == i;
			SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
		}

		protected override void ApplyProperties()
		{
			inner.Controls.Clear();
			for (int n = 0; n < Properties.Items.Count; n++)
			{
				var i = n;
				var rb = new RadioButton { Text = Properties.Items[n].Description, AutoSize = true, Checked = n == selected };
				rb.CheckedChanged += (s, e) =>
				{
					if (!rb.Checked || setting || i == selected) return;
					Select(i);
					SetFromUser(ReadValue());
				};
				inner.Controls.Add(rb);
			}
		}
	}

	public class LabelControl : Label
	{
		/// <summary>
		/// Appearance and AutoSizeMode are only stored in this stub, while DevExpress's
		/// LabelControl applies them when it paints and sizes itself.
		/// </summary>
		public AppearanceObject Appearance { get; } = new AppearanceObject();
		public LabelAutoSizeMode AutoSizeMode { get; set; }
	}

	public class SimpleButton : Button
	{
		public SimpleButton()
		{
			ImageOptions.Changed += () => { Image = ImageOptions.Image; TextImageRelation = TextImageRelation.ImageBeforeText; };
		}

		public ImageOptions ImageOptions { get; } = new ImageOptions();
		/// <summary>
		/// ToolTip and StyleController are only stored here, and only ImageOptions.Image reaches
		/// the button, while DevExpress's SimpleButton shows the tool tip and takes its style from
		/// the controller.
		/// </summary>
		public string ToolTip { get; set; }
		public object StyleController { get; set; }
	}

	public class GroupControl : GroupBox, ISupportInitialize
	{
		public void BeginInit() { }
		public void EndInit() { }
	}

	public class PanelControl : Panel, ISupportInitialize
	{
		public void BeginInit() { }
		public void EndInit() { }
	}

	public class XtraScrollableControl : Panel
	{
		public XtraScrollableControl() { AutoScroll = true; }
		public AppearanceObject Appearance { get; } = new AppearanceObject();
	}

	public class SplitGroupPanel : Panel, ISupportInitialize
	{
		public void BeginInit() { }
		public void EndInit() { }
	}

	/// <summary>Two panels and a splitter; Horizontal=false stacks them, FixedPanel keeps that panel at SplitterPosition.</summary>
	public class SplitContainerControl : Control, ISupportInitialize
	{
		readonly Splitter splitter = new Splitter();
		bool horizontal = true;
		SplitFixedPanel fixedPanel = SplitFixedPanel.Panel1;
		int position = 100;

		public SplitContainerControl()
		{
			Controls.Add(Panel1);
			Controls.Add(splitter);
			Controls.Add(Panel2);
			Arrange();
		}

		public SplitGroupPanel Panel1 { get; } = new SplitGroupPanel();
		public SplitGroupPanel Panel2 { get; } = new SplitGroupPanel();
		public bool Horizontal { get => horizontal; set { horizontal = value; Arrange(); } }
		public SplitFixedPanel FixedPanel { get => fixedPanel; set { fixedPanel = value; Arrange(); } }
		public int SplitterPosition { get => position; set { position = value; Arrange(); } }

		void Arrange()
		{
			var fixedOne = fixedPanel == SplitFixedPanel.Panel2 ? Panel2 : Panel1;
			var other = fixedOne == Panel1 ? Panel2 : Panel1;
			var side = horizontal ? (fixedOne == Panel1 ? DockStyle.Left : DockStyle.Right) : (fixedOne == Panel1 ? DockStyle.Top : DockStyle.Bottom);
			other.Dock = DockStyle.Fill;
			fixedOne.Dock = side;
			splitter.Dock = side;
			if (horizontal) fixedOne.Width = position; else fixedOne.Height = position;
			Controls.SetChildIndex(other, 0);
			Controls.SetChildIndex(splitter, 1);
			Controls.SetChildIndex(fixedOne, 2);
		}

		public void BeginInit() { }
		public void EndInit() { }
	}

	public class XtraInputBoxArgs
	{
		public XtraInputBoxArgs(IWin32Window owner, string prompt, string caption, object defaultResponse)
		{
			Owner = owner;
			Prompt = prompt;
			Caption = caption;
			DefaultResponse = defaultResponse;
		}

		public IWin32Window Owner { get; set; }
		public string Prompt { get; set; }
		public string Caption { get; set; }
		public object DefaultResponse { get; set; }
		public BaseEdit Editor { get; set; }
	}

	/// <summary>Modal prompt with the caller's editor; OK gives the editor's EditValue, Cancel gives null.</summary>
	public static class XtraInputBox
	{
		public static object Show(XtraInputBoxArgs args)
		{
			var editor = args.Editor ?? new TextEdit();
			if (args.Editor == null && args.DefaultResponse != null) editor.EditValue = args.DefaultResponse;
			using (var f = new Form { Text = args.Caption, FormBorderStyle = FormBorderStyle.FixedDialog, MinimizeBox = false, MaximizeBox = false,
				StartPosition = FormStartPosition.CenterParent, ShowInTaskbar = false, ClientSize = new Size(380, 110) })
			{
				var prompt = new Label { Text = args.Prompt, Location = new Point(10, 10), Size = new Size(360, 30) };
				editor.Location = new Point(10, 42);
				editor.Size = new Size(360, 22);
				var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(214, 76) };
				var cancel = new Button { Text = "Отмена", DialogResult = DialogResult.Cancel, Location = new Point(295, 76) };
				f.Controls.AddRange(new Control[] { prompt, editor, ok, cancel });
				f.AcceptButton = ok;
				f.CancelButton = cancel;
				f.ActiveControl = editor;
				var result = f.ShowDialog(args.Owner);
				f.Controls.Remove(editor);
				return result == DialogResult.OK ? editor.EditValue : null;
			}
		}
	}
}
