using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Collections.Generic;
namespace brivalio
{
    public partial class main_Form
    {
        private IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.main_backgroundWorker = new BackgroundWorker();
            this.online_device_list_groupBox = new GroupBox();
            this.online_device_list_listBox = new ListBox();
            this.start_button = new Button();
            this.stop_button = new Button();
            this.main_menuStrip = new MenuStrip();
            this.file_toolStripMenuItem1 = new ToolStripMenuItem();
            this.exit_toolStripMenuItem = new ToolStripMenuItem();
            this.config_toolStripMenuItem = new ToolStripMenuItem();
            this.general_toolStripMenuItem = new ToolStripMenuItem();
            this.main_statusStrip = new StatusStrip();
            this.serial_port_name_toolStripStatusLabel = new ToolStripStatusLabel();
            this.tcp_port_toolStripStatusLabel = new ToolStripStatusLabel();
            this.online_device_list_groupBox.SuspendLayout();
            this.main_menuStrip.SuspendLayout();
            this.main_statusStrip.SuspendLayout();
            base.SuspendLayout();
            this.main_backgroundWorker.WorkerReportsProgress = true;
            this.main_backgroundWorker.WorkerSupportsCancellation = true;
            this.main_backgroundWorker.DoWork += new DoWorkEventHandler(this.main_backgroundWorker_DoWork);
            this.main_backgroundWorker.ProgressChanged += new ProgressChangedEventHandler(this.main_backgroundWorker_ProgressChanged);
            this.main_backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.main_backgroundWorker_RunWorkerCompleted);
            this.online_device_list_groupBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.online_device_list_groupBox.Controls.Add(this.online_device_list_listBox);
            this.online_device_list_groupBox.Location = new Point(12, 27);
            this.online_device_list_groupBox.Name = "online_device_list_groupBox";
            this.online_device_list_groupBox.Size = new Size(340, 181);
            this.online_device_list_groupBox.TabIndex = 2;
            this.online_device_list_groupBox.TabStop = false;
            this.online_device_list_groupBox.Text = "Список подключенных устройств:";
            this.online_device_list_listBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.online_device_list_listBox.FormattingEnabled = true;
            this.online_device_list_listBox.Location = new Point(6, 19);
            this.online_device_list_listBox.Name = "online_device_list_listBox";
            this.online_device_list_listBox.Size = new Size(328, 147);
            this.online_device_list_listBox.TabIndex = 0;
            this.start_button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.start_button.Location = new Point(196, 214);
            this.start_button.Name = "start_button";
            this.start_button.Size = new Size(75, 23);
            this.start_button.TabIndex = 3;
            this.start_button.Text = "Пуск";
            this.start_button.UseVisualStyleBackColor = true;
            this.start_button.Click += new EventHandler(this.start_button_Click);
            this.stop_button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.stop_button.Enabled = false;
            this.stop_button.Location = new Point(277, 214);
            this.stop_button.Name = "stop_button";
            this.stop_button.Size = new Size(75, 23);
            this.stop_button.TabIndex = 4;
            this.stop_button.Text = "Стоп";
            this.stop_button.UseVisualStyleBackColor = true;
            this.stop_button.Click += new EventHandler(this.stop_button_Click);
            this.main_menuStrip.Items.AddRange(new ToolStripItem[] { this.file_toolStripMenuItem1, this.config_toolStripMenuItem });
            this.main_menuStrip.Location = new Point(0, 0);
            this.main_menuStrip.Name = "main_menuStrip";
            this.main_menuStrip.RenderMode = ToolStripRenderMode.System;
            this.main_menuStrip.Size = new Size(364, 24);
            this.main_menuStrip.TabIndex = 5;
            this.main_menuStrip.Text = "menuStrip1";
            this.file_toolStripMenuItem1.DropDownItems.AddRange(new ToolStripItem[] { this.exit_toolStripMenuItem });
            this.file_toolStripMenuItem1.Name = "file_toolStripMenuItem1";
            this.file_toolStripMenuItem1.Size = new Size(48, 20);
            this.file_toolStripMenuItem1.Text = "Файл";
            this.exit_toolStripMenuItem.Name = "exit_toolStripMenuItem";
            this.exit_toolStripMenuItem.Size = new Size(108, 22);
            this.exit_toolStripMenuItem.Text = "Выход";
            this.exit_toolStripMenuItem.Click += new EventHandler(this.exit_toolStripMenuItem_Click);
            this.config_toolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.general_toolStripMenuItem });
            this.config_toolStripMenuItem.Name = "config_toolStripMenuItem";
            this.config_toolStripMenuItem.Size = new Size(79, 20);
            this.config_toolStripMenuItem.Text = "Настройки";
            this.general_toolStripMenuItem.Name = "general_toolStripMenuItem";
            this.general_toolStripMenuItem.Size = new Size(123, 22);
            this.general_toolStripMenuItem.Text = "Общие...";
            this.general_toolStripMenuItem.Click += new EventHandler(this.general_toolStripMenuItem_Click);
            this.main_statusStrip.Items.AddRange(new ToolStripItem[] { this.serial_port_name_toolStripStatusLabel, this.tcp_port_toolStripStatusLabel });
            this.main_statusStrip.Location = new Point(0, 240);
            this.main_statusStrip.Name = "main_statusStrip";
            this.main_statusStrip.Size = new Size(364, 22);
            this.main_statusStrip.TabIndex = 6;
            this.main_statusStrip.Text = "statusStrip1";
            this.serial_port_name_toolStripStatusLabel.AutoSize = false;
            this.serial_port_name_toolStripStatusLabel.BorderSides = ToolStripStatusLabelBorderSides.All;
            this.serial_port_name_toolStripStatusLabel.BorderStyle = Border3DStyle.Sunken;
            this.serial_port_name_toolStripStatusLabel.Name = "serial_port_name_toolStripStatusLabel";
            this.serial_port_name_toolStripStatusLabel.Size = new Size(50, 17);
            this.serial_port_name_toolStripStatusLabel.Text = "-";
            this.serial_port_name_toolStripStatusLabel.TextAlign = ContentAlignment.MiddleRight;
            this.tcp_port_toolStripStatusLabel.AutoSize = false;
            this.tcp_port_toolStripStatusLabel.BorderSides = ToolStripStatusLabelBorderSides.All;
            this.tcp_port_toolStripStatusLabel.BorderStyle = Border3DStyle.Sunken;
            this.tcp_port_toolStripStatusLabel.Name = "tcp_port_toolStripStatusLabel";
            this.tcp_port_toolStripStatusLabel.Size = new Size(50, 17);
            this.tcp_port_toolStripStatusLabel.Text = "-";
            this.tcp_port_toolStripStatusLabel.TextAlign = ContentAlignment.MiddleRight;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(364, 262);
            base.Controls.Add(this.main_statusStrip);
            base.Controls.Add(this.stop_button);
            base.Controls.Add(this.start_button);
            base.Controls.Add(this.online_device_list_groupBox);
            base.Controls.Add(this.main_menuStrip);
            base.MinimumSize = new Size(380, 300);
            base.Name = "main_Form";
            StartPosition = FormStartPosition.CenterScreen;
            this.Text = "RENNORIO обновление ПО устройств";
            this.online_device_list_groupBox.ResumeLayout(false);
            this.main_menuStrip.ResumeLayout(false);
            this.main_menuStrip.PerformLayout();
            this.main_statusStrip.ResumeLayout(false);
            this.main_statusStrip.PerformLayout();
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        private BackgroundWorker main_backgroundWorker;
        private GroupBox online_device_list_groupBox;
        private Button start_button;
        private Button stop_button;
        private ListBox online_device_list_listBox;
        private MenuStrip main_menuStrip;
        private ToolStripMenuItem file_toolStripMenuItem1;
        private ToolStripMenuItem exit_toolStripMenuItem;
        private ToolStripMenuItem config_toolStripMenuItem;
        private ToolStripMenuItem general_toolStripMenuItem;
        private StatusStrip main_statusStrip;
        private ToolStripStatusLabel serial_port_name_toolStripStatusLabel;
        private ToolStripStatusLabel tcp_port_toolStripStatusLabel;
    }
}
