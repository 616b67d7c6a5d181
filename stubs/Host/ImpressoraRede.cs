// Stand-in for a network (Wi-Fi) receipt printer: listens on 127.0.0.1 at the printer port 9100 and appends
// every connection's bytes to the file rede.bin in the folder ALDEVIO_IMPRESSAO (see ImpressoraBluetooth).
// The app sends to the IP typed on its printer screen (IP_WIFI), and the test page to the addresses its code writes
// (or to ALDEVIO_IMPRESSORA_IP when set); pointed at 127.0.0.1, this keeps the bytes.
// The Host starts it only when the setting ALDEVIO_IMPRESSORA_REDE is set (the port is one for the whole machine).
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace aldeVio.Host
{
    public static class ImpressoraRede
    {
        public static string Arquivo => Path.Combine(ImpressoraBluetooth.Pasta, "rede.bin");
        static TcpListener _escuta;

        public static void Iniciar(int porta = 9100)
        {
            if (_escuta != null) return;
            try
            {
                _escuta = new TcpListener(IPAddress.Loopback, porta);
                _escuta.Start();
            }
            catch (SocketException e)
            {
                _escuta = null;
                Console.WriteLine($"[impressora] rede: porta {porta} indisponível ({e.Message})");
                return;
            }
            Task.Run(async () =>
            {
                while (true)
                {
                    using (var conexao = await _escuta.AcceptTcpClientAsync().ConfigureAwait(false))
                    using (var dados = new MemoryStream())
                    {
                        await conexao.GetStream().CopyToAsync(dados).ConfigureAwait(false);
                        Directory.CreateDirectory(ImpressoraBluetooth.Pasta);
                        using (var f = new FileStream(Arquivo, FileMode.Append))
                            dados.WriteTo(f);
                        Console.WriteLine($"[impressora] rede: {dados.Length} bytes");
                    }
                }
            });
        }
    }
}
