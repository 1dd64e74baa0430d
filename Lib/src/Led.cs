/*
 * Drives a display on a serial port through one shared SerialPort, named once from
 * Ayar.SatirLedPort when the class is first used. Each public command first closes the port if it
 * is open, reopens it at 2400 baud, writes a fixed byte sequence or text, and closes the port
 * again. On error, a command logs the exception, closes the port and returns false. Only Yaz
 * checks that the configured name starts with "COM".
 */
using Lib;
using System;

namespace Lib
{
    public class Led
    {
        /// <summary>
        /// The port name is read once, at type initialization, so a later change to
        /// Ayar.SatirLedPort affects Yaz's "COM" check but not the port that is actually opened.
        /// </summary>
        public static System.IO.Ports.SerialPort ledPort = new System.IO.Ports.SerialPort(Lib.Ayar.SatirLedPort);

        /// <summary>
        /// Sends the same three-byte header and closing 0x0D as Yaz, with fifteen spaces (byte 32)
        /// between them, which writes a blank line. A wrong port name surfaces as an exception that
        /// is logged and gives false.
        /// </summary>
        public static bool Temizle()
        {
            try
            {
                // Like Yaz, each command opens the port and closes it when done.
                Kapat();
                ledPort.BaudRate = 2400;
                ledPort.Open();
                ledPort.Write(new byte[] { 0x1B }, 0, 1);
                ledPort.Write(new byte[] { 0x51 }, 0, 1);
                ledPort.Write(new byte[] { 0x41 }, 0, 1);
                ledPort.Write(new byte[] { 32 }, 0, 1);
                ledPort.Write(new byte[] { 32 }, 0, 1);
                ledPort.Write(new byte[] { 32 }, 0, 1);
                ledPort.Write(new byte[] { 32 }, 0, 1);
                ledPort.Write(new byte[] { 32 }, 0, 1);
                ledPort.Write(new byte[] { 32 }, 0, 1);
                ledPort.Write(new byte[] { 32 }, 0, 1);
                ledPort.Write(new byte[] { 32 }, 0, 1);
                ledPort.Write(new byte[] { 32 }, 0, 1);
                ledPort.Write(new byte[] { 32 }, 0, 1);
                ledPort.Write(new byte[] { 32 }, 0, 1);
                ledPort.Write(new byte[] { 32 }, 0, 1);
                ledPort.Write(new byte[] { 32 }, 0, 1);
                ledPort.Write(new byte[] { 32 }, 0, 1);
                ledPort.Write(new byte[] { 32 }, 0, 1);
                ledPort.Write(new byte[] { 0x0D }, 0, 1);
                Kapat();
                return true;
            }
            catch (Exception ex)
            {
                Log.YazTxt(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + " " + System.Reflection.MethodBase.GetCurrentMethod().Name + " " + ex.Message);
                Kapat();
                return false;
            }
        }

        /// <summary>
        /// Closes the port only when it is open, so it can run before every Open and after every
        /// write without throwing on an already-closed port. It returns false only if Close itself
        /// throws.
        /// </summary>
        public static bool Kapat()
        {
            try
            {
                if (ledPort.IsOpen)
                {
                    ledPort.Close();
                }
                return true;
            }
            catch (Exception ex)
            {
                Log.YazTxt(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + " " + System.Reflection.MethodBase.GetCurrentMethod().Name + " " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Returns false without touching the port unless Ayar.SatirLedPort starts with "COM"; the
        /// test is case-sensitive, so "com3" is refused. Each character is written as a
        /// one-character string that SerialPort encodes with its Encoding, which is ASCII unless
        /// changed, so letters outside ASCII, such as Turkish ones, go out as '?'. A null text
        /// throws, is logged and gives false.
        /// </summary>
        public static bool Yaz(string metin)
        {
            try
            {
                if (!Ayar.SatirLedPort.StartsWith("COM"))
                {
                    return false;
                }
                Kapat();
                ledPort.BaudRate = 2400;
                ledPort.Open();

                char[] a = metin.ToCharArray();
                ledPort.Write(new byte[] { 0x1B }, 0, 1);
                ledPort.Write(new byte[] { 0x51 }, 0, 1);
                ledPort.Write(new byte[] { 0x41 }, 0, 1);

                for (int i = 0; i < a.Length; i++)
                {
                    ledPort.Write(a[i].ToString());
                }

                ledPort.Write(new byte[] { 0x0D }, 0, 1);
                Kapat();
                return true;
            }
            catch (Exception ex)
            {
                Log.YazTxt("led - " + ex.Message);
                Kapat();
                return false;
            }
        }

        /// <summary>
        /// Sends a four-byte sequence starting with 0x0C, with no Yaz-style header and no closing
        /// 0x0D.
        /// </summary>
        public static bool totalYaz()
        {
            try
            {
                Kapat();
                ledPort.BaudRate = 2400;
                ledPort.Open();
                ledPort.Write(new byte[] { 0x0C }, 0, 1);
                ledPort.Write(new byte[] { 0x1B }, 0, 1);
                ledPort.Write(new byte[] { 0x73 }, 0, 1);
                ledPort.Write(new byte[] { 0x32 }, 0, 1);
                Kapat();
                return true;

            }
            catch (Exception ex)
            {
                Log.YazTxt(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + " " + System.Reflection.MethodBase.GetCurrentMethod().Name + " " + ex.Message);
                Kapat();
                return false;
            }
        }

        /// <summary>
        /// Sends a three-byte sequence that differs from totalYaz's tail only in its last byte,
        /// 0x30 instead of 0x32.
        /// </summary>
        public static bool ikonTemile()
        {
            try
            {
                Kapat();
                ledPort.BaudRate = 2400;
                ledPort.Open();
                ledPort.Write(new byte[] { 0x1B }, 0, 1);
                ledPort.Write(new byte[] { 0x73 }, 0, 1);
                ledPort.Write(new byte[] { 0x30 }, 0, 1);
                Kapat();
                return true;

            }
            catch (Exception ex)
            {
                Log.YazTxt(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + " " + System.Reflection.MethodBase.GetCurrentMethod().Name + " " + ex.Message);
                Kapat();
                return false;
            }
        }
    }
}
