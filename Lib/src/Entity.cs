namespace Lib
{
    /// <summary>
    /// Base of the database records: the identity key every table has.
    /// </summary>
    public class Entity
    {
        public int Id { get; set; }
    }
}
