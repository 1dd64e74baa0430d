using System;
using System.Collections.Generic;

namespace Lib
{
    /// <summary>
    /// A user with the version number of the data.
    /// </summary>
    public class frKullanici : Entity
    {
        public string Ad { get; set; }
        public bool Aktif { get; set; }
        public int Ver { get; set; }
    }
}
