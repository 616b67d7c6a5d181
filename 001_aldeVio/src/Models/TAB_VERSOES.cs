namespace aldeVio.Models
{
    /// <summary>
    /// The newest app version the server knows.
    /// </summary>
    public class TAB_VERSOES
    {
        public string VERSAO_INFSE { get; set; }
    }
}
