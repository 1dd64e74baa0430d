/*
 * Reads weights from a serial scale. Dinle opens the configured COM port through teraziDinle, the
 * DataReceived handler reads each line, and Dinledim parses it according to Ayar.TeraziModel into
 * the static Oku text. The flags devam and okuyalim, shared by all members, gate whether incoming
 * lines are processed. Negative readings become "0.000". Depending on the model, a line that
 * cannot be parsed sets "0.000", leaves Oku unchanged, or is only logged. All state is static, so
 * there is one scale per process.
 */
using System;
using System.IO.Ports;
using System.Reflection;

namespace Lib
{
    public class Tem
    {
        /// <summary>
        /// Latest weight as text taken from the scale line, for example "1.250", rewritten by
        /// Dinledim on each parsed line.
        /// </summary>
        public static string Oku { get; set; }
        public static decimal Dara { get; set; }
        public static decimal TartimTutar { get; set; }

        /// <summary>
        /// Built when Tem's static fields are first initialized, so the port name is the value of
        /// Ayar.TeraziPort at that moment. Later changes to the setting do not rename it.
        /// </summary>
        public static SerialPort mySerialPort = new SerialPort(Ayar.TeraziPort);

        /// <summary>
        /// Both flags must be true for DataReceivedHandler to read a line. Dinle and Dinledim set
        /// them, and a failed open clears devam.
        /// </summary>
        public static bool okuyalim = false;
        public static bool devam = false;

