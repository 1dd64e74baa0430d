// Stand-in for System.IO.Ports.SerialPort, compiled into Lib: Mono's own cannot open the virtual
// serial links (socat ptys) used here in place of devices, and never raises DataReceived. This
// one opens the port's device file by its name (a link such as COM3 in the working folder), sets
// the line speed with stty, writes bytes and text, and raises DataReceived from a reader thread.
using System.Diagnostics;
using System.Text;
using System.Threading;

namespace System.IO.Ports
{
    public delegate void SerialDataReceivedEventHandler(object sender, SerialDataReceivedEventArgs e);

    public class SerialDataReceivedEventArgs : EventArgs
    {
    }

    public class SerialPort : IDisposable
    {
        private FileStream akis, okuma;
        private readonly StringBuilder gelen = new StringBuilder();

        public SerialPort(string portName) { PortName = portName; }

        public string PortName { get; set; }
        public int BaudRate { get; set; } = 9600;
        public int ReadBufferSize { get; set; } = 4096;
        public Parity Parity { get; set; }
        public StopBits StopBits { get; set; } = StopBits.One;
        public int DataBits { get; set; } = 8;
        public Handshake Handshake { get; set; }
        public string NewLine { get; set; } = "\n";
        public Encoding Encoding { get; set; } = Encoding.ASCII;
        public bool IsOpen => akis != null;

        public event SerialDataReceivedEventHandler DataReceived;

        public void Open()
        {
            if (IsOpen) throw new InvalidOperationException("The port is already open.");
            try
            {
                using (var stty = Process.Start(new ProcessStartInfo("stty", "-F " + PortName + " " + BaudRate + " raw -echo") { UseShellExecute = false }))
                    stty.WaitForExit();
            }
            catch (Exception) { }
            // Reading and writing go through streams of their own, since a FileStream is not safe
            // to share between the reader thread and the writer.
            akis = new FileStream(PortName, FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1);
            okuma = new FileStream(PortName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1);
            new Thread(Oku) { IsBackground = true }.Start(okuma);
        }

        private void Oku(object nesne)
        {
            var a = (FileStream)nesne;
            var tampon = new byte[256];
            try
            {
                int n;
                while ((n = a.Read(tampon, 0, tampon.Length)) > 0 && a == okuma)
                {
                    lock (gelen)
                    {
                        gelen.Append(Encoding.GetString(tampon, 0, n));
                        Monitor.PulseAll(gelen);
                    }
                    // As on .NET, the event comes on a pool thread, so a handler may wait in ReadLine.
                    ThreadPool.QueueUserWorkItem(_ => DataReceived?.Invoke(this, new SerialDataReceivedEventArgs()));
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Waits for a whole line and gives it without its NewLine.
        /// </summary>
        public string ReadLine()
        {
            if (!IsOpen) throw new InvalidOperationException("The port is closed.");
            lock (gelen)
            {
                int i;
                while ((i = gelen.ToString().IndexOf(NewLine, StringComparison.Ordinal)) < 0)
                    if (!Monitor.Wait(gelen, 5000)) throw new TimeoutException();
                string satir = gelen.ToString(0, i);
                gelen.Remove(0, i + NewLine.Length);
                return satir;
            }
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            if (!IsOpen) throw new InvalidOperationException("The port is closed.");
            akis.Write(buffer, offset, count);
            akis.Flush();
        }

        public void Write(string text)
        {
            var b = Encoding.GetBytes(text);
            Write(b, 0, b.Length);
        }

        public void Close()
        {
            var a = akis;
            var o = okuma;
            akis = okuma = null;
            a?.Dispose();
            o?.Dispose();
        }

        public void Dispose()
        {
            Close();
        }
    }
}
