namespace FieldCalibrationTool.View
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    partial class IntensityCalibrationView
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
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(IntensityCalibrationView));
            pictureBoxPreview = new PictureBox();
            buttonStop = new Button();
            groupBox1 = new GroupBox();
            ResultTabControl = new TabControl();
            PreviewTabPage = new TabPage();
            tabPageCorrected = new TabPage();
            pictureBoxCorrected = new PictureBox();
            labelProgress = new Label();
            label1 = new Label();
            parameters = new GroupBox();
            textBoxPulse = new TextBox();
            comboBoxFilter = new ComboBox();
            label3 = new Label();
            label2 = new Label();
            buttonStart = new Button();
            button1 = new Button();
            timerProgress = new Timer(components);
            buttonSave = new Button();
            label4 = new Label();
            textBoxGain = new TextBox();
            checkBoxSmooth = new CheckBox();
            ((ISupportInitialize)(pictureBoxPreview)).BeginInit();
            groupBox1.SuspendLayout();
            ResultTabControl.SuspendLayout();
            PreviewTabPage.SuspendLayout();
            tabPageCorrected.SuspendLayout();
            ((ISupportInitialize)(pictureBoxCorrected)).BeginInit();
            parameters.SuspendLayout();
            SuspendLayout();
            // 
            // pictureBoxPreview
            // 
            pictureBoxPreview.Anchor = (AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right);
            pictureBoxPreview.Location = new Point(6, 3);
            pictureBoxPreview.Name = "pictureBoxPreview";
            pictureBoxPreview.Size = new Size(724, 582);
            pictureBoxPreview.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBoxPreview.TabIndex = 0;
            pictureBoxPreview.TabStop = false;
            pictureBoxPreview.WaitOnLoad = true;
            // 
            // buttonStop
            // 
            buttonStop.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right);
            buttonStop.Enabled = false;
            buttonStop.Location = new System.Drawing.Point(774, 49);
            buttonStop.Name = "buttonStop";
            buttonStop.Size = new System.Drawing.Size(122, 23);
            buttonStop.TabIndex = 2;
            buttonStop.Text = "Stop";
            buttonStop.UseVisualStyleBackColor = true;
            buttonStop.Click += new System.EventHandler(stop_Click);
            // 
            // groupBox1
            // 
            groupBox1.Anchor = (AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right));
            groupBox1.Controls.Add(ResultTabControl);
            groupBox1.Controls.Add(labelProgress);
            groupBox1.Controls.Add(label1);
            groupBox1.Location = new Point(12, 12);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(756, 669);
            groupBox1.TabIndex = 2;
            groupBox1.TabStop = false;
            groupBox1.Text = @"Progress";
            // 
            // ResultTabControl
            // 
            ResultTabControl.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            ResultTabControl.Controls.Add(PreviewTabPage);
            ResultTabControl.Controls.Add(tabPageCorrected);
            ResultTabControl.Location = new Point(6, 46);
            ResultTabControl.Name = "ResultTabControl";
            ResultTabControl.SelectedIndex = 0;
            ResultTabControl.Size = new Size(744, 617);
            ResultTabControl.TabIndex = 3;
            // 
            // PreviewTabPage
            // 
            PreviewTabPage.Controls.Add(pictureBoxPreview);
            PreviewTabPage.Location = new Point(4, 22);
            PreviewTabPage.Name = "PreviewTabPage";
            PreviewTabPage.Padding = new System.Windows.Forms.Padding(3);
            PreviewTabPage.Size = new Size(736, 591);
            PreviewTabPage.TabIndex = 0;
            PreviewTabPage.Text = "Preview";
            PreviewTabPage.UseVisualStyleBackColor = true;
            // 
            // tabPageCorrected
            // 
            tabPageCorrected.Controls.Add(pictureBoxCorrected);
            tabPageCorrected.Location = new Point(4, 22);
            tabPageCorrected.Name = "tabPageCorrected";
            tabPageCorrected.Padding = new System.Windows.Forms.Padding(3);
            tabPageCorrected.Size = new Size(736, 591);
            tabPageCorrected.TabIndex = 1;
            tabPageCorrected.Text = @"Corrected";
            tabPageCorrected.UseVisualStyleBackColor = true;
            // 
            // pictureBoxCorrected
            // 
            pictureBoxCorrected.Anchor = (AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right);
            pictureBoxCorrected.Location = new Point(6, 4);
            pictureBoxCorrected.Name = "pictureBoxCorrected";
            pictureBoxCorrected.Size = new Size(724, 582);
            pictureBoxCorrected.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBoxCorrected.TabIndex = 1;
            pictureBoxCorrected.TabStop = false;
            pictureBoxCorrected.WaitOnLoad = true;
            // 
            // labelProgress
            // 
            labelProgress.AutoSize = true;
            labelProgress.Location = new Point(98, 20);
            labelProgress.Name = "labelProgress";
            labelProgress.Size = new Size(21, 13);
            labelProgress.TabIndex = 2;
            labelProgress.Text = "0%";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(15, 19);
            label1.Name = "label1";
            label1.Size = new Size(76, 13);
            label1.TabIndex = 1;
            label1.Text = "Completeness:";
            // 
            // parameters
            // 
            parameters.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right);
            parameters.Controls.Add(checkBoxSmooth);
            parameters.Controls.Add(textBoxGain);
            parameters.Controls.Add(label4);
            parameters.Controls.Add(textBoxPulse);
            parameters.Controls.Add(comboBoxFilter);
            parameters.Controls.Add(label3);
            parameters.Controls.Add(label2);
            parameters.Location = new Point(774, 170);
            parameters.Name = "parameters";
            parameters.Size = new Size(152, 168);
            parameters.TabIndex = 8;
            parameters.TabStop = false;
            parameters.Text = "Parameters";
            // 
            // textBoxPulse
            // 
            textBoxPulse.Location = new Point(96, 59);
            textBoxPulse.Name = "textBoxPulse";
            textBoxPulse.Size = new Size(50, 20);
            textBoxPulse.TabIndex = 6;
            textBoxPulse.Text = "30";
            // 
            // comboBoxFilter
            // 
            comboBoxFilter.FormattingEnabled = true;
            comboBoxFilter.Items.AddRange(new object[] {
            "2",
            "4",
            "6",
            "8",
            "10",
            "12",
            "14",
            "16"});
            comboBoxFilter.Location = new Point(96, 28);
            comboBoxFilter.Name = "comboBoxFilter";
            comboBoxFilter.Size = new Size(50, 21);
            comboBoxFilter.TabIndex = 5;
            comboBoxFilter.Text = "8";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new Point(12, 66);
            label3.Name = "label3";
            label3.Size = new Size(84, 13);
            label3.TabIndex = 1;
            label3.Text = "Pulse width [us]:";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(12, 31);
            label2.Name = "label2";
            label2.Size = new Size(68, 13);
            label2.TabIndex = 0;
            label2.Text = "Filter Length:";
            // 
            // buttonStart
            // 
            buttonStart.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right);
            buttonStart.Location = new Point(774, 20);
            buttonStart.Name = "buttonStart";
            buttonStart.Size = new Size(122, 23);
            buttonStart.TabIndex = 1;
            buttonStart.Text = "Start";
            buttonStart.UseVisualStyleBackColor = true;
            buttonStart.Click += new System.EventHandler(start_Click_1);
            // 
            // button1
            // 
            button1.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right);
            button1.DialogResult = DialogResult.OK;
            button1.Location = new Point(774, 127);
            button1.Name = "button1";
            button1.Size = new Size(122, 23);
            button1.TabIndex = 4;
            button1.Text = "Close";
            button1.UseVisualStyleBackColor = true;
            // 
            // timerProgress
            // 
            timerProgress.Interval = 1000;
            // 
            // buttonSave
            // 
            buttonSave.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right);
            buttonSave.Enabled = false;
            buttonSave.Location = new Point(774, 78);
            buttonSave.Name = "buttonSave";
            buttonSave.Size = new Size(122, 23);
            buttonSave.TabIndex = 3;
            buttonSave.Text = "Save";
            buttonSave.UseVisualStyleBackColor = true;
            buttonSave.Click += new System.EventHandler(buttonSave_Click);
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new Point(12, 97);
            label4.Name = "label4";
            label4.Size = new Size(32, 13);
            label4.TabIndex = 7;
            label4.Text = "Gain:";
            // 
            // textBoxGain
            // 
            textBoxGain.Location = new Point(96, 94);
            textBoxGain.Name = "textBoxGain";
            textBoxGain.Size = new Size(50, 20);
            textBoxGain.TabIndex = 7;
            textBoxGain.Text = "1.0";
            // 
            // checkBoxSmooth
            // 
            checkBoxSmooth.AutoSize = true;
            checkBoxSmooth.Location = new Point(16, 132);
            checkBoxSmooth.Name = "checkBoxSmooth";
            checkBoxSmooth.Size = new Size(112, 17);
            checkBoxSmooth.TabIndex = 8;
            checkBoxSmooth.Text = "Horizontal Smooth";
            checkBoxSmooth.UseVisualStyleBackColor = true;
            // 
            // IntensityCalibrationView
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(938, 693);
            Controls.Add(buttonSave);
            Controls.Add(button1);
            Controls.Add(buttonStart);
            Controls.Add(parameters);
            Controls.Add(groupBox1);
            Controls.Add(buttonStop);
            Icon = (Icon)resources.GetObject("$this.Icon");
            Name = "IntensityCalibrationView";
            Text = "IntensityCalibrationView";
            FormClosing += new FormClosingEventHandler(IntensityCalibrationView_FormClosing);
            ((ISupportInitialize)(pictureBoxPreview)).EndInit();
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ResultTabControl.ResumeLayout(false);
            PreviewTabPage.ResumeLayout(false);
            tabPageCorrected.ResumeLayout(false);
            ((ISupportInitialize)(pictureBoxCorrected)).EndInit();
            parameters.ResumeLayout(false);
            parameters.PerformLayout();
            ResumeLayout(false);

        }

        #endregion

        private PictureBox pictureBoxPreview;
        private Button buttonStop;
        private GroupBox groupBox1;
        private Label labelProgress;
        private Label label1;
        private GroupBox parameters;
        private ComboBox comboBoxFilter;
        private Label label3;
        private Label label2;
        private Button buttonStart;
        private TextBox textBoxPulse;
        private TabControl ResultTabControl;
        private TabPage PreviewTabPage;
        private TabPage tabPageCorrected;
        private PictureBox pictureBoxCorrected;
        private Button buttonSave;
        private CheckBox checkBoxSmooth;
        private TextBox textBoxGain;
        private Label label4;
        private Button button1;
        private System.Windows.Forms.Timer timerProgress;
    }
}
