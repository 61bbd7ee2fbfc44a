namespace FieldCalibrationTool.View
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    partial class MainView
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
            buttonStartCalibration = new Button();
            buttonIntensityCalibration = new Button();
            buttonSaveCalibration = new Button();
            buttonCreateReport = new Button();
            buttonCopyReports = new Button();
            labelExpectedGrooveHeight = new Label();
            textBoxExpectedGrooveHeight = new TextBox();
            groupBoxResults = new GroupBox();
            textBoxResults = new TextBox();
            groupBoxResults.SuspendLayout();
            SuspendLayout();
            // 
            // labelExpectedGrooveHeight
            // 
            labelExpectedGrooveHeight.AutoSize = true;
            labelExpectedGrooveHeight.Location = new Point(12, 15);
            labelExpectedGrooveHeight.Name = "labelExpectedGrooveHeight";
            labelExpectedGrooveHeight.Size = new Size(121, 13);
            labelExpectedGrooveHeight.TabIndex = 0;
            labelExpectedGrooveHeight.Text = "Expected groove height:";
            // 
            // textBoxExpectedGrooveHeight
            // 
            textBoxExpectedGrooveHeight.Location = new Point(150, 12);
            textBoxExpectedGrooveHeight.Name = "textBoxExpectedGrooveHeight";
            textBoxExpectedGrooveHeight.Size = new Size(100, 20);
            textBoxExpectedGrooveHeight.TabIndex = 1;
            // 
            // groupBoxResults
            // 
            groupBoxResults.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            groupBoxResults.Controls.Add(textBoxResults);
            groupBoxResults.Location = new Point(12, 44);
            groupBoxResults.Name = "groupBoxResults";
            groupBoxResults.Size = new Size(430, 300);
            groupBoxResults.TabIndex = 2;
            groupBoxResults.TabStop = false;
            groupBoxResults.Text = "Results";
            // 
            // textBoxResults
            // 
            textBoxResults.Dock = DockStyle.Fill;
            textBoxResults.Multiline = true;
            textBoxResults.Name = "textBoxResults";
            textBoxResults.ReadOnly = true;
            textBoxResults.ScrollBars = ScrollBars.Vertical;
            textBoxResults.TabIndex = 0;
            // 
            // buttonStartCalibration
            // 
            buttonStartCalibration.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right);
            buttonStartCalibration.Location = new Point(454, 12);
            buttonStartCalibration.Name = "buttonStartCalibration";
            buttonStartCalibration.Size = new Size(138, 23);
            buttonStartCalibration.TabIndex = 3;
            buttonStartCalibration.Text = "Start calibration";
            buttonStartCalibration.UseVisualStyleBackColor = true;
            buttonStartCalibration.Click += new System.EventHandler(buttonStartCalibration_Click);
            // 
            // buttonSaveCalibration
            // 
            buttonSaveCalibration.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right);
            buttonSaveCalibration.Enabled = false;
            buttonSaveCalibration.Location = new Point(454, 41);
            buttonSaveCalibration.Name = "buttonSaveCalibration";
            buttonSaveCalibration.Size = new Size(138, 23);
            buttonSaveCalibration.TabIndex = 4;
            buttonSaveCalibration.Text = "Save calibration";
            buttonSaveCalibration.UseVisualStyleBackColor = true;
            buttonSaveCalibration.Click += new System.EventHandler(buttonSaveCalibration_Click);
            // 
            // buttonIntensityCalibration
            // 
            buttonIntensityCalibration.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right);
            buttonIntensityCalibration.Location = new Point(454, 70);
            buttonIntensityCalibration.Name = "buttonIntensityCalibration";
            buttonIntensityCalibration.Size = new Size(138, 23);
            buttonIntensityCalibration.TabIndex = 5;
            buttonIntensityCalibration.Text = "Intensity calibration";
            buttonIntensityCalibration.UseVisualStyleBackColor = true;
            buttonIntensityCalibration.Click += new System.EventHandler(buttonIntensityCalibration_Click);
            // 
            // buttonCreateReport
            // 
            buttonCreateReport.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right);
            buttonCreateReport.Location = new Point(454, 99);
            buttonCreateReport.Name = "buttonCreateReport";
            buttonCreateReport.Size = new Size(138, 23);
            buttonCreateReport.TabIndex = 6;
            buttonCreateReport.Text = "Create report";
            buttonCreateReport.UseVisualStyleBackColor = true;
            buttonCreateReport.Click += new System.EventHandler(buttonCreateReport_Click);
            // 
            // buttonCopyReports
            // 
            buttonCopyReports.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right);
            buttonCopyReports.Location = new Point(454, 128);
            buttonCopyReports.Name = "buttonCopyReports";
            buttonCopyReports.Size = new Size(138, 23);
            buttonCopyReports.TabIndex = 7;
            buttonCopyReports.Text = "Copy reports";
            buttonCopyReports.UseVisualStyleBackColor = true;
            buttonCopyReports.Click += new System.EventHandler(buttonCopyReports_Click);
            // 
            // MainView
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(604, 356);
            Controls.Add(labelExpectedGrooveHeight);
            Controls.Add(textBoxExpectedGrooveHeight);
            Controls.Add(groupBoxResults);
            Controls.Add(buttonStartCalibration);
            Controls.Add(buttonSaveCalibration);
            Controls.Add(buttonIntensityCalibration);
            Controls.Add(buttonCreateReport);
            Controls.Add(buttonCopyReports);
            Name = "MainView";
            Text = "Field Calibration Tool";
            Shown += new System.EventHandler(MainView_Shown);
            groupBoxResults.ResumeLayout(false);
            groupBoxResults.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private Button buttonStartCalibration;
        private Button buttonIntensityCalibration;
        private Button buttonSaveCalibration;
        private Button buttonCreateReport;
        private Button buttonCopyReports;
        private Label labelExpectedGrooveHeight;
        private TextBox textBoxExpectedGrooveHeight;
        private GroupBox groupBoxResults;
        private TextBox textBoxResults;
    }
}
