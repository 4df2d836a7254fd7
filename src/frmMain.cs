/*
 * Shows a borderless, centered splash window with welcome text and a cycling marquee bar. A timer
 * closes the window by itself after eight seconds.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GDESPACHO.Servidor
{
	public class frmMain : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Timer MyTimer;
        private DevExpress.XtraEditors.MarqueeProgressBarControl barProgresoConexion;
        private System.Windows.Forms.Label label1;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label etiMensaje;

		
		public frmMain()
		{
			//
			// Requerido para admitir el Diseñador de Windows Forms
			//
			MyTimer = new System.Windows.Forms.Timer();
			InitializeComponent();
			this.Opacity = .90;
			// 8000 ms means the splash closes after 8 seconds.
			MyTimer.Interval = 8000;
			MyTimer.Tick += new EventHandler(Close);
			MyTimer.Enabled = true;
		 	// This must run after InitializeComponent, which loads the background image. Together
		 	// with the White TransparencyKey, white pixels become see-through.
		 	Bitmap bittemp = (Bitmap)this.BackgroundImage;
		 	bittemp.MakeTransparent(Color.FromArgb(255,255,255));
		}
       
        private void Close(Object sender, EventArgs e)
        {
            // Resolves to the parameterless Form.Close, not to this handler, so there is no
            // recursion.
            this.Close();
        }
		protected override void Dispose(bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
				// The timer is not in the components container, so it has to be disposed here
				// explicitly.
				MyTimer.Dispose();
			}
			base.Dispose( disposing );
		}
		#region CÓDIGO GENERADO POR EL DISEÑADOR DE WINDOWS FORMS
		/// <summary>
		/// Método necesario para admitir el Diseñador. No se puede modificar
		/// el contenido del método con el editor de código.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            this.etiMensaje = new System.Windows.Forms.Label();
            this.barProgresoConexion = new DevExpress.XtraEditors.MarqueeProgressBarControl();
            this.label1 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.barProgresoConexion.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // etiMensaje
            // 
            this.etiMensaje.BackColor = System.Drawing.Color.Transparent;
            this.etiMensaje.Font = new System.Drawing.Font("Palatino Linotype", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.etiMensaje.ForeColor = System.Drawing.Color.White;
            this.etiMensaje.Location = new System.Drawing.Point(8, 120);
            this.etiMensaje.Name = "etiMensaje";
            this.etiMensaje.Size = new System.Drawing.Size(480, 56);
            this.etiMensaje.TabIndex = 2;
            this.etiMensaje.Text = "Conectando al gESdES Server";
            this.etiMensaje.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            // 
            // barProgresoConexion
            // 
            this.barProgresoConexion.AllowHtmlTextInToolTip = DevExpress.Utils.DefaultBoolean.True;
            this.barProgresoConexion.EditValue = "";
            this.barProgresoConexion.Location = new System.Drawing.Point(8, 91);
            this.barProgresoConexion.Name = "barProgresoConexion";
            this.barProgresoConexion.Properties.AccessibleRole = System.Windows.Forms.AccessibleRole.ProgressBar;
            this.barProgresoConexion.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.barProgresoConexion.Properties.Appearance.Font = new System.Drawing.Font("Open Sans", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.barProgresoConexion.Properties.Appearance.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Horizontal;
            this.barProgresoConexion.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.barProgresoConexion.Properties.Appearance.TextOptions.HotkeyPrefix = DevExpress.Utils.HKeyPrefix.None;
            this.barProgresoConexion.Properties.Appearance.TextOptions.Trimming = DevExpress.Utils.Trimming.Character;
            this.barProgresoConexion.Properties.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.barProgresoConexion.Properties.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Word;
            this.barProgresoConexion.Properties.AppearanceDisabled.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Horizontal;
            this.barProgresoConexion.Properties.AppearanceDisabled.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.barProgresoConexion.Properties.AppearanceDisabled.TextOptions.HotkeyPrefix = DevExpress.Utils.HKeyPrefix.None;
            this.barProgresoConexion.Properties.AppearanceDisabled.TextOptions.Trimming = DevExpress.Utils.Trimming.Character;
            this.barProgresoConexion.Properties.AppearanceDisabled.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.barProgresoConexion.Properties.AppearanceDisabled.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Word;
            this.barProgresoConexion.Properties.AppearanceFocused.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Horizontal;
            this.barProgresoConexion.Properties.AppearanceFocused.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.barProgresoConexion.Properties.AppearanceFocused.TextOptions.HotkeyPrefix = DevExpress.Utils.HKeyPrefix.None;
            this.barProgresoConexion.Properties.AppearanceFocused.TextOptions.Trimming = DevExpress.Utils.Trimming.Character;
            this.barProgresoConexion.Properties.AppearanceFocused.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.barProgresoConexion.Properties.AppearanceFocused.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Word;
            this.barProgresoConexion.Properties.AppearanceReadOnly.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Horizontal;
            this.barProgresoConexion.Properties.AppearanceReadOnly.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.barProgresoConexion.Properties.AppearanceReadOnly.TextOptions.HotkeyPrefix = DevExpress.Utils.HKeyPrefix.None;
            this.barProgresoConexion.Properties.AppearanceReadOnly.TextOptions.Trimming = DevExpress.Utils.Trimming.Character;
            this.barProgresoConexion.Properties.AppearanceReadOnly.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.barProgresoConexion.Properties.AppearanceReadOnly.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Word;
            this.barProgresoConexion.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Flat;
            this.barProgresoConexion.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Default;
            this.barProgresoConexion.Properties.ExportMode = DevExpress.XtraEditors.Repository.ExportMode.DisplayText;
            this.barProgresoConexion.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.UltraFlat;
            this.barProgresoConexion.Properties.ProgressAnimationMode = DevExpress.Utils.Drawing.ProgressAnimationMode.Cycle;
            this.barProgresoConexion.Properties.ProgressKind = DevExpress.XtraEditors.Controls.ProgressKind.Vertical;
            this.barProgresoConexion.Properties.ProgressViewStyle = DevExpress.XtraEditors.Controls.ProgressViewStyle.Solid;
            this.barProgresoConexion.Properties.ShowTitle = true;
            this.barProgresoConexion.Size = new System.Drawing.Size(480, 23);
            this.barProgresoConexion.TabIndex = 3;
            this.barProgresoConexion.ToolTipIconType = DevExpress.Utils.ToolTipIconType.Information;
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Palatino Linotype", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(8, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(480, 61);
            this.label1.TabIndex = 4;
            this.label1.Text = "Bienvenido a gESdES-Despacho";
            this.label1.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(5F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(500, 200);
            this.ControlBox = false;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.barProgresoConexion);
            this.Controls.Add(this.etiMensaje);
            this.Cursor = System.Windows.Forms.Cursors.AppStarting;
            this.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmMain";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "frmMain";
            this.TransparencyKey = System.Drawing.Color.White;
            ((System.ComponentModel.ISupportInitialize)(this.barProgresoConexion.Properties)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion
	
	}
}
