using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace COM_update.Tests
{
    public class Form1Tests
    {
        internal static T Field<T>(Form1 form, string name)
        {
            return (T)typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        [Fact]
        public void WindowOpensWithThePortList()
        {
            using (Form1 form = new Form1())
            {
                form.Show();
                Application.DoEvents();
                Assert.Equal("北极星RTK固件升级 V1.03", form.Text);
                ComboBox ports = Field<ComboBox>(form, "comboBox2");
                // Compared in order, so the box must hold the names as GetPortNames returns them,
                // unsorted.
                Assert.Equal(SerialPort.GetPortNames(), ports.Items.Cast<string>().ToArray());
            }
        }

        [Fact]
        public void Crc32IsTheZipForm()
        {
            using (Form1 form = new Form1())
            {
                byte[] data = Encoding.ASCII.GetBytes("123456789");
                // 0xCBF43926 is the standard CRC-32 check value of "123456789": reflected, with
                // the initial value and final XOR all ones.
                Assert.Equal(0xCBF43926u, form.GetCRC32Str(data, data.Length));
            }
        }
    }
}
