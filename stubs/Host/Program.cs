// The start: creates the real aldeVio.App on the Host's phone stand-in and feeds it the lines of standard
// input (Comandos.cs says what a line does). Run: ALDEVIO_NUVEM=http://127.0.0.1:5080 dotnet run --project stubs/Host
using System;

namespace aldeVio.Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var telefone = new Telefone();
            var fim = new System.Threading.ManualResetEventSlim();
            telefone.AoEncerrar += fim.Set;
            telefone.IniciarApp();
            string linha;
            while (!fim.IsSet && (linha = Console.ReadLine()) != null)
            {
                telefone.EsperarOcioso();
                telefone.Executar(linha);
                telefone.EsperarOcioso();
            }
            telefone.EsperarOcioso();
            return 0;
        }
    }
}
