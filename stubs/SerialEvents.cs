// Stand-in for SerialPort.DataReceived, which Mono never raises: its internal
// SerialPort.OnDataReceived has no caller. A background thread raises it, through that internal
// method, for each SerialPort field of each open form, on the worker thread as .NET Framework
// does: once when bytes wait, and again only after the form's thread has handled that raise,
// since Mono's ReadExisting, unlike .NET's, blocks when no byte waits.
// On Windows COM_update.exe runs alone, without this.
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace COM_update.Stubs
{
    public static class SerialEvents
    {
        private static readonly MethodInfo OnDataReceived = typeof(SerialPort).GetMethod(
            "OnDataReceived", BindingFlags.NonPublic | BindingFlags.Instance, null,
            new[] { typeof(SerialDataReceivedEventArgs) }, null);

        private static readonly object CharsArgs = typeof(SerialDataReceivedEventArgs)
            .GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(SerialData) }, null)
            .Invoke(new object[] { SerialData.Chars });

        [STAThread]
        private static void Main()
        {
            Start();
            typeof(Form1).Assembly.EntryPoint.Invoke(null, null);
        }

        public static void Start()
        {
            new Thread(Watch) { IsBackground = true }.Start();
        }

        private static void Watch()
        {
            HashSet<SerialPort> raised = new HashSet<SerialPort>();
            while (true)
            {
                Thread.Sleep(10);
                Form[] forms;
                try
                {
                    forms = Application.OpenForms.Cast<Form>().ToArray();
                }
                catch (InvalidOperationException)
                {
                    continue; // the UI thread changed the list meanwhile
                }
                foreach (Form form in forms)
                {
                    foreach (FieldInfo field in form.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance))
                    {
                        SerialPort port = field.GetValue(form) as SerialPort;
                        if (port == null)
                        {
                            continue;
                        }
                        try
                        {
                            lock (raised)
                            {
                                if (!port.IsOpen || port.BytesToRead == 0 || !raised.Add(port))
                                {
                                    continue;
                                }
                            }
                            OnDataReceived.Invoke(port, new[] { CharsArgs });
                            // Queued behind what the handler queued on the form's thread.
                            form.BeginInvoke(new MethodInvoker(() => { lock (raised) raised.Remove(port); }));
                        }
                        catch (Exception)
                        {
                            lock (raised) raised.Remove(port); // the port or form closed meanwhile
                        }
                    }
                }
            }
        }
    }
}
