// Stands in for DevExpress: DevExpress.XtraEditors.Controls, .Repository, .Mask and .ViewInfo (editor settings, buttons, items, event args).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraEditors.Controls
{
	/// <summary>
	/// Holds the editor settings (repository items), buttons, item lists and event arguments that
	/// editors use. Item lists derive from NotifyingList, whose Add, Clear and AddRange raise
	/// Changed. The combo box and radio group settings subscribe to their Items in their
	/// constructors, and every RepositoryItem subscribes to its Buttons. Each forwards the change
	/// through its own Changed event, as do the ReadOnly, TextEditStyle, DataSource and Caption
	/// setters and EndInit. CheckedListBoxItemCollection.AddRange wraps plain values in
	/// CheckedListBoxItem and sets each item's owner, so a later CheckState change also raises the
	/// collection's Changed.
	/// </summary>
	public enum ButtonPredefines { Combo, Ellipsis, Plus, Undo, Clear, Glyph, Search }
	public enum SearchMode { AutoFilter, AutoSearch, AutoSuggest, OnlyInPopup }
	public enum TextEditStyles { Standard, DisableTextEditor }
	public enum ShowDropDown { Never }

	public class EditorButtonImageOptions
	{
		public Image Image { get; set; }
	}

	public class EditorButton
	{
		public EditorButton(ButtonPredefines kind) { Kind = kind; }
		/// <summary>
		/// Of these arguments only kind, caption, visible, the image and the tool tip are kept
		/// here. Width, enabled, isLeft, the shortcut, the appearances, the tag and the super tip
		/// are dropped, unlike DevExpress, which stores each of them on the button.
		/// </summary>
		public EditorButton(ButtonPredefines kind, string caption, int width, bool enabled, bool visible, bool isLeft, EditorButtonImageOptions imageOptions,
			KeyShortcut shortcut, SerializableAppearanceObject appearance, SerializableAppearanceObject appearanceHovered,
			SerializableAppearanceObject appearancePressed, SerializableAppearanceObject appearanceDisabled, string toolTip, object tag,
			SuperToolTip superTip, ToolTipAnchor toolTipAnchor)
		{
			Kind = kind;
			Caption = caption;
			Visible = visible;
			Image = imageOptions?.Image;
			ToolTip = toolTip;
		}

		public ButtonPredefines Kind { get; set; }
		internal string Caption = "";
		internal bool Visible = true;
		internal Image Image;
		internal string ToolTip;
	}

	/// <summary>Buttons of a button editor; the owner rebuilds its button strip when it changes.</summary>
	public class EditorButtonCollection : List<EditorButton>
	{
		internal event Action Changed;
		public new void AddRange(IEnumerable<EditorButton> buttons) { base.AddRange(buttons); Changed?.Invoke(); }
	}

	public class ButtonPressedEventArgs : EventArgs
	{
		public ButtonPressedEventArgs(EditorButton button) { Button = button; }
		public EditorButton Button { get; }
	}
	public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);

	public class CustomDisplayTextEventArgs : EventArgs
	{
		public CustomDisplayTextEventArgs(object value, string displayText) { Value = value; DisplayText = displayText; }
		public object Value { get; }
		public string DisplayText { get; set; }
	}
	public delegate void CustomDisplayTextEventHandler(object sender, CustomDisplayTextEventArgs e);

	public class SpinEventArgs : HandledEventArgs
	{
		public SpinEventArgs(bool isSpinUp) { IsSpinUp = isSpinUp; }
		public bool IsSpinUp { get; }
	}
	public delegate void SpinEventHandler(object sender, SpinEventArgs e);

	public class ChangingEventArgs : CancelEventArgs
	{
		public object NewValue { get; set; }
	}

	public class BaseContainerValidateEditorEventArgs : EventArgs
	{
		public BaseContainerValidateEditorEventArgs(object value) { Value = value; }
		public object Value { get; set; }
		public bool Valid { get; set; } = true;
		public string ErrorText { get; set; }
	}
	public delegate void BaseContainerValidateEditorEventHandler(object sender, BaseContainerValidateEditorEventArgs e);

	public class CheckedListBoxItem
	{
		internal CheckState state;
		internal CheckedListBoxItemCollection owner;

		public CheckedListBoxItem(object value) { Value = value; }
		public object Value { get; set; }
		public CheckState CheckState { get => state; set { state = value; owner?.Raise(); } }
		public override string ToString() => Convert.ToString(Value);
	}

	public class RadioGroupItem
	{
		public RadioGroupItem(object value, string description) { Value = value; Description = description; }
		public object Value { get; set; }
		public string Description { get; set; }
	}

	public class ImageComboBoxItem
	{
		public ImageComboBoxItem(object value, int imageIndex) { Value = value; ImageIndex = imageIndex; }
		public object Value { get; set; }
		public int ImageIndex { get; set; }
	}

	public class LookUpColumnInfo
	{
		/// <summary>
		/// Only the field name is kept here. DevExpress also stores the caption, width, format,
		/// visibility, alignment and sort settings that are passed in.
		/// </summary>
		public LookUpColumnInfo(string fieldName, string caption, int width, FormatType formatType, string formatString, bool visible,
			HorzAlignment alignment, DevExpress.Data.ColumnSortOrder sortOrder, DefaultBoolean allowSort) { FieldName = fieldName; }
		public string FieldName { get; }
	}

	/// <summary>A list that tells its owner editor when it changes; AddRange takes any collection.</summary>
	public class NotifyingList<T> : List<T>
	{
		internal event Action Changed;
		internal void Raise() => Changed?.Invoke();
		public new void Add(T item) { base.Add(item); Raise(); }
		public new void Clear() { base.Clear(); Raise(); }
		internal void AddAll(IEnumerable items) { base.AddRange(items.Cast<T>()); Raise(); }
	}

	public class ComboBoxItemCollection : NotifyingList<object>
	{
		public void AddRange(ICollection items) => AddAll(items);
	}

	public class CheckedListBoxItemCollection : NotifyingList<CheckedListBoxItem>
	{
		public void AddRange(ICollection items) => AddAll(items.Cast<object>().Select(x => x as CheckedListBoxItem ?? new CheckedListBoxItem(x)).Select(x => { x.owner = this; return x; }).ToList());
	}

	public class RadioGroupItemCollection : NotifyingList<RadioGroupItem>
	{
		public void AddRange(RadioGroupItem[] items) => AddAll(items);
	}

	public class ImageComboBoxItemCollection : NotifyingList<ImageComboBoxItem> { }

	public class LookUpColumnInfoCollection : List<LookUpColumnInfo> { }
}

