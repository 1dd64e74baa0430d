/*
 * Checks the device code over virtual serial lines. Hat starts socat to link a pty named as the
 * port setting to a twin ending in ".karsi", which the test reads and writes with a time limit so
 * a missing byte fails instead of hanging. The cash drawer and LED display are checked by the
 * exact bytes they send, the scale by how each model's line is turned into Tem.Oku, and the caller
 * ID by a number written into a named pipe. Led and Tem calls sit in NoInlining methods so the
 * port setting is stored before those classes are first used.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using Lib;
using Xunit;

namespace Tests
{
    // A virtual serial pair from socat: the library opens the end named like the port setting,
    // the test reads and writes the far end.
    public sealed class Hat : IDisposable
    {
        private readonly Process socat;
        public readonly FileStream Karsi;

        public Hat(string port)
        {
            // Old links are removed so the wait below sees only the links this socat makes.
            File.Delete(port);
            File.Delete(port + ".karsi");
            socat = Process.Start(new ProcessStartInfo("socat", $"pty,raw,echo=0,link={port} pty,raw,echo=0,link={port}.karsi") { UseShellExecute = false });
            // Waits up to 5 s (50 × 100 ms); if the far link never appears, opening it below
            // throws.
            for (int i = 0; i < 50 && !File.Exists(port + ".karsi"); i++) Thread.Sleep(100);
            // A buffer size of 1 turns off FileStream buffering, so each Write reaches the pty at
            // once.
            Karsi = new FileStream(port + ".karsi", FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
        }

        public byte[] Oku(int adet)
        {
            var b = new byte[adet];
            int n = 0;
            // Reading on a background thread bounds the wait: Join gives up after 3 s and b is cut
            // to the n bytes read by then, so missing bytes show as a shorter array.
            var okuma = new Thread(() => { while (n < adet) { int k = Karsi.Read(b, n, adet - n); if (k <= 0) break; n += k; } }) { IsBackground = true };
            okuma.Start();
            okuma.Join(3000);
            Array.Resize(ref b, n);
            return b;
        }

        public void Yaz(string satir)
        {
            var b = System.Text.Encoding.ASCII.GetBytes(satir + "\r\n");
            Karsi.Write(b, 0, b.Length);
            Karsi.Flush();
        }

        public void Dispose()
        {
            // Kill throws if socat has already exited; that is ignored.
            try { socat.Kill(); } catch (Exception) { }
        }
    }

    public class CihazTests
    {
        public CihazTests() { Ortam.Hazirla(); }

        [Fact]
        public void Cekmece()
        {
            using (var hat = new Hat("COM11"))
            {
                Ortam.Ayarla("CekmecePort", "COM11");
                Assert.True(Lib.Cekmece.Ac());
                // Opening the drawer sends the single byte 27 on the port.
                Assert.Equal(new byte[] { 27 }, hat.Oku(1));
            }
            using (var hat = new Hat("COMYZC"))
            {
                // With the setting YZC and a folder argument the byte arrives on COMYZC, while an
                // empty second argument gives false.
                Ortam.Ayarla("CekmecePort", "YZC");
                string klasor = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/Cekmece"));
                Assert.True(Lib.Cekmece.Ac(klasor, "1"));
                Assert.Equal(new byte[] { 27 }, hat.Oku(1));
                Assert.False(Lib.Cekmece.Ac(klasor, ""));
            }
            // A port setting of LPT1, and the folder /tmp, both give false.
            Ortam.Ayarla("CekmecePort", "LPT1");
            Assert.False(Lib.Cekmece.Ac());
            Assert.False(Lib.Cekmece.Ac("/tmp", "1"));
        }

        [Fact]
        public void LedEkran()
        {
            using (var hat = new Hat("COM12"))
            {
                // Led reads its port once, when the class is first used, so the setting comes
                // first and the calls in a method of their own, as in the program.
                Ortam.Ayarla("8SatirLedPort", "COM12");
                LedKomutlari(hat);
            }
        }

        /// <summary>
        /// NoInlining keeps the Led references in a method that is compiled only when called, after
        /// the setting is written.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void LedKomutlari(Hat hat)
        {
            Assert.True(Led.Yaz("12.50"));
            // Yaz sends ESC 'Q' 'A', the five text bytes and CR: 3 + 5 + 1 = 9, and closes the
            // port again.
            Assert.Equal(new byte[] { 0x1B, 0x51, 0x41, (byte)'1', (byte)'2', (byte)'.', (byte)'5', (byte)'0', 0x0D }, hat.Oku(9));
            Assert.False(Led.ledPort.IsOpen);

            // The other commands open the closed port as Yaz does.
            Assert.True(Led.Temizle());
            Assert.True(Led.totalYaz());
            Assert.True(Led.ikonTemile());
            Assert.False(Led.ledPort.IsOpen);
            // The 26 bytes are a 19-byte frame starting ESC Q A and ending with CR at index 18,
            // then seven more bytes.
            var gelen = hat.Oku(26);
            Assert.Equal(new byte[] { 0x1B, 0x51, 0x41 }, gelen.AsSpan(0, 3).ToArray());
            Assert.Equal(0x0D, gelen[18]);
            Assert.Equal(new byte[] { 0x0C, 0x1B, 0x73, 0x32, 0x1B, 0x73, 0x30 }, gelen.AsSpan(19, 7).ToArray());
        }

        /// <summary>
        /// Sets the model, marks Tem.Oku with "bekliyor", sends the line and polls up to 3 s;
        /// "bekliyor" comes back when no reading replaced it.
        /// </summary>
        private static string Tart(Hat hat, string model, string satir)
        {
            Ayar.TeraziModel = model;
            Tem.Oku = "bekliyor";
            hat.Yaz(satir);
            for (int i = 0; i < 30 && Tem.Oku == "bekliyor"; i++) Thread.Sleep(100);
            return Tem.Oku;
        }

        [Fact]
        public void TeraziModelleri()
        {
            Ortam.Ayarla("TeraziPort", "COM13");
            Tartimlar();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Tartimlar()
        {
            // No device on the port yet: nothing listens.
            File.Delete("COM13");
            Assert.False(Tem.Dinle());
            using var hat = new Hat("COM13");
            Assert.True(Tem.Dinle());
            // A negative weight, or a TNT015 line starting US instead of ST, gives 0.000; FFFFFF
            // for CAS ER JR leaves Tem.Oku untouched.
            Assert.Equal("1.250", Tart(hat, "TEM EGE NT", "+  1.250 kg"));
            Assert.Equal("0.000", Tart(hat, "TEM EGE NT", "-  0.300 kg"));
            // TNT015 gives 02.345 for 002.345, while SELES keeps 001.234 whole.
            Assert.Equal("02.345", Tart(hat, "TEM TNT015", "ST,GS,+ 002.345kg"));
            Assert.Equal("0.000", Tart(hat, "TEM TNT015", "US,GS,+ 002.345kg"));
            Assert.Equal("1.250", Tart(hat, "WINTEC", "WGT:  1.250 P"));
            Assert.Equal("0.000", Tart(hat, "WINTEC", "WGT: -1.250 P"));
            Assert.Equal("0.750", Tart(hat, "CAS ER JR", " 0.750 kg"));
            Assert.Equal("0.000", Tart(hat, "CAS ER JR", " -0.750 kg"));
            Assert.Equal("bekliyor", Tart(hat, "CAS ER JR", " FFFFFF kg"));
            Assert.Equal("001.234", Tart(hat, "SELES", "ST,GS,001.234kg"));
            Assert.Equal("0.000", Tart(hat, "SELES", "ST,GS,-01.234kg"));
        }

        [Fact]
        public void ArayanNumara()
        {
            // A pipe of this run's own, so no other process's device library reads its calls.
            string fifo = Path.Combine(Path.GetTempPath(), "cid" + Process.GetCurrentProcess().Id + ".fifo");
            // The pipe path is set before Baslat; the loop below waits up to 3 s for the pipe to
            // appear.
            Environment.SetEnvironmentVariable("CIDSHOW_FIFO", fifo);
            string gelen = null;
            CallerId.OnCall = numara => gelen = numara;
            CallerId.Baslat();
            for (int i = 0; i < 30 && !File.Exists(fifo); i++) Thread.Sleep(100);
            File.WriteAllText(fifo, "05301234567\n");
            // Waits up to 5 s for OnCall to hand over the number.
            for (int i = 0; i < 50 && gelen == null; i++) Thread.Sleep(100);
            Assert.Equal("05301234567", gelen);
        }
    }
}
