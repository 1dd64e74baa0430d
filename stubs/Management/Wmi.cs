// Stand-in for WMI (System.Management), which Mono does not implement: compiled into Lib, it
// answers the three queries the library makes (the C: volume serial, the BIOS serial and the
// baseboard serial) from this machine's own facts: the DMI files where the kernel offers them,
// else /etc/machine-id. Any other query finds nothing.
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace System.Management
{
    public class ManagementObject
    {
        private readonly Dictionary<string, object> degerler = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private readonly string yol;

        public ManagementObject(string path)
        {
            yol = path;
        }

        public object this[string propertyName] => degerler.TryGetValue(propertyName, out object d) ? d : null;

        public void Get()
        {
            // Unlike WMI, only win32_logicaldisk paths load, giving only VolumeSerialNumber, taken
            // from /etc/machine-id rather than the disk.
            if (!yol.StartsWith("win32_logicaldisk", StringComparison.OrdinalIgnoreCase)) throw new ManagementException("Not found");
            degerler["VolumeSerialNumber"] = MakineKimligi().Substring(0, 8).ToUpperInvariant();
        }

        internal ManagementObject Ekle(string ad, object deger)
        {
            degerler[ad] = deger;
            return this;
        }

        internal static string MakineKimligi()
        {
            return File.ReadAllText("/etc/machine-id").Trim();
        }

        internal static string Dmi(string dosya)
        {
            try
            {
                string d = File.ReadAllText("/sys/class/dmi/id/" + dosya).Trim();
                if (d != "") return d;
            }
            catch (Exception) { }
            return MakineKimligi().ToUpperInvariant();
        }
    }

    public class ManagementException : Exception
    {
        public ManagementException(string message) : base(message) { }
    }

    public class SelectQuery
    {
        public SelectQuery(string className)
        {
            QueryString = "SELECT * FROM " + className;
        }

        public string QueryString { get; }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        private readonly List<ManagementObject> nesneler;
        internal ManagementObjectCollection(List<ManagementObject> nesneler) { this.nesneler = nesneler; }
        public IEnumerator GetEnumerator() => nesneler.GetEnumerator();
    }

    public class ManagementObjectSearcher
    {
        private readonly string sorgu;

        public ManagementObjectSearcher(string queryString) { sorgu = queryString; }
        public ManagementObjectSearcher(SelectQuery query) { sorgu = query.QueryString; }

        public ManagementObjectCollection Get()
        {
            var liste = new List<ManagementObject>();
            string s = sorgu.ToUpperInvariant();
            // Only Win32_BIOS and Win32_BaseBoard queries get a row, holding just SerialNumber;
            // any other query gives an empty collection, unlike WMI, which runs the query it is
            // given.
            if (s.EndsWith("FROM WIN32_BIOS"))
                liste.Add(new ManagementObject("Win32_BIOS").Ekle("SerialNumber", ManagementObject.Dmi("product_serial")));
            else if (s.EndsWith("FROM WIN32_BASEBOARD"))
                liste.Add(new ManagementObject("Win32_BaseBoard").Ekle("SerialNumber", ManagementObject.Dmi("board_serial")));
            return new ManagementObjectCollection(liste);
        }
    }
}
