namespace aldeVio.ModelConectCar
{
    /// <summary>
    /// The toll-tag gateway's transactions of a day; read from JSON only, no field of it is used.
    /// </summary>
    public class ConectCar_Transacoes
    {
    }
}
