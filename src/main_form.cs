/*
 * Main window logic: it shows the saved serial port name and TCP port in the status bar, edits and
 * saves settings through a dialog, and runs a polling loop on a BackgroundWorker. Start hands a
 * freshly loaded config to the worker thread. That thread calls worker.Process repeatedly and,
 * whenever its timer times out, sends worker.OnlineInfo to the UI thread, which fills the device
 * list. Stop only requests cancellation. On completion the controls are re-enabled and any error
 * text the loop left in the result is shown.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
namespace brivalio
{
    public partial class main_Form : Form
    {
        public main_Form()
        {
            InitializeComponent();
            Init();
        }

        private void Init()
        {
            this.Text = this.Text + " " + System.Windows.Forms.Application.ProductVersion;
            UpdateStatusString(config_manager.Instance().GetConfig());
        }

        /// <summary>
        /// Any exception while reading the values is swallowed and the labels keep their previous
        /// text; this also runs during construction.
        /// </summary>
        private void UpdateStatusString(config cfg)
        {
            try
            {
                serial_port_name_toolStripStatusLabel.Text = cfg.SerialPortName;
                tcp_port_toolStripStatusLabel.Text = cfg.TCPPort.ToString();
            }
            catch { }
        }

        private void exit_toolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void general_toolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                using (config_dialog_Form cfgdlg = new config_dialog_Form())
                {
                    config cfg = config_manager.Instance().GetConfig();
                    cfgdlg.SerialPortName = cfg.SerialPortName;
                    cfgdlg.SerialPortBaudrate = cfg.SerialPortSpeed;
                    cfgdlg.TCPPort = cfg.TCPPort;
                    cfgdlg.BytesPerPacket = cfg.BytesPerPacket;

                    // Only an OK result copies the edited values back, saves them and refreshes
                    // the status bar; any other result discards the edits.
                    if (cfgdlg.ShowDialog() == DialogResult.OK)
                    {
                        cfg.SerialPortName = cfgdlg.SerialPortName;
                        cfg.TCPPort = cfgdlg.TCPPort;
                        cfg.BytesPerPacket = cfgdlg.BytesPerPacket;
                        cfg.SerialPortSpeed = cfgdlg.SerialPortBaudrate;

                        config_manager.Instance().SetConfig(cfg);

                        UpdateStatusString(cfg);
                    }
                }
            }
            catch { }
        }

        private void start_button_Click(object sender, EventArgs e)
        {
            try
            {
                // Start is disabled before the worker runs, so it cannot be launched twice; the
                // controls are re-enabled only in RunWorkerCompleted.
                EnableControls(false);
                // The config is read from disk at this moment, so settings saved while the loop
                // runs take effect only on the next start.
                main_backgroundWorker.RunWorkerAsync(config_manager.Instance().GetConfig());
            }
            catch { }
        }

        private void stop_button_Click(object sender, EventArgs e)
        {
            try
            {
                // This only sets CancellationPending; DoWork notices it after its current Process
                // call returns.
                main_backgroundWorker.CancelAsync();
            }
            catch { }
        }
        private void EnableControls(bool enable)
        {
            start_button.Enabled = enable;
            stop_button.Enabled = !enable;
            main_menuStrip.Enabled = enable;
        }

        private void main_backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // A null argument throws here and is reported like any other error, through
                // e.Result.
                if (e.Argument.GetType() == typeof(config))
                {
                    using (worker w = new worker((config)e.Argument))
                    {
                        timer timer = new timer(100);
                        while (!main_backgroundWorker.CancellationPending)
                        {
                            w.Process();
                            if (timer.IsTimeout())
                            {
                                // Progress 0 marks a device-list update; ProgressChanged ignores
                                // any other percentage or payload type.
                                main_backgroundWorker.ReportProgress(0, w.OnlineInfo);
                                timer.Start();
                            }
                            // The 1 ms sleep keeps the loop from spinning a whole core between
                            // Process calls.
                            System.Threading.Thread.Sleep(1);
                        }
                    }
                }
                else
                {
                    throw new System.Exception("Невозможно начать работу! Неверные данные!");
                }
            }
            catch (System.Exception ex)
            {
                // Errors are passed back as a string in Result rather than rethrown, so
                // RunWorkerCompleted finds the message there and not in e.Error.
                e.Result = ex.Message;
            }
        }

        private void main_backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            try
            {
                if (e.ProgressPercentage == 0 && e.UserState.GetType() == typeof(System.Collections.Generic.List<string>))
                {
                    try
                    {
                        online_device_list_listBox.BeginUpdate();
                        online_device_list_listBox.Items.Clear();
                        online_device_list_listBox.Items.AddRange(((System.Collections.Generic.List<string>)e.UserState).ToArray());
                    }
                    catch { }
                    // EndUpdate sits outside the inner try, so the list is redrawn even when
                    // filling it failed.
                    online_device_list_listBox.EndUpdate();
                }
            }
            catch { }

        }

        private void main_backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                if (e.Result != null && e.Result.GetType() == typeof(string))
                {
                    MessageBox.Show((string)e.Result, "Ошибка!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch { }

            // Runs after any error dialog is closed, restoring Start and the menu and disabling
            // Stop.
            EnableControls(true);
        }

    }
}
