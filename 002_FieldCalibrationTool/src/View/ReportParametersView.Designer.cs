namespace OblaRa.FieldCalibrationTool.View
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    partial class ReportParametersView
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
            labelFolder = new Label();
            labelFileName = new Label();
            textBoxFileName = new TextBox();
            labelSerialNumber = new Label();
            textBoxSerialNumber = new TextBox();
            buttonOK = new Button();
            buttonCancel = new Button();
            SuspendLayout();
            // 
            // labelFolder
            // 
            labelFolder.AutoSize = true;
            labelFolder.Location = new Point(12, 12);
            labelFolder.Name = "labelFolder";
            labelFolder.Size = new Size(78, 13);
            labelFolder.TabIndex = 0;
            labelFolder.Text = "Reports folder:";
            // 
            // labelFileName
            // 
            labelFileName.AutoSize = true;
            labelFileName.Location = new Point(12, 41);
            labelFileName.Name = "labelFileName";
            labelFileName.Size = new Size(55, 13);
            labelFileName.TabIndex = 1;
            labelFileName.Text = "File name:";
            // 
            // textBoxFileName
            // 
            textBoxFileName.Location = new Point(110, 38);
            textBoxFileName.Name = "textBoxFileName";
            textBoxFileName.Size = new Size(250, 20);
            textBoxFileName.TabIndex = 2;
            // 
            // labelSerialNumber
            // 
            labelSerialNumber.AutoSize = true;
            labelSerialNumber.Location = new Point(12, 70);
            labelSerialNumber.Name = "labelSerialNumber";
            labelSerialNumber.Size = new Size(74, 13);
            labelSerialNumber.TabIndex = 3;
            labelSerialNumber.Text = "Serial number:";
            // 
            // textBoxSerialNumber
            // 
            textBoxSerialNumber.Location = new Point(110, 67);
            textBoxSerialNumber.Name = "textBoxSerialNumber";
            textBoxSerialNumber.Size = new Size(250, 20);
            textBoxSerialNumber.TabIndex = 4;
            // 
            // buttonOK
            // 
            buttonOK.DialogResult = DialogResult.OK;
            buttonOK.Location = new Point(204, 101);
            buttonOK.Name = "buttonOK";
            buttonOK.Size = new Size(75, 23);
            buttonOK.TabIndex = 5;
            buttonOK.Text = "OK";
            buttonOK.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Location = new Point(285, 101);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new Size(75, 23);
            buttonCancel.TabIndex = 6;
            buttonCancel.Text = "Cancel";
            buttonCancel.UseVisualStyleBackColor = true;
            // 
            // ReportParametersView
            // 
            AcceptButton = buttonOK;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = buttonCancel;
            ClientSize = new Size(372, 136);
            Controls.Add(labelFolder);
            Controls.Add(labelFileName);
            Controls.Add(textBoxFileName);
            Controls.Add(labelSerialNumber);
            Controls.Add(textBoxSerialNumber);
            Controls.Add(buttonOK);
            Controls.Add(buttonCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ReportParametersView";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Create report";
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private Label labelFolder;
        private Label labelFileName;
        private TextBox textBoxFileName;
        private Label labelSerialNumber;
        private TextBox textBoxSerialNumber;
        private Button buttonOK;
        private Button buttonCancel;
    }
}
