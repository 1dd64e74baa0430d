namespace Lib
{
    /// <summary>
    /// Wraps one value as the parameter object of a stored procedure call.
    /// </summary>
    public class j<T>
    {
        public j(T Id)
        {
            this.Id = Id;
        }

        public T Id { get; set; }
    }
}
