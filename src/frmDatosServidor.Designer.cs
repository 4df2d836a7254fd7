namespace GDESPACHO.Servidor
{
    partial class frmDatosServidor
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ContextMenuStrip trayContextMenu;
        private System.Windows.Forms.ToolStripMenuItem itmConfiguracion;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
        private System.Windows.Forms.ToolStripMenuItem itmSalir;
        private System.Windows.Forms.PictureBox imgError;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private DevExpress.Utils.Frames.NotePanel8_1 etiError;
        private DevExpress.Utils.Frames.NotePanel notePanel3;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.NotifyIcon TrayIcon;
        private System.Windows.Forms.Button btnIniciar;
        private System.Windows.Forms.Button btnCancelar;
        private System.Windows.Forms.MaskedTextBox editPuerto;
        private IPAddressBox.IPAddressBoxs.IPAddressControl editIP;

        /// <summary>
        /// Limpiar los recursos que se estén utilizando.
        /// </summary>
        /// <param name="disposing">true si los recursos administrados se deben eliminar; false en caso contrario.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Código generado por el Diseñador de Windows Forms

        /// <summary>
        /// Método necesario para admitir el Diseñador. No se puede modificar
        /// el contenido de este método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmDatosServidor));
            this.trayContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.itmConfiguracion = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.itmSalir = new System.Windows.Forms.ToolStripMenuItem();
            this.imgError = new System.Windows.Forms.PictureBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.etiError = new DevExpress.Utils.Frames.NotePanel8_1();
            this.notePanel3 = new DevExpress.Utils.Frames.NotePanel();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.TrayIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.btnIniciar = new System.Windows.Forms.Button();
            this.btnCancelar = new System.Windows.Forms.Button();
            this.editPuerto = new System.Windows.Forms.MaskedTextBox();
            this.editIP = new IPAddressBox.IPAddressBoxs.IPAddressControl();
            this.trayContextMenu.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgError)).BeginInit();
            this.SuspendLayout();
            // 
            // trayContextMenu
            // 
            this.trayContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.itmConfiguracion,
            this.toolStripSeparator9,
            this.itmSalir});
            this.trayContextMenu.Name = "ExxamTray";
            this.trayContextMenu.Size = new System.Drawing.Size(163, 54);
            this.trayContextMenu.Text = "eXxam! Seervidor";
            // 
            // itmConfiguracion
            // 
            this.itmConfiguracion.Name = "itmConfiguracion";
            this.itmConfiguracion.Size = new System.Drawing.Size(162, 22);
            this.itmConfiguracion.Text = "Configuración";
            this.itmConfiguracion.Click += new System.EventHandler(this.itmConfiguracion_Click);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            this.toolStripSeparator9.Size = new System.Drawing.Size(159, 6);
            // 
            // itmSalir
            // 
            this.itmSalir.Name = "itmSalir";
            this.itmSalir.Size = new System.Drawing.Size(162, 22);
            this.itmSalir.Text = "Salir";
            this.itmSalir.Click += new System.EventHandler(this.ExitApplication);
            // 
            // imgError
            // 
            this.imgError.Location = new System.Drawing.Point(9, 60);
            this.imgError.Name = "imgError";
            this.imgError.Size = new System.Drawing.Size(29, 21);
            this.imgError.TabIndex = 40;
            this.imgError.TabStop = false;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 12);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(123, 13);
            this.label2.TabIndex = 38;
            this.label2.Text = "Datos del Programa GDS";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(171, 64);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(25, 13);
            this.label1.TabIndex = 35;
            this.label1.Text = "Port";
            // 
            // etiError
            // 
            this.etiError.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.HotFlat;
            this.etiError.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.etiError.Location = new System.Drawing.Point(50, 120);
            this.etiError.MaxRows = 2;
            this.etiError.Name = "etiError";
            this.etiError.Size = new System.Drawing.Size(246, 52);
            this.etiError.TabIndex = 24;
            this.etiError.TabStop = false;
            // 
            // notePanel3
            // 
            this.notePanel3.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.HotFlat;
            this.notePanel3.ForeColor = System.Drawing.Color.Black;
            this.notePanel3.Location = new System.Drawing.Point(9, 31);
            this.notePanel3.Name = "notePanel3";
            this.notePanel3.Size = new System.Drawing.Size(287, 84);
            this.notePanel3.TabIndex = 33;
            this.notePanel3.TabStop = false;
            this.notePanel3.Text = "Indique la IP y Port del Servidor de SQL MySQL para acceder a la Base de Datos de" +
    " GDS. A continuación pulse Iniciar para iniciar el Servicio";
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "Sinc1_ico_16.png");
            this.imageList1.Images.SetKeyName(1, "1442512536_Error_Ico-32.png");
            // 
            // TrayIcon
            // 
            this.TrayIcon.BalloonTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this.TrayIcon.BalloonTipText = "Servidor de GDES";
            this.TrayIcon.BalloonTipTitle = "eXxam! Servidor";
            this.TrayIcon.ContextMenuStrip = this.trayContextMenu;
            this.TrayIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("TrayIcon.Icon")));
            this.TrayIcon.Text = "Servidor GDES";
            this.TrayIcon.Visible = true;
            // 
            // btnIniciar
            // 
            this.btnIniciar.Location = new System.Drawing.Point(221, 174);
            this.btnIniciar.Name = "btnIniciar";
            this.btnIniciar.Size = new System.Drawing.Size(75, 23);
            this.btnIniciar.TabIndex = 25;
            this.btnIniciar.Text = "Iniciar";
            this.btnIniciar.UseVisualStyleBackColor = true;
            this.btnIniciar.Click += new System.EventHandler(this.btnConectar_Click);
            // 
            // btnCancelar
            // 
            this.btnCancelar.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancelar.Location = new System.Drawing.Point(13, 174);
            this.btnCancelar.Name = "btnCancelar";
            this.btnCancelar.Size = new System.Drawing.Size(75, 23);
            this.btnCancelar.TabIndex = 26;
            this.btnCancelar.Text = "Cancelar";
            this.btnCancelar.UseVisualStyleBackColor = true;
            this.btnCancelar.Click += new System.EventHandler(this.btnCancelar_Click);
            // 
            // editPuerto
            // 
            this.editPuerto.Location = new System.Drawing.Point(204, 59);
            this.editPuerto.Mask = "00000";
            this.editPuerto.Name = "editPuerto";
            this.editPuerto.Size = new System.Drawing.Size(37, 20);
            this.editPuerto.TabIndex = 1;
            this.editPuerto.ValidatingType = typeof(int);
            // 
            // editIP
            // 
            this.editIP.Location = new System.Drawing.Point(49, 59);
            this.editIP.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.editIP.Name = "editIP";
            this.editIP.Size = new System.Drawing.Size(118, 22);
            this.editIP.TabIndex = 0;
            this.editIP.Text = "127.000.000.001";
            // 
            // frmDatosServidor
            // 
            this.AcceptButton = this.btnIniciar;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancelar;
            this.ClientSize = new System.Drawing.Size(309, 210);
            this.Controls.Add(this.editIP);
            this.Controls.Add(this.editPuerto);
            this.Controls.Add(this.btnCancelar);
            this.Controls.Add(this.btnIniciar);
            this.Controls.Add(this.notePanel3);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.etiError);
            this.Controls.Add(this.imgError);
            this.Controls.Add(this.label2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmDatosServidor";
            this.Opacity = 0.01;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Datos del Servidor";
            this.Shown += new System.EventHandler(this.Shown_Raised);
            this.trayContextMenu.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imgError)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
