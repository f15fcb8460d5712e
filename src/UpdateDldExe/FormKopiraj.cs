/*
 * Dialog that shows the server and local paths for editing, displays versions and dates through a
 * BindingSource bound to a DldUpdate, and runs the copy. The copy button's enabled state follows
 * the updater's DozvolaKopiranjaChanged event. Editing a path text box makes every bound label
 * re-read its value. Copy results appear in lblInfo and in a message box, and a successful copy
 * closes the form.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using UpdateDldExe.Properties;

namespace UpdateDldExe
{
    public class FormKopiraj : Form
    {
        private DldUpdate _updater;
        private IContainer components;
        private GroupBox groupBox1;
        private TextBox textBox2;
        private Label label2;
        private TextBox textBox1;
        private Label label1;
        private Button btnKopiraj;
        private Button btnCancel;
        private Label lblInfo;
        private Label verzijaNaServeruLabel1;
        private BindingSource dldUpdateBindingSource;
        private Label verzijaLokalnoLabel1;
        private PictureBox pictureBox1;
        private Label datumLokalnoLabel1;
        private Label datumNaServeruLabel1;
        private ToolTip toolTip1;

        public FormKopiraj()
        {
            InitializeComponent();
            this.Icon = Properties.Resources._112_RefreshArrow_Blue;
        }

        private void FormKopiraj_Load(object sender, EventArgs e)
        {
            // The updater is created on Load, so its command-line parsing runs when the form
            // loads. Assigning DataSource makes the bound controls read its properties.
            _updater = new DldUpdate();
            dldUpdateBindingSource.DataSource = _updater;
            _updater.DozvolaKopiranjaChanged += Updater_DozvolaKopiranjaChanged;
        }

        private void Updater_DozvolaKopiranjaChanged(object sender, EventArgs e)
        {
            // The pattern check ignores events from any other sender.
            if (sender is DldUpdate updater)
            {
                btnKopiraj.Enabled = updater.IspravnePutanje;
            }
        }

        private void btnKopiraj_Click(object sender, EventArgs e)
        {
            KopirajFajl();
        }

        private void KopirajFajl()
        {
            try
            {
                // Kopiraj throws when a precondition fails and returns false when the copy itself
                // fails. Rethrowing Greska sends both kinds through the same catch blocks below.
                if (!_updater.Kopiraj())
                    throw _updater.Greska;
                lblInfo.Text = "Kopiranje uspešno završeno";
                MessageBox.Show(lblInfo.Text, @"Studio DLD", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                this.Close();
            }
            catch (WarningException ex)
            {
                // This catch must stay before the general one, because WarningException also
                // derives from Exception.
                lblInfo.Text = "Upozorenje: " + ex.Message;
                MessageBox.Show(lblInfo.Text, @"Upozorenje", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception ex)
            {
                lblInfo.Text = "Greška kod kopiranja: " + ex.Message;
                MessageBox.Show(lblInfo.Text, @"Greška", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void FormKopiraj_Shown(object sender, EventArgs e)
        {
            // When shown modelessly, the form hides and reopens itself as a modal dialog, so the
            // call blocks until the user closes it.
            if (!this.Modal)
            {
                this.Hide();
                ShowDialog();
            }
        }

        private void textBox_Validated(object sender, EventArgs e)
        {
            // ResetBindings makes every bound control re-read its property. This reruns the
            // version getters for the edited path, which refreshes the ready flag and the copy
            // button.
            dldUpdateBindingSource.ResetBindings(false);
        }

        private void btnKopiraj_Enter(object sender, EventArgs e)
        {
            // The Enter event fires on any focus change, so the hint also appears when the user
            // reaches the button by keyboard.
            lblInfo.Text = toolTip1.GetToolTip(btnKopiraj);
        }

        private void btnCancel_Enter(object sender, EventArgs e)
        {
            lblInfo.Text = toolTip1.GetToolTip(btnCancel);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.Label verzijaLokalnoLabel;
            System.Windows.Forms.Label verzijaNaServeruLabel;
            System.Windows.Forms.Label datumNaServeruLabel;
            System.Windows.Forms.Label datumLokalnoLabel;
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.datumLokalnoLabel1 = new System.Windows.Forms.Label();
            this.dldUpdateBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.datumNaServeruLabel1 = new System.Windows.Forms.Label();
            this.verzijaNaServeruLabel1 = new System.Windows.Forms.Label();
            this.verzijaLokalnoLabel1 = new System.Windows.Forms.Label();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.lblInfo = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnKopiraj = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            verzijaLokalnoLabel = new System.Windows.Forms.Label();
            verzijaNaServeruLabel = new System.Windows.Forms.Label();
            datumNaServeruLabel = new System.Windows.Forms.Label();
            datumLokalnoLabel = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dldUpdateBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // verzijaLokalnoLabel
            // 
            verzijaLokalnoLabel.AutoSize = true;
            verzijaLokalnoLabel.Location = new System.Drawing.Point(348, 114);
            verzijaLokalnoLabel.Name = "verzijaLokalnoLabel";
            verzijaLokalnoLabel.Size = new System.Drawing.Size(82, 13);
            verzijaLokalnoLabel.TabIndex = 4;
            verzijaLokalnoLabel.Text = "Verzija Lokalno:";
            // 
            // verzijaNaServeruLabel
            // 
            verzijaNaServeruLabel.AutoSize = true;
            verzijaNaServeruLabel.Location = new System.Drawing.Point(332, 48);
            verzijaNaServeruLabel.Name = "verzijaNaServeruLabel";
            verzijaNaServeruLabel.Size = new System.Drawing.Size(98, 13);
            verzijaNaServeruLabel.TabIndex = 6;
            verzijaNaServeruLabel.Text = "Verzija Na Serveru:";
            // 
            // datumNaServeruLabel
            // 
            datumNaServeruLabel.AutoSize = true;
            datumNaServeruLabel.Location = new System.Drawing.Point(332, 71);
            datumNaServeruLabel.Name = "datumNaServeruLabel";
            datumNaServeruLabel.Size = new System.Drawing.Size(98, 13);
            datumNaServeruLabel.TabIndex = 8;
            datumNaServeruLabel.Text = "Datum Na Serveru:";
            // 
            // datumLokalnoLabel
            // 
            datumLokalnoLabel.AutoSize = true;
            datumLokalnoLabel.Location = new System.Drawing.Point(348, 136);
            datumLokalnoLabel.Name = "datumLokalnoLabel";
            datumLokalnoLabel.Size = new System.Drawing.Size(82, 13);
            datumLokalnoLabel.TabIndex = 10;
            datumLokalnoLabel.Text = "Datum Lokalno:";
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(datumLokalnoLabel);
            this.groupBox1.Controls.Add(this.datumLokalnoLabel1);
            this.groupBox1.Controls.Add(datumNaServeruLabel);
            this.groupBox1.Controls.Add(this.datumNaServeruLabel1);
            this.groupBox1.Controls.Add(verzijaNaServeruLabel);
            this.groupBox1.Controls.Add(this.verzijaNaServeruLabel1);
            this.groupBox1.Controls.Add(verzijaLokalnoLabel);
            this.groupBox1.Controls.Add(this.verzijaLokalnoLabel1);
            this.groupBox1.Controls.Add(this.textBox2);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.textBox1);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new System.Drawing.Point(12, 117);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(540, 172);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            // 
            // datumLokalnoLabel1
            // 
            this.datumLokalnoLabel1.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.dldUpdateBindingSource, "DatumLokalno", true));
            this.datumLokalnoLabel1.Location = new System.Drawing.Point(436, 136);
            this.datumLokalnoLabel1.Name = "datumLokalnoLabel1";
            this.datumLokalnoLabel1.Size = new System.Drawing.Size(100, 23);
            this.datumLokalnoLabel1.TabIndex = 11;
            this.datumLokalnoLabel1.Text = "label3";
            // 
            // dldUpdateBindingSource
            // 
            this.dldUpdateBindingSource.DataSource = typeof(UpdateDldExe.DldUpdate);
            // 
            // datumNaServeruLabel1
            // 
            this.datumNaServeruLabel1.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.dldUpdateBindingSource, "DatumNaServeru", true));
            this.datumNaServeruLabel1.Location = new System.Drawing.Point(436, 71);
            this.datumNaServeruLabel1.Name = "datumNaServeruLabel1";
            this.datumNaServeruLabel1.Size = new System.Drawing.Size(100, 23);
            this.datumNaServeruLabel1.TabIndex = 9;
            this.datumNaServeruLabel1.Text = "label3";
            // 
            // verzijaNaServeruLabel1
            // 
            this.verzijaNaServeruLabel1.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.dldUpdateBindingSource, "VerzijaNaServeru", true));
            this.verzijaNaServeruLabel1.Location = new System.Drawing.Point(436, 48);
            this.verzijaNaServeruLabel1.Name = "verzijaNaServeruLabel1";
            this.verzijaNaServeruLabel1.Size = new System.Drawing.Size(100, 13);
            this.verzijaNaServeruLabel1.TabIndex = 7;
            this.verzijaNaServeruLabel1.Text = "label3";
            // 
            // verzijaLokalnoLabel1
            // 
            this.verzijaLokalnoLabel1.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.dldUpdateBindingSource, "VerzijaLokalno", true));
            this.verzijaLokalnoLabel1.Location = new System.Drawing.Point(436, 114);
            this.verzijaLokalnoLabel1.Name = "verzijaLokalnoLabel1";
            this.verzijaLokalnoLabel1.Size = new System.Drawing.Size(100, 13);
            this.verzijaLokalnoLabel1.TabIndex = 5;
            this.verzijaLokalnoLabel1.Text = "label3";
            // 
            // textBox2
            // 
            this.textBox2.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.dldUpdateBindingSource, "PutanjaLokal", true));
            this.textBox2.Location = new System.Drawing.Point(7, 111);
            this.textBox2.Name = "textBox2";
            this.textBox2.Size = new System.Drawing.Size(319, 20);
            this.textBox2.TabIndex = 3;
            this.textBox2.Validated += new System.EventHandler(this.textBox_Validated);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(4, 95);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(196, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Putanja programa na ovoj radnoj stanici:";
            // 
            // textBox1
            // 
            this.textBox1.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.dldUpdateBindingSource, "PutanjaServer", true));
            this.textBox1.Location = new System.Drawing.Point(9, 45);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(317, 20);
            this.textBox1.TabIndex = 1;
            this.textBox1.Validated += new System.EventHandler(this.textBox_Validated);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 29);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(146, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Putanja programa na serveru:";
            // 
            // lblInfo
            // 
            this.lblInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblInfo.Location = new System.Drawing.Point(21, 378);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(527, 49);
            this.lblInfo.TabIndex = 3;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Image = global::UpdateDldExe.Properties.Resources._305_Close_48x48_72;
            this.btnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancel.Location = new System.Drawing.Point(405, 304);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(143, 60);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Izlaz";
            this.toolTip1.SetToolTip(this.btnCancel, "Izlaz iz kopiranja (Esc)");
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Enter += new System.EventHandler(this.btnCancel_Enter);
            // 
            // btnKopiraj
            // 
            this.btnKopiraj.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnKopiraj.Image = global::UpdateDldExe.Properties.Resources.Move;
            this.btnKopiraj.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnKopiraj.Location = new System.Drawing.Point(24, 304);
            this.btnKopiraj.Name = "btnKopiraj";
            this.btnKopiraj.Size = new System.Drawing.Size(143, 60);
            this.btnKopiraj.TabIndex = 0;
            this.btnKopiraj.Text = "Kopiraj";
            this.toolTip1.SetToolTip(this.btnKopiraj, "Pritisnite Enter ili kliknite na dugme Kopiraj za kopiranje nove verzije programa" +
                    " na lokalnu radnu stanicu");
            this.btnKopiraj.UseVisualStyleBackColor = true;
            this.btnKopiraj.Click += new System.EventHandler(this.btnKopiraj_Click);
            this.btnKopiraj.Enter += new System.EventHandler(this.btnKopiraj_Enter);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::UpdateDldExe.Properties.Resources.DLDreg_logo;
            this.pictureBox1.Location = new System.Drawing.Point(12, 12);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(540, 109);
            this.pictureBox1.TabIndex = 4;
            this.pictureBox1.TabStop = false;
            // 
            // FormKopiraj
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(562, 436);
            this.Controls.Add(this.lblInfo);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnKopiraj);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.pictureBox1);
            this.Name = "FormKopiraj";
            this.Text = "Kopiranje nove verzije programa sa servera";
            this.Load += new System.EventHandler(this.FormKopiraj_Load);
            this.Shown += new System.EventHandler(this.FormKopiraj_Shown);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dldUpdateBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
