namespace brivalio
{
    public partial class config_dialog_Form : System.Windows.Forms.Form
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
            this.serial_port_config_groupBox = new System.Windows.Forms.GroupBox();
            this.serial_port_baudrate_comboBox = new System.Windows.Forms.ComboBox();
            this.serial_port_baudrate_label = new System.Windows.Forms.Label();
            this.serial_port_name_comboBox = new System.Windows.Forms.ComboBox();
            this.serial_port_name_label = new System.Windows.Forms.Label();
            this.net_config_groupBox = new System.Windows.Forms.GroupBox();
            this.tcp_port_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.tcp_port_label = new System.Windows.Forms.Label();
            this.ok_button = new System.Windows.Forms.Button();
            this.cancel_button = new System.Windows.Forms.Button();
            this.protocol_config_groupBox = new System.Windows.Forms.GroupBox();
            this.bytes_per_packet_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.bytes_per_packet_label = new System.Windows.Forms.Label();
            this.serial_port_config_groupBox.SuspendLayout();
            this.net_config_groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tcp_port_numericUpDown)).BeginInit();
            this.protocol_config_groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bytes_per_packet_numericUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // serial_port_config_groupBox
            // 
            this.serial_port_config_groupBox.Controls.Add(this.serial_port_baudrate_comboBox);
            this.serial_port_config_groupBox.Controls.Add(this.serial_port_baudrate_label);
            this.serial_port_config_groupBox.Controls.Add(this.serial_port_name_comboBox);
            this.serial_port_config_groupBox.Controls.Add(this.serial_port_name_label);
            this.serial_port_config_groupBox.Location = new System.Drawing.Point(12, 12);
            this.serial_port_config_groupBox.Name = "serial_port_config_groupBox";
            this.serial_port_config_groupBox.Size = new System.Drawing.Size(270, 50);
            this.serial_port_config_groupBox.TabIndex = 0;
            this.serial_port_config_groupBox.TabStop = false;
            this.serial_port_config_groupBox.Text = "Последовательный порт:";
            // 
            // serial_port_baudrate_comboBox
            // 
            this.serial_port_baudrate_comboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.serial_port_baudrate_comboBox.FormattingEnabled = true;
            this.serial_port_baudrate_comboBox.Items.AddRange(new object[] {
            "1200",
            "2400",
            "9600",
            "19200",
            "38400",
            "57600",
            "115200",
            "230400",
            "460800"});
            this.serial_port_baudrate_comboBox.Location = new System.Drawing.Point(194, 19);
            this.serial_port_baudrate_comboBox.MaxDropDownItems = 10;
            this.serial_port_baudrate_comboBox.Name = "serial_port_baudrate_comboBox";
            this.serial_port_baudrate_comboBox.Size = new System.Drawing.Size(70, 21);
            this.serial_port_baudrate_comboBox.TabIndex = 1;
            // 
            // serial_port_baudrate_label
            // 
            this.serial_port_baudrate_label.AutoSize = true;
            this.serial_port_baudrate_label.Location = new System.Drawing.Point(130, 22);
            this.serial_port_baudrate_label.Name = "serial_port_baudrate_label";
            this.serial_port_baudrate_label.Size = new System.Drawing.Size(58, 13);
            this.serial_port_baudrate_label.TabIndex = 0;
            this.serial_port_baudrate_label.Text = "Скорость:";
            // 
            // serial_port_name_comboBox
            // 
            this.serial_port_name_comboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.serial_port_name_comboBox.FormattingEnabled = true;
            this.serial_port_name_comboBox.Location = new System.Drawing.Point(44, 19);
            this.serial_port_name_comboBox.MaxDropDownItems = 10;
            this.serial_port_name_comboBox.Name = "serial_port_name_comboBox";
            this.serial_port_name_comboBox.Size = new System.Drawing.Size(70, 21);
            this.serial_port_name_comboBox.TabIndex = 1;
            // 
            // serial_port_name_label
            // 
            this.serial_port_name_label.AutoSize = true;
            this.serial_port_name_label.Location = new System.Drawing.Point(6, 22);
            this.serial_port_name_label.Name = "serial_port_name_label";
            this.serial_port_name_label.Size = new System.Drawing.Size(32, 13);
            this.serial_port_name_label.TabIndex = 0;
            this.serial_port_name_label.Text = "Имя:";
            // 
            // net_config_groupBox
            // 
            this.net_config_groupBox.Controls.Add(this.tcp_port_numericUpDown);
            this.net_config_groupBox.Controls.Add(this.tcp_port_label);
            this.net_config_groupBox.Location = new System.Drawing.Point(12, 68);
            this.net_config_groupBox.Name = "net_config_groupBox";
            this.net_config_groupBox.Size = new System.Drawing.Size(270, 50);
            this.net_config_groupBox.TabIndex = 1;
            this.net_config_groupBox.TabStop = false;
            this.net_config_groupBox.Text = "Сеть:";
            // 
            // tcp_port_numericUpDown
            // 
            this.tcp_port_numericUpDown.Location = new System.Drawing.Point(204, 19);
            this.tcp_port_numericUpDown.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.tcp_port_numericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.tcp_port_numericUpDown.Name = "tcp_port_numericUpDown";
            this.tcp_port_numericUpDown.Size = new System.Drawing.Size(60, 20);
            this.tcp_port_numericUpDown.TabIndex = 1;
            this.tcp_port_numericUpDown.Value = new decimal(new int[] {
            9002,
            0,
            0,
            0});
            // 
            // tcp_port_label
            // 
            this.tcp_port_label.AutoSize = true;
            this.tcp_port_label.Location = new System.Drawing.Point(6, 21);
            this.tcp_port_label.Name = "tcp_port_label";
            this.tcp_port_label.Size = new System.Drawing.Size(57, 13);
            this.tcp_port_label.TabIndex = 0;
            this.tcp_port_label.Text = "TCP-порт:";
            // 
            // ok_button
            // 
            this.ok_button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ok_button.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.ok_button.Location = new System.Drawing.Point(12, 188);
            this.ok_button.Name = "ok_button";
            this.ok_button.Size = new System.Drawing.Size(75, 23);
            this.ok_button.TabIndex = 2;
            this.ok_button.Text = "Да";
            this.ok_button.UseVisualStyleBackColor = true;
            // 
            // cancel_button
            // 
            this.cancel_button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancel_button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancel_button.Location = new System.Drawing.Point(207, 188);
            this.cancel_button.Name = "cancel_button";
            this.cancel_button.Size = new System.Drawing.Size(75, 23);
            this.cancel_button.TabIndex = 3;
            this.cancel_button.Text = "Нет";
            this.cancel_button.UseVisualStyleBackColor = true;
            // 
            // protocol_config_groupBox
            // 
            this.protocol_config_groupBox.Controls.Add(this.bytes_per_packet_numericUpDown);
            this.protocol_config_groupBox.Controls.Add(this.bytes_per_packet_label);
            this.protocol_config_groupBox.Location = new System.Drawing.Point(12, 124);
            this.protocol_config_groupBox.Name = "protocol_config_groupBox";
            this.protocol_config_groupBox.Size = new System.Drawing.Size(270, 50);
            this.protocol_config_groupBox.TabIndex = 4;
            this.protocol_config_groupBox.TabStop = false;
            this.protocol_config_groupBox.Text = "Протокол:";
            // 
            // bytes_per_packet_numericUpDown
            // 
            this.bytes_per_packet_numericUpDown.Location = new System.Drawing.Point(214, 19);
            this.bytes_per_packet_numericUpDown.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.bytes_per_packet_numericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.bytes_per_packet_numericUpDown.Name = "bytes_per_packet_numericUpDown";
            this.bytes_per_packet_numericUpDown.Size = new System.Drawing.Size(50, 20);
            this.bytes_per_packet_numericUpDown.TabIndex = 1;
            this.bytes_per_packet_numericUpDown.Value = new decimal(new int[] {
            128,
            0,
            0,
            0});
            // 
            // bytes_per_packet_label
            // 
            this.bytes_per_packet_label.AutoSize = true;
            this.bytes_per_packet_label.Location = new System.Drawing.Point(6, 21);
            this.bytes_per_packet_label.Name = "bytes_per_packet_label";
            this.bytes_per_packet_label.Size = new System.Drawing.Size(142, 13);
            this.bytes_per_packet_label.TabIndex = 0;
            this.bytes_per_packet_label.Text = "Количество байт в пакете:";
            // 
            // config_dialog_Form
            // 
            this.AcceptButton = this.ok_button;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancel_button;
            this.ClientSize = new System.Drawing.Size(294, 218);
            this.Controls.Add(this.protocol_config_groupBox);
            this.Controls.Add(this.cancel_button);
            this.Controls.Add(this.ok_button);
            this.Controls.Add(this.net_config_groupBox);
            this.Controls.Add(this.serial_port_config_groupBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "config_dialog_Form";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Настройки";
            this.serial_port_config_groupBox.ResumeLayout(false);
            this.serial_port_config_groupBox.PerformLayout();
            this.net_config_groupBox.ResumeLayout(false);
            this.net_config_groupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tcp_port_numericUpDown)).EndInit();
            this.protocol_config_groupBox.ResumeLayout(false);
            this.protocol_config_groupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bytes_per_packet_numericUpDown)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox serial_port_config_groupBox;
        private System.Windows.Forms.Label serial_port_name_label;
        private System.Windows.Forms.GroupBox net_config_groupBox;
        private System.Windows.Forms.ComboBox serial_port_name_comboBox;
        private System.Windows.Forms.NumericUpDown tcp_port_numericUpDown;
        private System.Windows.Forms.Label tcp_port_label;
        private System.Windows.Forms.Button ok_button;
        private System.Windows.Forms.Button cancel_button;
        private System.Windows.Forms.GroupBox protocol_config_groupBox;
        private System.Windows.Forms.NumericUpDown bytes_per_packet_numericUpDown;
        private System.Windows.Forms.Label bytes_per_packet_label;
        private System.Windows.Forms.ComboBox serial_port_baudrate_comboBox;
        private System.Windows.Forms.Label serial_port_baudrate_label;
    }
}
