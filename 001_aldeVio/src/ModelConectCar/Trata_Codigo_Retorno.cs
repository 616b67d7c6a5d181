/*
 * Declares a simple pair of an integer code and its description.
 */
namespace aldeVio.ModelConectCar
{
    public static class Trata_Codigo_Retorno
    {
        public class Codigo_Retorno
        {
            public int CODIGO { get; set; }
            public string DESCRICAO { get; set; }
        }
    }
}