namespace DevExpress.XtraEditors.Mask
{
	public enum MaskType { None, Numeric }

	public class MaskProperties
	{
		public MaskType MaskType { get; set; }
	}
}

namespace DevExpress.XtraEditors.ViewInfo
{
	public class BaseEditViewInfo { } // keeps the namespace MonForm imports
}

namespace DevExpress.XtraEditors.Repository
{
	using DevExpress.XtraEditors.Controls;
	using DevExpress.XtraEditors.Mask;

	/// <summary>Settings of an editor (its Properties) or of a grid column's cell editor.</summary>
	public class RepositoryItem : Component, ISupportInitialize
	{
		bool readOnly;

		public RepositoryItem() { Buttons.Changed += OnChanged; }

		internal event Action Changed;
		internal void OnChanged() => Changed?.Invoke();

		public string Name { get; set; }
		public bool AutoHeight { get; set; }
		public bool ReadOnly { get => readOnly; set { readOnly = value; OnChanged(); } }
		public string NullText { get; set; } = "";
		public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();
		public void BeginInit() { }
		public void EndInit() => OnChanged();
	}

	public class MaskSettings
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object>();
		/// <summary>
		/// Values are only recorded here and nothing reads them, so no mask limits the input. In
		/// DevExpress these settings configure the editor's mask.
		/// </summary>
		public void Set(string name, object value) => values[name] = value;
	}

	public class RepositoryItemTextEdit : RepositoryItem
	{
		public FormatInfo DisplayFormat { get; } = new FormatInfo();
		public FormatInfo EditFormat { get; } = new FormatInfo();
		public MaskProperties Mask { get; } = new MaskProperties();
		public MaskSettings MaskSettings { get; } = new MaskSettings();
	}

	public class RepositoryItemMemoEdit : RepositoryItemTextEdit { }

	public class RepositoryItemMemoExEdit : RepositoryItemTextEdit
	{
		public bool ShowIcon { get; set; }
	}

	public class RepositoryItemDateEdit : RepositoryItemTextEdit
	{
		public RepositoryItemTextEdit CalendarTimeProperties { get; } = new RepositoryItemTextEdit();
	}

	public class RepositoryItemSpinEdit : RepositoryItemTextEdit
	{
		public decimal MaxValue { get; set; }
		public decimal MinValue { get; set; }
		public decimal Increment { get; set; } = 1;
		public bool IsFloatValue { get; set; } = true;
		public DefaultBoolean AllowNullInput { get; set; }
	}

	public class RepositoryItemComboBox : RepositoryItemTextEdit
	{
		TextEditStyles style;

		public RepositoryItemComboBox() { Items.Changed += OnChanged; }

		public ComboBoxItemCollection Items { get; } = new ComboBoxItemCollection();
		public TextEditStyles TextEditStyle { get => style; set { style = value; OnChanged(); } }
		public int DropDownRows { get; set; }
		public bool AutoComplete { get; set; }
		public event CustomItemDisplayTextEventHandler CustomItemDisplayText;

		internal string ItemText(object editor, object value, string text)
		{
			if (CustomItemDisplayText == null) return text;
			var e = new CustomItemDisplayTextEventArgs(value, text);
			CustomItemDisplayText(editor, e);
			return e.DisplayText;
		}
	}

	public class RepositoryItemCheckedComboBoxEdit : RepositoryItemTextEdit
	{
		public CheckedListBoxItemCollection Items { get; } = new CheckedListBoxItemCollection();
		public string SelectAllItemCaption { get; set; }
	}

	public class RepositoryItemLookUpEditBase : RepositoryItemTextEdit
	{
		object dataSource;
		TextEditStyles style;

		public object DataSource { get => dataSource; set { dataSource = value; OnChanged(); } }
		public string DisplayMember { get; set; }
		public string ValueMember { get; set; }
		public string KeyMember { get; set; }
		public DefaultBoolean AcceptEditorTextAsNewValue { get; set; }
		public TextEditStyles TextEditStyle { get => style; set { style = value; OnChanged(); } }
	}

	public class RepositoryItemLookUpEdit : RepositoryItemLookUpEditBase
	{
		public LookUpColumnInfoCollection Columns { get; } = new LookUpColumnInfoCollection();
		public int DropDownRows { get; set; }
		public SearchMode SearchMode { get; set; }
		public PopupFilterMode PopupFilterMode { get; set; }
		public bool ImmediatePopup { get; set; }
		public DefaultBoolean UseAdvancedMode { get; set; }
		public bool UseDropDownRowsAsMaxCount { get; set; }
	}

	public class RepositoryItemSearchLookUpEdit : RepositoryItemLookUpEditBase
	{
		public DevExpress.XtraGrid.Views.Grid.GridView PopupView { get; set; }
		public DevExpress.XtraGrid.Views.Grid.GridView View => PopupView ?? (PopupView = new DevExpress.XtraGrid.Views.Grid.GridView());
		public bool ShowClearButton { get; set; }
	}

	public class RepositoryItemCheckEdit : RepositoryItem
	{
		string caption;

		public string Caption { get => caption; set { caption = value; OnChanged(); } }
		public int RadioGroupIndex { get; set; } = -1;
		public event EventHandler CheckStateChanged;
		internal void RaiseCheckStateChanged(object sender) => CheckStateChanged?.Invoke(sender, EventArgs.Empty);
	}

	public class RepositoryItemRadioGroup : RepositoryItem
	{
		public RepositoryItemRadioGroup() { Items.Changed += OnChanged; }
		public RadioGroupItemCollection Items { get; } = new RadioGroupItemCollection();
		public RadioGroupItemsLayout ItemsLayout { get; set; }
	}

	/// <summary>Grid cell showing an image chosen by the cell value.</summary>
	public class RepositoryItemImageComboBox : RepositoryItem
	{
		public ImageComboBoxItemCollection Items { get; } = new ImageComboBoxItemCollection();
		public ImageList SmallImages { get; set; }
		public HorzAlignment GlyphAlignment { get; set; }
		public ShowDropDown ShowDropDown { get; set; }

		public void AddEnum<TEnum>()
		{
			foreach (var v in Enum.GetValues(typeof(TEnum)))
				Items.Add(new ImageComboBoxItem(v, -1));
		}

		internal Image ImageOf(object value)
		{
			var item = Items.FirstOrDefault(x => Equals(x.Value, value));
			if (item == null || SmallImages == null || item.ImageIndex < 0 || item.ImageIndex >= SmallImages.Images.Count) return null;
			return SmallImages.Images[item.ImageIndex];
		}
	}

	public class RepositoryItemProgressBar : RepositoryItem
	{
		public bool ShowTitle { get; set; }
	}

	public class RepositoryItemSearchControl : RepositoryItemTextEdit
	{
		public object Client { get; set; }
		public int FindDelay { get; set; }
		public string NullValuePrompt { get; set; }
	}

	public class ClearButton : EditorButton
	{
		public ClearButton() : base(ButtonPredefines.Clear) { }
	}

	public class SearchButton : EditorButton
	{
		public SearchButton() : base(ButtonPredefines.Search) { }
	}
}
