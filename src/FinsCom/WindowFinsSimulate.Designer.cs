namespace FinsCom {
    partial class WindowFinsSimulate {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.btnInspectionTrigger = new System.Windows.Forms.Button();
            this.btnPositionTrigger = new System.Windows.Forms.Button();
            this.lblInspectionTransportOK = new System.Windows.Forms.Label();
            this.lblInspectionResult = new System.Windows.Forms.Label();
            this.lblPositionTransportOK = new System.Windows.Forms.Label();
            this.lblPositionResult = new System.Windows.Forms.Label();
            this.txtWaferID = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.btnSingleTrigger = new System.Windows.Forms.Button();
            this.rdoLoopTrigger = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
            this.btnNG1 = new System.Windows.Forms.Button();
            this.btnNG2 = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.numCV1Time = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.numPhotoTime = new System.Windows.Forms.NumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            this.numCV2Time = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this.rdoELInval = new System.Windows.Forms.RadioButton();
            this.rdoUDPError = new System.Windows.Forms.RadioButton();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numCV1Time)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numPhotoTime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numCV2Time)).BeginInit();
            this.SuspendLayout();
            // 
            // btnInspectionTrigger
            // 
            this.btnInspectionTrigger.Location = new System.Drawing.Point(16, 326);
            this.btnInspectionTrigger.Margin = new System.Windows.Forms.Padding(4);
            this.btnInspectionTrigger.Name = "btnInspectionTrigger";
            this.btnInspectionTrigger.Size = new System.Drawing.Size(100, 41);
            this.btnInspectionTrigger.TabIndex = 0;
            this.btnInspectionTrigger.Text = "Inspaction Trigger";
            this.btnInspectionTrigger.UseVisualStyleBackColor = true;
            this.btnInspectionTrigger.Click += new System.EventHandler(this.btnInspectionTrigger_Click);
            // 
            // btnPositionTrigger
            // 
            this.btnPositionTrigger.Location = new System.Drawing.Point(16, 121);
            this.btnPositionTrigger.Margin = new System.Windows.Forms.Padding(4);
            this.btnPositionTrigger.Name = "btnPositionTrigger";
            this.btnPositionTrigger.Size = new System.Drawing.Size(100, 41);
            this.btnPositionTrigger.TabIndex = 1;
            this.btnPositionTrigger.Text = "Position Trigger";
            this.btnPositionTrigger.UseVisualStyleBackColor = true;
            this.btnPositionTrigger.Click += new System.EventHandler(this.btnPositionTrigger_Click);
            // 
            // lblInspectionTransportOK
            // 
            this.lblInspectionTransportOK.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblInspectionTransportOK.Location = new System.Drawing.Point(137, 326);
            this.lblInspectionTransportOK.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblInspectionTransportOK.Name = "lblInspectionTransportOK";
            this.lblInspectionTransportOK.Size = new System.Drawing.Size(725, 28);
            this.lblInspectionTransportOK.TabIndex = 2;
            this.lblInspectionTransportOK.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblInspectionResult
            // 
            this.lblInspectionResult.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblInspectionResult.Location = new System.Drawing.Point(137, 356);
            this.lblInspectionResult.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblInspectionResult.Name = "lblInspectionResult";
            this.lblInspectionResult.Size = new System.Drawing.Size(725, 164);
            this.lblInspectionResult.TabIndex = 3;
            // 
            // lblPositionTransportOK
            // 
            this.lblPositionTransportOK.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblPositionTransportOK.Location = new System.Drawing.Point(137, 121);
            this.lblPositionTransportOK.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblPositionTransportOK.Name = "lblPositionTransportOK";
            this.lblPositionTransportOK.Size = new System.Drawing.Size(725, 28);
            this.lblPositionTransportOK.TabIndex = 4;
            this.lblPositionTransportOK.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblPositionResult
            // 
            this.lblPositionResult.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblPositionResult.Location = new System.Drawing.Point(137, 151);
            this.lblPositionResult.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblPositionResult.Name = "lblPositionResult";
            this.lblPositionResult.Size = new System.Drawing.Size(725, 164);
            this.lblPositionResult.TabIndex = 5;
            // 
            // txtWaferID
            // 
            this.txtWaferID.Location = new System.Drawing.Point(137, 52);
            this.txtWaferID.Margin = new System.Windows.Forms.Padding(4);
            this.txtWaferID.MaxLength = 29;
            this.txtWaferID.Name = "txtWaferID";
            this.txtWaferID.Size = new System.Drawing.Size(267, 25);
            this.txtWaferID.TabIndex = 8;
            this.txtWaferID.Text = "30 30 30 30 30 30 30 30 30 30";
            this.txtWaferID.TextChanged += new System.EventHandler(this.txtWaferID_TextChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(45, 64);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(71, 15);
            this.label2.TabIndex = 10;
            this.label2.Text = "WaferID:";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(413, 64);
            this.label4.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(193, 15);
            this.label4.TabIndex = 12;
            this.label4.Text = "(16进制10Bytes 空格间隔)";
            // 
            // btnSingleTrigger
            // 
            this.btnSingleTrigger.Location = new System.Drawing.Point(607, 15);
            this.btnSingleTrigger.Margin = new System.Windows.Forms.Padding(4);
            this.btnSingleTrigger.Name = "btnSingleTrigger";
            this.btnSingleTrigger.Size = new System.Drawing.Size(113, 31);
            this.btnSingleTrigger.TabIndex = 13;
            this.btnSingleTrigger.Text = "Trigger";
            this.btnSingleTrigger.UseVisualStyleBackColor = true;
            this.btnSingleTrigger.Click += new System.EventHandler(this.btnSingleTrigger_Click);
            // 
            // rdoLoopTrigger
            // 
            this.rdoLoopTrigger.Appearance = System.Windows.Forms.Appearance.Button;
            this.rdoLoopTrigger.AutoCheck = false;
            this.rdoLoopTrigger.Location = new System.Drawing.Point(728, 15);
            this.rdoLoopTrigger.Margin = new System.Windows.Forms.Padding(4);
            this.rdoLoopTrigger.Name = "rdoLoopTrigger";
            this.rdoLoopTrigger.Size = new System.Drawing.Size(135, 31);
            this.rdoLoopTrigger.TabIndex = 14;
            this.rdoLoopTrigger.Text = "Loop Trigger";
            this.rdoLoopTrigger.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.rdoLoopTrigger.UseVisualStyleBackColor = false;
            this.rdoLoopTrigger.CheckedChanged += new System.EventHandler(this.rdoLoopTrigger_CheckedChanged);
            this.rdoLoopTrigger.Click += new System.EventHandler(this.rdoLoopTrigger_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(77, 89);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(39, 15);
            this.label1.TabIndex = 16;
            this.label1.Text = "Bin:";
            // 
            // numericUpDown1
            // 
            this.numericUpDown1.Location = new System.Drawing.Point(137, 86);
            this.numericUpDown1.Margin = new System.Windows.Forms.Padding(4);
            this.numericUpDown1.Maximum = new decimal(new int[] {
            96,
            0,
            0,
            0});
            this.numericUpDown1.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.numericUpDown1.Name = "numericUpDown1";
            this.numericUpDown1.Size = new System.Drawing.Size(89, 25);
            this.numericUpDown1.TabIndex = 17;
            this.numericUpDown1.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDown1.ValueChanged += new System.EventHandler(this.numericUpDown1_ValueChanged);
            // 
            // btnNG1
            // 
            this.btnNG1.Location = new System.Drawing.Point(395, 15);
            this.btnNG1.Margin = new System.Windows.Forms.Padding(4);
            this.btnNG1.Name = "btnNG1";
            this.btnNG1.Size = new System.Drawing.Size(73, 31);
            this.btnNG1.TabIndex = 18;
            this.btnNG1.Text = "NG1";
            this.btnNG1.UseVisualStyleBackColor = true;
            this.btnNG1.Click += new System.EventHandler(this.btnNG1_Click);
            // 
            // btnNG2
            // 
            this.btnNG2.Location = new System.Drawing.Point(476, 15);
            this.btnNG2.Margin = new System.Windows.Forms.Padding(4);
            this.btnNG2.Name = "btnNG2";
            this.btnNG2.Size = new System.Drawing.Size(73, 31);
            this.btnNG2.TabIndex = 19;
            this.btnNG2.Text = "NG2";
            this.btnNG2.UseVisualStyleBackColor = true;
            this.btnNG2.Click += new System.EventHandler(this.btnNG2_Click);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(313, 15);
            this.btnOK.Margin = new System.Windows.Forms.Padding(4);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(73, 31);
            this.btnOK.TabIndex = 20;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // numCV1Time
            // 
            this.numCV1Time.Location = new System.Drawing.Point(16, 204);
            this.numCV1Time.Margin = new System.Windows.Forms.Padding(4);
            this.numCV1Time.Maximum = new decimal(new int[] {
            32767,
            0,
            0,
            0});
            this.numCV1Time.Minimum = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.numCV1Time.Name = "numCV1Time";
            this.numCV1Time.Size = new System.Drawing.Size(89, 25);
            this.numCV1Time.TabIndex = 22;
            this.numCV1Time.Value = new decimal(new int[] {
            300,
            0,
            0,
            0});
            this.numCV1Time.ValueChanged += new System.EventHandler(this.numCV1Time_ValueChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(13, 185);
            this.label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(79, 15);
            this.label3.TabIndex = 21;
            this.label3.Text = "CV1 Time:";
            // 
            // numPhotoTime
            // 
            this.numPhotoTime.Location = new System.Drawing.Point(16, 411);
            this.numPhotoTime.Margin = new System.Windows.Forms.Padding(4);
            this.numPhotoTime.Maximum = new decimal(new int[] {
            32767,
            0,
            0,
            0});
            this.numPhotoTime.Minimum = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.numPhotoTime.Name = "numPhotoTime";
            this.numPhotoTime.Size = new System.Drawing.Size(89, 25);
            this.numPhotoTime.TabIndex = 24;
            this.numPhotoTime.Value = new decimal(new int[] {
            300,
            0,
            0,
            0});
            this.numPhotoTime.ValueChanged += new System.EventHandler(this.numPhotoTime_ValueChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(13, 392);
            this.label5.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(95, 15);
            this.label5.TabIndex = 23;
            this.label5.Text = "Photo Time:";
            // 
            // numCV2Time
            // 
            this.numCV2Time.Location = new System.Drawing.Point(16, 471);
            this.numCV2Time.Margin = new System.Windows.Forms.Padding(4);
            this.numCV2Time.Maximum = new decimal(new int[] {
            32767,
            0,
            0,
            0});
            this.numCV2Time.Minimum = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.numCV2Time.Name = "numCV2Time";
            this.numCV2Time.Size = new System.Drawing.Size(89, 25);
            this.numCV2Time.TabIndex = 26;
            this.numCV2Time.Value = new decimal(new int[] {
            300,
            0,
            0,
            0});
            this.numCV2Time.ValueChanged += new System.EventHandler(this.numCV2Time_ValueChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(13, 452);
            this.label6.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(79, 15);
            this.label6.TabIndex = 25;
            this.label6.Text = "CV2 Time:";
            // 
            // rdoELInval
            // 
            this.rdoELInval.Appearance = System.Windows.Forms.Appearance.Button;
            this.rdoELInval.AutoCheck = false;
            this.rdoELInval.Location = new System.Drawing.Point(149, 15);
            this.rdoELInval.Margin = new System.Windows.Forms.Padding(4);
            this.rdoELInval.Name = "rdoELInval";
            this.rdoELInval.Size = new System.Drawing.Size(99, 31);
            this.rdoELInval.TabIndex = 27;
            this.rdoELInval.Text = "EL Invalid";
            this.rdoELInval.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.rdoELInval.UseVisualStyleBackColor = false;
            this.rdoELInval.CheckedChanged += new System.EventHandler(this.rdoELInval_CheckedChanged);
            this.rdoELInval.Click += new System.EventHandler(this.rdoELInval_Click);
            // 
            // rdoUDPError
            // 
            this.rdoUDPError.Appearance = System.Windows.Forms.Appearance.Button;
            this.rdoUDPError.AutoCheck = false;
            this.rdoUDPError.Location = new System.Drawing.Point(16, 15);
            this.rdoUDPError.Margin = new System.Windows.Forms.Padding(4);
            this.rdoUDPError.Name = "rdoUDPError";
            this.rdoUDPError.Size = new System.Drawing.Size(99, 31);
            this.rdoUDPError.TabIndex = 28;
            this.rdoUDPError.Text = "UDP Error";
            this.rdoUDPError.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.rdoUDPError.UseVisualStyleBackColor = false;
            this.rdoUDPError.CheckedChanged += new System.EventHandler(this.rdoUDPError_CheckedChanged);
            this.rdoUDPError.Click += new System.EventHandler(this.rdoUDPError_Click);
            // 
            // WindowFinsSimulate
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.InactiveCaption;
            this.ClientSize = new System.Drawing.Size(879, 532);
            this.Controls.Add(this.rdoUDPError);
            this.Controls.Add(this.rdoELInval);
            this.Controls.Add(this.numCV2Time);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.numPhotoTime);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.numCV1Time);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnNG2);
            this.Controls.Add(this.btnNG1);
            this.Controls.Add(this.numericUpDown1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.rdoLoopTrigger);
            this.Controls.Add(this.btnSingleTrigger);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtWaferID);
            this.Controls.Add(this.lblPositionResult);
            this.Controls.Add(this.lblPositionTransportOK);
            this.Controls.Add(this.lblInspectionResult);
            this.Controls.Add(this.lblInspectionTransportOK);
            this.Controls.Add(this.btnPositionTrigger);
            this.Controls.Add(this.btnInspectionTrigger);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.Name = "WindowFinsSimulate";
            this.Text = "Fins 模拟器";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.WindowFinsSimulate_FormClosing);
            this.Load += new System.EventHandler(this.WindowFinsSimulate_Load);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numCV1Time)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numPhotoTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numCV2Time)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        public System.Windows.Forms.Button btnInspectionTrigger;
        public System.Windows.Forms.Button btnPositionTrigger;
        public System.Windows.Forms.Label lblInspectionTransportOK;
        public System.Windows.Forms.Label lblInspectionResult;
        public System.Windows.Forms.Label lblPositionTransportOK;
        public System.Windows.Forms.Label lblPositionResult;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label4;
        public System.Windows.Forms.Button btnSingleTrigger;
        public System.Windows.Forms.RadioButton rdoLoopTrigger;
        public System.Windows.Forms.TextBox txtWaferID;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown numericUpDown1;
        private System.Windows.Forms.Button btnNG1;
        private System.Windows.Forms.Button btnNG2;
        private System.Windows.Forms.Button btnOK;
        public System.Windows.Forms.NumericUpDown numCV1Time;
        private System.Windows.Forms.Label label3;
        public System.Windows.Forms.NumericUpDown numPhotoTime;
        private System.Windows.Forms.Label label5;
        public System.Windows.Forms.NumericUpDown numCV2Time;
        private System.Windows.Forms.Label label6;
        public System.Windows.Forms.RadioButton rdoELInval;
        public System.Windows.Forms.RadioButton rdoUDPError;
    }
}
