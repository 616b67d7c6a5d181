// Stand-in for the SMTP servers the app mails through (smtp.mailhost.example, smtp.suporte.example,
// smtp.licencas.example; the app's ALDEVIO_SMTP setting points them here). The SmtpServer package
// does the protocol; this keeps every message received. It listens on 127.0.0.1 at
// ALDEVIO_SMTP_PORT (default 2525; 0 = a free port), offers STARTTLS with a self-signed
// certificate made at start, and accepts any login.
using System;
using System.Buffers;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Hosting;
using MimeKit;
using SmtpServer;
using SmtpServer.Authentication;
using SmtpServer.ComponentModel;
using SmtpServer.Protocol;
using SmtpServer.Storage;

namespace Nuvem
{
    /// <summary>A message as received.</summary>
    public sealed class MensagemSmtp
    {
        public string De;
        public List<string> Para = new List<string>();
        public string Assunto;
        public string Corpo;
        public string Usuario;
        public bool Tls;
    }

    public sealed class SmtpSubstituto : IHostedService
    {
        readonly List<MensagemSmtp> _mensagens = new List<MensagemSmtp>();
        SmtpServer.SmtpServer _servidor;
        Task _rodando;

        public int Porta { get; }
        public X509Certificate2 Certificado { get; }

        public SmtpSubstituto(int porta)
        {
            if (porta == 0)
            {
                var livre = new TcpListener(IPAddress.Loopback, 0);
                livre.Start();
                porta = ((IPEndPoint)livre.LocalEndpoint).Port;
                livre.Stop();
            }
            Porta = porta;
            Certificado = CriaCertificado();
        }

        static X509Certificate2 CriaCertificado()
        {
            using (var rsa = RSA.Create(2048))
            {
                var pedido = new CertificateRequest("CN=localhost", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                var nomes = new SubjectAlternativeNameBuilder();
                nomes.AddDnsName("localhost");
                nomes.AddIpAddress(IPAddress.Loopback);
                pedido.CertificateExtensions.Add(nomes.Build());
                pedido.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
                using (var cert = pedido.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1)))
                {
                    // Through PKCS#12 so the private key is usable by SslStream on every platform.
                    return X509CertificateLoader.LoadPkcs12(cert.Export(X509ContentType.Pfx), null);
                }
            }
        }

        public List<MensagemSmtp> Mensagens()
        {
            lock (_mensagens) return _mensagens.ToList();
        }

        public Task StartAsync(CancellationToken cancellationToken)
        {
            var opcoes = new SmtpServerOptionsBuilder()
                .ServerName("localhost")
                .Endpoint(e => e
                    .Endpoint(new IPEndPoint(IPAddress.Loopback, Porta))
                    .IsSecure(false)
                    .AllowUnsecureAuthentication(true)
                    .AuthenticationRequired(false)
                    .Certificate(Certificado))
                .Build();
            var servicos = new ServiceProvider();
            servicos.Add(new Guarda(this));
            servicos.Add(new DelegatingUserAuthenticator((usuario, senha) => true));
            _servidor = new SmtpServer.SmtpServer(opcoes, servicos);
            _rodando = _servidor.StartAsync(CancellationToken.None);
            return Task.CompletedTask;
        }

        public async Task StopAsync(CancellationToken cancellationToken)
        {
            if (_servidor == null) return;
            _servidor.Shutdown();
            await Task.WhenAny(_servidor.ShutdownTask, Task.Delay(2000, cancellationToken));
        }

        /// <summary>Keeps each message: sender, recipients, subject and text body (MimeKit reads the MIME).</summary>
        sealed class Guarda : MessageStore
        {
            readonly SmtpSubstituto _dono;
            public Guarda(SmtpSubstituto dono) { _dono = dono; }

            public override Task<SmtpResponse> SaveAsync(ISessionContext context, IMessageTransaction transaction, ReadOnlySequence<byte> buffer, CancellationToken cancellationToken)
            {
                MimeMessage mime;
                using (var fluxo = new MemoryStream(buffer.ToArray()))
                {
                    mime = MimeMessage.Load(fluxo);
                }
                var m = new MensagemSmtp
                {
                    De = mime.From.Mailboxes.FirstOrDefault()?.Address ?? (transaction.From == null ? "" : transaction.From.User + "@" + transaction.From.Host),
                    Para = transaction.To.Select(t => t.User + "@" + t.Host).ToList(),
                    Assunto = mime.Subject ?? "",
                    // The line break that closes the body is the transport's, not the text's.
                    Corpo = (mime.TextBody ?? mime.HtmlBody ?? "").TrimEnd('\r', '\n'),
                    Usuario = context.Authentication?.User,
                    Tls = context.Pipe?.IsSecure ?? false,
                };
                lock (_dono._mensagens) _dono._mensagens.Add(m);
                // Each message is answered OK and only added to the list; unlike a real mail
                // server, nothing is delivered to the recipients.
                return Task.FromResult(SmtpResponse.Ok);
            }
        }
    }
}
