using System;

namespace Lib
{
    /// <summary>
    /// Time of the last change written to the database.
    /// </summary>
    public class frBilgi : Entity
    {
        public DateTime SonVtIslem { get; set; }
    }
}
