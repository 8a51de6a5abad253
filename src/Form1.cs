/*
 * A serial-port firmware uploader for a WinForms window. button2 opens the chosen port at 115200
 * 8N1 and sends "RTK__reboot" then "RTK_connect"; button3 picks a .bin file; button4 computes a
 * CRC-32 over that file, sends the reboot, connect and "update_RTK_APP" commands, streams the file
 * in 256-byte chunks, then sends the CRC as decimal text and starts timer2.
 * serialPort1_DataReceived gathers replies into Rec on the UI thread. It then sets the flags
 * (get_version, send_done_flag, CRC32_flag, update_flag) that timer2_Tick polls to report success
 * or a timeout.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Threading;
using System.Windows.Forms;

namespace COM_update
{
    public class Form1 : Form
    {
        /// <summary>
        /// Set by button3_Click and read by button4_Click; button4 checks textBox1, which shows the
        /// same path, to decide whether a file was loaded.
        /// </summary>
        public static string filename;

        private IContainer components;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private Button button1;
        private TextBox textBox2;
        private ComboBox comboBox2;
        private Button button2;
        private ProgressBar progressBar1;
        private Button button3;
        private Button button4;
        private SerialPort serialPort1;
        /// <summary>
        /// Holds only the most recent ReadExisting result; replies are matched against Rec.
        /// </summary>
        private string Receive_buff;
        /// <summary>
        /// Holds the bits of the uint CRC, so any CRC above int.MaxValue is stored as a negative
        /// number.
        /// </summary>
        private int crc32value;
        /// <summary>
        /// Set to 1 by the receive handler when the checksum reply arrives; cleared by timer2_Tick.
        /// </summary>
        private int CRC32_flag;
        /// <summary>
        /// Is 1 between a version request and the matching reply.
        /// </summary>
        private int get_version;
        private bool update_flag;
        /// <summary>
        /// While 1, the receive handler looks for the checksum reply instead of connect or update
        /// messages.
        /// </summary>
        private int send_done_flag;
        /// <summary>
        /// Counts timer2 ticks since it was last stopped; reaching 10 means a timeout.
        /// </summary>
        private int time2_count;
        /// <summary>
        /// Text received and not yet consumed; each recognised reply, and any overflow, clears it.
        /// </summary>
        private string Rec;
        protected uint[] Crc32Table;
        private TextBox textBox1;
        private System.Windows.Forms.Timer timer2;
        private System.Windows.Forms.Timer timer3;
        private TextBox textBox4;
        private Label label5;
        private Label label6;

        public Form1()
        {
            InitializeComponent();
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            comboBox2.Items.AddRange(SerialPort.GetPortNames());
            if (comboBox2.Items.Count > 0)
            {
                comboBox2.SelectedIndex = 0;
            }
            // With no Interval set, timer3 ticks at the WinForms default of 100 ms for the form's
            // whole lifetime.
            timer3.Enabled = true;
        }

        /// <summary>
        /// Sends the version request. The reply cannot be handled before get_version is set,
        /// because the receive handler only runs its work on the UI thread after this handler
        /// returns.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            textBox2.Text = "";
            if (!serialPort1.IsOpen)
            {
                MessageBox.Show("请打开串口");
                return;
            }
            serialPort1.Write("version_get");
            get_version = 1;
        }

        /// <summary>
        /// Toggles the port. Opening always uses 8N1 at 115200, and the 300 ms sleeps block the UI
        /// between the two commands. Any exception, not only a port already in use, ends in the
        /// catch and its message.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            try
            {
                textBox2.Text = "";
                label6.Text = "";
                if (serialPort1.IsOpen)
                {
                    serialPort1.Close();
                    button2.UseVisualStyleBackColor = true;
                    button2.Text = "打开串口";
                }
                else if (comboBox2.Text == "")
                {
                    MessageBox.Show("请选择串口\r\n");
                }
                else
                {
                    serialPort1.PortName = comboBox2.Text;
                    serialPort1.BaudRate = 115200;
                    serialPort1.DataBits = 8;
                    serialPort1.Parity = Parity.None;
                    serialPort1.StopBits = StopBits.One;
                    serialPort1.Open();
                    progressBar1.Value = 0;
                    serialPort1.Write("RTK__reboot");
                    Thread.Sleep(300);
                    serialPort1.Write("RTK_connect");
                    Thread.Sleep(300);
                    button2.BackColor = Color.DodgerBlue;
                    button2.Text = "关闭串口";
                }
            }
            catch
            {
                MessageBox.Show("串口已在其他程序中打开\r\n");
            }
        }

        private void button3_Click(object sender, EventArgs e)
        {
            textBox2.Text = "";
            progressBar1.Value = 0;
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Title = "选择文件";
            dialog.Filter = "BIN文件(*.bin)|*.bin";
            if (DialogResult.OK == dialog.ShowDialog())
            {
                filename = dialog.FileName;
                textBox1.Text = filename;
            }
        }

        /// <summary>
        /// Runs the whole upload on the UI thread, so the window stays frozen until the last chunk
        /// and the CRC have been written.
        /// </summary>
        private void button4_Click(object sender, EventArgs e)
        {
            int remaining, chunkSize;
            byte[] fileData;
            byte[] chunk;
            textBox2.Text = "";
            FileInfo fileInfo = null;
            FileStream sendStream = null;
            try
            {
                if (!serialPort1.IsOpen)
                {
                    MessageBox.Show("请打开串口");
                    return;
                }
                if (textBox1.Text == "")
                {
                    MessageBox.Show("请加载固件");
                    return;
                }
                fileInfo = new FileInfo(filename);
                BinaryReader sendReader;
                if (fileInfo != null && fileInfo.Exists)
                {
                    label6.Text = "正在上传固件...";
                    progressBar1.Value = 0;
                    progressBar1.Minimum = 0;
                    // Integer division, so a 1000-byte file gives Maximum 3 while four chunks are
                    // sent (256, 256, 256, 232); the guard below stops the bar at 3.
                    progressBar1.Maximum = Convert.ToInt32(fileInfo.Length) / 256;
                    FileStream crcStream = new FileStream(filename, FileMode.Open, FileAccess.Read);
                    BinaryReader crcReader = new BinaryReader(crcStream);
                    remaining = (int)crcStream.Length;
                    fileData = crcReader.ReadBytes(remaining);
                    // A CRC above int.MaxValue becomes negative in an unchecked context. For
                    // example 0xCBF43926 becomes -873187034, so the text sent later carries a
                    // minus sign.
                    crc32value = (int)GetCRC32Str(fileData, remaining);
                    crcReader.Close();
                    crcStream.Close();
                }
                else
                {
                    MessageBox.Show("文件不存在，请重新加载");
                    textBox1.Text = "";
                    return;
                }
                // The device is rebooted and reconnected before the update command, with fixed
                // waits so that each command is handled before the next one arrives.
                serialPort1.Write("RTK__reboot");
                Thread.Sleep(500);
                serialPort1.Write("RTK_connect");
                Thread.Sleep(300);
                serialPort1.Write("update_RTK_APP");
                button4.Text = "正在升级";
                Thread.Sleep(400);
                sendStream = new FileStream(filename, FileMode.Open, FileAccess.Read);
                sendReader = new BinaryReader(sendStream);
                remaining = (int)sendStream.Length;
                while (remaining > 0)
                {
                    // This branch covers 256 or more bytes remaining; otherwise remaining is
                    // between 1 and 255, and % 256 leaves it unchanged.
                    if (remaining / 256 > 0)
                    {
                        chunkSize = 256;
                    }
                    else
                    {
                        chunkSize = remaining % 256;
                    }
                    chunk = sendReader.ReadBytes(chunkSize);
                    serialPort1.Write(chunk, 0, chunkSize);
                    if (progressBar1.Value < progressBar1.Maximum)
                    {
                        progressBar1.Value++;
                    }
                    remaining -= chunkSize;
                }
                button4.Text = "升级固件";
                // Set before the CRC is written so the receive handler already treats the next
                // reply as the checksum answer.
                send_done_flag = 1;
                Thread.Sleep(400);
                // Sent as bare decimal text with no terminator, 400 ms after the last chunk.
                serialPort1.Write(Convert.ToString(crc32value));
                sendReader.Close();
                sendStream.Close();
                timer2.Enabled = true;
            }
            catch
            {
                MessageBox.Show("升级失败,请重启软件后重试\r\n");
                progressBar1.Value = 0;
                if (sendStream != null)
                {
                    sendStream.Close();
                }
                serialPort1.Close();
                button2.UseVisualStyleBackColor = true;
            }
        }

        /// <summary>
        /// DataReceived fires on a worker thread, so the work is posted to the UI thread.
        /// ReadExisting runs only when that callback executes, so one callback may take bytes from
        /// several events and a later one may find nothing. The catch sees only failures to post,
        /// not exceptions thrown inside the callback.
        /// </summary>
        private void serialPort1_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                this.BeginInvoke(new EventHandler((s, args) =>
                {
                    // The port may have been closed since this was queued.
                    if (!serialPort1.IsOpen)
                    {
                        return;
                    }
                    Receive_buff = serialPort1.ReadExisting();
                    Rec += Receive_buff;
                    // Waits until the 8 characters after the last "version:" have arrived, then
                    // takes them.
                    if (get_version == 1 && Rec.Contains("version:") && Rec.Length >= Rec.LastIndexOf("version:") + 16)
                    {
                        textBox2.Text = "";
                        textBox2.Text = Rec.Substring(Rec.LastIndexOf("version:") + 8, 8);
                        Rec = "";
                        get_version = 0;
                    }
                    // Handles a version reply even without a request; after the block above
                    // consumes one, Rec is empty and this does not match again.
                    if (Rec.Contains("version:"))
                    {
                        if (Rec.Length >= Rec.LastIndexOf("version:") + 16)
                        {
                            textBox2.Text = "";
                            textBox2.Text = Rec.Substring(Rec.LastIndexOf("version:") + 8, 8);
                            Rec = "";
                            get_version = 0;
                        }
                    }
                    else if (send_done_flag == 1)
                    {
                        // The reply must be over 10 characters and contain one of the three words
                        // before it counts as the checksum answer.
                        if (Rec.Length > 10 && (Rec.Contains("check") || Rec.Contains("CRC32") || Rec.Contains("right")))
                        {
                            CRC32_flag = 1;
                            Rec = "";
                            send_done_flag = 0;
                        }
                    }
                    else
                    {
                        // Connect replies longer than 15 characters are dropped so they don't fill
                        // the buffer.
                        if (Rec.Length > 15)
                        {
                            if (Rec.Contains("Connect") || Rec.Contains("Sucess"))
                            {
                                Rec = "";
                            }
                        }
                        if (Rec.Contains("update_OK"))
                        {
                            label6.Text = "升级成功！";
                            update_flag = true;
                            // timer2 may have stopped at the checksum acknowledgement; restarted, it
                            // reports this on its next tick.
                            timer2.Enabled = true;
                            Rec = "";
                        }
                    }
                    // Caps the buffer at 100 characters; a reply split across this reset is lost.
                    if (Rec.Length >= 100)
                    {
                        Rec = "";
                    }
                }));
            }
            catch (Exception ex)
            {
                MessageBox.Show("串口数据接收异常\r\n" + ex.Message);
            }
        }

        /// <summary>
        /// Refreshes the port list each time the list opens and always reselects the first entry.
        /// </summary>
        private void comboBox2_DropDown(object sender, EventArgs e)
        {
            comboBox2.Items.Clear();
            comboBox2.Items.AddRange(SerialPort.GetPortNames());
            if (comboBox2.Items.Count > 0)
            {
                comboBox2.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Runs every 200 ms, so ten ticks come to about two seconds. The timeout check comes
        /// first, so on the tenth tick it wins even if a flag has just been set.
        /// </summary>
        private void timer2_Tick(object sender, EventArgs e)
        {
            time2_count++;
            if (time2_count == 10)
            {
                timer2.Enabled = false;
                time2_count = 0;
                MessageBox.Show("获取CRC校验值超时，升级失败\r\n 请重启RTK后再试\r\n");
                return;
            }
            if (CRC32_flag == 1)
            {
                timer2.Enabled = false;
                time2_count = 0;
                CRC32_flag = 0;
                label6.Text = "固件上传成功，正在升级...";
            }
            // Also reached after the update_OK reply restarts the timer; time2_count was reset
            // when the timer stopped, so a fresh ten-tick window applies.
            if (update_flag)
            {
                timer2.Enabled = false;
                time2_count = 0;
                label6.Text = "升级成功！";
                MessageBox.Show("升级成功！\r\n");
                update_flag = false;
            }
        }

        /// <summary>
        /// Keeps button2's text in step when the port is closed by something other than button2.
        /// </summary>
        private void timer3_Tick(object sender, EventArgs e)
        {
            if (!serialPort1.IsOpen)
            {
                button2.UseVisualStyleBackColor = true;
                button2.Text = "打开串口";
            }
        }

        private void textBox4_TextChanged(object sender, EventArgs e)
        {
        }

        private void comboBox2_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        private void label2_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// components owns serialPort1 and both timers, so disposing the form also disposes them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the controls and wires the events; timer2's 200 ms interval and the
        /// DataReceived hookup are set here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Form1));
            this.label2 = new Label();
            this.label1 = new Label();
            this.label3 = new Label();
            this.label4 = new Label();
            this.button1 = new Button();
            this.textBox2 = new TextBox();
            this.comboBox2 = new ComboBox();
            this.button2 = new Button();
            this.progressBar1 = new ProgressBar();
            this.button3 = new Button();
            this.button4 = new Button();
            this.serialPort1 = new SerialPort(this.components);
            this.textBox1 = new TextBox();
            this.timer2 = new System.Windows.Forms.Timer(this.components);
            this.timer3 = new System.Windows.Forms.Timer(this.components);
            this.textBox4 = new TextBox();
            this.label5 = new Label();
            this.label6 = new Label();
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = Color.Transparent;
            this.label2.FlatStyle = FlatStyle.Flat;
            this.label2.Font = new Font("微软雅黑", 21.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(134)));
            this.label2.ForeColor = Color.Gold;
            this.label2.Location = new Point(246, 21);
            this.label2.Name = "label2";
            this.label2.Size = new Size(278, 39);
            this.label2.TabIndex = 2;
            this.label2.Text = "北极星RTK固件升级";
            this.label2.Click += new EventHandler(this.label2_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = Color.Transparent;
            this.label1.Font = new Font("微软雅黑", 15.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(134)));
            this.label1.ForeColor = Color.Gold;
            this.label1.Location = new Point(27, 65);
            this.label1.Name = "label1";
            this.label1.Size = new Size(54, 28);
            this.label1.TabIndex = 0;
            this.label1.Text = "串口";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new Font("宋体", 21.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.label3.Location = new Point(351, 365);
            this.label3.Name = "label3";
            this.label3.Size = new Size(0, 29);
            this.label3.TabIndex = 3;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = Color.Transparent;
            this.label4.Font = new Font("微软雅黑", 15.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(134)));
            this.label4.ForeColor = Color.Gold;
            this.label4.Location = new Point(27, 213);
            this.label4.Name = "label4";
            this.label4.Size = new Size(54, 28);
            this.label4.TabIndex = 5;
            this.label4.Text = "固件";
            // 
            // button1
            // 
            this.button1.BackColor = SystemColors.Control;
            this.button1.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.button1.ForeColor = Color.Black;
            this.button1.Location = new Point(253, 147);
            this.button1.Name = "button1";
            this.button1.Size = new Size(108, 32);
            this.button1.TabIndex = 6;
            this.button1.Text = "软件版本";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            // 
            // textBox2
            // 
            this.textBox2.BackColor = SystemColors.ButtonShadow;
            this.textBox2.BorderStyle = BorderStyle.FixedSingle;
            this.textBox2.Cursor = Cursors.Default;
            this.textBox2.Font = new Font("宋体", 15F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.textBox2.ForeColor = Color.Black;
            this.textBox2.Location = new Point(32, 147);
            this.textBox2.Name = "textBox2";
            this.textBox2.ReadOnly = true;
            this.textBox2.Size = new Size(210, 30);
            this.textBox2.TabIndex = 7;
            this.textBox2.TextAlign = HorizontalAlignment.Center;
            // 
            // comboBox2
            // 
            this.comboBox2.BackColor = SystemColors.InactiveCaption;
            this.comboBox2.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox2.FlatStyle = FlatStyle.System;
            this.comboBox2.Font = new Font("宋体", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.comboBox2.ForeColor = Color.Black;
            this.comboBox2.FormattingEnabled = true;
            this.comboBox2.Location = new Point(32, 96);
            this.comboBox2.Name = "comboBox2";
            this.comboBox2.Size = new Size(210, 27);
            this.comboBox2.TabIndex = 8;
            this.comboBox2.DropDown += new EventHandler(this.comboBox2_DropDown);
            this.comboBox2.SelectedIndexChanged += new EventHandler(this.comboBox2_SelectedIndexChanged);
            // 
            // button2
            // 
            this.button2.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.button2.ForeColor = Color.Black;
            this.button2.Location = new Point(253, 94);
            this.button2.Name = "button2";
            this.button2.Size = new Size(108, 29);
            this.button2.TabIndex = 10;
            this.button2.Text = "打开串口";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new EventHandler(this.button2_Click);
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new Point(32, 357);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new Size(734, 25);
            this.progressBar1.Style = ProgressBarStyle.Continuous;
            this.progressBar1.TabIndex = 11;
            // 
            // button3
            // 
            this.button3.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.button3.ForeColor = Color.Black;
            this.button3.Location = new Point(253, 244);
            this.button3.Name = "button3";
            this.button3.Size = new Size(108, 41);
            this.button3.TabIndex = 12;
            this.button3.Text = "加载固件";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new EventHandler(this.button3_Click);
            // 
            // button4
            // 
            this.button4.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.button4.ForeColor = Color.Black;
            this.button4.Location = new Point(253, 291);
            this.button4.Name = "button4";
            this.button4.Size = new Size(108, 41);
            this.button4.TabIndex = 13;
            this.button4.Text = "升级固件";
            this.button4.UseVisualStyleBackColor = true;
            this.button4.Click += new EventHandler(this.button4_Click);
            // 
            // serialPort1
            // 
            this.serialPort1.BaudRate = 115200;
            this.serialPort1.DataReceived += new SerialDataReceivedEventHandler(this.serialPort1_DataReceived);
            // 
            // textBox1
            // 
            this.textBox1.BackColor = SystemColors.AppWorkspace;
            this.textBox1.BorderStyle = BorderStyle.FixedSingle;
            this.textBox1.Cursor = Cursors.Default;
            this.textBox1.Font = new Font("宋体", 10.5F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.textBox1.ForeColor = Color.Black;
            this.textBox1.Location = new Point(32, 244);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            this.textBox1.ScrollBars = ScrollBars.Vertical;
            this.textBox1.Size = new Size(210, 88);
            this.textBox1.TabIndex = 4;
            // 
            // timer2
            // 
            this.timer2.Interval = 200;
            this.timer2.Tick += new EventHandler(this.timer2_Tick);
            // 
            // timer3
            // 
            this.timer3.Tick += new EventHandler(this.timer3_Tick);
            // 
            // textBox4
            // 
            this.textBox4.BackColor = SystemColors.ButtonShadow;
            this.textBox4.Font = new Font("宋体", 10.5F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.textBox4.ForeColor = Color.Black;
            this.textBox4.Location = new Point(404, 125);
            this.textBox4.Multiline = true;
            this.textBox4.Name = "textBox4";
            this.textBox4.ReadOnly = true;
            this.textBox4.Size = new Size(362, 207);
            this.textBox4.TabIndex = 15;
            this.textBox4.Text = "\r\n  1.通过专用升级线将RTK的升级口连到电脑上\r\n\r\n  2.在电脑上找到其对应的串口编号，并在此软件中打开\r\n    此时确保RTK模块LED为流水灯状态，否则关闭串口\r\n    再打开串口\r\n\r\n  3.点击“加载固件”按钮添加升级固件\r\n\r\n  4.点击“升级固件”等待进度条跑完，此时观察RTK\r\n    模块流水灯停止，并进入多个LED同时闪烁的状态，\r\n    则升级成功";
            this.textBox4.TextChanged += new EventHandler(this.textBox4_TextChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new Font("黑体", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.label5.ForeColor = Color.Lavender;
            this.label5.Location = new Point(400, 94);
            this.label5.Name = "label5";
            this.label5.Size = new Size(89, 19);
            this.label5.TabIndex = 16;
            this.label5.Text = "升级步骤";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new Font("宋体", 10.5F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.label6.ForeColor = SystemColors.ButtonFace;
            this.label6.Location = new Point(29, 395);
            this.label6.Name = "label6";
            this.label6.Size = new Size(14, 14);
            this.label6.TabIndex = 17;
            this.label6.Text = ".";
            // 
            // Form1
            // 
            this.BackColor = SystemColors.InactiveCaptionText;
            this.ClientSize = new Size(793, 438);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.textBox4);
            this.Controls.Add(this.button4);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.comboBox2);
            this.Controls.Add(this.textBox2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.label3);
            this.Font = new Font("宋体", 21.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.ForeColor = SystemColors.Desktop;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "Form1";
            this.Text = "北极星RTK固件升级 V1.03";
            this.Load += new EventHandler(this.Form1_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Builds the 256-entry table for reflected CRC-32 with polynomial 0xEDB88320, the one used
        /// by zip and Ethernet. Entry 1, for example, works out to 0x77073096.
        /// </summary>
        public void GetCRC32Table()
        {
            Crc32Table = new uint[256];
            uint crc;
            for (int i = 0; i < 256; i++)
            {
                crc = (uint)i;
                for (int j = 8; j > 0; j--)
                {
                    if ((crc & 1u) == 1u)
                    {
                        crc = (crc >> 1) ^ 0xEDB88320u;
                    }
                    else
                    {
                        crc >>= 1;
                    }
                }
                Crc32Table[i] = crc;
            }
        }

        /// <summary>
        /// Rebuilds the table on every call, then processes len bytes starting from all ones and
        /// inverts the result. The bytes "123456789" give 0xCBF43926, and len 0 gives 0. len must
        /// not exceed buffer.Length.
        /// </summary>
        public uint GetCRC32Str(byte[] buffer, int len)
        {
            GetCRC32Table();
            uint crc = uint.MaxValue;
            for (int i = 0; i < len; i++)
            {
                crc = (crc >> 8) ^ Crc32Table[(crc & 0xFF) ^ buffer[i]];
            }
            return crc ^ uint.MaxValue;
        }
    }
}
