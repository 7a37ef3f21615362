// Stand-in for the Krypton toolkit (ComponentFactory.Krypton.Toolkit), an outside UI library that
// no package registry serves. It is not the toolkit: each Krypton control is the matching Windows
// Forms control, so it draws and behaves as plain WinForms. Style objects (StateCommon, palettes,
// GridStyles) keep what is set and pass a value on to the control only where it maps plainly
// (text colour and font, back colour and image). Only the members the project uses are here.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ComponentFactory.Krypton.Toolkit
{
    public enum PaletteMode { Global, ProfessionalSystem, Custom }
    public enum PaletteBackStyle { PanelClient, PanelAlternate, ControlClient, GridHeaderSheet, GridBackgroundList, TabCustom2 }
    public enum ButtonStyle { Standalone, Alternate, NavigatorStack }
    public enum LabelStyle { NormalControl, BoldControl, TitleControl, NormalPanel, BoldPanel, TitlePanel }
    public enum InputControlStyle { Standalone, Custom1 }
    public enum DataGridViewStyle { List, Sheet, Mixed }
    public enum InheritBool { Inherit, True, False }
    [Flags] public enum PaletteDrawBorders { None = 0, Top = 1, Bottom = 2, Left = 4, Right = 8, All = 15 }
    public enum PaletteTextHint { Inherit }
    public enum PaletteRelativeAlign { Near, Center, Far, Inherit }
    public enum PaletteColorStyle { Inherit, Dashed }
    public enum PaletteGraphicsHint { Inherit, None }
    public enum PaletteImageStyle { Inherit, CenterMiddle }
    public enum VisualOrientation { Top, Bottom, Left, Right }

    /// <summary>Values of a button or label: Values.Text is the control's own Text.</summary>
    public class ContentValues
    {
        private readonly Control _owner;

        internal ContentValues(Control owner) { _owner = owner; }

        public string Text { get { return _owner.Text; } set { _owner.Text = value; } }

        public Image Image
        {
            get { return (_owner as ButtonBase)?.Image ?? (_owner as Label)?.Image; }
            set { if (_owner is ButtonBase button) button.Image = value; else if (_owner is Label label) label.Image = value; }
        }
    }

    /// <summary>Text style: colour and font go to the owning control, if any.</summary>
    public class PaletteText
    {
        private readonly Control _owner;
        private Color _color1;
        private Font _font;
        private PaletteRelativeAlign _textH = PaletteRelativeAlign.Inherit, _textV = PaletteRelativeAlign.Inherit;

        internal PaletteText(Control owner) { _owner = owner; }

        public Color Color1 { get { return _color1; } set { _color1 = value; if (_owner != null) _owner.ForeColor = value; } }
        public Font Font { get { return _font; } set { _font = value; if (_owner != null && value != null) _owner.Font = value; } }
        public PaletteTextHint Hint { get; set; }
        public PaletteRelativeAlign TextH { get { return _textH; } set { _textH = value; Align(); } }
        public PaletteRelativeAlign TextV { get { return _textV; } set { _textV = value; Align(); } }

        private void Align()
        {
            var h = _textH == PaletteRelativeAlign.Inherit ? 0 : (int)_textH;
            var v = _textV == PaletteRelativeAlign.Inherit ? 1 : (int)_textV;
            if (_owner is Label label) label.TextAlign = (ContentAlignment)((1 << h) << (4 * v));
        }
    }

    /// <summary>Background style: colour and image go to the owning control, if any.</summary>
    public class PaletteBack
    {
        private readonly Control _owner;
        private Color _color1;
        private Image _image;

        internal PaletteBack(Control owner) { _owner = owner; }

        public Color Color1 { get { return _color1; } set { _color1 = value; if (_owner != null) _owner.BackColor = value; } }
        public Image Image { get { return _image; } set { _image = value; if (_owner != null) _owner.BackgroundImage = value; } }
        public InheritBool Draw { get; set; }
    }

    /// <summary>Border style: only kept, plain WinForms draws its own borders.</summary>
    public class PaletteBorder
    {
        public Color Color1 { get; set; }
        public PaletteColorStyle ColorStyle { get; set; }
        public InheritBool Draw { get; set; }
        public PaletteDrawBorders DrawBorders { get; set; }
        public PaletteGraphicsHint GraphicsHint { get; set; }
        public int Width { get; set; }
        public int Rounding { get; set; }
    }

    public class PaletteContent
    {
        internal PaletteContent(Control owner) { ShortText = new PaletteText(owner); }

        public PaletteText ShortText { get; }
    }

    /// <summary>One state of a control or palette style (StateCommon, StateSelected, ...).</summary>
    public class PaletteState
    {
        private readonly Control _owner;
        private PaletteBack _back;
        private PaletteBorder _border;
        private PaletteContent _content;
        private PaletteState _dataCell, _headerColumn;

        internal PaletteState(Control owner = null) { _owner = owner; }

        public PaletteBack Back => _back ?? (_back = new PaletteBack(_owner));
        public PaletteBorder Border => _border ?? (_border = new PaletteBorder());
        public PaletteContent Content => _content ?? (_content = new PaletteContent(_owner));
        public PaletteText ShortText => Content.ShortText;
        public InheritBool Draw { get; set; }
        public PaletteBackStyle BackStyle { get; set; }
        public PaletteImageStyle ImageStyle { get; set; }
        public PaletteState DataCell => _dataCell ?? (_dataCell = new PaletteState());
        public PaletteState HeaderColumn => _headerColumn ?? (_headerColumn = new PaletteState());
    }

    /// <summary>A named style of a palette; only kept.</summary>
    public class PaletteStyle
    {
        public PaletteState StateCommon { get; } = new PaletteState();
        public PaletteState StateCheckedNormal { get; } = new PaletteState();
        public PaletteState StateCheckedTracking { get; } = new PaletteState();
        public PaletteState OverrideNotVisited { get; } = new PaletteState();
        public PaletteState OverridePressed { get; } = new PaletteState();
    }

    public class PaletteButtonStyles
    {
        public PaletteStyle ButtonStandalone { get; } = new PaletteStyle();
        public PaletteStyle ButtonNavigatorStack { get; } = new PaletteStyle();
    }

    public class PaletteInputControlStyles
    {
        public PaletteStyle InputControlStandalone { get; } = new PaletteStyle();
    }

    public class PaletteLabelStyles
    {
        public PaletteStyle LabelCommon { get; } = new PaletteStyle();
        public PaletteStyle LabelBoldControl { get; } = new PaletteStyle();
        public PaletteStyle LabelTitleControl { get; } = new PaletteStyle();
        public PaletteStyle LabelNormalPanel { get; } = new PaletteStyle();
        public PaletteStyle LabelTitlePanel { get; } = new PaletteStyle();
    }

    /// <summary>A set of styles that controls may name; it is kept, not applied.</summary>
    public class KryptonPalette : Component
    {
        public KryptonPalette() { }

        public KryptonPalette(IContainer container) { container?.Add(this); }

        public PaletteMode BasePaletteMode { get; set; }
        public PaletteButtonStyles ButtonStyles { get; } = new PaletteButtonStyles();
        public PaletteInputControlStyles InputControlStyles { get; } = new PaletteInputControlStyles();
        public PaletteLabelStyles LabelStyles { get; } = new PaletteLabelStyles();
    }

    public class KryptonManager : Component
    {
        public KryptonManager() { }

        public KryptonManager(IContainer container) { container?.Add(this); }

        public PaletteMode GlobalPaletteMode { get; set; }
        public KryptonPalette GlobalPalette { get; set; }
    }

    public class KryptonForm : Form
    {
        public bool AllowFormChrome { get; set; } = true;
        public bool AllowStatusStripMerge { get; set; } = true;
    }

    public class KryptonPanel : Panel, ISupportInitialize
    {
        public KryptonPanel() { StateCommon = new PaletteState(this); }

        public PaletteMode PaletteMode { get; set; }
        public KryptonPalette Palette { get; set; }
        public PaletteBackStyle PanelBackStyle { get; set; }
        public PaletteState StateCommon { get; }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    /// <summary>A panel filling one side of a KryptonSplitContainer.</summary>
    public class KryptonSplitterPanel : KryptonPanel
    {
        public KryptonSplitterPanel() { Dock = DockStyle.Fill; }
    }

    /// <summary>
    /// WinForms' SplitterPanel is sealed, so each side holds a KryptonSplitterPanel, which the
    /// new Panel1 and Panel2 properties give out.
    /// </summary>
    public class KryptonSplitContainer : SplitContainer
    {
        public KryptonSplitContainer()
        {
            base.Panel1.Controls.Add(Panel1);
            base.Panel2.Controls.Add(Panel2);
        }

        public new KryptonSplitterPanel Panel1 { get; } = new KryptonSplitterPanel();
        public new KryptonSplitterPanel Panel2 { get; } = new KryptonSplitterPanel();
        public PaletteMode PaletteMode { get; set; }
        public PaletteBackStyle ContainerBackStyle { get; set; }
    }

    public class KryptonGroupBox : GroupBox, ISupportInitialize
    {
        public KryptonGroupBox() { Controls.Add(Panel); }

        /// <summary>Holds the children of the group.</summary>
        public KryptonPanel Panel { get; } = new KryptonPanel { Dock = DockStyle.Fill };

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    /// <summary>Heading of a header bar; the bar shows while it is visible and has text.</summary>
    public class HeaderValues
    {
        private readonly Label _bar;
        private bool _visible = true;

        internal HeaderValues(Label bar) { _bar = bar; Show(); }

        public string Heading { get { return _bar.Text; } set { _bar.Text = value; Show(); } }
        public Image Image { get; set; }

        internal bool Visible { get { return _visible; } set { _visible = value; Show(); } }

        private void Show() { _bar.Visible = _visible && !string.IsNullOrEmpty(_bar.Text); }
    }

    /// <summary>A panel with a header bar above and below its content Panel.</summary>
    public class KryptonHeaderGroup : Panel, ISupportInitialize
    {
        public KryptonHeaderGroup()
        {
            var primary = new Label { Dock = DockStyle.Top, Height = 24, TextAlign = ContentAlignment.MiddleLeft };
            var secondary = new Label { Dock = DockStyle.Bottom, Height = 20, TextAlign = ContentAlignment.MiddleLeft };
            primary.Font = new Font(primary.Font, FontStyle.Bold);
            ValuesPrimary = new HeaderValues(primary);
            ValuesSecondary = new HeaderValues(secondary);
            Controls.AddRange(new Control[] { Panel, secondary, primary });
        }

        public KryptonPanel Panel { get; } = new KryptonPanel { Dock = DockStyle.Fill };
        public HeaderValues ValuesPrimary { get; }
        public HeaderValues ValuesSecondary { get; }
        public bool HeaderVisiblePrimary { get { return ValuesPrimary.Visible; } set { ValuesPrimary.Visible = value; } }
        public bool HeaderVisibleSecondary { get { return ValuesSecondary.Visible; } set { ValuesSecondary.Visible = value; } }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    /// <summary>A line between areas.</summary>
    public class KryptonBorderEdge : Panel
    {
        public KryptonBorderEdge() { BackColor = SystemColors.ControlDark; }
    }

    public class KryptonButton : Button
    {
        public KryptonButton()
        {
            Values = new ContentValues(this);
            StateCommon = new PaletteState(this);
        }

        public ButtonStyle ButtonStyle { get; set; }
        public PaletteMode PaletteMode { get; set; }
        public KryptonPalette Palette { get; set; }
        public ContentValues Values { get; }
        public PaletteState StateCommon { get; }
    }

    /// <summary>
    /// A button that stays pressed: a click flips Checked. CheckedChanging comes before each
    /// change of Checked and can cancel it; CheckedChanged comes after.
    /// </summary>
    public class KryptonCheckButton : KryptonButton
    {
        private bool _checked;

        public event CancelEventHandler CheckedChanging;
        public event EventHandler CheckedChanged;

        public bool Checked
        {
            get { return _checked; }
            set
            {
                if (value == _checked) return;
                var e = new CancelEventArgs();
                CheckedChanging?.Invoke(this, e);
                if (e.Cancel) return;
                _checked = value;
                Invalidate();
                CheckedChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        protected override void OnClick(EventArgs e)
        {
            Checked = !Checked;
            base.OnClick(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!_checked) return;
            using (var pen = new Pen(SystemColors.Highlight, 3))
            {
                e.Graphics.DrawRectangle(pen, 1, 1, Width - 3, Height - 3);
            }
        }
    }

    public class KryptonCheckBox : CheckBox
    {
        private VisualOrientation _checkPosition = VisualOrientation.Left;

        public KryptonCheckBox()
        {
            AutoSize = true;
            Values = new ContentValues(this);
            StateCommon = new PaletteState(this);
        }

        public VisualOrientation CheckPosition
        {
            get { return _checkPosition; }
            set
            {
                _checkPosition = value;
                CheckAlign = value == VisualOrientation.Right ? ContentAlignment.MiddleRight : ContentAlignment.MiddleLeft;
            }
        }

        public ContentValues Values { get; }
        public PaletteState StateCommon { get; }
    }

    public class KryptonRadioButton : RadioButton
    {
        public KryptonRadioButton()
        {
            AutoSize = true;
            Values = new ContentValues(this);
        }

        public ContentValues Values { get; }
    }

    public class KryptonLabel : Label
    {
        public KryptonLabel()
        {
            AutoSize = true;
            Values = new ContentValues(this);
            StateCommon = new PaletteState(this);
        }

        public LabelStyle LabelStyle { get; set; }
        public PaletteMode PaletteMode { get; set; }
        public KryptonPalette Palette { get; set; }
        public ContentValues Values { get; }
        public PaletteState StateCommon { get; }
    }

    public class KryptonLinkLabel : LinkLabel
    {
        public KryptonLinkLabel()
        {
            AutoSize = true;
            Values = new ContentValues(this);
            StateCommon = new PaletteState(this);
        }

        public LabelStyle LabelStyle { get; set; }
        public PaletteMode PaletteMode { get; set; }
        public KryptonPalette Palette { get; set; }
        public ContentValues Values { get; }
        public PaletteState StateCommon { get; }
    }

    public class KryptonTextBox : TextBox
    {
        public InputControlStyle InputControlStyle { get; set; }
        public PaletteMode PaletteMode { get; set; }
        public KryptonPalette Palette { get; set; }
    }

    public class KryptonRichTextBox : RichTextBox { }

    public class KryptonComboBox : ComboBox { }

    public class KryptonDateTimePicker : DateTimePicker { }

    public class KryptonTreeView : TreeView { }

    public class KryptonCheckedListBox : CheckedListBox { }

    public class DataGridViewStyles
    {
        public DataGridViewStyle Style { get; set; }
        public PaletteBackStyle StyleBackground { get; set; }
    }

    public class KryptonDataGridView : DataGridView
    {
        public DataGridViewStyles GridStyles { get; } = new DataGridViewStyles();
        public PaletteState StateCommon { get; } = new PaletteState();
        public PaletteState StateSelected { get; } = new PaletteState();
    }

    public class KryptonDataGridViewTextBoxColumn : DataGridViewTextBoxColumn { }

    public class KryptonDataGridViewCheckBoxColumn : DataGridViewCheckBoxColumn { }

    public class KryptonContextMenuItems : ContextMenuStrip { }

    public class KryptonContextMenuItem : ToolStripMenuItem { }
}
