namespace DLATest
{
    partial class DeviceInfoUserControl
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.deviceNameLabel = new System.Windows.Forms.Label();
            this.protocolInfoListView = new System.Windows.Forms.ListView();
            this.colProtocol = new System.Windows.Forms.ColumnHeader();
            this.colInterface = new System.Windows.Forms.ColumnHeader();
            this.colConnection = new System.Windows.Forms.ColumnHeader();
            this.colSpeed = new System.Windows.Forms.ColumnHeader();
            this.colTraffic = new System.Windows.Forms.ColumnHeader();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.versionLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // deviceNameLabel
            // 
            this.deviceNameLabel.AutoSize = true;
            this.deviceNameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.deviceNameLabel.Location = new System.Drawing.Point(8, 5);
            this.deviceNameLabel.Name = "deviceNameLabel";
            this.deviceNameLabel.Size = new System.Drawing.Size(102, 16);
            this.deviceNameLabel.TabIndex = 4;
            this.deviceNameLabel.Text = "Device Name";
            // 
            // protocolInfoListView
            // 
            this.protocolInfoListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colProtocol,
            this.colInterface,
            this.colConnection,
            this.colSpeed,
            this.colTraffic});
            this.protocolInfoListView.FullRowSelect = true;
            this.protocolInfoListView.GridLines = true;
            this.protocolInfoListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.protocolInfoListView.Location = new System.Drawing.Point(8, 25);
            this.protocolInfoListView.Margin = new System.Windows.Forms.Padding(4);
            this.protocolInfoListView.MultiSelect = false;
            this.protocolInfoListView.Name = "protocolInfoListView";
            this.protocolInfoListView.ShowItemToolTips = true;
            this.protocolInfoListView.Size = new System.Drawing.Size(455, 160);
            this.protocolInfoListView.TabIndex = 5;
            this.protocolInfoListView.UseCompatibleStateImageBehavior = false;
            this.protocolInfoListView.View = System.Windows.Forms.View.Details;
            this.protocolInfoListView.MouseMove += new System.Windows.Forms.MouseEventHandler(this.protocolInfoListView_MouseMove);
            // 
            // colProtocol
            // 
            this.colProtocol.Text = "Protocol";
            this.colProtocol.Width = 119;
            // 
            // colInterface
            // 
            this.colInterface.Text = "Interface";
            this.colInterface.Width = 68;
            // 
            // colConnection
            // 
            this.colConnection.Text = "Connection                    ";
            this.colConnection.Width = 95;
            // 
            // colSpeed
            // 
            this.colSpeed.Text = "Speed   ";
            this.colSpeed.Width = 74;
            // 
            // colTraffic
            // 
            this.colTraffic.Text = "Traffic";
            this.colTraffic.Width = 63;
            // 
            // versionLabel
            // 
            this.versionLabel.AutoSize = true;
            this.versionLabel.Location = new System.Drawing.Point(116, 7);
            this.versionLabel.Name = "versionLabel";
            this.versionLabel.Size = new System.Drawing.Size(0, 13);
            this.versionLabel.TabIndex = 6;
            // 
            // DeviceInfoUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.versionLabel);
            this.Controls.Add(this.deviceNameLabel);
            this.Controls.Add(this.protocolInfoListView);
            this.Name = "DeviceInfoUserControl";
            this.Size = new System.Drawing.Size(467, 189);
            this.Load += new System.EventHandler(this.DeviceInfoUserControl_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label deviceNameLabel;
        private System.Windows.Forms.ListView protocolInfoListView;
        private System.Windows.Forms.ColumnHeader colProtocol;
        private System.Windows.Forms.ColumnHeader colInterface;
        private System.Windows.Forms.ColumnHeader colSpeed;
        private System.Windows.Forms.ColumnHeader colTraffic;
        private System.Windows.Forms.ColumnHeader colConnection;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Label versionLabel;


    }
}
