/*
 * Drives the main window through its menus, settings dialog and start and stop buttons, and checks
 * the status bar, the saved config.xml and the TCP port the window listens on. A static
 * constructor starts one background STA thread that runs queued actions in order. StartForm queues
 * an Application.Run of a new main_Form and blocks until the window's Shown event fires; closed is
 * set once that run returns. Every later touch of a control goes through OnForm, which marshals
 * the call onto that thread, while WaitFor polls until an asynchronous effect shows up. Dispose
 * closes a window that is still open before the base class removes the working folder.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace brivalio.Tests
{
    public class form_tests : work_folder
    {
        // Mono's WinForms hands BackgroundWorker results to the first thread that ran a window, so
        // every test's window runs on this one thread, each in its own Application.Run as
        // Program.Main does.
        private static readonly BlockingCollection<Action> ui_work = new BlockingCollection<Action>();
        /// <summary>
        /// Set by the queued action after Application.Run returns, that is once the window has
        /// closed; Dispose and ExitClosesTheWindow wait on it.
        /// </summary>
        private readonly ManualResetEvent closed = new ManualResetEvent(false);
        /// <summary>
        /// Assigned on the UI thread inside StartForm; it stays null in a test that never calls
        /// StartForm.
        /// </summary>
        private main_Form form;

        static form_tests()
        {
            Thread ui_thread = new Thread(() =>
            {
                // GetConsumingEnumerable blocks while the queue is empty and hands over one action
                // at a time, so a window left open would keep its Application.Run going and hold
                // back the next test's StartForm until its 20 s wait fails.
                foreach (Action a in ui_work.GetConsumingEnumerable())
                {
                    a();
                }
            });
            // A background thread, blocked on the empty queue, does not keep the test process
            // alive.
            ui_thread.IsBackground = true;
            ui_thread.SetApartmentState(ApartmentState.STA);
            ui_thread.Start();
        }

        private void StartForm()
        {
            ManualResetEvent shown = new ManualResetEvent(false);
            ui_work.Add(() =>
            {
                form = new main_Form();
                form.Shown += (s, e) => shown.Set();
                Application.Run(form);
                closed.Set();
            });
            // Shown fires once the message loop is running, so Invoke calls from the test thread
            // are handled from here on; the 20 s limit fails the test instead of hanging it.
            Assert.True(shown.WaitOne(20000));
        }

        private T OnForm<T>(Func<T> f)
        {
            // Invoke runs f on the window's thread, waits for it and returns f's result as object,
            // hence the cast back to T.
            return (T)form.Invoke(f);
        }

        private string Status(string label)
        {
            // Items is indexed by item name, so label names a status strip item rather than giving
            // its text.
            return OnForm(() => Find<StatusStrip>(form, "main_statusStrip").Items[label].Text);
        }

        private ToolStripMenuItem MenuItem(string menu, string item)
        {
            return (ToolStripMenuItem)((ToolStripMenuItem)Find<MenuStrip>(form, "main_menuStrip").Items[menu]).DropDownItems[item];
        }

        // Opens Настройки > Общие..., lets edit change the dialog and closes it with the named button.
        private void Settings(Action<Form> edit, string button)
        {
            // BeginInvoke, not Invoke: the click opens a modal dialog whose nested loop keeps the
            // UI thread busy until the dialog closes, so a blocking call would never return and
            // the test could never reach the dialog.
            IAsyncResult click = form.BeginInvoke((Action)(() => MenuItem("config_toolStripMenuItem", "general_toolStripMenuItem").PerformClick()));
            Form dialog = null;
            // The dialog is looked up by name among the open forms, polled because it appears only
            // once the modal loop has shown it.
            Assert.True(WaitFor(() => (dialog = OnForm(() => Application.OpenForms["config_dialog_Form"])) != null));
            // The edits and the button click run in one call on the UI thread, inside the dialog's
            // modal loop.
            OnForm(() =>
            {
                edit(dialog);
                Find<Button>(dialog, button).PerformClick();
                return true;
            });
            // returns once the menu's handler has run to its end
            form.EndInvoke(click);
        }

        private static T Find<T>(Form f, string name) where T : Control
        {
            // Controls.Find with true also searches nested containers; an unknown name gives an
            // empty array, and the [0] index then throws and fails the test.
            return (T)f.Controls.Find(name, true)[0];
        }

        public override void Dispose()
        {
            // WaitOne(0) checks without waiting, so a window that already closed is not closed
            // again.
            if (form != null && !closed.WaitOne(0))
            {
                // BeginInvoke is used because the UI thread is inside the window's loop; Close
                // ends Application.Run, after which closed is set.
                form.BeginInvoke((Action)form.Close);
                closed.WaitOne(20000);
            }
            base.Dispose();
        }

        [Fact]
        public void StatusBarShowsThePortsFromConfigXml()
        {
            // The config is saved before the window is created, so the status bar is expected to
            // show these values as soon as it opens.
            config_manager.Instance().SetConfig(new config { SerialPortName = "/dev/ttyUSB5", TCPPort = 9123 });
            StartForm();
            Assert.StartsWith("RENNORIO обновление ПО устройств", OnForm(() => form.Text));
            Assert.Equal("/dev/ttyUSB5", Status("serial_port_name_toolStripStatusLabel"));
            Assert.Equal("9123", Status("tcp_port_toolStripStatusLabel"));
        }

        [Fact]
        public void SettingsClosedWithYesSaveTheEditedValues()
        {
            StartForm();
            string port_name = null;
            Settings(dialog =>
            {
                ComboBox names = Find<ComboBox>(dialog, "serial_port_name_comboBox");
                // Picking the last listed port makes the chosen name one the dialog itself offers;
                // port_name keeps it for the checks after the dialog closes.
                names.SelectedIndex = names.Items.Count - 1;
                port_name = names.Items[names.SelectedIndex].ToString();
                Find<ComboBox>(dialog, "serial_port_baudrate_comboBox").SelectedItem = "9600";
                Find<NumericUpDown>(dialog, "tcp_port_numericUpDown").Value = 9200;
                Find<NumericUpDown>(dialog, "bytes_per_packet_numericUpDown").Value = 64;
            }, "ok_button");

            config cfg = config_manager.Instance().GetConfig();
            // In the fresh working folder, config.xml can only come from ok_button having saved
            // the edited values.
            Assert.True(File.Exists("config.xml"));
            Assert.Equal(port_name, cfg.SerialPortName);
            Assert.Equal(9600, cfg.SerialPortSpeed);
            Assert.Equal(9200, cfg.TCPPort);
            Assert.Equal(64, cfg.BytesPerPacket);
            Assert.Equal(port_name, Status("serial_port_name_toolStripStatusLabel"));
            Assert.Equal("9200", Status("tcp_port_toolStripStatusLabel"));
        }

        [Fact]
        public void SettingsClosedWithNoChangeNothing()
        {
            StartForm();
            Settings(dialog => Find<NumericUpDown>(dialog, "tcp_port_numericUpDown").Value = 9200, "cancel_button");
            // cancel_button is expected to leave no config.xml behind and the status bar on 9002,
            // the default TCP port.
            Assert.False(File.Exists("config.xml"));
            Assert.Equal("9002", Status("tcp_port_toolStripStatusLabel"));
        }

        [Fact]
        public void ExitClosesTheWindow()
        {
            StartForm();
            form.BeginInvoke((Action)(() => MenuItem("file_toolStripMenuItem1", "exit_toolStripMenuItem").PerformClick()));
            // closed is set when Application.Run returns, so this shows that the exit item ended
            // the window's loop.
            Assert.True(closed.WaitOne(20000));
            Assert.True(form.IsDisposed);
        }

        private static bool Accepts(int port)
        {
            // True when something accepts a connection on the local port; a refused connection
            // throws SocketException.
            try
            {
                new TcpClient("127.0.0.1", port).Close();
                return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        [Fact]
        public void StartServesTheConfiguredPortAndStopGivesTheControlsBack()
        {
            int port = update_tests.FreePort();
            config_manager.Instance().SetConfig(new config { TCPPort = port });
            StartForm();
            Button start = OnForm(() => Find<Button>(form, "start_button"));
            Button stop = OnForm(() => Find<Button>(form, "stop_button"));
            ListBox online = OnForm(() => Find<ListBox>(form, "online_device_list_listBox"));

            // PerformClick runs inside Invoke on the UI thread, as a real click would.
            OnForm(() => { start.PerformClick(); return true; });
            using (TcpClient client = new TcpClient())
            {
                // Connect is retried until the server listens, because listening may begin some
                // time after the click.
                Assert.True(WaitFor(() => { try { client.Connect("127.0.0.1", port); return true; } catch (SocketException) { return false; } }));
                // a device that has not yet sent its IMEI
                Assert.True(WaitFor(() => OnForm(() => online.Items.Count == 1 && online.Items[0].ToString() == " (0/0)")));
                // While a device is connected, start is expected to stay disabled and stop
                // enabled.
                Assert.False(OnForm(() => start.Enabled));
                Assert.True(OnForm(() => stop.Enabled));
            }

            OnForm(() => { stop.PerformClick(); return true; });
            Assert.True(WaitFor(() => OnForm(() => start.Enabled && !stop.Enabled)));
            // A refused connection after stop shows that the listener was closed.
            Assert.False(Accepts(port));
        }

        [Fact]
        public void StartOnABusyPortEndsInAnErrorMessage()
        {
            // Port 0 lets the system pick a free port; holding it with this listener makes the
            // window's start fail on the same port.
            TcpListener busy = new TcpListener(System.Net.IPAddress.Any, 0);
            busy.Start();
            try
            {
                config_manager.Instance().SetConfig(new config { TCPPort = ((System.Net.IPEndPoint)busy.LocalEndpoint).Port });
                StartForm();
                Button start = OnForm(() => Find<Button>(form, "start_button"));
                OnForm(() => { start.PerformClick(); return true; });
                Form message = null;
                // The error window is found by its title among the open forms, polled because it
                // appears some time after start is clicked.
                Assert.True(WaitFor(() => (message = OnForm(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Ошибка!"))) != null));
                OnForm(() => { message.Close(); return true; });
                Assert.True(WaitFor(() => OnForm(() => start.Enabled)));
            }
            finally
            {
                // Stopped in finally so the port is released even when an assertion fails.
                busy.Stop();
            }
        }
    }
}
