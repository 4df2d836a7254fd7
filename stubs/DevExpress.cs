// Stand-in for the DevExpress WinForms suite (commercial, not served by any registry): only the
// members that frmMain and frmDatosServidor set, on plain Windows Forms controls.
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    /// <summary>
    /// Only the values the forms set are declared; DevExpress's DefaultBoolean also has False and
    /// Default.
    /// </summary>
    public enum DefaultBoolean { True }
    public enum HorzAlignment { Center }
    public enum VertAlignment { Center }
    public enum HKeyPrefix { None }
    public enum Trimming { Character }
    public enum WordWrap { Word }
    public enum ToolTipIconType { Information }

    public class TextOptions
    {
        public HorzAlignment HAlignment { get; set; }
        public VertAlignment VAlignment { get; set; }
        public HKeyPrefix HotkeyPrefix { get; set; }
        public Trimming Trimming { get; set; }
        public WordWrap WordWrap { get; set; }
    }

    public class Appearance
    {
        public Color BackColor { get; set; }
        public Font Font { get; set; }
        public LinearGradientMode GradientMode { get; set; }
        public TextOptions TextOptions { get; } = new TextOptions();
    }
}

namespace DevExpress.Utils.Drawing
{
    public enum ProgressAnimationMode { Cycle }
}

namespace DevExpress.LookAndFeel
{
    public enum LookAndFeelStyle { UltraFlat }

    public class LookAndFeel
    {
        public LookAndFeelStyle Style { get; set; }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum BorderStyles { Flat, HotFlat }
    public enum EditValueChangedFiringMode { Default }
    public enum ProgressKind { Vertical }
    public enum ProgressViewStyle { Solid }
}

namespace DevExpress.XtraEditors.Repository
{
    using DevExpress.Utils;
    using DevExpress.XtraEditors.Controls;

    public enum ExportMode { DisplayText }

    /// <summary>The editor settings of a marquee progress bar; the control reads none of them.</summary>
    public class MarqueeProgressBarProperties : ISupportInitialize
    {
        public AccessibleRole AccessibleRole { get; set; }
        public Appearance Appearance { get; } = new Appearance();
        public Appearance AppearanceDisabled { get; } = new Appearance();
        public Appearance AppearanceFocused { get; } = new Appearance();
        public Appearance AppearanceReadOnly { get; } = new Appearance();
        public BorderStyles BorderStyle { get; set; }
        public EditValueChangedFiringMode EditValueChangedFiringMode { get; set; }
        public ExportMode ExportMode { get; set; }
        public DevExpress.LookAndFeel.LookAndFeel LookAndFeel { get; } = new DevExpress.LookAndFeel.LookAndFeel();
        public DevExpress.Utils.Drawing.ProgressAnimationMode ProgressAnimationMode { get; set; }
        public ProgressKind ProgressKind { get; set; }
        public ProgressViewStyle ProgressViewStyle { get; set; }
        public bool ShowTitle { get; set; }

        /// <summary>
        /// Both do nothing here, whereas DevExpress repository items use BeginInit and EndInit to
        /// hold back change notifications until initialization ends.
        /// </summary>
        public void BeginInit() { }
        public void EndInit() { }
    }
}

namespace DevExpress.XtraEditors
{
    using DevExpress.Utils;
    using DevExpress.XtraEditors.Repository;

    /// <summary>A progress bar that runs a marquee.</summary>
    public class MarqueeProgressBarControl : ProgressBar
    {
        public MarqueeProgressBarControl()
        {
            Style = ProgressBarStyle.Marquee;
        }

        public DefaultBoolean AllowHtmlTextInToolTip { get; set; }
        public object EditValue { get; set; }
        public MarqueeProgressBarProperties Properties { get; } = new MarqueeProgressBarProperties();
        public ToolTipIconType ToolTipIconType { get; set; }
    }
}

namespace DevExpress.Utils.Frames
{
    using DevExpress.XtraEditors.Controls;

    /// <summary>A note panel: shows its Text like a label.</summary>
    public class NotePanel : Label
    {
        public new BorderStyles BorderStyle { get; set; }
    }

    public class NotePanel8_1 : NotePanel
    {
        public int MaxRows { get; set; }
    }
}
