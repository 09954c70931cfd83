namespace Fenvovan.LORRERIX.HmiIntegration
{
    partial class FormLorrerixHmi
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            this.label7 = new System.Windows.Forms.Label();
            this._tlpSettings = new System.Windows.Forms.TableLayoutPanel();
            this.mxsHostnameorIpAddressLabel = new System.Windows.Forms.Label();
            this._btnDataCollectionToggle = new PRISABEX.DesignControls.Controls.SwitchControl();
            this._lbNtpInfo = new System.Windows.Forms.Label();
            this.labelEnabled = new System.Windows.Forms.Label();
            this._btnOpenTimeDate = new PRISABEX.DesignControls.Controls.SwitchControl();
            this._tbMxsIp = new System.Windows.Forms.TextBox();
            this.startDataCollectionAfterRestartLabel = new System.Windows.Forms.Label();
            this._btnEnableOnRestart = new PRISABEX.DesignControls.Controls.SwitchControl();
            this.ntpServerLabel = new System.Windows.Forms.Label();
            this._tbMxsNtpIP = new System.Windows.Forms.TextBox();
            this.serviceRequiredLabel = new System.Windows.Forms.Label();
            this._btnRestart = new PRISABEX.DesignControls.Controls.SwitchControl();
            this._lbMxsInfo = new System.Windows.Forms.Label();
            this._lbDisconnected = new System.Windows.Forms.Label();
            this._mxsNtp_refreshFromSystem = new PRISABEX.DesignControls.Controls.DesignButton();
            this._btnClearData = new PRISABEX.DesignControls.Controls.SwitchControl();
            this.saveBtn = new PRISABEX.DesignControls.Controls.SwitchControl();
            this.label1 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this._tbUnprocessedMsg = new System.Windows.Forms.TextBox();
            this._tlpSettings.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label7.Location = new System.Drawing.Point(13, 37);
            this.label7.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label7.Name = "label7";
            this.label7.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label7.Size = new System.Drawing.Size(358, 29);
            this.label7.TabIndex = 18;
            this.label7.Text = "Machine Insight Configuration";
            // 
            // _tlpSettings
            // 
            this._tlpSettings.ColumnCount = 3;
            this._tlpSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 270F));
            this._tlpSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tlpSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tlpSettings.Controls.Add(this.mxsHostnameorIpAddressLabel, 0, 0);
            this._tlpSettings.Controls.Add(this._btnDataCollectionToggle, 2, 4);
            this._tlpSettings.Controls.Add(this._btnClearData, 2, 7);
            this._tlpSettings.Controls.Add(this._lbNtpInfo, 0, 3);
            this._tlpSettings.Controls.Add(this.labelEnabled, 0, 4);
            this._tlpSettings.Controls.Add(this._btnOpenTimeDate, 2, 2);
            this._tlpSettings.Controls.Add(this._tbMxsIp, 1, 0);
            this._tlpSettings.Controls.Add(this.startDataCollectionAfterRestartLabel, 0, 5);
            this._tlpSettings.Controls.Add(this._btnEnableOnRestart, 2, 5);
            this._tlpSettings.Controls.Add(this.ntpServerLabel, 0, 2);
            this._tlpSettings.Controls.Add(this._tbMxsNtpIP, 1, 2);
            this._tlpSettings.Controls.Add(this.serviceRequiredLabel, 0, 6);
            this._tlpSettings.Controls.Add(this._btnRestart, 2, 6);
            this._tlpSettings.Controls.Add(this._lbMxsInfo, 0, 1);
            this._tlpSettings.Controls.Add(this.label1, 1, 7);
            this._tlpSettings.Controls.Add(this.panel1, 0, 7);
            this._tlpSettings.Location = new System.Drawing.Point(13, 78);
            this._tlpSettings.Name = "_tlpSettings";
            this._tlpSettings.RowCount = 8;
            this._tlpSettings.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tlpSettings.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tlpSettings.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tlpSettings.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tlpSettings.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tlpSettings.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tlpSettings.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tlpSettings.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tlpSettings.Size = new System.Drawing.Size(702, 454);
            this._tlpSettings.TabIndex = 19;
            // 
            // mxsHostnameorIpAddressLabel
            // 
            this.mxsHostnameorIpAddressLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.mxsHostnameorIpAddressLabel.AutoSize = true;
            this.mxsHostnameorIpAddressLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mxsHostnameorIpAddressLabel.Location = new System.Drawing.Point(4, 7);
            this.mxsHostnameorIpAddressLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.mxsHostnameorIpAddressLabel.Name = "mxsHostnameorIpAddressLabel";
            this.mxsHostnameorIpAddressLabel.Size = new System.Drawing.Size(242, 22);
            this.mxsHostnameorIpAddressLabel.TabIndex = 18;
            this.mxsHostnameorIpAddressLabel.Text = "MXS hostname or IP address";
            // 
            // _btnDataCollectionToggle
            // 
            this._btnDataCollectionToggle.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this._btnDataCollectionToggle.ButtonMode = PRISABEX.DesignControls.Controls.DesignButtonMode.StateColored;
            this._btnDataCollectionToggle.Checked = false;
            this._btnDataCollectionToggle.ImageOffset = new System.Drawing.Point(0, 0);
            this._btnDataCollectionToggle.Location = new System.Drawing.Point(612, 201);
            this._btnDataCollectionToggle.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this._btnDataCollectionToggle.Name = "_btnDataCollectionToggle";
            this._btnDataCollectionToggle.Padding = new System.Windows.Forms.Padding(9);
            this._btnDataCollectionToggle.Size = new System.Drawing.Size(86, 54);
            this._btnDataCollectionToggle.TabIndex = 15;
            this._btnDataCollectionToggle.Text = "OFF";
            this._btnDataCollectionToggle.UseVisualStyleBackColor = true;
            // 
            // _lbNtpInfo
            // 
            this._lbNtpInfo.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this._tlpSettings.SetColumnSpan(this._lbNtpInfo, 3);
            this._lbNtpInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this._lbNtpInfo.Location = new System.Drawing.Point(4, 147);
            this._lbNtpInfo.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this._lbNtpInfo.Name = "_lbNtpInfo";
            this._lbNtpInfo.Size = new System.Drawing.Size(552, 49);
            this._lbNtpInfo.TabIndex = 50;
            this._lbNtpInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelEnabled
            // 
            this.labelEnabled.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelEnabled.AutoSize = true;
            this._tlpSettings.SetColumnSpan(this.labelEnabled, 2);
            this.labelEnabled.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelEnabled.Location = new System.Drawing.Point(4, 217);
            this.labelEnabled.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelEnabled.Name = "labelEnabled";
            this.labelEnabled.Size = new System.Drawing.Size(128, 22);
            this.labelEnabled.TabIndex = 16;
            this.labelEnabled.Text = "Data collection";
            // 
            // _btnOpenTimeDate
            // 
            this._btnOpenTimeDate.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this._btnOpenTimeDate.Checked = false;
            this._btnOpenTimeDate.ImageOffset = new System.Drawing.Point(0, 0);
            this._btnOpenTimeDate.Location = new System.Drawing.Point(586, 90);
            this._btnOpenTimeDate.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this._btnOpenTimeDate.Name = "_btnOpenTimeDate";
            this._btnOpenTimeDate.Size = new System.Drawing.Size(112, 52);
            this._btnOpenTimeDate.TabIndex = 32;
            this._btnOpenTimeDate.Text = "Open Time Settings";
            this._btnOpenTimeDate.UseVisualStyleBackColor = true;
            // 
            // _tbMxsIp
            // 
            this._tlpSettings.SetColumnSpan(this._tbMxsIp, 2);
            this._tbMxsIp.Location = new System.Drawing.Point(274, 5);
            this._tbMxsIp.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this._tbMxsIp.Name = "_tbMxsIp";
            this._tbMxsIp.Size = new System.Drawing.Size(282, 26);
            this._tbMxsIp.TabIndex = 19;
            // 
            // startDataCollectionAfterRestartLabel
            // 
            this.startDataCollectionAfterRestartLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.startDataCollectionAfterRestartLabel.AutoSize = true;
            this._tlpSettings.SetColumnSpan(this.startDataCollectionAfterRestartLabel, 2);
            this.startDataCollectionAfterRestartLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.startDataCollectionAfterRestartLabel.Location = new System.Drawing.Point(4, 270);
            this.startDataCollectionAfterRestartLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.startDataCollectionAfterRestartLabel.Name = "startDataCollectionAfterRestartLabel";
            this.startDataCollectionAfterRestartLabel.Size = new System.Drawing.Size(346, 44);
            this.startDataCollectionAfterRestartLabel.TabIndex = 17;
            this.startDataCollectionAfterRestartLabel.Text = "Start data collection after machine restart\r\n(Should be enabled only on customer" +
    " site)";
            // 
            // _btnEnableOnRestart
            // 
            this._btnEnableOnRestart.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this._btnEnableOnRestart.ButtonMode = PRISABEX.DesignControls.Controls.DesignButtonMode.StateColored;
            this._btnEnableOnRestart.Checked = false;
            this._btnEnableOnRestart.ImageOffset = new System.Drawing.Point(0, 0);
            this._btnEnableOnRestart.Location = new System.Drawing.Point(612, 265);
            this._btnEnableOnRestart.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this._btnEnableOnRestart.MaximumSize = new System.Drawing.Size(86, 54);
            this._btnEnableOnRestart.MinimumSize = new System.Drawing.Size(0, 54);
            this._btnEnableOnRestart.Name = "_btnEnableOnRestart";
            this._btnEnableOnRestart.Padding = new System.Windows.Forms.Padding(9);
            this._btnEnableOnRestart.Size = new System.Drawing.Size(86, 54);
            this._btnEnableOnRestart.TabIndex = 17;
            this._btnEnableOnRestart.Text = "OFF";
            this._btnEnableOnRestart.UseVisualStyleBackColor = true;
            // 
            // ntpServerLabel
            // 
            this.ntpServerLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ntpServerLabel.AutoSize = true;
            this.ntpServerLabel.Location = new System.Drawing.Point(4, 106);
            this.ntpServerLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.ntpServerLabel.Name = "ntpServerLabel";
            this.ntpServerLabel.Size = new System.Drawing.Size(89, 20);
            this.ntpServerLabel.TabIndex = 28;
            this.ntpServerLabel.Text = "NTP Server";
            // 
            // _tbMxsNtpIP
            // 
            this._tbMxsNtpIP.Anchor = System.Windows.Forms.AnchorStyles.None;
            this._tbMxsNtpIP.Location = new System.Drawing.Point(274, 103);
            this._tbMxsNtpIP.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this._tbMxsNtpIP.Name = "_tbMxsNtpIP";
            this._tbMxsNtpIP.ReadOnly = true;
            this._tbMxsNtpIP.Size = new System.Drawing.Size(282, 26);
            this._tbMxsNtpIP.TabIndex = 24;
            // 
            // serviceRequiredLabel
            // 
            this.serviceRequiredLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.serviceRequiredLabel.AutoSize = true;
            this.serviceRequiredLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.serviceRequiredLabel.Location = new System.Drawing.Point(3, 345);
            this.serviceRequiredLabel.Name = "serviceRequiredLabel";
            this.serviceRequiredLabel.Size = new System.Drawing.Size(197, 22);
            this.serviceRequiredLabel.TabIndex = 33;
            this.serviceRequiredLabel.Text = "Service restart required";
            this.serviceRequiredLabel.Visible = false;
            // 
            // _btnRestart
            // 
            this._btnRestart.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this._btnRestart.Checked = false;
            this._btnRestart.ImageOffset = new System.Drawing.Point(0, 0);
            this._btnRestart.Location = new System.Drawing.Point(612, 329);
            this._btnRestart.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this._btnRestart.MaximumSize = new System.Drawing.Size(86, 54);
            this._btnRestart.MinimumSize = new System.Drawing.Size(0, 54);
            this._btnRestart.Name = "_btnRestart";
            this._btnRestart.Padding = new System.Windows.Forms.Padding(9);
            this._btnRestart.Size = new System.Drawing.Size(86, 54);
            this._btnRestart.TabIndex = 34;
            this._btnRestart.Text = "Restart";
            this._btnRestart.UseVisualStyleBackColor = true;
            // 
            // _lbMxsInfo
            // 
            this._lbMxsInfo.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this._tlpSettings.SetColumnSpan(this._lbMxsInfo, 3);
            this._lbMxsInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._lbMxsInfo.Location = new System.Drawing.Point(4, 36);
            this._lbMxsInfo.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this._lbMxsInfo.Name = "_lbMxsInfo";
            this._lbMxsInfo.Size = new System.Drawing.Size(552, 49);
            this._lbMxsInfo.TabIndex = 22;
            this._lbMxsInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _lbDisconnected
            // 
            this._lbDisconnected.AutoSize = true;
            this._lbDisconnected.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(168)))), ((int)(((byte)(171)))), ((int)(((byte)(166)))));
            this._lbDisconnected.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._lbDisconnected.ForeColor = System.Drawing.Color.Black;
            this._lbDisconnected.Location = new System.Drawing.Point(16, 78);
            this._lbDisconnected.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this._lbDisconnected.Name = "_lbDisconnected";
            this._lbDisconnected.Size = new System.Drawing.Size(58, 22);
            this._lbDisconnected.TabIndex = 0;
            this._lbDisconnected.Text = "label5";
            // 
            // _mxsNtp_refreshFromSystem
            // 
            this._mxsNtp_refreshFromSystem.ImageOffset = new System.Drawing.Point(0, 0);
            this._mxsNtp_refreshFromSystem.Location = new System.Drawing.Point(756, 777);
            this._mxsNtp_refreshFromSystem.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this._mxsNtp_refreshFromSystem.Name = "_mxsNtp_refreshFromSystem";
            this._mxsNtp_refreshFromSystem.Size = new System.Drawing.Size(112, 54);
            this._mxsNtp_refreshFromSystem.TabIndex = 30;
            this._mxsNtp_refreshFromSystem.Text = "Refresh from system";
            this._mxsNtp_refreshFromSystem.UseVisualStyleBackColor = true;
            this._mxsNtp_refreshFromSystem.Visible = false;
            // 
            // _btnClearData
            // 
            this._btnClearData.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this._btnClearData.AutoSize = true;
            this._btnClearData.Checked = false;
            this._btnClearData.ImageOffset = new System.Drawing.Point(0, 0);
            this._btnClearData.Location = new System.Drawing.Point(612, 397);
            this._btnClearData.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this._btnClearData.MaximumSize = new System.Drawing.Size(86, 0);
            this._btnClearData.Name = "_btnClearData";
            this._btnClearData.Padding = new System.Windows.Forms.Padding(9);
            this._btnClearData.Size = new System.Drawing.Size(86, 48);
            this._btnClearData.TabIndex = 31;
            this._btnClearData.Text = "Delete";
            this._btnClearData.UseVisualStyleBackColor = true;
            // 
            // saveBtn
            // 
            this.saveBtn.AutoSize = true;
            this.saveBtn.Checked = false;
            this.saveBtn.ImageOffset = new System.Drawing.Point(0, 0);
            this.saveBtn.Location = new System.Drawing.Point(878, 784);
            this.saveBtn.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.saveBtn.MaximumSize = new System.Drawing.Size(86, 0);
            this.saveBtn.Name = "saveBtn";
            this.saveBtn.Padding = new System.Windows.Forms.Padding(9);
            this.saveBtn.Size = new System.Drawing.Size(86, 48);
            this.saveBtn.TabIndex = 33;
            this.saveBtn.Text = "Save";
            this.saveBtn.UseVisualStyleBackColor = true;
            this.saveBtn.Visible = false;
            // 
            // label1
            // 
            this.label1.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(295, 411);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(262, 20);
            this.label1.TabIndex = 51;
            this.label1.Text = "Click the Delete button to clear data";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this._tbUnprocessedMsg);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(3, 391);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(264, 60);
            this.panel1.TabIndex = 52;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 20);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(181, 20);
            this.label2.TabIndex = 0;
            this.label2.Text = "Unprocessed messages";
            // 
            // _tbUnprocessedMsg
            // 
            this._tbUnprocessedMsg.Location = new System.Drawing.Point(193, 17);
            this._tbUnprocessedMsg.Name = "_tbUnprocessedMsg";
            this._tbUnprocessedMsg.ReadOnly = true;
            this._tbUnprocessedMsg.Size = new System.Drawing.Size(68, 26);
            this._tbUnprocessedMsg.TabIndex = 1;
            this._tbUnprocessedMsg.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // FormLorrerixHmi
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(168)))), ((int)(((byte)(171)))), ((int)(((byte)(166)))));
            this.ClientSize = new System.Drawing.Size(1200, 895);
            this.Controls.Add(this._tlpSettings);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.saveBtn);
            this.Controls.Add(this._mxsNtp_refreshFromSystem);
            this.Controls.Add(this._lbDisconnected);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "FormLorrerixHmi";
            this.Text = "Form1";
            this.TransparencyKey = System.Drawing.Color.FromArgb(((int)(((byte)(168)))), ((int)(((byte)(171)))), ((int)(((byte)(166)))));
            this._tlpSettings.ResumeLayout(false);
            this._tlpSettings.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private PRISABEX.DesignControls.Controls.SwitchControl _btnClearData;
        private PRISABEX.DesignControls.Controls.DesignButton _mxsNtp_refreshFromSystem;
        private PRISABEX.DesignControls.Controls.SwitchControl saveBtn;
        private System.Windows.Forms.TableLayoutPanel _tlpSettings;
        private PRISABEX.DesignControls.Controls.SwitchControl _btnDataCollectionToggle;
        private System.Windows.Forms.Label _lbNtpInfo;
        private System.Windows.Forms.Label labelEnabled;
        private PRISABEX.DesignControls.Controls.SwitchControl _btnOpenTimeDate;
        private System.Windows.Forms.TextBox _tbMxsIp;
        private System.Windows.Forms.Label _lbMxsInfo;
        private System.Windows.Forms.Label startDataCollectionAfterRestartLabel;
        private PRISABEX.DesignControls.Controls.SwitchControl _btnEnableOnRestart;
        private System.Windows.Forms.Label mxsHostnameorIpAddressLabel;
        private System.Windows.Forms.Label ntpServerLabel;
        private System.Windows.Forms.TextBox _tbMxsNtpIP;
        private System.Windows.Forms.Label serviceRequiredLabel;
        private PRISABEX.DesignControls.Controls.SwitchControl _btnRestart;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label _lbDisconnected;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TextBox _tbUnprocessedMsg;
        private System.Windows.Forms.Label label2;
    }
}
