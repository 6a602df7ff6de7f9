/*
 * Settings dialog that exposes its controls as typed properties: serial port name and speed, TCP
 * port and bytes per packet. The constructor builds the controls, then lists the system's serial
 * ports after a blank first entry. Callers set the properties before showing the dialog and read
 * them back after it closes.
 */
using System;
using System.IO.Ports;
using System.Collections.Generic;
using System.Windows.Forms;

namespace brivalio
{
    public partial class config_dialog_Form : Form
    {
        public string SerialPortName
        {
            get
            {
                // No selection gives an empty name, and so does choosing the blank first entry.
                if (this.serial_port_name_comboBox.SelectedIndex >= 0)
                {
                    return this.serial_port_name_comboBox.Items[this.serial_port_name_comboBox.SelectedIndex].ToString();
                }
                else
                {
                    return "";
                }
            }
            set
            {
                try
                {
                    // A name not in the list, such as a port no longer present, leaves the
                    // selection unchanged.
                    for (int i = 0; i < this.serial_port_name_comboBox.Items.Count; i++)
                    {
                        if (value == this.serial_port_name_comboBox.Items[i].ToString())
                        {
                            this.serial_port_name_comboBox.SelectedIndex = i;
                            break;
                        }
                    }
                }
                catch {}
            }
        }

        public int SerialPortBaudrate
        {
            get
            {
                if (this.serial_port_baudrate_comboBox.SelectedIndex >= 0)
                {
                    return int.Parse(this.serial_port_baudrate_comboBox.Items[this.serial_port_baudrate_comboBox.SelectedIndex].ToString());
                }
                else
                {
                    // Without a selection, the speed falls back to 115200, which is one of the
                    // listed values.
                    return 115200; // default
                }
            }
            set
            {
                try
                {
                    for (int i = 0; i < this.serial_port_baudrate_comboBox.Items.Count; i++)
                    {
                        if (value == int.Parse(this.serial_port_baudrate_comboBox.Items[i].ToString()))
                        {
                            this.serial_port_baudrate_comboBox.SelectedIndex = i;
                            break;
                        }
                    }
                }
                catch {}
            }
        }

        public int TCPPort
        {
            get { return (int)this.tcp_port_numericUpDown.Value; }
            // NumericUpDown throws ArgumentOutOfRangeException for values outside its 1 to 65535
            // range, so callers must stay within it.
            set { this.tcp_port_numericUpDown.Value = value; }
        }

        public int BytesPerPacket
        {
            get { return (int)this.bytes_per_packet_numericUpDown.Value; }
            // The range here is 1 to 255, and values outside it throw the same exception.
            set { this.bytes_per_packet_numericUpDown.Value = value; }
        }


        public config_dialog_Form()
        {
            InitializeComponent();

            // Init uses the controls, so it must run after InitializeComponent.
            Init();
        }

        private void Init()
        {
            try
            {
                List<string> names = new List<string>(SerialPort.GetPortNames());
                // Default string ordering puts COM10 before COM2.
                names.Sort();

                this.serial_port_name_comboBox.Items.Add("");
                this.serial_port_name_comboBox.Items.AddRange(names.ToArray());

                // default TCP port
                this.tcp_port_numericUpDown.Value = 9002;
            }
            catch { }
        }
    }
}
