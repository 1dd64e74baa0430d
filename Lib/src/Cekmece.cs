/*
 * Triggers an external action in one of two ways chosen by Ayar.CekmecePort. The two-argument Ac
 * starts kasaac.exe from a given folder when the setting is exactly "YZC". The parameterless Ac
 * writes one byte to the serial port the setting names when it starts with "COM". Each overload
 * returns true only when its action was started, and catches its own exceptions, returning false
 * on them.
 */
using System;
using System.Diagnostics;
using System.IO.Ports;

namespace Lib
{
    public class Cekmece
    {
        public static System.IO.Ports.SerialPort mySerialPort;
        public static bool Ac(string path, string yzc)
        {
            try
            {
                if (Ayar.CekmecePort == "YZC")
                {
                    // yzc is only tested against the empty string and its content is otherwise
                    // unused; a null yzc also passes. Example: a path of "C:\Pos" starts
                    // "C:\Pos\kasaac.exe".
                    if (yzc!="")
                    {
                        Log.YazTxt("Cekmece : "+path);
                        Process.Start(path + "\\kasaac.exe");
                        // True means the process was started, not that it finished or succeeded.
                        return true;
                    }    
                    

                   
                }
                return false;
            }
            catch (Exception ex)
            {
                Log.YazTxt("cekmeceAc - " + ex.Message);
                return false;
            }
        }

        public static bool Ac()
        {
            try
            {
                // StartsWith is case-sensitive, so a setting of "com3" returns false here.
                if (!Ayar.CekmecePort.StartsWith("COM"))
                {
                    return false;
                }
                // A port left over from an earlier call is closed and disposed before a new one is
                // built on the current setting.
                if (mySerialPort != null && mySerialPort.IsOpen)
                    mySerialPort.Close();

                if (mySerialPort != null)
                    mySerialPort.Dispose();

                mySerialPort = new SerialPort(Ayar.CekmecePort);

                mySerialPort.BaudRate = 9600;
                mySerialPort.ReadBufferSize = 9600;
                mySerialPort.Parity = System.IO.Ports.Parity.None;
                mySerialPort.StopBits = System.IO.Ports.StopBits.One;
                mySerialPort.DataBits = 8;
                mySerialPort.Handshake = Handshake.None;
                mySerialPort.Open();
                mySerialPort.Write(new byte[] { 27 }, 0, 1);
                // The port is closed and disposed right after the one-byte write, so the COM port
                // is not held between calls.
                mySerialPort.Close();
                mySerialPort.Dispose();

                return true;
            }
            catch (Exception ex)
            {
                Log.YazTxt("cekmeceAc - " + ex.Message);
               
                // The failure may come after Open succeeded, so cekmeceKapat closes the port
                // before false is returned.
                cekmeceKapat();
                return false;
            }
        }

        private static bool cekmeceKapat()
        {
            try
            {
                if (mySerialPort.IsOpen)
                {
                    mySerialPort.Close();
                    mySerialPort.Dispose();
                }
                return true;
            }
            catch (Exception ex)
            {
                Log.YazTxt("cekmeceKapat - " + ex.Message);
                return false;
            }
        }
    }
}
