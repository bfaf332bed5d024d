/*
 * Shows one device's name above a table with one row per TestInfo, built on Load, whose result
 * cells are then updated one at a time, with calls from other threads marshalled onto the UI
 * thread via Invoke. Each row's Tag holds its TestInfo and each result cell's Tag holds its
 * tooltip text, which the mouse-move handler shows for the cell under the pointer.
 * ClearTestResults blanks the result columns and hides the version label before another run.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace DLATest
{
    public partial class DeviceInfoUserControl : UserControl
    {
        /// <summary>
        /// Indices follow the designer's column order; columns 0 and 1 are filled on Load, and
        /// columns 2 to 4 hold test results.
        /// </summary>
        public const int ProtocolColumnIndex    = 0;
        public const int InterfaceColumnIndex   = 1;
        public const int ConnectionColumnIndex  = 2;
        public const int SpeedColumnIndex       = 3;
        public const int TrafficColumnIndex     = 4;

        private delegate void UpdateListViewHandler( TestInfo testInfo, int subItem, string text, Color foreColor, string tooltipText );

        private delegate void UpdateDeviceVersionInfoHandler( string apiVersion, string dllVersion, string firmwareVersion );

        public string Vendor { get; private set; }

        public string DeviceName { get; private set; }

        public List<TestInfo> TestInfo { get; private set; }

        public DeviceInfoUserControl()
        {
            InitializeComponent();
        }

        public DeviceInfoUserControl( string vendor, string deviceName, List<TestInfo> testInfoList )
        {
            InitializeComponent();

            this.Vendor = vendor;
            this.DeviceName = deviceName;
            this.TestInfo = testInfoList;

            this.deviceNameLabel.Text = DeviceName;
            this.versionLabel.Text = string.Empty;
            this.versionLabel.Visible = false;
        }

        public void ClearTestResults()
        {
            // Only the result columns are reset; protocol and interface text stay.
            List<int> columnIndexList = new List<int>(new int[] { ConnectionColumnIndex, SpeedColumnIndex, TrafficColumnIndex });
            TestInfo testInfo;

            foreach (ListViewItem listViewItem in this.protocolInfoListView.Items)
            {
                foreach (int columnIndex in columnIndexList)
                {
                    listViewItem.SubItems[columnIndex].ForeColor = Color.Black;
                    listViewItem.SubItems[columnIndex].Text = string.Empty;
                    // An empty Tag leaves the cell with no tooltip text for the mouse-move
                    // handler.
                    listViewItem.SubItems[columnIndex].Tag = string.Empty;
                    // Rows whose Tag is not a TestInfo are skipped; otherwise ConnectionSpeed goes
                    // back to "0".
                    testInfo = listViewItem.Tag as TestInfo;
                    if (testInfo != null)
                    {
                        testInfo.ConnectionSpeed = "0";
                    }
                }
            }
            this.versionLabel.Text = string.Empty;
            this.versionLabel.Visible = false;

        }

        public void UpdateListView( TestInfo testInfo, int subItem, string text, Color foreColor, string tooltipText )
        {
            // From a non-UI thread, Invoke runs this same method on the UI thread and blocks until
            // it finishes; the return stops the body from running a second time.
            if ( this.InvokeRequired )
            {
                UpdateListViewHandler method = new UpdateListViewHandler( UpdateListView );
                this.Invoke( method, new object[] { testInfo, subItem, text, foreColor, tooltipText } );
                return;
            }

            foreach ( ListViewItem listViewItem in this.protocolInfoListView.Items )
            {
                TestInfo item = listViewItem.Tag as TestInfo;
                // Every row whose TestInfo equals the argument is updated, and none if there is no
                // match; subItem must be 0 to 4 or the SubItems indexer throws.
                if ( item != null && item.Equals( testInfo ) )
                {
                    listViewItem.SubItems[subItem].Text = text;

                    listViewItem.SubItems[subItem].ForeColor = foreColor;
                    listViewItem.SubItems[subItem].Tag = tooltipText;
                }
            }
        }

        public void UpdateDeviceVersionInfo( string apiVersion, string dllVersion, string firmwareVersion )
        {
            if ( this.InvokeRequired )
            {
                UpdateDeviceVersionInfoHandler method = new UpdateDeviceVersionInfoHandler( UpdateDeviceVersionInfo );
                this.Invoke( method, new object[] { apiVersion, dllVersion, firmwareVersion } );

                return;
            }
            else
            {
                Rectangle deviceNameLabelBounds = this.deviceNameLabel.Bounds;
                // Places the version label 3 pixels right of the device name, keeping its own Y
                // and size; a name label at Left 8 and Width 102 puts it at X 113.
                this.versionLabel.SetBounds( deviceNameLabelBounds.Left + deviceNameLabelBounds.Width + 3, this.versionLabel.Bounds.Y, this.versionLabel.Bounds.Width, this.versionLabel.Bounds.Height );

                // Only dllVersion and firmwareVersion appear in the text.
                this.versionLabel.Text = string.Format( "Version {0} / Firmware {1}", dllVersion, firmwareVersion );
                this.versionLabel.Visible = true;
            }
        }

        #region event handlers

        private void DeviceInfoUserControl_Load( object sender, EventArgs e )
        {
            ListViewItem listViewItem;

            foreach ( TestInfo testInfo in this.TestInfo )
            {
                // Three empty strings give every row all five subitems, so later updates by column
                // index find a cell.
                listViewItem = this.protocolInfoListView.Items.Add( new ListViewItem( new string[] { testInfo.ProtocolFriendlyName, testInfo.Interface, "", "", "" } ) );
                listViewItem.Tag = testInfo;
                // Without this, the per-cell ForeColor set in UpdateListView would be overridden
                // by the row style.
                listViewItem.UseItemStyleForSubItems = false;
            }
            if ( this.protocolInfoListView.Items.Count > 0 )
            {
                Rectangle rect = this.protocolInfoListView.Items[this.protocolInfoListView.Items.Count - 1].Bounds;
                // Height becomes the last row's bottom plus one row height, for example bottom 80
                // and height 17 give 97.
                this.protocolInfoListView.Size = new Size(this.protocolInfoListView.Width, rect.Bottom + rect.Height);

                foreach (ColumnHeader column in this.protocolInfoListView.Columns)
                {
                    // Adjust each column to exactly fit the text, 
                    // or the width of the heading if it is wider 
                    // than the column entries.
                    column.Width = -2;
                }
            }
        }

        private void protocolInfoListView_MouseMove( object sender, MouseEventArgs e )
        {
            ListViewItem.ListViewSubItem subItem = this.protocolInfoListView.HitTest( e.Location ).SubItem;
            string tooltipText = subItem != null ? subItem.Tag as string : null;
            // GetToolTip yields an empty string when none is set, so null is compared as empty and
            // SetToolTip runs only when the text under the pointer changes.
            if ( this.toolTip1.GetToolTip( this.protocolInfoListView ) != ( tooltipText ?? string.Empty ) )
            {
                this.toolTip1.SetToolTip( this.protocolInfoListView, tooltipText );
            }
        }

        #endregion




    }
}
