namespace aldeVio.ModelTecnoSpeed
{
    /// <summary>
    /// One document of an NFS-e gateway answer.
    /// </summary>
    public class TECNO_DOCUMENTO
    {
        public string id { get; set; }
    }
}
