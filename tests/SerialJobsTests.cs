using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using COM_update.Stubs;
using Xunit;

namespace COM_update.Tests
{
    // Starts the RTK receiver stand-in and the DataReceived stand-in; the test command preloads
    // stubs/ptyserial.so so that Mono can open the stand-in's pseudo-terminal.
    public class ReceiverFixture : IDisposable
    {
        public const string Port = "/dev/ttyUSB7";
        // This one sends each reply in 3-byte pieces, as a serial line may deliver it.
        public const string PortInPieces = "/dev/ttyUSB8";
        public const string Version = "V3.0.2.9";
        private readonly Process[] receivers;

        public ReceiverFixture()
        {
            receivers = new[] { StartReceiver(Port + " " + Version), StartReceiver(PortInPieces + " " + Version + " 3") };
            SerialEvents.Start();
        }

        private static Process StartReceiver(string arguments)
        {
            string script = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/rtk_receiver.py"));
            Process receiver = Process.Start(new ProcessStartInfo("python3", script + " " + arguments) { UseShellExecute = false, RedirectStandardOutput = true });
            receiver.StandardOutput.ReadLine(); // printed once the port is linked
            return receiver;
        }

        public void Dispose()
        {
            foreach (Process receiver in receivers)
            {
                receiver.Kill();
            }
        }
    }

    public class SerialJobsTests : IClassFixture<ReceiverFixture>
    {
        // Pumps the message loop, as the program's own would, until done or the time is up.
        private static void WaitFor(Func<bool> done, int milliseconds = 5000)
        {
            Stopwatch waited = Stopwatch.StartNew();
            while (!done() && waited.ElapsedMilliseconds < milliseconds)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        // Closes each message box, as a user would, and keeps what it said.
        private static System.Windows.Forms.Timer CloseMessageBoxes(List<string> said)
        {
            System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer { Interval = 50, Enabled = true };
            closer.Tick += (s, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => !(f is Form1)).ToArray())
                {
                    said.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                    box.Close();
                }
            };
            return closer;
        }

        private static Form1 OpenForm(string port = ReceiverFixture.Port)
        {
            Form1 form = new Form1();
            form.Show();
            Form1Tests.Field<ComboBox>(form, "comboBox2").SelectedItem = port;
            Form1Tests.Field<Button>(form, "button2").PerformClick();
            WaitFor(() => false, 300); // lets the receiver's connect reply be handled
            return form;
        }

        [Fact]
        public void OpenThenClose()
        {
            using (Form1 form = OpenForm())
            {
                Button button2 = Form1Tests.Field<Button>(form, "button2");
                SerialPort port = Form1Tests.Field<SerialPort>(form, "serialPort1");
                Assert.True(port.IsOpen);
                Assert.Equal(115200, port.BaudRate);
                Assert.Equal("关闭串口", button2.Text);
                button2.PerformClick();
                Assert.False(port.IsOpen);
                Assert.Equal("打开串口", button2.Text);
            }
        }

        [Theory]
        [InlineData(ReceiverFixture.Port)]
        [InlineData(ReceiverFixture.PortInPieces)]
        public void VersionShown(string port)
        {
            using (Form1 form = OpenForm(port))
            {
                TextBox version = Form1Tests.Field<TextBox>(form, "textBox2");
                Form1Tests.Field<Button>(form, "button1").PerformClick();
                WaitFor(() => version.Text != "");
                Assert.Equal(ReceiverFixture.Version, version.Text);
            }
        }

        // Five upgrades in one session, as when one receiver after another is flashed: each ends
        // in the success box, and none in the checksum timeout (10 ticks, counted anew each time).
        [Theory]
        [InlineData(ReceiverFixture.Port, 5)]
        [InlineData(ReceiverFixture.PortInPieces, 1)]
        public void UpgradeOf1000Bytes(string port, int upgrades)
        {
            string image = Path.GetTempFileName();
            byte[] data = new byte[1000];
            new Random(7).NextBytes(data);
            File.WriteAllBytes(image, data);
            List<string> said = new List<string>();
            using (CloseMessageBoxes(said))
            using (Form1 form = OpenForm(port))
            {
                Form1.filename = image;
                Form1Tests.Field<TextBox>(form, "textBox1").Text = image;
                Label status = Form1Tests.Field<Label>(form, "label6");
                ProgressBar progress = Form1Tests.Field<ProgressBar>(form, "progressBar1");
                for (int i = 1; i <= upgrades; i++)
                {
                    Form1Tests.Field<Button>(form, "button4").PerformClick();
                    WaitFor(() => said.Count == i);
                    Assert.Equal(Enumerable.Repeat("升级成功！\r\n", i), said);
                    Assert.Equal("升级成功！", status.Text);
                    Assert.Equal(progress.Maximum, progress.Value);
                    Assert.Equal(3, progress.Maximum);
                }
            }
            File.Delete(image);
        }
    }
}
