namespace aldeVio.Models
{
    /// <summary>
    /// Server answer telling whether the cloud is being updated.
    /// </summary>
    public class TAB_ATUALIZAR
    {
        public string erro { get; set; }
        public int ATUALIZAR_INFSE { get; set; }
    }
}