        /// <summary>
        /// Only port names starting with "COM" are tried; any other name returns false without
        /// touching the port.
        /// </summary>
        public static bool Dinle()
        {
            try
            {
                if (Ayar.TeraziPort.StartsWith("COM"))
                {
                    // A port that does not open leaves devam false and the scale unheard.
                    if (!teraziDinle())
                        return false;
                    okuyalim = true;
                    devam = true;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.YazTxt("Dinle - " + ex.Message);
                devam = false;
                return false;
            }
        }

        /// <summary>
        /// Called for every received line, on the serial event thread. One branch runs, chosen by
        /// an exact match on Ayar.TeraziModel; an unknown model changes nothing but still returns
        /// true. The fixed-offset Substring calls throw on short lines. That exception is caught:
        /// Oku keeps its old value, the flags stay set so reading continues, and false is returned.
        /// </summary>
        private static bool Dinledim(string indata)
        {
            try
            {
                string Kg = "";
                // Example: "+ 1.250kg" keeps the text before "kg", "+ 1.250", then signs are
                // stripped and the result trimmed to "1.250"; a leading "-" forces "0.000".
                if (Ayar.TeraziModel == "TEM EGE NT")
                {
                    if (indata.StartsWith("+") || indata.StartsWith("-"))
                    {
                        int Sira = indata.IndexOf("kg");
                        if (Sira != -1)
                        {
                            Kg = indata.Substring(0, Sira);
                            Kg = Kg.Replace("+", "").Replace("-", "").Trim();
                            if (indata.StartsWith("-")) Kg = "0.000";
                            Oku = Kg;
                        }
                    }
                }
                if (Ayar.TeraziModel == "TEM TNT015")
                {
                    // The weight is the 6 characters from index 9 of a line starting with "ST";
                    // any other line reads as zero.
                    if (indata.StartsWith("ST"))
                    {
                        Kg = indata.Substring(9, 6);
                        Oku = Kg;
                    }
                    else
                    {
                        Kg = "0.000";
                        Oku = Kg;
                    }
                }
                if (Ayar.TeraziModel == "WINTEC")
                {
                    // Requires "WGT:", a dot and "P" in the line. A minus anywhere means zero.
                    // Otherwise the 6 characters starting two past the first colon are taken with
                    // spaces removed, and kept only if they contain a dot.
                    if (indata.StartsWith("WGT:"))
                    {
                        if (indata.Contains("."))
                        {
                            if (indata.Contains("P"))
                            {
                                if (indata.Contains("-"))
                                {
                                    Kg = "0.000";
                                    Oku = Kg;
                                }
                                else
                                {
                                    int Sira = indata.IndexOf("P");
                                    if (Sira != -1)
                                    {
                                        int IkiNoktaSira = indata.IndexOf(":");
                                        if (IkiNoktaSira != -1)
                                        {
                                            int Baslangic = IkiNoktaSira + 2;
                                            string Okunacak = indata.Substring(Baslangic, 6);
                                            if (Okunacak.Contains("."))
                                            {
                                                Kg = Okunacak.Replace(" ", "").Trim();
                                                Oku = Kg;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                if (Ayar.TeraziModel == "CAS ER JR")
                {
                    // Lines containing "FFF", lines without "kg", and lines of 8 characters or
                    // fewer are only logged. For the rest, the first character is dropped and "kg"
                    // and minus signs removed: "S 1.250kg" becomes " 1.250", then "1.250".
                    if (!indata.Contains("FFF"))
                    {
                        if (indata.Contains("kg"))
                        {
                            if (indata.Length > 8)
                            {
                                if (indata.Contains("-"))
                                {
                                    Kg = "0.000";
                                    Oku = Kg;
                                }
                                else
                                {
                                    Kg = indata.Substring(1, indata.Length - 1);
                                    Kg = Kg.Replace("kg", "").Replace("-", "");
                                    Kg = Kg.Trim();
                                    Oku = Kg;
                                }
                            }
                            else
                            {
                                Log.YazTxt("Cas indata < 8 : " + indata);
                            }
                        }
                        else
                        {
                            Log.YazTxt("Cas Kg içermiyor : " + indata);
                        }
                    }
                    else
                    {
                        Log.YazTxt("Cas Kg Sınırı Aşımı : " + indata);
                    }
                }
                // Takes the 7 characters from index 6 when the line has "kg"; a minus, or no "kg"
                // at all, reads as zero.
                if (Ayar.TeraziModel == "SELES")
                {
                    if (indata.Contains("kg"))
                    {
                        Kg = indata.Substring(6, 7);
                        if (indata.Contains("-")) Kg = "0.000";
                        Oku = Kg;
                    }
                    else
                    {
                        Kg = "0.000";
                        Oku = Kg;
                    }
                }
                okuyalim = true;
                devam = true;
                return true;
            }
            catch (Exception ex)
            {
                Log.YazTxt("Dinledim - " + ex.Message);
                okuyalim = true;
                devam = true;
                return false;
            }

        }

        /// <summary>
        /// Runs on the port's event thread. ReadLine blocks until a newline arrives, so each pass
        /// handles one full line. Errors are logged and not rethrown, so the event handler never
        /// faults.
        /// </summary>
        private static void DataReceivedHandler(
                   object sender,
                   SerialDataReceivedEventArgs e)
        {
            if (devam)
            {
                if (okuyalim)
                {
                    try
                    {
                        SerialPort sp = (SerialPort)sender;
                        string indata = sp.ReadLine();
                        Dinledim(indata);
                        okuyalim = true;
                    }
                    catch (Exception ex)
                    {
                        Log.YazTxt("DataReceivedHandler - " + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Closes the port if it is open. A failure is logged on a new dbHelper connection and
        /// reported as false.
        /// </summary>
        private static bool teraziKapat()
        {
            try
            {
                if (mySerialPort.IsOpen)
                {
                    mySerialPort.Close();
                }
                return true;
            }
            catch (Exception ex)
            {
                dbHelper db = new dbHelper();
                Log.Yzdb(db.con(90), ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name);
                return false;
            }
        }

        /// <summary>
        /// Fixed line settings: 9600 baud, 8 data bits, no parity, one stop bit, no handshake. On
        /// any failure the port is closed and devam cleared, so the handler ignores further data.
        /// </summary>
        private static bool teraziDinle()
        {
            try
            {
                if (!Ayar.TeraziPort.StartsWith("COM"))
                {
                    return false;
                }
                if (mySerialPort != null && mySerialPort.IsOpen) mySerialPort.Close();
                if (mySerialPort != null) mySerialPort.Dispose();
                mySerialPort.BaudRate = 9600;
                mySerialPort.Parity = Parity.None;
                mySerialPort.StopBits = StopBits.One;
                mySerialPort.DataBits = 8;
                mySerialPort.Handshake = Handshake.None;
                // Taken off first, so repeated calls leave the handler attached once.
                mySerialPort.DataReceived -= new SerialDataReceivedEventHandler(DataReceivedHandler);
                mySerialPort.DataReceived += new SerialDataReceivedEventHandler(DataReceivedHandler);
                mySerialPort.Open();
                return true;
            }
            catch (Exception ex)
            {
                dbHelper db = new dbHelper();
                Log.Yzdb(db.con(90), ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name);
                teraziKapat();
                devam = false;
                return false;
            }
        }


    }
}
