using System;

namespace aldeVio.Models
{
    /// <summary>
    /// One plate read by the plate recogniser.
    /// </summary>
    public class TAB_ALPR
    {
        public string PLACA { get; set; }
        public string FABRICANTE { get; set; }
        public string MODELO { get; set; }
        public DateTime DATA { get; set; }
    }
}
