namespace aldeVio.Models
{
    /// <summary>
    /// Row of the occurrence list (ListaOcorrenciav2); read from JSON only, no field of it is used.
    /// </summary>
    public class TAB_OCORRENCIAS_LISTA
    {
    }
}
