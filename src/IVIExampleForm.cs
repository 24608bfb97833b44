/*
 * Windows Forms front end that connects to an instrument through the SwitchMeasure driver,
 * configures a channel scan and lists the readings it returns. The Get Readings click opens a
 * connection from the selected I/O type and address unless one is already held, then calls setup
 * before readings, because readings depends on the scan that setup configures. The driver and the
 * connected flag live in Module1 and are shared by every handler. Changing the I/O type or any
 * address closes the connection. Exit closes it before closing the form.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using SwitchMeasureDriver;

namespace IVIExample
{
	public partial class IVIExampleForm : System.Windows.Forms.Form
	{
        internal System.Windows.Forms.Label Label1;
        private System.Windows.Forms.GroupBox SelectIOType;
        private System.Windows.Forms.RadioButton LANType;
        private System.Windows.Forms.RadioButton USBType;
        private System.Windows.Forms.RadioButton GPIBType;
        private System.Windows.Forms.TextBox lanaddr;
        private System.Windows.Forms.TextBox usbaddr;
        private System.Windows.Forms.TextBox gpibaddr;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ListBox listBox1;
        private System.Windows.Forms.Button GetReadings;
        private System.Windows.Forms.Button ExitProg;

		// The scan that setup() configures: channels of slot 1, swept TrigCount times, TrigTimer seconds apart.
		private const int FirstChannel = 1001;
		private const int LastChannel = 1005;
		private const int TrigCount = 2;
		private const double TrigTimer = 5;

		[STAThread]
		static void Main()
		{
			Application.Run(new IVIExampleForm());
		}

		public IVIExampleForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private void InitializeComponent()
		{
            this.Label1 = new System.Windows.Forms.Label();
            this.SelectIOType = new System.Windows.Forms.GroupBox();
            this.LANType = new System.Windows.Forms.RadioButton();
            this.USBType = new System.Windows.Forms.RadioButton();
            this.GPIBType = new System.Windows.Forms.RadioButton();
            this.lanaddr = new System.Windows.Forms.TextBox();
            this.usbaddr = new System.Windows.Forms.TextBox();
            this.gpibaddr = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.GetReadings = new System.Windows.Forms.Button();
            this.ExitProg = new System.Windows.Forms.Button();
            this.SelectIOType.SuspendLayout();
            this.SuspendLayout();
            // 
            // Label1
            // 
            this.Label1.Location = new System.Drawing.Point(0, 8);
            this.Label1.Name = "Label1";
            this.Label1.Size = new System.Drawing.Size(408, 16);
            this.Label1.TabIndex = 81;
            this.Label1.Text = "Select the I/O type and enter the appropriate data; then click on \"Get Readings\"";
            this.Label1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // SelectIOType
            // 
            this.SelectIOType.Controls.Add(this.LANType);
            this.SelectIOType.Controls.Add(this.USBType);
            this.SelectIOType.Controls.Add(this.GPIBType);
            this.SelectIOType.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SelectIOType.Location = new System.Drawing.Point(6, 24);
            this.SelectIOType.Name = "SelectIOType";
            this.SelectIOType.Size = new System.Drawing.Size(104, 88);
            this.SelectIOType.TabIndex = 82;
            this.SelectIOType.TabStop = false;
            this.SelectIOType.Text = "Select I/O Type";
            // 
            // LANType
            // 
            this.LANType.Location = new System.Drawing.Point(20, 64);
            this.LANType.Name = "LANType";
            this.LANType.Size = new System.Drawing.Size(57, 17);
            this.LANType.TabIndex = 4;
            this.LANType.Text = "LAN";
            this.LANType.CheckedChanged += new System.EventHandler(this.LANType_CheckedChanged_1);
            // 
            // USBType
            // 
            this.USBType.Location = new System.Drawing.Point(20, 40);
            this.USBType.Name = "USBType";
            this.USBType.Size = new System.Drawing.Size(57, 17);
            this.USBType.TabIndex = 2;
            this.USBType.Text = "USB";
            this.USBType.CheckedChanged += new System.EventHandler(this.USBType_CheckedChanged_1);
            // 
            // GPIBType
            // 
            this.GPIBType.Checked = true;
            this.GPIBType.Location = new System.Drawing.Point(20, 16);
            this.GPIBType.Name = "GPIBType";
            this.GPIBType.Size = new System.Drawing.Size(64, 17);
            this.GPIBType.TabIndex = 1;
            this.GPIBType.TabStop = true;
            this.GPIBType.Text = "GPIB";
            this.GPIBType.CheckedChanged += new System.EventHandler(this.GPIBType_CheckedChanged_1);
            // 
            // lanaddr
            // 
            this.lanaddr.Location = new System.Drawing.Point(112, 88);
            this.lanaddr.Name = "lanaddr";
            this.lanaddr.Size = new System.Drawing.Size(128, 20);
            this.lanaddr.TabIndex = 5;
            this.lanaddr.Text = "TCPIP0::<IP>";
            this.lanaddr.TextChanged += new System.EventHandler(this.lanaddr_TextChanged_1);
            // 
            // usbaddr
            // 
            this.usbaddr.Location = new System.Drawing.Point(112, 64);
            this.usbaddr.Name = "usbaddr";
            this.usbaddr.Size = new System.Drawing.Size(128, 20);
            this.usbaddr.TabIndex = 3;
            this.usbaddr.Text = "USB0::2391::1287::<sn>";
            this.usbaddr.TextChanged += new System.EventHandler(this.usbaddr_TextChanged_1);
            // 
            // gpibaddr
            // 
            this.gpibaddr.Location = new System.Drawing.Point(112, 40);
            this.gpibaddr.Name = "gpibaddr";
            this.gpibaddr.Size = new System.Drawing.Size(128, 20);
            this.gpibaddr.TabIndex = 0;
            this.gpibaddr.Text = "GPIB0::9";
            this.gpibaddr.TextChanged += new System.EventHandler(this.gpibaddr_TextChanged_1);
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(248, 88);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(152, 17);
            this.label4.TabIndex = 88;
            this.label4.Text = "<IP> = 34980A IP Address";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(248, 64);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(160, 17);
            this.label3.TabIndex = 87;
            this.label3.Text = "<sn> = 34980A Serial Number";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(248, 40);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(136, 17);
            this.label2.TabIndex = 86;
            this.label2.Text = "9 = default GPIB address";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // listBox1
            // 
            this.listBox1.Items.AddRange(new object[] {
            "Enter/select instrument address, if needed,",
            "then click on \"Get Readings\" to trigger instrument.",
            "Measurements will take some time."});
            this.listBox1.Location = new System.Drawing.Point(32, 152);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(344, 186);
            this.listBox1.TabIndex = 90;
            this.listBox1.TabStop = false;
            // 
            // GetReadings
            // 
            this.GetReadings.Location = new System.Drawing.Point(156, 120);
            this.GetReadings.Name = "GetReadings";
            this.GetReadings.Size = new System.Drawing.Size(96, 24);
            this.GetReadings.TabIndex = 6;
            this.GetReadings.Text = "Get Readings";
            this.GetReadings.Click += new System.EventHandler(this.GetReadings_Click_1);
            // 
            // ExitProg
            // 
            this.ExitProg.Location = new System.Drawing.Point(156, 344);
            this.ExitProg.Name = "ExitProg";
            this.ExitProg.Size = new System.Drawing.Size(96, 24);
            this.ExitProg.TabIndex = 7;
            this.ExitProg.Text = "Exit";
            this.ExitProg.Click += new System.EventHandler(this.ExitProg_Click_1);
            // 
            // IVIExampleForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(408, 381);
            this.Controls.Add(this.ExitProg);
            this.Controls.Add(this.GetReadings);
            this.Controls.Add(this.listBox1);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lanaddr);
            this.Controls.Add(this.usbaddr);
            this.Controls.Add(this.gpibaddr);
            this.Controls.Add(this.SelectIOType);
            this.Controls.Add(this.Label1);
            this.Name = "IVIExampleForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "34980A IVI Example";
            this.SelectIOType.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

        private void GetReadings_Click_1(object sender, System.EventArgs e)
        {
            listBox1.Items.Clear();

            // The short-circuit means open_port runs only when no connection is held; if opening
            // fails, nothing below runs and the list stays empty.
            if (Module1.connected || open_port())
            {
                // Both buttons stay disabled until readings returns, so a second scan cannot start
                // and Exit cannot close the port mid-scan.
                GetReadings.Enabled = false;
                ExitProg.Enabled = false;


                setup();

                listBox1.Items.Add("Scanning and making measurements; please wait.");
                listBox1.Items.Add("The instrument will scan through the channels once,");
                listBox1.Items.Add("then wait a pre-determined time, and scan again.");
                // tottime was just set by setup: 2 sweeps × 5 s gives "about: 10 seconds".
                listBox1.Items.Add("Measurement time is about: " + Module1.tottime + " seconds.");

                // Repaints the list immediately, since readings runs on this same UI thread before
                // any normal repaint can happen.
                listBox1.Refresh();

                readings();
                

                GetReadings.Enabled = true;
                ExitProg.Enabled = true;
                ExitProg.Focus();
            }

        }

        private bool open_port()
        {
            // GPIB takes precedence over USB, and LAN is used only when neither of those is
            // checked.
            string addr = GPIBType.Checked ? gpibaddr.Text : USBType.Checked ? usbaddr.Text : lanaddr.Text;
            try
            {
                Module1.driver = new SwitchMeasure();
                // connected becomes true only if Initialize returns without throwing; on failure
                // it stays false, because this method is reached only when no connection was held.
                Module1.driver.Initialize(addr);
                Module1.connected = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Could not open the instrument at " + addr + ":\n" + ex.Message, "I/O Error");
            }
            return Module1.connected;
        }

        private void close_port()
        {
            // The guard makes this a no-op when nothing is open, so the change handlers can call
            // it at any time.
            if (Module1.connected)
            {
                Module1.driver.Close();
                Module1.connected = false;
            }
        }

        private void setup()
        {
            // With the constants above this produces "(@1001:1005)", a range of five channels.
            Module1.driver.ChannelList = "(@" + FirstChannel + ":" + LastChannel + ")";
            Module1.driver.TriggerCount = TrigCount;
            Module1.driver.TriggerTimer = TrigTimer;
            Module1.tottime = TrigCount * TrigTimer;
        }

        private void readings()
        {
            double[] values = Module1.driver.Read();
            // 1005 − 1001 + 1 = 5 readings per sweep.
            int channels = LastChannel - FirstChannel + 1;
            for (int i = 0; i < values.Length; i++)
            {
                // Readings are taken as ordered by sweep, then by channel: for example, i = 7
                // gives sweep 7/5+1 = 2 and channel 1001 + 7%5 = 1003.
                listBox1.Items.Add("Sweep " + (i / channels + 1) + ", channel " + (FirstChannel + i % channels) + ": " + values[i]);
            }
        }

        // Another I/O type or address: the next Get Readings opens the one now chosen.
        private void GPIBType_CheckedChanged_1(object sender, System.EventArgs e)
        {
            close_port();
        }

        private void USBType_CheckedChanged_1(object sender, System.EventArgs e)
        {
            close_port();
        }

        private void LANType_CheckedChanged_1(object sender, System.EventArgs e)
        {
            close_port();
        }

        /// <summary>
        /// TextChanged fires on each keystroke, so editing an address drops any open connection.
        /// </summary>
        private void gpibaddr_TextChanged_1(object sender, System.EventArgs e)
        {
            close_port();
        }

        private void usbaddr_TextChanged_1(object sender, System.EventArgs e)
        {
            close_port();
        }

        private void lanaddr_TextChanged_1(object sender, System.EventArgs e)
        {
            close_port();
        }

        private void ExitProg_Click_1(object sender, System.EventArgs e)
        {
            close_port();
            Close();
        }
	}
}
