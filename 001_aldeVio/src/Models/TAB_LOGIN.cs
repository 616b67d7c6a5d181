namespace aldeVio.Models
{
    /// <summary>
    /// A login to the maker's site.
    /// </summary>
    public class TAB_LOGIN
    {
        public string Id { get; set; }
        public string email { get; set; }
        public string senha { get; set; }
        public int app_usuario { get; set; }
        public int ATIVO { get; set; }
    }
}
