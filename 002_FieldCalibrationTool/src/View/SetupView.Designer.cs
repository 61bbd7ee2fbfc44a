namespace OblaRa.FieldCalibrationTool.View
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    partial class SetupView
    {
        private IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            labelZ = new Label();
            textBoxZ = new TextBox();
            buttonBrowseZ = new Button();
            labelX = new Label();
            textBoxX = new TextBox();
            buttonBrowseX = new Button();
            labelIntensity = new Label();
            textBoxIntensity = new TextBox();
            buttonBrowseIntensity = new Button();
            buttonOK = new Button();
            buttonCancel = new Button();
            SuspendLayout();
            // 
            // labelZ
            // 
            labelZ.AutoSize = true;
            labelZ.Location = new Point(12, 15);
            labelZ.Name = "labelZ";
            labelZ.Size = new Size(101, 13);
            labelZ.TabIndex = 0;
            labelZ.Text = "Z calibration file:";
            // 
            // textBoxZ
            // 
            textBoxZ.Location = new Point(140, 12);
            textBoxZ.Name = "textBoxZ";
            textBoxZ.Size = new Size(300, 20);
            textBoxZ.TabIndex = 1;
            // 
            // buttonBrowseZ
            // 
            buttonBrowseZ.Location = new Point(446, 10);
            buttonBrowseZ.Name = "buttonBrowseZ";
            buttonBrowseZ.Size = new Size(75, 23);
            buttonBrowseZ.TabIndex = 2;
            buttonBrowseZ.Text = "Browse...";
            buttonBrowseZ.UseVisualStyleBackColor = true;
            buttonBrowseZ.Click += new System.EventHandler(buttonBrowseZ_Click);
            // 
            // labelX
            // 
            labelX.AutoSize = true;
            labelX.Location = new Point(12, 44);
            labelX.Name = "labelX";
            labelX.Size = new Size(101, 13);
            labelX.TabIndex = 3;
            labelX.Text = "X calibration file:";
            // 
            // textBoxX
            // 
            textBoxX.Location = new Point(140, 41);
            textBoxX.Name = "textBoxX";
            textBoxX.Size = new Size(300, 20);
            textBoxX.TabIndex = 4;
            // 
            // buttonBrowseX
            // 
            buttonBrowseX.Location = new Point(446, 39);
            buttonBrowseX.Name = "buttonBrowseX";
            buttonBrowseX.Size = new Size(75, 23);
            buttonBrowseX.TabIndex = 5;
            buttonBrowseX.Text = "Browse...";
            buttonBrowseX.UseVisualStyleBackColor = true;
            buttonBrowseX.Click += new System.EventHandler(buttonBrowseX_Click);
            // 
            // labelIntensity
            // 
            labelIntensity.AutoSize = true;
            labelIntensity.Location = new Point(12, 73);
            labelIntensity.Name = "labelIntensity";
            labelIntensity.Size = new Size(125, 13);
            labelIntensity.TabIndex = 6;
            labelIntensity.Text = "Intensity calibration file:";
            // 
            // textBoxIntensity
            // 
            textBoxIntensity.Location = new Point(140, 70);
            textBoxIntensity.Name = "textBoxIntensity";
            textBoxIntensity.Size = new Size(300, 20);
            textBoxIntensity.TabIndex = 7;
            // 
            // buttonBrowseIntensity
            // 
            buttonBrowseIntensity.Location = new Point(446, 68);
            buttonBrowseIntensity.Name = "buttonBrowseIntensity";
            buttonBrowseIntensity.Size = new Size(75, 23);
            buttonBrowseIntensity.TabIndex = 8;
            buttonBrowseIntensity.Text = "Browse...";
            buttonBrowseIntensity.UseVisualStyleBackColor = true;
            buttonBrowseIntensity.Click += new System.EventHandler(buttonBrowseIntensity_Click);
            // 
            // buttonOK
            // 
            buttonOK.DialogResult = DialogResult.OK;
            buttonOK.Location = new Point(365, 104);
            buttonOK.Name = "buttonOK";
            buttonOK.Size = new Size(75, 23);
            buttonOK.TabIndex = 9;
            buttonOK.Text = "OK";
            buttonOK.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Location = new Point(446, 104);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new Size(75, 23);
            buttonCancel.TabIndex = 10;
            buttonCancel.Text = "Cancel";
            buttonCancel.UseVisualStyleBackColor = true;
            // 
            // SetupView
            // 
            AcceptButton = buttonOK;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = buttonCancel;
            ClientSize = new Size(533, 139);
            Controls.Add(labelZ);
            Controls.Add(textBoxZ);
            Controls.Add(buttonBrowseZ);
            Controls.Add(labelX);
            Controls.Add(textBoxX);
            Controls.Add(buttonBrowseX);
            Controls.Add(labelIntensity);
            Controls.Add(textBoxIntensity);
            Controls.Add(buttonBrowseIntensity);
            Controls.Add(buttonOK);
            Controls.Add(buttonCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "SetupView";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Setup";
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private Label labelZ;
        private TextBox textBoxZ;
        private Button buttonBrowseZ;
        private Label labelX;
        private TextBox textBoxX;
        private Button buttonBrowseX;
        private Label labelIntensity;
        private TextBox textBoxIntensity;
        private Button buttonBrowseIntensity;
        private Button buttonOK;
        private Button buttonCancel;
    }
}
