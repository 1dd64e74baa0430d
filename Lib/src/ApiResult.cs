namespace Lib
{
    /// <summary>
    /// The vendor server's answer: whether it succeeded and its message.
    /// </summary>
    public class ApiResult
    {
        public bool Status { get; set; }
        public string Message { get; set; }
    }
}
