/*
 * Builds ESC/POS byte streams for receipts and reports and sends them to a printer, either over a
 * TCP socket or through a Bluetooth service obtained from Xamarin.Forms' DependencyService. Each
 * receipt or report method first calls Carrega_Impressora, which reloads the settings from
 * Xamarin.Essentials Preferences and creates the command set. It then returns false if the device
 * name or the Wi-Fi address is missing, resets the shared _buffer, appends a header, a body and
 * usually Monta_Rodape's footer with its paper cut, and hands _buffer to PrintBuffer. All
 * formatting helpers at the bottom funnel into the two Append overloads, and line widths come from
 * App.NCOLUNAS58 or App.NCOLUNAS80 depending on BOBINA58. The buffer and the settings live in
 * instance fields, so jobs run on the same instance share them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using System.Net.Sockets;
using Xamarin.Essentials;
using aldeVio.PrinterBT;
using Vip.PrinterESCPOS.EscPosCommands;
using Vip.PrinterESCPOS.Interfaces.Command;
using Xamarin.Forms;
using Vip.PrinterESCPOS.Enums;
using aldeVio.Models;
using aldeVio.ModelsRelatorios;

namespace aldeVio.Utils
{
    public class ImprimeRecibo
    {        
        #region Vars
        /// <summary>
        /// Bluetooth transport, fetched again from DependencyService on every Carrega_Impressora
        /// call. PrintBuffer uses it only when USA_WIFI is false.
        /// </summary>
        IBlueToothService _blueToothService;
        /// <summary>
        /// Holds the ESC/POS bytes of the job being built. Null means empty: each job sets it to
        /// null before its first append, and both Append overloads treat null as an empty buffer
        /// instead of failing.
        /// </summary>
        byte[] _buffer;
        /// <summary>
        /// Bluetooth device name read from preferences. An empty value makes every print method
        /// return false before anything is built, even when the job would go over Wi-Fi.
        /// </summary>
        string SelectedDevice = string.Empty;
        /// <summary>
        /// Command factory created in Carrega_Impressora. Every formatting helper dereferences it,
        /// so no helper may run on this instance before Carrega_Impressora has been called at least
        /// once.
        /// </summary>
        IPrintCommand _command;
        /// <summary>
        /// Host passed to Socket.Connect when USA_WIFI is set. An empty value together with
        /// USA_WIFI true stops each print method with false.
        /// </summary>
        string IP_WIFI = string.Empty;
        /// <summary>
        /// Number of feed lines passed to NewLines at the end of Monta_Rodape. It is parsed from a
        /// string preference, and zero or a negative value skips the feed.
        /// </summary>
        int LINHAS_RODAPE;
        /// <summary>
        /// Selects the transport in PrintBuffer: true sends over TCP to IP_WIFI, false goes through
        /// the Bluetooth service.
        /// </summary>
        bool USA_WIFI;
        /// <summary>
        /// When true, padding, rules and headers use App.NCOLUNAS58 as the line width; when false
        /// they use App.NCOLUNAS80, and the hand-wrapped texts use their longer versions.
        /// </summary>
        bool BOBINA58;
        #endregion

        #region Formatos de impressão

        /// <summary>
        /// Minimal test print. It loads the settings, runs the same device and Wi-Fi checks as the
        /// other jobs, then sends a single "Cliente:" line built from PLACA with accents removed.
        /// No header, footer or paper cut is added, and it returns true once the buffer was passed
        /// to PrintBuffer, whatever PrintBuffer reported.
        /// </summary>
        public async Task<bool> Imprime_Teste(string PLACA, string FABRICANTE, string MODELO)
        {
            // Carrega_Impressora has to come first: it creates _command and reads every setting
            // that the checks below depend on.
            if (!Carrega_Impressora())
            {
                return false;
            }

            // Without a device name the job stops here, before any bytes are built.
            if (string.IsNullOrEmpty(SelectedDevice))
            {
                return false; 
            }

            // Over Wi-Fi an address is also required. Over Bluetooth only the device name checked
            // above matters.
            if ((USA_WIFI == true) && (string.IsNullOrEmpty(IP_WIFI)))
            {
                return false;
            }

            // Drops bytes left from an earlier job on this instance, so the new print starts from
            // an empty buffer.
            _buffer = null;
            Append("Cliente:" + formatar_string.RemoverAcentuacao(PLACA));
            await PrintBuffer(_buffer).ConfigureAwait(true);

            return true;
        }

        /// <summary>
        /// Sends the finished bytes and reports success. With USA_WIFI the bytes go over a fresh
        /// TCP connection to IP_WIFI on port 9100, which is opened, written and closed
        /// synchronously inside this async method. Otherwise the Bluetooth service's Print is
        /// awaited for SelectedDevice and its result is passed through. An exception from either
        /// path, such as a refused connection or a null array on the socket path, is caught and
        /// turns into false.
        /// </summary>
        public async Task<Boolean> PrintBuffer(byte[] dados_to_print)
        {
            Boolean _status = false;

            try
            {
                if (USA_WIFI == true)
                {
                    // A new socket is created for every job; connections are not kept or reused
                    // between prints.
                    Socket socket = new Socket(SocketType.Stream, ProtocolType.IP);
                    socket.Connect(IP_WIFI, 9100);                   
                    socket.Send(dados_to_print);
                    socket.Close();
                    // True is reached only after Connect, Send and Close have all returned without
                    // throwing.
                    _status = true;
                }
                else
                {
                    // The Bluetooth service decides success on this path; its bool comes back
                    // unchanged.
                    _status = await _blueToothService.Print(SelectedDevice, dados_to_print);
                }
            }
            catch
            {
                _status = false;
            }

            return _status;
        }

        /// <summary>
        /// Reloads the printer settings and command objects for the next job and returns whether
        /// the settings could be read. The service and the EscPos command set are replaced before
        /// the try, so both exist even when it returns false. If reading or parsing any preference
        /// throws, every printer preference is rewritten to its default and false is returned.
        /// Fields read before the failure keep their new values.
        /// </summary>
        public bool Carrega_Impressora()
        {
            bool _status = false;

            _blueToothService = DependencyService.Get<IBlueToothService>();
            _command = new EscPos();
            try
            {
                SelectedDevice = Preferences.Get("NOME_IMPRESSORA_BLUETOOTH", "");
                // LINHAS_RODAPE is stored as a string: "5" parses to 5, while a non-numeric text
                // or a value outside the Int16 range throws into the catch below.
                LINHAS_RODAPE = System.Convert.ToInt16(Preferences.Get("LINHAS_RODAPE", "5"));
                USA_WIFI = Preferences.Get("USA_WIFI", false);
                IP_WIFI = Preferences.Get("IP_WIFI", "192.168.0.191"); 
                BOBINA58 = Preferences.Get("BOBINA58", true);

                _status = true;               
                // App.USA_IMPRESSORA is set for any name other than "NENHUMA", an empty name
                // included. This method never clears it.
                if (SelectedDevice != "NENHUMA")
                {
                    App.USA_IMPRESSORA = true;
                }
            }
            catch
            {
                // Writes the defaults back so the next call can read them. The in-memory fields
                // are not reset here.
                Preferences.Set("NOME_IMPRESSORA_BLUETOOTH", "");
                Preferences.Set("LINHAS_RODAPE", "5");
                Preferences.Set("USA_WIFI", false);
                Preferences.Set("IP_WIFI", "192.168.0.191");
                Preferences.Set("BOBINA58", true);
                _status = false;
            }

            return _status;
        }

        /// <summary>
        /// Appends the shop header: a dash banner carrying MENSAGEM_CABECALHO, or a plain rule when
        /// it is empty, then up to eight message lines from App.MSG closed by another rule.
        /// MENSAGEM_1 prints double width only when it fits, MENSAGEM_2 to MENSAGEM_8 print bold at
        /// normal width, and empty ones are skipped. When all eight are empty the block and its
        /// closing rule are left out. It always returns true, and every caller ignores the result.
        /// </summary>
        public bool Monta_Cabecalho()
        {
            // Centre alignment and normal width are set explicitly rather than relying on whatever
            // modes the bytes before them left active.
            AlignCenter();
            NormalWidth();           

            if (!string.IsNullOrEmpty(App.MSG.MENSAGEM_CABECALHO))
            {
                 if(BOBINA58)
                {
                    // The trimmed message follows two dashes and is padded with dashes to the full
                    // width. For example, "LOJA" at a width of 32 gives "--LOJA" followed by 26
                    // dashes. A message longer than the width is printed unpadded, because
                    // PadRight never truncates.
                    Append(("--" + App.MSG.MENSAGEM_CABECALHO.Trim()).PadRight((int)App.NCOLUNAS58, '-'));
                }
                else
                {
                    Append(("--" + App.MSG.MENSAGEM_CABECALHO.Trim()).PadRight((int)App.NCOLUNAS80, '-'));
                }
            }
            else
            {
                Linha();
            }

            //IMPRIME AS MENSAGEMS DE CABECALHO            
            if (!string.IsNullOrEmpty(App.MSG.MENSAGEM_1) || !string.IsNullOrEmpty(App.MSG.MENSAGEM_2) || !string.IsNullOrEmpty(App.MSG.MENSAGEM_3) || !string.IsNullOrEmpty(App.MSG.MENSAGEM_4) || !string.IsNullOrEmpty(App.MSG.MENSAGEM_5) || !string.IsNullOrEmpty(App.MSG.MENSAGEM_6) || !string.IsNullOrEmpty(App.MSG.MENSAGEM_7) || !string.IsNullOrEmpty(App.MSG.MENSAGEM_8))
            {
                if(!string.IsNullOrEmpty(App.MSG.MENSAGEM_1))
                {
                    if (BOBINA58)
                    {
                        // Expanded text takes two columns per character, so only a message shorter
                        // than half the width goes double width. At 32 columns a 15-character line
                        // fills 30 and prints expanded, while a 16-character one falls back to
                        // bold at normal width.
                        if (App.MSG.MENSAGEM_1.Length < (App.NCOLUNAS58 / 2))
                        {
                            ExpandedMode(PrinterModeState.On);
                            Append(App.MSG.MENSAGEM_1);
                        }
                        else
                        {
                            BoldMode(App.MSG.MENSAGEM_1);
                        }
                    }
                    else
                    {
                        if (App.MSG.MENSAGEM_1.Length < (App.NCOLUNAS80 / 2))
                        {
                            ExpandedMode(PrinterModeState.On);
                            Append(App.MSG.MENSAGEM_1);
                        }
                        else
                        {
                            BoldMode(App.MSG.MENSAGEM_1);
                        }
                    }

                }
                // Expanded mode is switched off whether or not MENSAGEM_1 used it, so the lines
                // that follow print at normal width.
                ExpandedMode(PrinterModeState.Off);
                NormalWidth();
                if (!string.IsNullOrEmpty(App.MSG.MENSAGEM_2))
                {
                    BoldMode(App.MSG.MENSAGEM_2);
                }
                if (!string.IsNullOrEmpty(App.MSG.MENSAGEM_3))
                {
                    BoldMode(App.MSG.MENSAGEM_3);
                }
                if (!string.IsNullOrEmpty(App.MSG.MENSAGEM_4))
                {
                    BoldMode(App.MSG.MENSAGEM_4);
                }
                if (!string.IsNullOrEmpty(App.MSG.MENSAGEM_5))
                {
                    BoldMode(App.MSG.MENSAGEM_5);
                }
                if (!string.IsNullOrEmpty(App.MSG.MENSAGEM_6))
                {
                    BoldMode(App.MSG.MENSAGEM_6);
                }
                if (!string.IsNullOrEmpty(App.MSG.MENSAGEM_7))
                {
                    BoldMode(App.MSG.MENSAGEM_7);
                }
                if (!string.IsNullOrEmpty(App.MSG.MENSAGEM_8))
                {
                    BoldMode(App.MSG.MENSAGEM_8);
                }
                NormalWidth();
                // The closing rule separates the messages from whatever the caller appends next.
                Linha();
            }

            return true;
        }

        /// <summary>
        /// Appends one full-width rule of dashes: PadLeft pads "---" with dashes up to COLUNAS, so
        /// a width of 32 gives 32 dashes. A width under three still prints the three dashes. The
        /// rule goes through Append(string), which adds the line feed.
        /// </summary>
        public void Linha()
        {
            int COLUNAS = 0;

            if (BOBINA58)
            {
                COLUNAS = App.NCOLUNAS58;
            }
            else
            {
                COLUNAS = App.NCOLUNAS80;
            }
            Append("---".PadLeft(COLUNAS, '-'));
        }

        /// <summary>
        /// Appends the common footer and ends the job with a partial cut. E_ENTRADA adds notice
        /// lines after a rule, and E_RPS adds the RPS messages between rules. Then come a rule, an
        /// operator line built from App's operator, shop and Z sequence values, the MENSAGEM_RODAPE
        /// line with its fixed trailer, the LINHAS_RODAPE feed and the cut. It leaves left
        /// alignment set and always returns true.
        /// </summary>
        public bool Monta_Rodape(bool E_ENTRADA, bool E_RPS)
        {
            AlignCenter();
            
            //IMPRIME AS MENSAGENS DO RODAPE
            if (E_ENTRADA)
            {
                // Nothing is printed, not even the separating rule, unless at least one of the ten
                // notice lines is set.
                if (!string.IsNullOrEmpty(App.MSG.MENSAGEM_AVISO_1) || !string.IsNullOrEmpty(App.MSG.MENSAGEM_AVISO_2) || !string.IsNullOrEmpty(App.MSG.MENSAGEM_AVISO_3) || !string.IsNullOrEmpty(App.MSG.MENSAGEM_AVISO_4) || !string.IsNullOrEmpty(App.MSG.MENSAGEM_AVISO_5) || !string.IsNullOrEmpty(App.MSG.MENSAGEM_AVISO_6) || !string.IsNullOrEmpty(App.MSG.MENSAGEM_AVISO_7) || !string.IsNullOrEmpty(App.MSG.MENSAGEM_AVISO_8) || !string.IsNullOrEmpty(App.MSG.MENSAGEM_AVISO_9) || !string.IsNullOrEmpty(App.MSG.MENSAGEM_AVISO_10))
                {
                    Linha();
                    if (!string.IsNullOrEmpty(App.MSG.MENSAGEM_AVISO_1))
                    {
                        Append(App.MSG.MENSAGEM_AVISO_1);
                    }
                    if (!string.IsNullOrEmpty(App.MSG.MENSAGEM_AVISO_2))
                    {
                        Append(App.MSG.MENSAGEM_AVISO_2);
                    }
                    if (!string.IsNullOrEmpty(App.MSG.MENSAGEM_AVISO_3))
                    {
                        Append(App.MSG.MENSAGEM_AVISO_3);
                    }
                    if (!string.IsNullOrEmpty(App.MSG.MENSAGEM_AVISO_4))
                    {
                        Append(App.MSG.MENSAGEM_AVISO_4);
                    }
                    if (!string.IsNullOrEmpty(App.MSG.MENSAGEM_AVISO_5))
                    {
                        Append(App.MSG.MENSAGEM_AVISO_5);
                    }
                    if (!string.IsNullOrEmpty(App.MSG.MENSAGEM_AVISO_6))
                    {
                        Append(App.MSG.MENSAGEM_AVISO_6);
                    }
                    if (!string.IsNullOrEmpty(App.MSG.MENSAGEM_AVISO_7))
                    {
                        Append(App.MSG.MENSAGEM_AVISO_7);
                    }
                    if (!string.IsNullOrEmpty(App.MSG.MENSAGEM_AVISO_8))
                    {
                        Append(App.MSG.MENSAGEM_AVISO_8);
                    }
                    if (!string.IsNullOrEmpty(App.MSG.MENSAGEM_AVISO_9))
                    {
                        Append(App.MSG.MENSAGEM_AVISO_9);
                    }
                    if (!string.IsNullOrEmpty(App.MSG.MENSAGEM_AVISO_10))
                    {
                        Append(App.MSG.MENSAGEM_AVISO_10);
                    }
                }
            }

            if (E_RPS)
            {
                // The RPS block is framed by rules and centred, and each empty message is skipped.
                if (!string.IsNullOrEmpty(App.MSG.MSG_RPS1) || !string.IsNullOrEmpty(App.MSG.MSG_RPS2) || !string.IsNullOrEmpty(App.MSG.MSG_RPS3) || !string.IsNullOrEmpty(App.MSG.MSG_RPS4) || !string.IsNullOrEmpty(App.MSG.MSG_RPS5))
                {
                    Linha();
                    AlignCenter();
                    if (!string.IsNullOrEmpty(App.MSG.MSG_RPS1))
                    {
                        Append(App.MSG.MSG_RPS1);
                    }
                    if (!string.IsNullOrEmpty(App.MSG.MSG_RPS2))
                    {
                        Append(App.MSG.MSG_RPS2);
                    }
                    if (!string.IsNullOrEmpty(App.MSG.MSG_RPS3))
                    {
                        Append(App.MSG.MSG_RPS3);
                    }
                    if (!string.IsNullOrEmpty(App.MSG.MSG_RPS4))
                    {
                        Append(App.MSG.MSG_RPS4);
                    }
                    if (!string.IsNullOrEmpty(App.MSG.MSG_RPS5))
                    {
                        Append(App.MSG.MSG_RPS5);
                    }
                    Linha();
                }
            }

            // Left alignment is set for the operator and footer lines and stays set for anything
            // appended afterwards.
            AlignLeft();

            //IMPRIME O RODAPE
            if (!string.IsNullOrEmpty(App.MSG.MENSAGEM_RODAPE))
            {
                if(BOBINA58)
                {
                    Linha();
                    // Spaces become dashes after padding, so spaces inside the operator name turn
                    // into dashes too. For example, operator 3 named "CAIXA UM" at shop 1 with Z
                    // 12 gives "-Oper:3--CAIXA-UM--Lj:1--Z:12" followed by dashes up to the width.
                    Append(("-Oper:" + App.COD_OPERADOR.ToString() + "--" + App.NOME_OPERADOR + "--Lj:" + App.LOJA_SELECIONADA.ToString() + "--Z:" + App.SEQUENCIAL_RZ.ToString()).PadRight(App.NCOLUNAS58).Replace(" ","-"));
                    // The message is padded with dashes to the width minus 20 and then gets a
                    // fixed 20-character trailer. A short message therefore makes the line exactly
                    // the full width, and a longer one makes it wider.
                    Append(("--" + App.MSG.MENSAGEM_RODAPE.Trim()).PadRight(App.NCOLUNAS58 - 20, '-') + "---www.pos.example--");
                }
                else
                {
                    Linha();
                    Append(("-Oper:" + App.COD_OPERADOR.ToString() + "--" + App.NOME_OPERADOR + "--Lj:" + App.LOJA_SELECIONADA.ToString() + "--Z:" + App.SEQUENCIAL_RZ.ToString()).PadRight(App.NCOLUNAS80).Replace(" ","-"));
                    Append(("--" + App.MSG.MENSAGEM_RODAPE.Trim()).PadRight(App.NCOLUNAS80 - 20, '-') + "---www.pos.example--");
                }
            }
            else
            {
                if (BOBINA58)
                {
                    Linha();
                    Append(("-Oper:" + App.COD_OPERADOR.ToString() + "--" + App.NOME_OPERADOR + "--Lj:" + App.LOJA_SELECIONADA.ToString() + "--Z:" + App.SEQUENCIAL_RZ.ToString()).PadRight(App.NCOLUNAS58).Replace(" ", "-"));
                    // Without a footer message the left part is all dashes, and the same
                    // 20-character trailer ends the line.
                    Append("".PadLeft(App.NCOLUNAS58 - 20, '-') + "---www.pos.example--");
                }
                else
                {
                    Linha();
                    Append(("-Oper:" + App.COD_OPERADOR.ToString() + "--" + App.NOME_OPERADOR + "--Lj:" + App.LOJA_SELECIONADA.ToString() + "--Z:" + App.SEQUENCIAL_RZ.ToString()).PadRight(App.NCOLUNAS80).Replace(" ", "-"));
                    Append("".PadLeft(App.NCOLUNAS80 - 20, '-') + "---www.pos.example--");
                }
            }

            // A zero or negative LINHAS_RODAPE adds no feed before the cut.
            if (LINHAS_RODAPE > 0)
            {
                NewLines(LINHAS_RODAPE);
            }
            // The cut is the last command of the footer; every caller sends the buffer right after
            // this method returns.
            PartialPaperCut();

            return true;
        }

        /// <summary>
        /// Appends the report banner: current date and time plus the number returned by
        /// Pega_Sequencial.Pega_SEQUENCIAL_RELATORIOS(true), bold and centred, followed by a rule.
        /// It leaves left alignment and normal width set for the caller's next lines. Each call
        /// awaits that sequence method once.
        /// </summary>
        public async Task<bool> Cabecalho_Relatorio()
        {          
            AlignCenter();
            int NSEQUENCIAL = await Pega_Sequencial.Pega_SEQUENCIAL_RELATORIOS(true);
            BoldMode(DateTime.Now.ToShortDateString() + "--" + DateTime.Now.ToShortTimeString() + "--Rel: " + NSEQUENCIAL.ToString());
            Linha();
            AlignLeft();
            NormalWidth();

            return true;
        }

        /// <summary>
        /// Prints the opening slip: shop header, report banner, the time, an expanded ABERTURA
        /// title and the opening sequence SEQ, with a footer that carries neither notices nor RPS
        /// messages. Unlike most print methods here, it returns PrintBuffer's result, so a failed
        /// send comes back as false.
        /// </summary>
        public async Task<bool>  Cupom_Abertura(int SEQ)
        {
            bool E_ENTRADA = false;
            bool E_RPS = false;

            if (!Carrega_Impressora())
            {
                return false;
            }
            if (string.IsNullOrEmpty(SelectedDevice))
            {
                return false;
            }

            if ((USA_WIFI == true) && (string.IsNullOrEmpty(IP_WIFI)))
            {
                return false;
            }

            // Starts the slip from an empty buffer; the header and banner below are its first
            // bytes.
            _buffer = null;

            Monta_Cabecalho();

            await Cabecalho_Relatorio();

            AlignCenter();
            BoldMode(DateTime.Now.ToShortDateString() + " - " + DateTime.Now.ToShortTimeString());
            ExpandedMode(PrinterModeState.On);
            Append("ABERTURA");
            NormalWidth();            
            Linha();
            AlignLeft();
            NormalWidth();
            // SEQ is printed as given; this method does not look it up or increment it.
            BoldMode("Sequencial Abertura: " + SEQ.ToString());                 
            // Both flags are false, so the footer only has the operator line, the footer message,
            // the feed and the cut.
            Monta_Rodape(E_ENTRADA, E_RPS);            

            return await PrintBuffer(_buffer);
        }

        /// <summary>
        /// Prints the declaration used when an entry coupon is lost, as its printed text says. The
        /// slip holds the header, report banner, entry sequence and current time, a fixed
        /// declaration wrapped to the roll width, plate, entry time and any event or room. It ends
        /// with blank labelled fields to fill in by hand and a signature line. It returns true
        /// after handing the buffer to PrintBuffer, whatever PrintBuffer reports.
        /// </summary>
        public async Task<bool> Imprime_Termo_Perda_Cupom(aldeVio.Models.TAB_ENTRADA _entrada)
        {
            bool E_ENTRADA = false;
            bool E_RPS = false; 

            if (!Carrega_Impressora())
            {
                return false;
            }
            if (string.IsNullOrEmpty(SelectedDevice))
            {
                return false;
            }

            if ((USA_WIFI == true) && (string.IsNullOrEmpty(IP_WIFI)))
            {
                return false;
            }

            // Clearing the buffer before AlignLeft makes the alignment command the first bytes of
            // this job.
            _buffer = null;

            AlignLeft();
            NormalWidth();
            Monta_Cabecalho();

            await Cabecalho_Relatorio();

            AlignCenter();                                    
            // The entry's own sequence is printed next to the current date and time, not the entry
            // time, which follows further down.
            BoldMode("Seq:" + _entrada.SEQUENCIAL_ENTRADA.ToString()+"-----" + System.DateTime.Now.ToShortDateString()+"-"+ System.DateTime.Now.ToShortTimeString());
            Linha();
            BoldMode("TERMO DE RESPONSABILIDADE");
            Linha();
            AlignLeft();
            
            // The declaration is wrapped by hand, with shorter lines for the 58 roll and longer
            // ones otherwise. Any change to the wording has to be rewrapped in both versions.
            if(BOBINA58)
            { 
                BoldMode("Declaro para os devidos fins,");
                BoldMode("que retirei o veiculo abaixo");
                BoldMode("descrito sem o cupom de entrada,");
                BoldMode("porque o mesmo foi extraviado.");
                BoldMode("Assumo total responsabilidade");
                BoldMode("pelas informacoes abaixo:");
            }
            else
            { 
                BoldMode("Declaro para os devidos fins, que retirei");
                BoldMode("o veiculo abaixo descrito sem o cupom de");
                BoldMode("entrada, porque o mesmo foi extraviado.");
                BoldMode("Assumo total responsabilidade pelas");
                BoldMode("informacoes abaixo:");
            }
            Linha();
            NormalWidth();
            AlignLeft();
            // The plate has its accents removed before encoding so that it prints with plain
            // letters.
            BoldMode("Cliente: " + formatar_string.RemoverAcentuacao(_entrada.PLACA));
            NormalWidth();
            Append("Entrada: " + _entrada.DATA_ENTRADA.ToShortDateString() + " " + _entrada.DATA_ENTRADA.ToShortTimeString());
            // Event and room lines appear only for positive codes; zero or negative codes leave
            // them out.
            if (_entrada.COD_EVENTO>0)
            {
                Append("Evento: " + _entrada.COD_EVENTO.ToString() + " " + _entrada.NOME_EVENTO);
            }
            if (_entrada.COD_SALA>0)
            {
                Append("Sala: " + _entrada.COD_SALA.ToString() + " " + _entrada.NOME_SALA);
            }
            Linha();
            // The NewLine after each label leaves space for the answer to be written by hand.
            BoldMode("RENAVAN: ");
            NewLine();
            BoldMode("Nome: ");
            NewLine();
            BoldMode("CPF: ");
            NewLine();
            BoldMode("RG: ");
            NewLine();
            BoldMode("End: ");
            NewLine();
            BoldMode("Bairro: ");
            NewLine();
            BoldMode("CEP: ");
            NewLine();
            BoldMode("Tel: ");
            NewLine();
            BoldMode("Cel: ");
            NewLines(3);
            BoldMode("Assinatura:");
            AlignLeft();
            NormalWidth();
            // Both flags are false, so this slip carries neither notices nor RPS messages.
            Monta_Rodape(E_ENTRADA, E_RPS);
            await PrintBuffer(_buffer);

            return true;
        }

        /// <summary>
        /// Prints a cancellation slip for an entry: sequence and current time, an expanded CONTA
        /// CANCELADA title, the plate, the entry time, the total, and the time used with the period
        /// count. It returns true after handing the buffer to PrintBuffer.
        /// </summary>
        public async Task<bool> Imprime_Recibo_Carro_Excluido(aldeVio.Models.TAB_ENTRADA _entrada)
        {
            bool E_ENTRADA = false;
            bool E_RPS = false;

            if (!Carrega_Impressora())
            {
                return false;
            }
            if (string.IsNullOrEmpty(SelectedDevice))
            {
                return false;
            }

            if ((USA_WIFI == true) && (string.IsNullOrEmpty(IP_WIFI)))
            {
                return false;
            }

            // Each job builds from an empty buffer, so nothing from an earlier print on this
            // instance leaks into the slip.
            _buffer = null;

            AlignLeft();
            NormalWidth();
            Monta_Cabecalho();

            await Cabecalho_Relatorio();

            AlignCenter();
            // The sequence shown is SEQUENCIAL_ENTRADA from the entry, paired with the current
            // date and time.
            BoldMode("Seq:" + _entrada.SEQUENCIAL_ENTRADA.ToString() + "-----" + System.DateTime.Now.ToShortDateString() + "-" + System.DateTime.Now.ToShortTimeString());
            ExpandedMode(PrinterModeState.On);
            Append("CONTA CANCELADA");
            NormalWidth();
            AlignLeft();
            // Normal width is restored after the expanded title, and the plate prints in bold with
            // accents removed.
            BoldMode("Cliente: " + formatar_string.RemoverAcentuacao(_entrada.PLACA));
            NormalWidth();
            Append("Entrada: " + _entrada.DATA_ENTRADA.ToShortDateString() + " " + _entrada.DATA_ENTRADA.ToShortTimeString());
            // "Total:" is six characters, so padding the amount to NCOLUNAS58 - 6 ends it at the
            // NCOLUNAS58 column. At a width of 32, a five-character amount gets 21 leading spaces.
            Append("Total:" + string.Format("{0:N2}", _entrada.TOTAL_SERVICO).PadLeft(App.NCOLUNAS58-6));
            // TOTAL_TEMPO_UTILIZADO is in minutes, and whole days are counted in the hours, so
            // 90 minutes prints "01:30", and 1500 minutes (1 day 1 hour) prints "25:00".
            TimeSpan tempo = TimeSpan.FromMinutes((double)_entrada.TOTAL_TEMPO_UTILIZADO);
            string horas = $"{(int)tempo.TotalHours:00}:{tempo.Minutes:00}";
            Append("Tempo: " + horas +" Per: "+ _entrada.TOTAL_PERIODO_UTILIZADO.ToString());
            Monta_Rodape(E_ENTRADA, E_RPS);
            await PrintBuffer(_buffer);
            return true;
        }

        /// <summary>
        /// Prints the entry coupon: initialise command, header, entry date, expanded sequence and
        /// CUPOM title, plate, an itemised list of services with their sum, the RPS messages, and a
        /// footer that includes the notice lines. E_RPS stays false because the RPS messages are
        /// already printed in the body, so the footer does not repeat them. When the checks pass
        /// and nothing throws, it returns PrintBuffer's result and clears the buffer afterwards.
        /// </summary>
        public async Task<bool> Imprime_Entrada(TAB_ENTRADA _entrada, List<TAB_ENTRADA_SERVICOS> EntradaServicosList)
        {             
            bool E_ENTRADA = true;
            bool E_RPS = false;

            if (!Carrega_Impressora())
            {
                return false;
            }

            if (string.IsNullOrEmpty(SelectedDevice))
            {
                return false;
            }

            if ((USA_WIFI == true) && (string.IsNullOrEmpty(IP_WIFI)))
            {
                return false;
            }

            try
            {
                _buffer = null;
                // The coupon starts with the bytes from InitializePrint.Initialize(); no other job
                // in this class sends them.
                InitializePrint _commandInit = new Vip.PrinterESCPOS.EscPosCommands.InitializePrint();
                Append(_commandInit.Initialize());
                AlignLeft();
                NormalWidth();
                Monta_Cabecalho();

                AlignCenter();
                // The entry time comes from DATA_ENTRADA, unlike the report slips, which print the
                // current time.
                BoldMode(_entrada.DATA_ENTRADA.ToShortDateString() + " - " + _entrada.DATA_ENTRADA.ToShortTimeString());
                ExpandedMode(PrinterModeState.On);
                // Expanded mode stays on for the bold sequence and is dropped by NormalWidth
                // before the rule.
                BoldMode("Seq: " + _entrada.SEQUENCIAL_ENTRADA.ToString());
                NormalWidth();
                Linha();
                ExpandedMode(PrinterModeState.On);
                BoldMode("CUPOM");
                NormalWidth();   
                AlignLeft();
                // An empty or null plate simply omits the client line.
                if (!string.IsNullOrEmpty(_entrada.PLACA))
                {
                    BoldMode("Cliente: " + formatar_string.RemoverAcentuacao(_entrada.PLACA));
                }
                NormalWidth();

                // Sum of the services listed below; it stays zero when the list is null or empty.
                decimal TT_SERVICOS = 0;

                // A null list skips the whole services block and its total. An empty list prints
                // neither the heading nor the total.
                if (EntradaServicosList!=null)
                {
                    // If a row throws, for example on a null description, the remaining rows are
                    // skipped, but the sum gathered so far is still printed below.
                    try
                    {
                        if (EntradaServicosList.Count>0)
                        {
                            AlignCenter();
                            BoldMode("SERVICOS");
                            NormalWidth();
                            AlignLeft();
                            // The heading and each row are 32 columns wide: quantity padded to 4,
                            // a space, the description cut or padded to 18, a space, and the
                            // amount padded to 8 (4+1+18+1+8 = 32).
                            BoldMode("Qte  Descricao             Valor");
                            foreach (aldeVio.Models.TAB_ENTRADA_SERVICOS _servico in EntradaServicosList)
                            {
                                // The running sum grows before the row is built, so a row that
                                // then throws is still counted in the printed total.
                                TT_SERVICOS += _servico.TOTAL_SERVICO;
                                string desc = "";
                                // Descriptions over 18 characters are cut so that the amount
                                // column stays aligned; a 25-character description loses its last
                                // 7.
                                if (_servico.DESCRICAO_SERVICO.Length > 18)
                                {
                                    desc = _servico.DESCRICAO_SERVICO.Substring(0, 18);
                                }
                                else
                                {
                                    desc = _servico.DESCRICAO_SERVICO;
                                }
                                Append(_servico.QTE_SERVICO.ToString().PadRight(4) + " " + desc.PadRight(18) + " " + string.Format("{0:N2}", _servico.TOTAL_SERVICO).PadLeft(8));
                            }
                        }
                    }
                    catch
                    {

                    }

                    // The sum prints only when positive, under a rule and right-aligned to 32 so
                    // that it lines up with the amount column.
                    if (TT_SERVICOS > 0)
                    {
                        BoldMode("                       ---------");
                        BoldMode(string.Format("{0:N2}", TT_SERVICOS).PadLeft(32));
                    }
                }
                
                NormalWidth();

                //impressao das mensagens do rps
                if (!string.IsNullOrEmpty(App.MSG.MSG_RPS1) || !string.IsNullOrEmpty(App.MSG.MSG_RPS2) || !string.IsNullOrEmpty(App.MSG.MSG_RPS3) || !string.IsNullOrEmpty(App.MSG.MSG_RPS4) || !string.IsNullOrEmpty(App.MSG.MSG_RPS5))
                {
                    // The RPS messages print here in the body, centred after a rule, when at least
                    // one of the five is set.
                    Linha();
                    AlignCenter();
                    if (!string.IsNullOrEmpty(App.MSG.MSG_RPS1))
                    {
                        Append(App.MSG.MSG_RPS1);
                    }
                    if (!string.IsNullOrEmpty(App.MSG.MSG_RPS2))
                    {
                        Append(App.MSG.MSG_RPS2);
                    }
                    if (!string.IsNullOrEmpty(App.MSG.MSG_RPS3))
                    {
                        Append(App.MSG.MSG_RPS3);
                    }
                    if (!string.IsNullOrEmpty(App.MSG.MSG_RPS4))
                    {
                        Append(App.MSG.MSG_RPS4);
                    }
                    if (!string.IsNullOrEmpty(App.MSG.MSG_RPS5))
                    {
                        Append(App.MSG.MSG_RPS5);
                    }
                }
                // E_ENTRADA true adds the notice lines to this coupon's footer; no other method in
                // this class passes true.
                Monta_Rodape(E_ENTRADA, E_RPS);
                
                
                bool _status = await PrintBuffer(_buffer);                
                // The buffer is dropped after sending; the next job would also reset it before
                // building.
                _buffer = null;
                return _status;
            }
            catch
            {
                return true;
            }
        }

        /// <summary>
        /// Prints a payment receipt from one TAB_CAIXA record. It holds the header, report banner,
        /// the record's sequence, a title (TIPO_RECIBO, or RECIBO when it is empty), and one
        /// right-aligned line per amount present. A subtotal follows when more than one payment
        /// form, a discount or a surcharge is present, then courtesy and change, and an optional
        /// services list. It returns true after handing the buffer to PrintBuffer.
        /// </summary>
        public async Task<bool> Imprime_Recibo_Caixa(string TIPO_RECIBO, aldeVio.Models.TAB_CAIXA _caixa , aldeVio.Models.TAB_CONVENIO _conv, List<aldeVio.Models.TAB_CONVENIO_DEBITOS> _convDebitos, List<aldeVio.Models.TAB_ENTRADA_SERVICOS> _servicos)
        {
            bool E_ENTRADA = false;
            bool E_RPS = false;

            if (!Carrega_Impressora())
            {
                return false;
            }
            if (string.IsNullOrEmpty(SelectedDevice))
            {
                return false;
            }

            if ((USA_WIFI == true) && (string.IsNullOrEmpty(IP_WIFI)))
            {
                return false;
            }


            // Starts a new receipt from an empty buffer, then sets left alignment and normal width
            // before the header.
            _buffer = null;
            AlignLeft();
            NormalWidth();
            Monta_Cabecalho();

            await Cabecalho_Relatorio();

            AlignCenter();
            // The record's SEQUENCIAL goes on the title line together with the title, which is
            // printed expanded.
            BoldMode("Sequencial:" + _caixa.SEQUENCIAL.ToString());
            ExpandedMode(PrinterModeState.On);

            // An empty TIPO_RECIBO falls back to the RECIBO title. A null one throws on Length,
            // and there is no catch in this method.
            if (TIPO_RECIBO.Length==0)
            {
                Append("RECIBO");
            }
            else
            {
                Append(TIPO_RECIBO);
            }
            NormalWidth();
            AlignLeft();

            // Each amount line pads the value so that label plus value fill the width. "Servicos:"
            // is 9 characters, so at 32 columns the amount is padded to 23.
            if (_caixa.SERVICOS > 0)
            {
                if(BOBINA58)
                { 
                    Append("Servicos:" + string.Format("{0:N2}", _caixa.SERVICOS).PadLeft(App.NCOLUNAS58 - 9));
                }
                else
                {
                    Append("Servicos:" + string.Format("{0:N2}", _caixa.SERVICOS).PadLeft(App.NCOLUNAS80 - 9));
                }
            }

            // Payment forms use != 0, so negative amounts still print. Services, agreement,
            // discount, surcharge, courtesy and change need a positive value.
            if (_caixa.DINHEIRO != 0)
            {
                if(BOBINA58)
                { 
                    Append("Dinheiro" + string.Format("{0:N2}", _caixa.DINHEIRO).PadLeft(App.NCOLUNAS58 - 8));
                }
                else
                {
                    Append("Dinheiro" + string.Format("{0:N2}", _caixa.DINHEIRO).PadLeft(App.NCOLUNAS80 - 8));
                }
            }

            if (_caixa.CHEQUE != 0)
            {
                if(BOBINA58)
                { 
                    // The CHEQUE field prints under the label Pix, here and in the cash report.
                    Append("Pix" + string.Format("{0:N2}", _caixa.CHEQUE).PadLeft(App.NCOLUNAS58 - 3));
                }
                else
                {
                    Append("Pix" + string.Format("{0:N2}", _caixa.CHEQUE).PadLeft(App.NCOLUNAS80 - 3));
                }
            }

            if (_caixa.CARTAO != 0)
            {
                if(BOBINA58)
                { 
                    // Card and agreement lines use the name from the record as the label and pad
                    // the amount to the remaining width; a 12-character name at 32 columns pads
                    // the amount to 20. A name longer than the width gives PadLeft a negative
                    // width, which throws ArgumentOutOfRangeException out of the method.
                    Append(_caixa.NOME_CARTAO + string.Format("{0:N2}", _caixa.CARTAO).PadLeft(App.NCOLUNAS58 - _caixa.NOME_CARTAO.Length));
                }
                else
                {
                    Append(_caixa.NOME_CARTAO + string.Format("{0:N2}", _caixa.CARTAO).PadLeft(App.NCOLUNAS80 - _caixa.NOME_CARTAO.Length));
                }
            }

            if (_caixa.CONVENIO > 0)
            {
                if (BOBINA58)
                {
                    Append(_caixa.NOME_CONVENIO + string.Format("{0:N2}", _caixa.CONVENIO).PadLeft(App.NCOLUNAS58 - _caixa.NOME_CONVENIO.Length));
                }
                else
                {
                    Append(_caixa.NOME_CONVENIO + string.Format("{0:N2}", _caixa.CONVENIO).PadLeft(App.NCOLUNAS80 - _caixa.NOME_CONVENIO.Length));
                }
            }

            if (_caixa.DESCONTO>0)
            {
                if(BOBINA58)
                { 
                    Append("Desconto:"+string.Format("{0:N2}", _caixa.DESCONTO).PadLeft(App.NCOLUNAS58 - 9));
                }
                else
                {
                    Append("Desconto:" + string.Format("{0:N2}", _caixa.DESCONTO).PadLeft(App.NCOLUNAS80 - 9));
                }
            }

            if (_caixa.ACRESCIMO > 0)
            {
                if(BOBINA58)
                { 
                    Append("Acrescimo:" + string.Format("{0:N2}", _caixa.ACRESCIMO).PadLeft(App.NCOLUNAS58 - 10));
                }
                else
                {
                    Append("Acrescimo:" + string.Format("{0:N2}", _caixa.ACRESCIMO).PadLeft(App.NCOLUNAS80 - 10));
                }
            }

            // The subtotal appears when at least two of cash, CHEQUE and card are non-zero, or
            // when there is any discount or surcharge. It adds only cash, card and CHEQUE: 10 cash
            // plus 5 card prints 15 under the dash rule, and agreement or services amounts are not
            // included.
            if ((_caixa.DINHEIRO != 0 && _caixa.CHEQUE != 0) || (_caixa.DINHEIRO != 0 && _caixa.CARTAO != 0) || (_caixa.CHEQUE != 0 && _caixa.CARTAO != 0) || _caixa.DESCONTO != 0 || _caixa.ACRESCIMO != 0)
            {
                if(BOBINA58)
                { 
                    Append("------------".PadLeft(App.NCOLUNAS58));
                    NormalWidth();
                    Append(string.Format("{0:N2}", (_caixa.DINHEIRO + _caixa.CARTAO + _caixa.CHEQUE)).PadLeft(App.NCOLUNAS58));
                }
                else
                {
                    Append("------------".PadLeft(App.NCOLUNAS80));
                    NormalWidth();
                    Append(string.Format("{0:N2}", (_caixa.DINHEIRO + _caixa.CARTAO + _caixa.CHEQUE)).PadLeft(App.NCOLUNAS80));
                }
            }

            // Courtesy and change follow the subtotal, each on its own line when positive.
            if (_caixa.CORTESIA > 0)
            {
                if(BOBINA58)
                { 
                    Append("Cortesia: "+string.Format("{0:N2}", _caixa.CORTESIA).PadLeft(App.NCOLUNAS58 - 10));
                }
                else
                {
                    Append("Cortesia: " + string.Format("{0:N2}", _caixa.CORTESIA).PadLeft(App.NCOLUNAS80 - 10));
                }
            }

            if (_caixa.TROCO>0)
            {
                if(BOBINA58)
                { 
                    Append("Troco: "+string.Format("{0:N2}", _caixa.TROCO).PadLeft(App.NCOLUNAS58 - 7));
                }
                else
                {
                    Append("Troco: " + string.Format("{0:N2}", _caixa.TROCO).PadLeft(App.NCOLUNAS80 - 7));
                }
            }

            // Same 32-column service layout as the entry coupon. A null list prints nothing, and
            // an empty one prints no total.
            if(_servicos!=null)
            {
                decimal TT_SERVICOS = 0;
                if (_servicos.Count > 0)
                {
                    AlignCenter();
                    BoldMode("SERVICOS");
                    NormalWidth();
                    BoldMode("Qte  Descricao             Valor");
                    foreach (aldeVio.Models.TAB_ENTRADA_SERVICOS _servico in _servicos)
                    {
                        TT_SERVICOS += _servico.TOTAL_SERVICO;
                        string desc = "";
                        if (_servico.DESCRICAO_SERVICO.Length>18)
                        {
                            desc = _servico.DESCRICAO_SERVICO.Substring(0, 18);
                        }
                        else
                        {
                            desc = _servico.DESCRICAO_SERVICO;
                        }
                        Append(_servico.QTE_SERVICO.ToString().PadRight(4) + " " + desc.PadRight(18) + " " + string.Format("{0:N2}", _servico.TOTAL_SERVICO).PadLeft(8));
                    }
                }

                // The service sum is right-aligned to 32 under a short rule, matching the amount
                // column of the rows.
                if (TT_SERVICOS > 0)
                {
                    BoldMode("                       ---------");
                    BoldMode(string.Format("{0:N2}", TT_SERVICOS).PadLeft(32));
                }
            }

            Monta_Rodape(E_ENTRADA, E_RPS);            
            await PrintBuffer(_buffer);
            return true;
        }

        /// <summary>
        /// Prints the current RPS series and sequence from a TAB_SEQUENCIAL record under a DADOS
        /// NFSe/RPS title, then the plain footer. It returns true after handing the buffer to
        /// PrintBuffer.
        /// </summary>
        public async Task<bool> Imprime_Serie_RPS(aldeVio.Models.TAB_SEQUENCIAL _sequencial)
        {
            bool E_ENTRADA = false;
            bool E_RPS = false;

            // The occurrence is recorded through GravaOcorrencia before the printer checks, so it
            // is written even when the method then returns false.
            await GravaOcorrencia.Grava_Ocorrencia(26, 0);

            if (!Carrega_Impressora())
            {
                return false;
            }
            if (string.IsNullOrEmpty(SelectedDevice))
            {
                return false;
            }

            if ((USA_WIFI == true) && (string.IsNullOrEmpty(IP_WIFI)))
            {

                return false;
            }          

            _buffer = null;
            AlignLeft();
            NormalWidth();            
            await Cabecalho_Relatorio();

            Monta_Cabecalho();

            await Cabecalho_Relatorio();

            AlignCenter();
            BoldMode(System.DateTime.Now.ToShortDateString() + "-" + System.DateTime.Now.ToShortTimeString());
            ExpandedMode(PrinterModeState.On);                  
            Append("DADOS NFSe/RPS");
            NewLines(1);
            NormalWidth();
            AlignLeft();            
            // The labels are padded so that the colons line up: "         Serie: " and "Sequencial
            // RPS: " are both 16 characters.
            BoldMode("         Serie: " + _sequencial.SERIE_RPS);
            BoldMode("Sequencial RPS: " + _sequencial.SEQUENCIAL_RPS.ToString()); 
            Monta_Rodape(E_ENTRADA,E_RPS);
            await PrintBuffer(_buffer);
            return true;
        }

        /// <summary>
        /// Prints an RPS receipt from loose values: header, time, title, series and sequence, the
        /// customer's CPF or CNPJ and name, the plate, the amount and the RPS messages. Unlike most
        /// print methods here, it prints no report banner, so Pega_SEQUENCIAL_RELATORIOS is not
        /// called for it.
        /// </summary>
        public async Task<bool> ImprimeReciboRPS(string CPFCNPJ, string NOME_CLIENTE, decimal VALOR, string SERIERPS, int SEQUENCIALRPS, string PLACA)
        {
            bool E_ENTRADA = false;
            bool E_RPS = false;

            if (!Carrega_Impressora())
            {
                return false;
            }
            if (string.IsNullOrEmpty(SelectedDevice))
            {
                return false;
            }

            if ((USA_WIFI == true) && (string.IsNullOrEmpty(IP_WIFI)))
            {

                return false;
            }

 
            _buffer = null;           
            AlignLeft();
            NormalWidth();
            Monta_Cabecalho();
            AlignCenter();
            BoldMode(DateTime.Now.ToShortDateString() + " - " + DateTime.Now.ToShortTimeString());
            Linha();
            // The NFSe/R.P.S. title is switched off explicitly with ExpandedMode Off and then a
            // rule, before the normal-width details.
            ExpandedMode(PrinterModeState.On);
            BoldMode("NFSe/R.P.S.");
            ExpandedMode(PrinterModeState.Off);
            Linha();
            NormalWidth();
            AlignLeft();
            BoldMode("         Serie: " + SERIERPS);
            BoldMode("Sequencial RPS: "+ SEQUENCIALRPS.ToString());            
            Linha();
            // The document kind is chosen by length: 11 characters get the CPF mask
            // "###.###.###-##" and 14 get the CNPJ mask. Any other length prints no document line
            // but still prints the name. An empty value prints a fixed "CNPJ: nao informado" and
            // no name.
            if (!string.IsNullOrEmpty(CPFCNPJ))
            {
                if (CPFCNPJ.Length == 11)
                {
                    BoldMode("  CPF: " + formatar_string.Formatar(CPFCNPJ, "###.###.###-##"));
                }
                else if (CPFCNPJ.Length == 14)
                {
                    BoldMode(" CNPJ: "+formatar_string.Formatar(CPFCNPJ, "##.###.###/####-##"));
                }
                BoldMode(" Nome: " + NOME_CLIENTE);
            }
            else
            {
                BoldMode(" CNPJ: nao informado");
            }
            // Only a plate of exactly 7 characters is printed; a null PLACA throws here.
            if (PLACA.Length == 7)
            {
                BoldMode(" PLACA: " + PLACA);
            }
            BoldMode("Valor: " + string.Format("{0:N2}", VALOR));

            //impressao das mensagens do rps
            if (!string.IsNullOrEmpty(App.MSG.MSG_RPS1) || !string.IsNullOrEmpty(App.MSG.MSG_RPS2) || !string.IsNullOrEmpty(App.MSG.MSG_RPS3) || !string.IsNullOrEmpty(App.MSG.MSG_RPS4) || !string.IsNullOrEmpty(App.MSG.MSG_RPS5))
            {
                // Same RPS message block as the entry coupon, framed by rules. E_RPS stays false
                // so that the footer does not add it again.
                Linha();
                AlignCenter();
                if (!string.IsNullOrEmpty(App.MSG.MSG_RPS1))
                {
                    Append(App.MSG.MSG_RPS1);
                }
                if (!string.IsNullOrEmpty(App.MSG.MSG_RPS2))
                {
                    Append(App.MSG.MSG_RPS2);
                }
                if (!string.IsNullOrEmpty(App.MSG.MSG_RPS3))
                {
                    Append(App.MSG.MSG_RPS3);
                }
                if (!string.IsNullOrEmpty(App.MSG.MSG_RPS4))
                {
                    Append(App.MSG.MSG_RPS4);
                }
                if (!string.IsNullOrEmpty(App.MSG.MSG_RPS5))
                {
                    Append(App.MSG.MSG_RPS5);
                }
                Linha();
            }

            Monta_Rodape(E_ENTRADA, E_RPS);            
            await PrintBuffer(_buffer);
            return true;
        }

        /// <summary>
        /// Lists one agreement's debits: header, report banner, title, the agreement's name and CPF
        /// or CNPJ, then one row per debit with date, sequence, plate and amount, and their sum. It
        /// returns true after handing the buffer to PrintBuffer.
        /// </summary>
        public async Task<bool> Imprime_Debitos_Convenio(List<TAB_CONVENIO_DEBITOS> _debitos, TAB_CONVENIO _convenio)
        {
            // The occurrence is written before the printer checks, so it is recorded even when the
            // print is refused.
            await GravaOcorrencia.Grava_Ocorrencia(26, 0);
            bool E_ENTRADA = false;
            bool E_RPS = false;

            if (!Carrega_Impressora())
            {
                return false;
            }
            if (string.IsNullOrEmpty(SelectedDevice))
            {
                return false;
            }

            if ((USA_WIFI == true) && (string.IsNullOrEmpty(IP_WIFI)))
            {
                return false;
            }

            _buffer = null;
            AlignLeft();
            NormalWidth();
            Monta_Cabecalho();            

            await Cabecalho_Relatorio();           

            AlignCenter();
            BoldMode(System.DateTime.Now.ToShortDateString() + "-" + System.DateTime.Now.ToShortTimeString());
            ExpandedMode(PrinterModeState.On);
            Append("DEBITOS");
            NewLines(1);
            NormalWidth();
            AlignLeft();
            BoldMode("Convenio: "+_convenio.NOME);
            // Exactly 11 characters selects the CPF mask; every other length, 14 included, gets
            // the CNPJ mask. A null CPF_CNPJ throws, and there is no catch in this method.
            if(_convenio.CPF_CNPJ.Length == 11)
            {
                BoldMode("CPF:"+formatar_string.Formatar( _convenio.CPF_CNPJ, "###.###.###-##"));
            }
            else
            {
                BoldMode("CNPJ:"+formatar_string.Formatar(_convenio.CPF_CNPJ, "##.###.###/####-##"));
            }
            AlignCenter();
            BoldMode("DEBITOS");
            NormalWidth();
            AlignLeft();
            // Each row is the date as dd/MM/yy (8 characters), the sequence padded to 5, the plate
            // without accents, and the amount padded to 9, separated by spaces. The plate is
            // neither padded nor cut, so its length moves the amount.
            BoldMode("Data     Seq   Nome        Valor");
            decimal TOTAL_DEBITOS = 0;
            foreach (aldeVio.Models.TAB_CONVENIO_DEBITOS _debitocli in _debitos)
            {
                TOTAL_DEBITOS += _debitocli.VALOR_DEBITO;
                // The running sum grows before each row is appended, and is printed under a rule
                // after the last row.
                Append(string.Format("{0:dd/MM/yy}",_debitocli.DATA_HORA) +" "+_debitocli.SEQUENCIAL.ToString().PadRight(5) + " " + formatar_string.RemoverAcentuacao(_debitocli.PLACA) + " " + string.Format("{0:N2}", _debitocli.VALOR_DEBITO).PadLeft(9));
            }                     
            Append("--------".PadLeft(App.NCOLUNAS58));
            Append(string.Format("{0:N2}", TOTAL_DEBITOS).PadLeft(App.NCOLUNAS58));                     

            Monta_Rodape(E_ENTRADA, E_RPS);
            await PrintBuffer(_buffer);
            return true;
        }
        
        #region relatorios
        /// <summary>
        /// Prints the cash movement report from TAB_CAIXA rows, grouped by day, followed by overall
        /// totalizers and an optional RPS or NFSe summary. A new Data heading and fresh per-day
        /// counters start whenever a row's date differs from the previous row's, so the rows are
        /// expected in date order. For each row it prints a once-per-day heading for its operation
        /// type with a count, its payment-form amounts, a row total when it has more than one, and
        /// informational lines. An exception in the body is caught; the partial buffer still gets
        /// the footer and is sent, and the method returns true.
        /// </summary>
        public async Task<bool> Imprime_Relatorio_Caixa(PEDE_REL_CAIXA REL, List<TAB_CAIXA> ListaCaixa, List<TAB_RPS> ListaRPS)
        {
            await GravaOcorrencia.Grava_Ocorrencia(26, 0);
            bool E_ENTRADA = false;
            bool E_RPS = false;

            if (!Carrega_Impressora())
            {
                return false;
            }
            if (string.IsNullOrEmpty(SelectedDevice))
            {
                return false;
            }

            if ((USA_WIFI == true) && (string.IsNullOrEmpty(IP_WIFI)))
            {
                return false;
            }

            _buffer = null;
            Monta_Cabecalho();
            await Cabecalho_Relatorio();

            // Per-day counts per operation type. Each adds up the QTE_TIPO_OPERACAO of the rows
            // seen so far that day and is reset at every day change.
            int QTE_RECEBIMENTO_CONVENIO = 0;
            int QTE_RECEBIMENTO_DEBITO_CONVENIO = 0;
            int QTE_RECEBIMENTO_SANGRIA = 0;
            int QTE_RECEBIMENTO_FUNDO_CAIXA = 0;
            int QTE_RECEBIMENTO_SERVICO = 0;
            int QTE_RECEBIMENTO_CORTESIA = 0;
            int QTE_CARRO_EXCLUIDO = 0;
            // Seed for the previous-day comparison. The first row opens a new day unless its date
            // is also 2000-01-01.
            DateTime DATA_DIA = System.Convert.ToDateTime("2000/01/01");
            // The report title prints once; the Data heading prints once per day.
            int impresso_data = 0;
            int impresso_cabecalho = 0;

            // Counts the payment and info lines printed for the current row; a Total line is added
            // only when the count exceeds 1.
            int teve_mais_de_um_forma = 0;
           
            // Per-day flags, so that each operation-type heading prints at most once per day.
            int JA_RECEBIMENTO_CONVENIO = 0;
            int JA_RECEBIMENTO_DEBITO_CONVENIO = 0;
            int JA_RECEBIMENTO_SANGRIA = 0;
            int JA_RECEBIMENTO_FUNDO_CAIXA = 0;
            int JA_RECEBIMENTO_SERVICO = 0;
            int JA_RECEBIMENTO_CORTESIA = 0;
            int JA_CARRO_EXCLUIDO = 0;

            try
            {
                int _TIPO_OPERACAO = 0;
                decimal valor = 0;
                decimal valor_chq = 0;
                decimal valor_crt = 0;
                decimal valor_troco = 0;
                decimal valor_acres = 0;
                decimal valor_desc = 0;
                decimal valor_cortesia = 0;
                decimal valor_convenio = 0;
                DateTime _DATA_MOV = System.Convert.ToDateTime("01/01/01");

                decimal TT_ACRESCIMOS = 0;
                decimal TT_DESCONTOS = 0;
                decimal TT_CONVENIO = 0;
                decimal TT_CORTESIA = 0;
                decimal TT_CRT = 0;
                decimal TT_CHQ = 0;
                decimal TT_DIN = 0;
                decimal TT_SERVICO = 0;
                decimal TT_ESTADIA = 0;


                _DATA_MOV = System.Convert.ToDateTime("01/01/01");

                await Task.Delay(80);
                foreach (aldeVio.Models.TAB_CAIXA item in ListaCaixa)
                {
                    _TIPO_OPERACAO = item.TIPO_OPERACAO;
                    _DATA_MOV = item.DATA_MOVIMENTO;

                    // On a day change all per-day flags and counts are reset. The date heading
                    // itself prints further down, once the report title is out.
                    if (_DATA_MOV.Date != DATA_DIA.Date)
                    {
                        impresso_data = 0;

                        JA_RECEBIMENTO_CONVENIO = 0;
                        JA_RECEBIMENTO_DEBITO_CONVENIO = 0;
                        JA_RECEBIMENTO_SANGRIA = 0;
                        JA_RECEBIMENTO_FUNDO_CAIXA = 0;
                        JA_RECEBIMENTO_SERVICO = 0;
                        JA_CARRO_EXCLUIDO = 0;
                        JA_RECEBIMENTO_CORTESIA = 0;

                        QTE_RECEBIMENTO_CONVENIO = 0;
                        QTE_RECEBIMENTO_DEBITO_CONVENIO = 0;
                        QTE_RECEBIMENTO_CORTESIA = 0;
                        QTE_RECEBIMENTO_SANGRIA = 0;
                        QTE_RECEBIMENTO_FUNDO_CAIXA = 0;
                        QTE_RECEBIMENTO_SERVICO = 0;
                        QTE_CARRO_EXCLUIDO = 0;
                        DATA_DIA = _DATA_MOV;
                    }
                    else
                    {
                        DATA_DIA = _DATA_MOV;
                    }


                    // Each amount is kept for this row's lines and also added to the report-wide
                    // totals used by the Totalizadores section.
                    valor = item.DINHEIRO;
                    TT_DIN += valor;
                    valor_chq = item.CHEQUE;
                    TT_CHQ += valor_chq;
                    valor_crt = item.CARTAO;
                    TT_CRT += valor_crt;
                    valor_troco = item.TROCO;
                    valor_acres = item.ACRESCIMO;
                    TT_ACRESCIMOS += valor_acres;
                    valor_desc = item.DESCONTO;
                    TT_DESCONTOS += valor_desc;
                    valor_cortesia = item.CORTESIA;
                    TT_CORTESIA += valor_cortesia;
                    valor_convenio = item.CONVENIO;
                    TT_CONVENIO += valor_convenio;
                    int QTE_TIPO_OPER = item.QTE_TIPO_OPERACAO;
                    TT_ESTADIA += item.ESTADIA;
                    TT_SERVICO += item.SERVICOS;

                    // This first switch only accumulates counts, before the headings print. The
                    // count in a heading is therefore the quantity gathered up to the row that
                    // prints it. For example, two type 8 rows with quantities 3 and 2 on one day
                    // print "Convenio: 3", because the heading prints on the first row and its
                    // flag blocks the second.
                    switch (_TIPO_OPERACAO)
                    {
                        case 9:
                            QTE_CARRO_EXCLUIDO += QTE_TIPO_OPER;
                            break;

                        case 8:
                            QTE_RECEBIMENTO_CONVENIO += QTE_TIPO_OPER;
                            break;

                        case 30:
                            QTE_RECEBIMENTO_DEBITO_CONVENIO += QTE_TIPO_OPER;
                            break;

                        case 31:
                            QTE_RECEBIMENTO_SANGRIA += QTE_TIPO_OPER;
                            break;

                        case 32:
                            QTE_RECEBIMENTO_FUNDO_CAIXA += QTE_TIPO_OPER;
                            break;

                        case 3:
                            QTE_RECEBIMENTO_SERVICO += QTE_TIPO_OPER;
                            break;

                        case 6:
                            QTE_RECEBIMENTO_CORTESIA += QTE_TIPO_OPER;
                            break;

                        case 4:
                            break;

                        case 5:
                            break;

                        case 7:
                            break;

                        default:
                            break;
                    }


                    // The title block prints on the first row only, so an empty list produces no
                    // title at all, just the banner, footer and any RPS summary.
                    if (impresso_cabecalho==0)
                    { 
                        impresso_cabecalho = 1;
                        // The FECHAMENTO title appears only for a single-day report (DIA_PER 0)
                        // with EXECUTAR_FECHAMENTO equal to 1. A period report prints its date
                        // range instead.
                        if(REL.DIA_PER == 0 && REL.EXECUTAR_FECHAMENTO == 1)
                        {
                            AlignCenter();
                            ExpandedMode(PrinterModeState.On);
                            BoldMode("FECHAMENTO");
                            NormalWidth();
                        }
                        AlignCenter();                        
                        BoldMode("MOVIMENTO DO CAIXA");
                        if (REL.DIA_PER == 0)
                        { 
                            BoldMode("POSICAO DO DIA");
                        }
                        else
                        { 
                            BoldMode("POSICAO DO PERIODO");
                            AlignLeft();
                            BoldMode("Entre: " + REL.DATA_INICIO.ToShortDateString() + " e " + REL.DATA_FINAL.ToShortDateString());
                        }
                    }
                    
                    // The Data heading is printed once per day, just before the first row of that
                    // day.
                    if (impresso_data == 0)
                    {
                        Linha();
                        impresso_data = 1;
                        AlignLeft();
                        BoldMode("Data: " + _DATA_MOV.ToShortDateString());
                    }
                    AlignLeft();

                    // Headings exist only for types 8, 3, 6, 9, 30, 31 and 32, and only those
                    // types reset teve_mais_de_um_forma. Types 4, 5, 7 and any others print just
                    // their amounts and keep the count from the previous row.
                    switch (_TIPO_OPERACAO)
                    {
                        case 8:
                            if (JA_RECEBIMENTO_CONVENIO == 0)
                            {
                                JA_RECEBIMENTO_CONVENIO = 1;
                                Linha();
                                BoldMode("Convenio: " + QTE_RECEBIMENTO_CONVENIO.ToString());
                            }
                            teve_mais_de_um_forma = 0;
                            break;

                        case 3:
                            if (JA_RECEBIMENTO_SERVICO == 0)
                            {
                                JA_RECEBIMENTO_SERVICO = 1;
                                BoldMode("Servicos: " + QTE_RECEBIMENTO_SERVICO.ToString());
                            }
                            teve_mais_de_um_forma = 0;
                            break;

                        case 6:
                            if (JA_RECEBIMENTO_CORTESIA == 0)
                            {
                                JA_RECEBIMENTO_CORTESIA = 1;
                                Linha();
                                BoldMode("Cortesia: " + QTE_RECEBIMENTO_CORTESIA.ToString());
                            }
                            teve_mais_de_um_forma = 0;
                            break;

                        case 9:
                            if (JA_CARRO_EXCLUIDO == 0)
                            {
                                JA_CARRO_EXCLUIDO = 1;
                                BoldMode("Contas Excluidas: " + QTE_CARRO_EXCLUIDO.ToString());
                            }
                            teve_mais_de_um_forma = 0;
                            break;

                        case 30:
                            if (JA_RECEBIMENTO_DEBITO_CONVENIO == 0)
                            {
                                JA_RECEBIMENTO_DEBITO_CONVENIO = 1;
                                Linha();
                                BoldMode("Debito de Convenio: " + QTE_RECEBIMENTO_DEBITO_CONVENIO.ToString());
                            }
                            teve_mais_de_um_forma = 0;
                            break;

                        case 31:
                            if (JA_RECEBIMENTO_SANGRIA == 0)
                            {
                                JA_RECEBIMENTO_SANGRIA = 1;
                                Linha();
                                BoldMode("Sangria de Caixa: " + QTE_RECEBIMENTO_SANGRIA.ToString());
                            }
                            teve_mais_de_um_forma = 0;
                            break;

                        case 32:
                            if (JA_RECEBIMENTO_FUNDO_CAIXA == 0)
                            {
                                JA_RECEBIMENTO_FUNDO_CAIXA = 1;
                                Linha();
                                BoldMode("Fundo de Caixa: " + QTE_RECEBIMENTO_FUNDO_CAIXA.ToString());
                            }
                            teve_mais_de_um_forma = 0;
                            break;

                        case 4:
                            break;

                        case 5:
                            break;

                        case 7:
                            break;

                        default:
                            break;
                    }

                    // Cash, CHEQUE (labelled Pix) and card each print when non-zero, and each one
                    // adds to the line count.
                    if (valor!=0)
                    {
                        if (BOBINA58)
                        { 
                            Append("Dinheiro" + string.Format("{0:N2}", valor).PadLeft(App.NCOLUNAS58 - 8));
                        }
                        else
                        {
                            Append("Dinheiro" + string.Format("{0:N2}", valor).PadLeft(App.NCOLUNAS80 - 8));
                        }
                        teve_mais_de_um_forma++;
                    }
                    if (valor_chq != 0)
                    {
                        if(BOBINA58)
                        { 
                            Append("Pix" + string.Format("{0:N2}", valor_chq).PadLeft(App.NCOLUNAS58 - 3));
                        }
                        else
                        {
                            Append("Pix" + string.Format("{0:N2}", valor_chq).PadLeft(App.NCOLUNAS80 - 3));
                        }
                        teve_mais_de_um_forma++;
                    }
                    if (valor_crt != 0)
                    {
                        // An empty card name is replaced by "Cartao" on the item itself, so the
                        // caller's list is changed.
                        if (String.IsNullOrEmpty(item.NOME_CARTAO))
                        {
                            item.NOME_CARTAO = "Cartao";
                        }
                        if (BOBINA58)
                        { 
                            Append(item.NOME_CARTAO + string.Format("{0:N2}", valor_crt).PadLeft(App.NCOLUNAS58 - item.NOME_CARTAO.Length));
                        }
                        else
                        {
                            Append(item.NOME_CARTAO + string.Format("{0:N2}", valor_crt).PadLeft(App.NCOLUNAS80 - item.NOME_CARTAO.Length));
                        }
                        teve_mais_de_um_forma++;
                    }
                    // A row total appears only when more than one line was counted. For example,
                    // 20 cash and 10 card give two lines and a Total of 30, while 20 cash alone
                    // prints no total.
                    if ((valor + valor_chq + valor_crt) != 0 && teve_mais_de_um_forma > 1)
                    {
                        if(BOBINA58)
                        { 
                            Append("------------".PadLeft(App.NCOLUNAS58));
                            Append("Total" + string.Format("{0:N2}", (valor + valor_chq + valor_crt)).PadLeft(App.NCOLUNAS58-5));
                        }
                        else
                        {
                            Append("------------".PadLeft(App.NCOLUNAS80));
                            Append("Total" + string.Format("{0:N2}", (valor + valor_chq + valor_crt)).PadLeft(App.NCOLUNAS80 - 5));
                        }
                        teve_mais_de_um_forma++;
                    }
                    // Discount, surcharge and courtesy are printed as information and are not part
                    // of the row total above.
                    if (valor_desc > 0)
                    {
                        if(BOBINA58)
                        { 
                            Append("Descontos (info)" + string.Format("{0:N2}", valor_desc).PadLeft(App.NCOLUNAS58 - 16));
                        }
                        else
                        {
                            Append("Descontos (info)" + string.Format("{0:N2}", valor_desc).PadLeft(App.NCOLUNAS80 - 16));
                        }
                        teve_mais_de_um_forma++;
                    }
                    if (valor_acres > 0)
                    {
                        if(BOBINA58)
                        { 
                            Append("Acrescimos (info)" + string.Format("{0:N2}", valor_acres).PadLeft(App.NCOLUNAS58 - 17));
                        }
                        else
                        {
                            Append("Acrescimos (info)" + string.Format("{0:N2}", valor_acres).PadLeft(App.NCOLUNAS80 - 17));
                        }
                        teve_mais_de_um_forma++;
                    }
                    if (valor_cortesia > 0)
                    {
                        if (BOBINA58)
                        { 
                            Append("Cortesia" + string.Format("{0:N2}", valor_cortesia).PadLeft(App.NCOLUNAS58 - 8));
                        }
                        else
                        {
                            Append("Cortesia" + string.Format("{0:N2}", valor_cortesia).PadLeft(App.NCOLUNAS80 - 8));
                        }
                        teve_mais_de_um_forma++;
                    }
                }

                // Reset before the totalizers, where it counts the payment totals printed in order
                // to decide on Total Geral.
                teve_mais_de_um_forma = 0;
                // The totalizer section is skipped only when all three payment totals are zero and
                // the courtesy, stay, services and agreement totals are not positive; discounts
                // and surcharges alone do not open it.
                if (TT_DIN != 0 || TT_CHQ != 0 || TT_CRT != 0 || TT_CORTESIA > 0 || TT_ESTADIA > 0 || TT_SERVICO > 0 || TT_CONVENIO > 0)
                {
                    Linha();
                    AlignCenter();
                    BoldMode("Totalizadores");
                    NormalWidth();
                    AlignLeft();                   
                    if (TT_DIN != 0)
                    {
                        if(BOBINA58)
                        { 
                            Append("Dinheiro" + string.Format("{0:N2}", TT_DIN).PadLeft(App.NCOLUNAS58 - 8));
                        }
                        else
                        {
                            Append("Dinheiro" + string.Format("{0:N2}", TT_DIN).PadLeft(App.NCOLUNAS80 - 8));
                        }
                        teve_mais_de_um_forma++;
                    }
                    if (TT_CHQ != 0)
                    {
                        if(BOBINA58)
                        { 
                            Append("Pix" + string.Format("{0:N2}", TT_CHQ).PadLeft(App.NCOLUNAS58 - 3));
                        }
                        else
                        {
                            Append("Pix" + string.Format("{0:N2}", TT_CHQ).PadLeft(App.NCOLUNAS80 - 3));
                        }
                        teve_mais_de_um_forma++;
                    }
                    if (TT_CRT != 0)
                    {
                        if (BOBINA58)
                        { 
                            Append("Cartao" + string.Format("{0:N2}", TT_CRT).PadLeft(App.NCOLUNAS58 - 6));
                        }
                        else
                        {
                            Append("Cartao" + string.Format("{0:N2}", TT_CRT).PadLeft(App.NCOLUNAS80 - 6));
                        }
                        teve_mais_de_um_forma++;
                    }
                    // Total Geral is the sum of cash, CHEQUE and card only, printed when at least
                    // two of them are non-zero: 100 cash, 40 Pix and 60 card give 200.
                    if ((TT_DIN + TT_CHQ + TT_CRT) != 0 && teve_mais_de_um_forma > 1)
                    {
                        if (BOBINA58)
                        {
                            Append("------------".PadLeft(App.NCOLUNAS58));
                            BoldMode("Total Geral" + string.Format("{0:N2}", (TT_DIN + TT_CHQ + TT_CRT)).PadLeft(App.NCOLUNAS58-11));
                        }
                        else
                        {
                            Append("------------".PadLeft(App.NCOLUNAS80));
                            BoldMode("Total Geral" + string.Format("{0:N2}", (TT_DIN + TT_CHQ + TT_CRT)).PadLeft(App.NCOLUNAS80 - 11));
                        }
                    }
                    NewLine();
                    AlignCenter();
                    BoldMode("Informacoes");
                    NormalWidth();
                    AlignLeft();
                    // The Informacoes lines show the stay, services, agreement, courtesy, discount
                    // and surcharge totals separately, each only when positive.
                    if (TT_ESTADIA > 0)
                    {
                        if (BOBINA58)
                        { 
                            Append("Total Estadia" + string.Format("{0:N2}", TT_ESTADIA).PadLeft(App.NCOLUNAS58 - 13));
                        }
                        else
                        {
                            Append("Total Estadia" + string.Format("{0:N2}", TT_ESTADIA).PadLeft(App.NCOLUNAS80 - 13));
                        }
                    }
                    if (TT_SERVICO > 0)
                    {
                        if (BOBINA58)
                        { 
                            Append("Total Servicos" + string.Format("{0:N2}", TT_SERVICO).PadLeft(App.NCOLUNAS58 - 14));
                        }
                        else
                        {
                            Append("Total Servicos" + string.Format("{0:N2}", TT_SERVICO).PadLeft(App.NCOLUNAS80 - 14));
                        }
                    }
                    if (TT_CONVENIO > 0)
                    {
                        if (BOBINA58)
                        { 
                            Append("Convenio quitou" + string.Format("{0:N2}", TT_CONVENIO).PadLeft(App.NCOLUNAS58 - 15));
                        }
                        else
                        {
                            Append("Convenio quitou" + string.Format("{0:N2}", TT_CONVENIO).PadLeft(App.NCOLUNAS80 - 15));
                        }
                    }
                    if (TT_CORTESIA > 0)
                    {
                        if (BOBINA58)
                        { 
                            Append("Cortesia" + string.Format("{0:N2}", TT_CORTESIA).PadLeft(App.NCOLUNAS58 - 8));
                        }
                        else
                        {
                            Append("Cortesia" + string.Format("{0:N2}", TT_CORTESIA).PadLeft(App.NCOLUNAS80 - 8));
                        }
                    }
                    if (TT_DESCONTOS > 0)
                    {
                        if (BOBINA58)
                        { 
                            Append("Descontos (info)" + string.Format("{0:N2}", TT_DESCONTOS).PadLeft(App.NCOLUNAS58 - 16));
                        }
                        else
                        {
                            Append("Descontos (info)" + string.Format("{0:N2}", TT_DESCONTOS).PadLeft(App.NCOLUNAS80 - 16));
                        }
                    }
                    if (TT_ACRESCIMOS > 0)
                    {
                        if (BOBINA58)
                        { 
                            Append("Acrescimos (info)" + string.Format("{0:N2}", TT_ACRESCIMOS).PadLeft(App.NCOLUNAS58 - 17));
                        }
                        else
                        {
                            Append("Acrescimos (info)" + string.Format("{0:N2}", TT_ACRESCIMOS).PadLeft(App.NCOLUNAS80 - 17));
                        }
                    }
                }

                // The RPS summary needs a non-null, non-empty list. Its title and column header
                // read NFSe when App.PARAMETROS.GERA_NFSE is 1, and RPS otherwise.
                if (ListaRPS != null)
                {
                    if (ListaRPS.Count > 0)
                    {
                        Linha();
                        impresso_data = 1;
                        AlignCenter();
                        if (App.PARAMETROS.GERA_NFSE==1)
                        {
                            BoldMode("NFSe");
                        }
                        else
                        {
                            BoldMode("RPS");
                        }
                        NormalWidth();
                        AlignLeft();
                        if (App.PARAMETROS.GERA_NFSE == 1)
                        {
                            BoldMode("Data NFSe          Qte     Total");
                        }
                        else
                        { 
                            BoldMode("Data RPS           Qte     Total");
                        }
                        int QTE = 0;
                        decimal TOTAL = 0;
                        foreach (TAB_RPS rps in ListaRPS)
                        {
                            string dat = rps.DATA_RPS.ToShortDateString().PadRight(12);
                            // Each row is the short date padded to 12, NUMERO padded to 10 and the
                            // value padded to 10, 32 columns in all. NUMERO is summed into the Qte
                            // column of the Total line, so two rows with 4 and 6 give 10.
                            Append(dat + (rps.NUMERO).ToString().PadLeft(10) + string.Format("{0:N2}", rps.VALOR).PadLeft(10));
                            TOTAL += rps.VALOR;
                            QTE += rps.NUMERO;
                        }
                        BoldMode("Total".PadRight(12) + (QTE).ToString().PadLeft(10) + string.Format("{0:N2}", TOTAL).PadLeft(10));

                    }
                }
            }
            catch
            {

            }
            Monta_Rodape(E_ENTRADA, E_RPS);            
            await PrintBuffer(_buffer);
            return true;
        }

        /// <summary>
        /// Prints operator movement from REL_OPERADOR rows, grouped by day and operator. Each row's
        /// TOTAL feeds the operator subtotal and the overall listed total. A group closes whenever
        /// the date or the operator name differs from the previous row, so rows are expected sorted
        /// by date and then by operator. Types 3, 6 and 8 print one labelled line with count and
        /// amount the first time each appears in a group; other types add to the totals without a
        /// line.
        /// </summary>
        public async Task<bool> Imprime_Relatorio_Operador(PEDE_REL_CAIXA REL, List<REL_OPERADOR> ListaOperador)
        {
            await GravaOcorrencia.Grava_Ocorrencia(26, 0);
            bool E_ENTRADA = false;
            bool E_RPS = false;

            if (!Carrega_Impressora())
            {
                return false;
            }
            if (string.IsNullOrEmpty(SelectedDevice))
            {
                return false;
            }

            if ((USA_WIFI == true) && (string.IsNullOrEmpty(IP_WIFI)))
            {
                return false;
            }

            _buffer = null;
            Monta_Cabecalho();

            await Cabecalho_Relatorio();

            int QTE_RECEBIMENTO_CONVENIO = 0;
            int QTE_RECEBIMENTO_SERVICO = 0;            
            int QTE_RECEBIMENTO_CORTESIA = 0;
            // Seed for the previous-day comparison, as in the cash report.
            DateTime DATA_DIA = System.Convert.ToDateTime("2000/01/01");
            int impresso_data = 0;
            int impresso_cabecalho = 0;                       
            int JA_RECEBIMENTO_CONVENIO = 0;            
            int JA_RECEBIMENTO_SERVICO = 0;            
            int JA_RECEBIMENTO_CORTESIA = 0;            
            int teve_mais_de_um_forma = 0;
            int mostrei_operador = 0;
            // Previous row's operator name. Because it starts empty, the first row counts as an
            // operator change unless its name is empty too.
            string NOME_OPER = "";

            List<TAB_RELATORIO> _busca_rel_caixa = new List<TAB_RELATORIO>();
         
            try
            {
                int _TIPO_OPERACAO = 0;
                decimal VALOR = 0;
                DateTime _DATA_MOV = System.Convert.ToDateTime("01/01/01");

                decimal TT_CAIXA = 0;                
                decimal TT_OPER = 0;

                _DATA_MOV = System.Convert.ToDateTime("01/01/01");

                await Task.Delay(80);
                foreach (REL_OPERADOR item in ListaOperador)
                {
                    _TIPO_OPERACAO = item.TIPO_OPERACAO;
                    _DATA_MOV = item.DATA_MOVIMENTO;

                    // A date change resets both the date and the operator flags. An operator
                    // change alone resets only the operator flag, so the next row prints an
                    // operator heading without a new Data heading. Either change resets the
                    // per-group flags and counts.
                    if ((_DATA_MOV.Date != DATA_DIA.Date) || (NOME_OPER != item.NOME_OPERADOR))
                    {
                        if (_DATA_MOV.Date != DATA_DIA.Date)
                        {
                            impresso_data = 0;
                            mostrei_operador = 0;
                        }
                        if (NOME_OPER != item.NOME_OPERADOR)
                        {
                            mostrei_operador = 0;
                            NOME_OPER = item.NOME_OPERADOR;
                        }

                        JA_RECEBIMENTO_CONVENIO = 0;                        
                        JA_RECEBIMENTO_SERVICO = 0;                       

                        QTE_RECEBIMENTO_CONVENIO = 0;                        
                        QTE_RECEBIMENTO_SERVICO = 0;
                      
                        JA_RECEBIMENTO_CORTESIA = 0;
                        QTE_RECEBIMENTO_CORTESIA = 0;
                        DATA_DIA = _DATA_MOV;
                    }
                    else
                    {
                        DATA_DIA = _DATA_MOV;
                        NOME_OPER = item.NOME_OPERADOR;
                    }

                    // TOTAL is the only amount this report reads from each row.
                    VALOR = item.TOTAL;
                                      
                    TT_CAIXA += VALOR;
                    int QTE_TIPO_OPER = item.QTE_TIPO_OPERACAO;

                    switch (_TIPO_OPERACAO)
                    {
                        case 3:
                            QTE_RECEBIMENTO_SERVICO += QTE_TIPO_OPER;
                            break;

                        case 6:
                            QTE_RECEBIMENTO_CORTESIA += QTE_TIPO_OPER;
                            break;

                        case 8:
                            QTE_RECEBIMENTO_CONVENIO += QTE_TIPO_OPER;
                            break;
                        default:
                            break;
                    }

                    if (impresso_cabecalho == 0)
                    {
                        impresso_cabecalho = 1;
                        if (REL.DIA_PER == 0 && REL.EXECUTAR_FECHAMENTO == 1)
                        {
                            AlignCenter();
                            ExpandedMode(PrinterModeState.On);
                            BoldMode("FECHAMENTO");
                            NormalWidth();
                        }
                        AlignCenter();
                        BoldMode("MOVIMENTO DO OPERADOR");
                        if (REL.DIA_PER == 0)
                        {
                            BoldMode("POSICAO DO DIA");
                        }
                        else
                        {
                            BoldMode("POSICAO DO PERIODO");
                            AlignLeft();
                            BoldMode("Entre: " + REL.DATA_INICIO.ToShortDateString() + " e " + REL.DATA_FINAL.ToShortDateString());
                        }
                    }
                    // Example with rows (day 1, operator A, type 3, 10), (day 1, A, type 8, 5) and
                    // (day 1, B, type 3, 7). The first prints the Data and operator A headings and
                    // a services line. The second adds a convenio line, bringing A's subtotal to
                    // 15. The third changes only the operator, takes the else branch, and prints
                    // A's Total of 15 and then B's heading. After the loop, B's Total of 7 and a
                    // listed total of 22 follow.
                    if (impresso_data == 0)
                    {
                        // On a date change the previous operator's subtotal prints before the new
                        // Data heading, and only when it is positive.
                        if (mostrei_operador == 0 && TT_OPER > 0)
                        {
                            AlignLeft();
                            if (BOBINA58)
                            { 
                                Append("------------".PadLeft(App.NCOLUNAS58));
                                BoldMode("Total" + string.Format("{0:N2}", TT_OPER).PadLeft(App.NCOLUNAS58 - 5));
                            }
                            else
                            {
                                Append("------------".PadLeft(App.NCOLUNAS80));
                                BoldMode("Total" + string.Format("{0:N2}", TT_OPER).PadLeft(App.NCOLUNAS80 - 5));
                            }
                        }
                        Linha();
                        impresso_data = 1;
                        AlignLeft();
                        BoldMode("Data: " + _DATA_MOV.ToShortDateString());
                        // The subtotal restarts for the operator whose heading follows.
                        TT_OPER = 0;
                        mostrei_operador = 1;
                        Linha();
                        AlignLeft();
                        BoldMode("Operador: " + item.OPERADOR.ToString() + " " + item.NOME_OPERADOR);
                    }
                    else
                    {
                        // Same subtotal-then-heading sequence, for an operator change within the
                        // same day.
                        if (mostrei_operador == 0)
                        {
                            if (TT_OPER > 0)
                            {
                                AlignLeft();
                                if (BOBINA58)
                                { 
                                    Append("------------".PadLeft(App.NCOLUNAS58));
                                    BoldMode("Total" + string.Format("{0:N2}", TT_OPER).PadLeft(App.NCOLUNAS58 - 5));
                                }
                                else
                                {
                                    Append("------------".PadLeft(App.NCOLUNAS80));
                                    BoldMode("Total" + string.Format("{0:N2}", TT_OPER).PadLeft(App.NCOLUNAS80 - 5));
                                }
                            }
                            TT_OPER = 0;
                            mostrei_operador = 1;
                            Linha();
                            AlignLeft();
                            BoldMode("Operador: " + item.OPERADOR.ToString() + " " + item.NOME_OPERADOR);
                        }
                    }
                    switch (_TIPO_OPERACAO)
                    {
                        case 3:
                            if (JA_RECEBIMENTO_SERVICO == 0)
                            {
                                JA_RECEBIMENTO_SERVICO = 1;
                                // The label carries the count, and the amount fills the rest of
                                // the width. "So Servicos: 2" is 14 characters, so at 32 columns
                                // the amount is padded to 18.
                                string ROTULO = "So Servicos: " + QTE_RECEBIMENTO_SERVICO.ToString();
                                if (BOBINA58)
                                {
                                    Append(ROTULO + string.Format("{0:N2}", VALOR).PadLeft(App.NCOLUNAS58 - ROTULO.Length));
                                }
                                else
                                {
                                    Append(ROTULO + string.Format("{0:N2}", VALOR).PadLeft(App.NCOLUNAS80 - ROTULO.Length));
                                }
                                teve_mais_de_um_forma++;
                            }
                            break;

                        case 6:
                            if (JA_RECEBIMENTO_CORTESIA == 0)
                            {
                                JA_RECEBIMENTO_CORTESIA = 1;
                                string ROTULO = "Cortesia: " + QTE_RECEBIMENTO_CORTESIA.ToString();
                                if (BOBINA58)
                                {
                                    Append(ROTULO + string.Format("{0:N2}", VALOR).PadLeft(App.NCOLUNAS58 - ROTULO.Length));
                                }
                                else
                                {
                                    Append(ROTULO + string.Format("{0:N2}", VALOR).PadLeft(App.NCOLUNAS80 - ROTULO.Length));
                                }
                                teve_mais_de_um_forma++;
                            }
                            break;

                        case 8:
                            if (JA_RECEBIMENTO_CONVENIO == 0)
                            {
                                JA_RECEBIMENTO_CONVENIO = 1;
                                string ROTULO = "Em Convenio: " + QTE_RECEBIMENTO_CONVENIO.ToString();
                                if (BOBINA58)
                                {
                                    Append(ROTULO + string.Format("{0:N2}", VALOR).PadLeft(App.NCOLUNAS58 - ROTULO.Length));
                                }
                                else
                                {
                                    Append(ROTULO + string.Format("{0:N2}", VALOR).PadLeft(App.NCOLUNAS80 - ROTULO.Length));
                                }
                                teve_mais_de_um_forma++;
                            }
                            break;
                        default:
                            break;
                    }

                    // The row's value joins the subtotal only after the group checks above, so a
                    // closing subtotal never includes the row that opened the next group.
                    TT_OPER += VALOR;
                }
                // Closes the last group, which no later row does.
                if (TT_OPER > 0)
                {
                    if (TT_OPER > 0)
                    {
                        AlignLeft();
                        if (BOBINA58)
                        { 
                            Append("-----------".PadLeft(App.NCOLUNAS58));
                            BoldMode("Total" + string.Format("{0:N2}", TT_OPER).PadLeft(App.NCOLUNAS58 - 5));
                        }
                        else
                        {
                            Append("-----------".PadLeft(App.NCOLUNAS80));
                            BoldMode("Total" + string.Format("{0:N2}", TT_OPER).PadLeft(App.NCOLUNAS80 - 5));
                        }
                    }
                }
                // TT_CAIXA sums every row across all groups and prints once, after a rule.
                if (TT_CAIXA > 0)
                {
                    Linha();
                    if (BOBINA58)
                    { 
                        BoldMode("Total Listado" + string.Format("{0:N2}", TT_CAIXA).PadLeft(App.NCOLUNAS58-13));
                    }
                    else
                    {
                        BoldMode("Total Listado" + string.Format("{0:N2}", TT_CAIXA).PadLeft(App.NCOLUNAS80 - 13));
                    }
                }
            }
            catch
            {
            }
            Monta_Rodape(E_ENTRADA, E_RPS);            
            await PrintBuffer(_buffer);
            return true;
        }
        
        /// <summary>
        /// Prints services sold, grouped by day, with one row per service, a day total before each
        /// new day and after the last one, and an overall total. A day closes when a row's date
        /// differs from the previous row's, so rows are expected in date order. Exceptions in the
        /// body are caught; the footer is still added and the buffer sent.
        /// </summary>
        public async Task<bool> Imprime_Servico_Vendido(PEDE_REL_CAIXA REL, List<TAB_SERVICOS_VENDIDOS> ListaServicoVendido)
        {
            await GravaOcorrencia.Grava_Ocorrencia(26, 0);
            bool E_ENTRADA = false;
            bool E_RPS = false;

            if (!Carrega_Impressora())
            {
                return false;
            }
            if (string.IsNullOrEmpty(SelectedDevice))
            {
                return false;
            }

            if ((USA_WIFI == true) && (string.IsNullOrEmpty(IP_WIFI)))
            {
                return false;
            }

            _buffer = null;
            Monta_Cabecalho();
            
            await Cabecalho_Relatorio();
                      
            DateTime DATA_DIA = System.Convert.ToDateTime("2000/01/01");
            int impresso_data = 0;
            int impresso_cabecalho = 0;

            try
            {               
                DateTime _DATA_MOV = System.Convert.ToDateTime("01/01/01");
              
                decimal TT_SERVICO = 0;
                decimal TT_SERVICO_DIA = 0;                
                
                await Task.Delay(80);
                foreach (TAB_SERVICOS_VENDIDOS item in ListaServicoVendido)
                {
                    // Normal width is set at the start of every row before any mode for that row
                    // is chosen.
                    NormalWidth();
                    _DATA_MOV = item.DATA_SERVICO;
                    

                    // The previous day's total prints here, before the new Data heading, and only
                    // when it is positive.
                    if (_DATA_MOV.Date != DATA_DIA.Date)
                    {
                        AlignLeft();
                        if (TT_SERVICO_DIA > 0)
                        {
                            if(BOBINA58)
                            { 
                                Append("-----------".PadLeft(App.NCOLUNAS58));
                                BoldMode("Total" + string.Format("{0:N2}", TT_SERVICO_DIA).PadLeft(App.NCOLUNAS58 - 5));
                            }
                            else
                            {
                                Append("-----------".PadLeft(App.NCOLUNAS80));
                                BoldMode("Total" + string.Format("{0:N2}", TT_SERVICO_DIA).PadLeft(App.NCOLUNAS80 - 5));
                            }
                            TT_SERVICO_DIA = 0;
                        }

                        impresso_data = 0;
                        DATA_DIA = _DATA_MOV;
                    }
                    else
                    {
                        DATA_DIA = _DATA_MOV;
                    }

                   
                    // The row counts toward both the day total and the overall total before its
                    // heading is decided.
                    TT_SERVICO += item.TOTAL_SERVICO;
                    TT_SERVICO_DIA += item.TOTAL_SERVICO;
                    if (impresso_cabecalho == 0)
                    {
                        impresso_cabecalho = 1;
                        if (REL.DIA_PER == 0 && REL.EXECUTAR_FECHAMENTO == 1)
                        {
                            AlignCenter();
                            ExpandedMode(PrinterModeState.On);
                            BoldMode("FECHAMENTO");
                            NormalWidth();
                        }
                        AlignCenter();
                        BoldMode("SERVICOS VENDIDOS");
                        if (REL.DIA_PER == 0)
                        {
                            BoldMode("POSICAO DO DIA");
                        }
                        else
                        {
                            BoldMode("POSICAO DO PERIODO");
                            AlignLeft();
                            BoldMode("Entre: " + REL.DATA_INICIO.ToShortDateString() + " e " + REL.DATA_FINAL.ToShortDateString());
                        }
                    }
                    if (impresso_data == 0)
                    {
                        Linha();
                        impresso_data = 1;
                        AlignLeft();
                        BoldMode("Data: " + _DATA_MOV.ToShortDateString());
                        // On the 58 roll, condensed mode is switched on for the 42-column header
                        // and again before every row.
                        if (BOBINA58)
                        { 
                            CondensedMode(PrinterModeState.On);
                        }
                        BoldMode("Codigo Descricao             Qte     Total");
                    }                    
                    if(BOBINA58)
                    { 
                        CondensedMode(PrinterModeState.On);
                    }
                    // Descriptions over 20 characters are cut on the caller's item itself. A row
                    // is the code padded to 6, the description to 20, the quantity without
                    // decimals to 3 and the total to 10, 42 columns with the separators.
                    if (item.DESCRICAO_SERVICO.Length > 20)
                    {
                        item.DESCRICAO_SERVICO = item.DESCRICAO_SERVICO.Substring(0, 20);
                    }
                    Append(item.CODIGO_SERVICO.ToString().PadRight(6) + " " + item.DESCRICAO_SERVICO.PadRight(20) + " " + string.Format("{0:N0}",item.QTE_SERVICO).PadLeft(3) + " " + string.Format("{0:N2}", item.TOTAL_SERVICO).PadLeft(10));
                }

                
                NormalWidth();
                // Closes the last day's total, which no date change triggers.
                if (TT_SERVICO_DIA > 0)
                {
                    if (BOBINA58)
                    { 
                        Append("-----------".PadLeft(App.NCOLUNAS58));
                        BoldMode("Total" + string.Format("{0:N2}", TT_SERVICO_DIA).PadLeft(App.NCOLUNAS58 - 5));
                    }
                    else
                    {
                        Append("-----------".PadLeft(App.NCOLUNAS80));
                        BoldMode("Total" + string.Format("{0:N2}", TT_SERVICO_DIA).PadLeft(App.NCOLUNAS80 - 5));
                    }
                }

               Linha();
                // The overall total prints after a rule, and only when positive.
                if (TT_SERVICO > 0)
                {
                    if (BOBINA58)
                    { 
                        BoldMode("Total Servicos" + string.Format("{0:N2}", TT_SERVICO).PadLeft(App.NCOLUNAS58 - 14));
                    }
                    else
                    {
                        BoldMode("Total Servicos" + string.Format("{0:N2}", TT_SERVICO).PadLeft(App.NCOLUNAS80 - 14));
                    }
                }
            }
            catch
            {

            }
           
            Monta_Rodape(E_ENTRADA, E_RPS);
            await PrintBuffer(_buffer);
            return true;
        }

        /// <summary>
        /// Lists RPS or NFSe documents by day, with day and overall totals; the title depends on
        /// App.PARAMETROS.GERA_NFSE. A day closes when the date differs from the previous row's, so
        /// rows are expected in date order. Exceptions in the body are caught, and the footer is
        /// still added and the buffer sent.
        /// </summary>
        public async Task<bool> Imprime_Relacao_RPS(PEDE_REL_CAIXA REL, List<TAB_RPS> ListaRPS)
        {
            await GravaOcorrencia.Grava_Ocorrencia(26, 0);
            bool E_ENTRADA = false;
            bool E_RPS = false;

            if (!Carrega_Impressora())
            {
                return false;
            }
            if (string.IsNullOrEmpty(SelectedDevice))
            {
                return false;
            }

            if ((USA_WIFI == true) && (string.IsNullOrEmpty(IP_WIFI)))
            {
                return false;
            }

            _buffer = null;
            Monta_Cabecalho();
            
            await Cabecalho_Relatorio();
           
            DateTime DATA_DIA = System.Convert.ToDateTime("2000/01/01");
            int impresso_data = 0;
            int impresso_cabecalho = 0;

            try
            {
                DateTime _DATA_MOV = System.Convert.ToDateTime("01/01/01");

                decimal TT_RPS = 0;
               
                decimal TT_RPS_DIA = 0;

                await Task.Delay(80);
                foreach (TAB_RPS item in ListaRPS)
                {
                    NormalWidth();
                    _DATA_MOV = item.DATA_RPS;

                    if (_DATA_MOV.Date != DATA_DIA.Date)
                    {                        
                        AlignLeft();
                        // The previous day's total prints before the new day's heading, and only
                        // when positive.
                        if (TT_RPS_DIA > 0)
                        {
                            if (BOBINA58)
                            { 
                                Append("-----------".PadLeft(App.NCOLUNAS58));
                                BoldMode("Total" + string.Format("{0:N2}", TT_RPS_DIA).PadLeft(App.NCOLUNAS58 - 5));
                            }
                            else
                            {
                                Append("-----------".PadLeft(App.NCOLUNAS80));
                                BoldMode("Total" + string.Format("{0:N2}", TT_RPS_DIA).PadLeft(App.NCOLUNAS80 - 5));
                            }
                            TT_RPS_DIA = 0;
                        }
                        impresso_data = 0;
                        DATA_DIA = _DATA_MOV;
                    }
                    else
                    {
                        DATA_DIA = _DATA_MOV;
                    }
                    
                    // Each document's value counts toward both the day and the overall totals.
                    TT_RPS += item.VALOR;
                    TT_RPS_DIA += item.VALOR;
                    
                    if (impresso_cabecalho == 0)
                    {
                        impresso_cabecalho = 1;
                        if (REL.DIA_PER == 0 && REL.EXECUTAR_FECHAMENTO == 1)
                        {
                            AlignCenter();
                            ExpandedMode(PrinterModeState.On);
                            BoldMode("FECHAMENTO");
                            NormalWidth();
                        }
                        AlignCenter();
                        if (App.PARAMETROS.GERA_NFSE == 1)
                        {
                            BoldMode("RELACAO DAS NFSe EMITIDAS");
                        }
                        else
                        {
                            BoldMode("RELACAO DOS RPS EMITIDOS");
                        }
                        if (REL.DIA_PER == 0)
                        {
                            BoldMode("POSICAO DO DIA");                            
                        }
                        else
                        {
                            BoldMode("POSICAO DO PERIODO");
                            AlignLeft();
                            BoldMode("Entre: " + REL.DATA_INICIO.ToShortDateString() + " e " + REL.DATA_FINAL.ToShortDateString());
                        }
                    }
                    if (impresso_data == 0)
                    {
                        Linha();
                        impresso_data = 1;
                        AlignLeft();
                        BoldMode("Data: " + _DATA_MOV.ToShortDateString());
                        if (BOBINA58)
                        { 
                            CondensedMode(PrinterModeState.On);
                        }
                        // On the 58 roll the column header is split over two lines to match the
                        // two-line rows below.
                        if(BOBINA58)
                        { 
                            BoldMode("Serie Numero  CPF/CNPJ ");
                            BoldMode("                           Valor");
                        }
                        else
                        {
                            BoldMode("Serie Numero  CPF/CNPJ               Valor");
                         }
                    }
                    if (BOBINA58)
                    { 
                        CondensedMode(PrinterModeState.On);
                    }

                    string CPF_CNPJ = "";
                    // 11 characters take the CPF mask and any other non-empty length the CNPJ
                    // mask. A null or empty value leaves the column blank.
                    if (!String.IsNullOrEmpty(item.CPF_CNPJ))
                    {
                        if (item.CPF_CNPJ.Length == 11)
                        {
                            CPF_CNPJ = formatar_string.Formatar(item.CPF_CNPJ, "###.###.###-##");
                        }
                        else
                        {
                            CPF_CNPJ = formatar_string.Formatar(item.CPF_CNPJ, "##.###.###/####-##");
                        }
                    }
                    else
                    {
                        CPF_CNPJ = "";
                    }
                    // On the 58 roll a row without a document fits on one line (5+1+6+1+19 = 32).
                    // With a document, series, number and document take the first line and the
                    // value, padded to 32, takes the second. The wider layout puts everything on
                    // one 42-character line.
                    if(BOBINA58)
                    { 
                        if (string.IsNullOrEmpty(CPF_CNPJ))
                        {
                            Append(item.SERIE.PadRight(5) + " " + item.NUMERO.ToString().PadRight(6) + " " + string.Format("{0:N2}", item.VALOR).PadLeft(19));
                        }
                        else
                        {
                            Append(item.SERIE.PadRight(5) + " " + item.NUMERO.ToString().PadRight(6) + "  " + CPF_CNPJ.PadRight(16));
                            Append(string.Format("{0:N2}", item.VALOR).PadLeft(32));
                        }
                    }
                    else
                    {
                        Append(item.SERIE.PadRight(5) + " " + item.NUMERO.ToString().PadRight(6) + "  " + CPF_CNPJ.PadRight(16) + string.Format("{0:N2}", item.VALOR).PadLeft(12));
                    }                   
                }

                NormalWidth();
                // Closes the last day's total after the loop.
                if (TT_RPS_DIA > 0)
                {
                    if (BOBINA58)
                    { 
                        Append("-----------".PadLeft(App.NCOLUNAS58));
                        BoldMode("Total" + string.Format("{0:N2}", TT_RPS_DIA).PadLeft(App.NCOLUNAS58 - 5));
                    }
                    else
                    {
                        Append("-----------".PadLeft(App.NCOLUNAS80));
                        BoldMode("Total" + string.Format("{0:N2}", TT_RPS_DIA).PadLeft(App.NCOLUNAS80 - 5));
                    }
                }
                Linha();
                // The listed total covers every document across all days.
                if (TT_RPS > 0)
                {
                    if (BOBINA58)
                    { 
                        BoldMode("Total Listado" + string.Format("{0:N2}", TT_RPS).PadLeft(App.NCOLUNAS58-13));
                    }
                    else
                    {
                        BoldMode("Total Listado" + string.Format("{0:N2}", TT_RPS).PadLeft(App.NCOLUNAS80 - 13));
                    }
                }
            }
            catch
            {

            }
            Monta_Rodape(E_ENTRADA, E_RPS);            
            await PrintBuffer(_buffer);
            return true;
        }

        /// <summary>
        /// Lists card revenue from TAB_CAIXA rows by day: card name, operation count and CARTAO
        /// amount per row, with day totals and an overall Total Cartao. A day closes when the date
        /// differs from the previous row's, so rows are expected in date order. Exceptions in the
        /// body are caught, and the footer is still added and the buffer sent.
        /// </summary>
        public async Task<bool> Imprime_Faturamento_Cartao(PEDE_REL_CAIXA REL, List<TAB_CAIXA> ListaFatCrtConv)
        {
            await GravaOcorrencia.Grava_Ocorrencia(26, 0);
            bool E_ENTRADA = false;
            bool E_RPS = false;

            if (!Carrega_Impressora())
            {
                return false;
            }
            if (string.IsNullOrEmpty(SelectedDevice))
            {
                return false;
            }

            if ((USA_WIFI == true) && (string.IsNullOrEmpty(IP_WIFI)))
            {
                return false;
            }

            _buffer = null;
            Monta_Cabecalho();
            
            await Cabecalho_Relatorio();
            
            DateTime DATA_DIA = System.Convert.ToDateTime("2000/01/01");
            int impresso_data = 0;
            int impresso_cabecalho = 0;

            List<TAB_RELATORIO> _busca_rel_caixa = new List<TAB_RELATORIO>();

            try
            {               
                DateTime _DATA_MOV = System.Convert.ToDateTime("01/01/01");

                decimal TT_CARTAO = 0;
               
                decimal TT_CARTAO_DIA = 0;
               
                await Task.Delay(80);
                foreach (TAB_CAIXA item in ListaFatCrtConv)
                {
                    _DATA_MOV = item.DATA_MOVIMENTO;

                    // The previous day's total prints before the next heading, and only when
                    // positive.
                    if (_DATA_MOV.Date != DATA_DIA.Date)
                    {
                        if (TT_CARTAO_DIA > 0)
                        {
                            AlignLeft();
                            Append("-----------".PadLeft(App.NCOLUNAS58));
                            BoldMode("Total" + string.Format("{0:N2}", TT_CARTAO_DIA).PadLeft(App.NCOLUNAS58 - 5));                            
                            TT_CARTAO_DIA = 0;
                        }
                        impresso_data = 0;
                        DATA_DIA = _DATA_MOV;
                    }
                    else
                    {
                        DATA_DIA = _DATA_MOV;
                    }

                    
                    // CARTAO is summed both into the day total and into the overall total.
                    TT_CARTAO += item.CARTAO;
                    TT_CARTAO_DIA += item.CARTAO;
                   
                    if (impresso_cabecalho == 0)
                    {
                        impresso_cabecalho = 1;
                        if (REL.DIA_PER == 0 && REL.EXECUTAR_FECHAMENTO == 1)
                        {
                            AlignCenter();
                            ExpandedMode(PrinterModeState.On);
                            BoldMode("FECHAMENTO");
                            NormalWidth();
                        }
                        AlignCenter();
                        BoldMode("FATURAMENTO DE CARTAO");
                        if (REL.DIA_PER == 0)
                        {                            
                            BoldMode("POSICAO DO DIA");
                        }
                        else
                        {                            
                            BoldMode("POSICAO DO PERIODO");
                            AlignLeft();
                            BoldMode("Entre: " + REL.DATA_INICIO.ToShortDateString() + " e " + REL.DATA_FINAL.ToShortDateString());
                        }
                    }
                    if (impresso_data == 0)
                    {
                        // Each day starts with a rule, its date and the column header.
                        Linha();
                        impresso_data = 1;
                        AlignLeft();
                        BoldMode("Data: " + _DATA_MOV.ToShortDateString());
                        BoldMode("Nome Cartao        Qte     Total");
                    }
                    // Card names over 18 characters are cut on the caller's item. A row is
                    // 18+1+3+1+9 = 32 characters. A null name throws into the catch, which ends
                    // the listing there.
                    if(item.NOME_CARTAO.Length>18)
                    {
                        item.NOME_CARTAO = item.NOME_CARTAO.Substring(0, 18);
                    }
                    Append(item.NOME_CARTAO.PadRight(18) + " " + item.QTE_TIPO_OPERACAO.ToString().PadLeft(3) + " " + string.Format("{0:N2}", item.CARTAO).PadLeft(9));
                }

                NormalWidth();
                // Closes the last day's total after the loop.
                if (TT_CARTAO_DIA > 0)
                {
                    Append("-----------".PadLeft(App.NCOLUNAS58));
                    BoldMode("Total" + string.Format("{0:N2}", TT_CARTAO_DIA).PadLeft(App.NCOLUNAS58 - 5));
                }
                Linha();
                if (TT_CARTAO > 0)
                {
                    BoldMode("Total Cartao" + string.Format("{0:N2}", TT_CARTAO).PadLeft(App.NCOLUNAS58 - 12));
                }
            }
            catch
            {

            }
            Monta_Rodape(E_ENTRADA, E_RPS);            
            await PrintBuffer(_buffer);
            return true;
        }

        /// <summary>
        /// Lists agreement revenue from TAB_CAIXA rows by day: agreement name, operation count and
        /// CONVENIO amount per row, with day totals and an overall total. A day closes when the
        /// date differs from the previous row's, so rows are expected in date order. Exceptions in
        /// the body are caught, and the footer is still added and the buffer sent.
        /// </summary>
        public async Task<bool> Imprime_Faturamento_Convenio(PEDE_REL_CAIXA REL, List<TAB_CAIXA> ListaFatCrtConv)
        {
            await GravaOcorrencia.Grava_Ocorrencia(26, 0);
            bool E_ENTRADA = false;
            bool E_RPS = false;

            if (!Carrega_Impressora())
            {
                return false;
            }
            if (string.IsNullOrEmpty(SelectedDevice))
            {
                return false;
            }

            if ((USA_WIFI == true) && (string.IsNullOrEmpty(IP_WIFI)))
            {
                return false;
            }

            _buffer = null;
            Monta_Cabecalho();
            
            await Cabecalho_Relatorio();
            
            DateTime DATA_DIA = System.Convert.ToDateTime("2000/01/01");
            int impresso_data = 0;
            int impresso_cabecalho = 0;

            List<TAB_RELATORIO> _busca_rel_caixa = new List<TAB_RELATORIO>();

            try
            {
                DateTime _DATA_MOV = System.Convert.ToDateTime("01/01/01");

                decimal TT_CONVENIO = 0;
                decimal TT_CONVENIO_DIA = 0;

                await Task.Delay(80);
                foreach (TAB_CAIXA item in ListaFatCrtConv)
                {
                    _DATA_MOV = item.DATA_MOVIMENTO;

                    if (_DATA_MOV.Date != DATA_DIA.Date)
                    {
                        // The previous day's total prints before the next heading, and only when
                        // positive.
                        if (TT_CONVENIO_DIA > 0)
                        {
                            AlignLeft();
                            Append("-----------".PadLeft(App.NCOLUNAS58));
                            BoldMode("Total" + string.Format("{0:N2}", TT_CONVENIO_DIA).PadLeft(App.NCOLUNAS58 - 5));
                            TT_CONVENIO_DIA = 0;
                        }
                        impresso_data = 0;
                        DATA_DIA = _DATA_MOV;
                    }
                    else
                    {
                        DATA_DIA = _DATA_MOV;
                    }

                    TT_CONVENIO += item.CONVENIO;
                    TT_CONVENIO_DIA += item.CONVENIO;
                    // Here the title is preceded by a rule and has no FECHAMENTO variant.
                    if (impresso_cabecalho == 0)
                    {
                        impresso_cabecalho = 1;
                        Linha();
                        AlignCenter();                        
                        BoldMode("FATURAMENTO DE CONVENIO");
                        if (REL.DIA_PER == 0)
                        {                            
                            BoldMode("POSICAO DO DIA");
                        }
                        else
                        {                            
                            BoldMode("POSICAO DO PERIODO");
                            AlignLeft();
                            BoldMode("Entre: " + REL.DATA_INICIO.ToShortDateString() + " e " + REL.DATA_FINAL.ToShortDateString());
                        }
                    }
                    if (impresso_data == 0)
                    {
                        Linha();
                        impresso_data = 1;
                        AlignLeft();
                        BoldMode("Data: " + _DATA_MOV.ToShortDateString());
                        BoldMode("Nome Convenio      Qte     Total");
                    }
                    // Agreement names over 18 characters are cut on the caller's item, giving the
                    // same 32-column row as the card report.
                    if (item.NOME_CONVENIO.Length>18)
                    {
                        item.NOME_CONVENIO = item.NOME_CONVENIO.Substring(0, 18);
                    }
                    Append(item.NOME_CONVENIO.PadRight(18) + " " + item.QTE_TIPO_OPERACAO.ToString().PadLeft(3) + " " + string.Format("{0:N2}", item.CONVENIO).PadLeft(9));
                }
                NormalWidth();
                // Closes the last day's total after the loop.
                if (TT_CONVENIO_DIA > 0)
                {
                    Append("-----------".PadLeft(App.NCOLUNAS58));
                    BoldMode("Total" + string.Format("{0:N2}", TT_CONVENIO_DIA).PadLeft(App.NCOLUNAS58 - 5));
                }
                Linha();
                if (TT_CONVENIO > 0)
                {
                    BoldMode("Total Convenio" + string.Format("{0:N2}", TT_CONVENIO).PadLeft(App.NCOLUNAS58 - 14));
                }
                Linha();
                if (TT_CONVENIO > 0)
                {
                    BoldMode("Total Listado" + string.Format("{0:N2}", TT_CONVENIO).PadLeft(App.NCOLUNAS58 - 13));
                }
            }
            catch
            {

            }
            Monta_Rodape(E_ENTRADA, E_RPS);            
            await PrintBuffer(_buffer);
            return true;
        }
        
        /// <summary>
        /// Prints the occurrence counters. Each TAB_OCORRENCIAS item gets a block of dotted label
        /// and value lines, followed by the sequence counters from _sequenciais; every block
        /// repeats the same _sequenciais values. Exceptions in the body are caught, and the footer
        /// is still added and the buffer sent.
        /// </summary>
        public async Task<bool> Imprime_Ocorrencias(PEDE_REL_CAIXA REL, TAB_SEQUENCIAL _sequenciais, List<TAB_OCORRENCIAS> ListaOcorrencias)
        {
            await GravaOcorrencia.Grava_Ocorrencia(26, 0);
            bool E_ENTRADA = false;
            bool E_RPS = false;

            if (!Carrega_Impressora())
            {
                return false;
            }
            if (string.IsNullOrEmpty(SelectedDevice))
            {
                return false;
            }

            if ((USA_WIFI == true) && (string.IsNullOrEmpty(IP_WIFI)))
            {
                return false;
            }

            _buffer = null;
            Monta_Cabecalho();
            
            await Cabecalho_Relatorio();
             
            int impresso_data = 0;
            int impresso_cabecalho = 0;

            List<TAB_RELATORIO> _busca_rel_caixa = new List<TAB_RELATORIO>();

            try
            {               
                await Task.Delay(80);
                // An empty list prints no title and no block, only the header, the banner and the
                // footer.
                foreach (TAB_OCORRENCIAS item in ListaOcorrencias)
                {                    
                    if (impresso_cabecalho == 0)
                    {
                        impresso_cabecalho = 1;
                        if (REL.DIA_PER == 0 && REL.EXECUTAR_FECHAMENTO == 1)
                        {
                            AlignCenter();
                            ExpandedMode(PrinterModeState.On);
                            BoldMode("FECHAMENTO");
                            NormalWidth();
                        }
                        AlignCenter();                        
                        BoldMode("OCORRENCIAS");
                        if (REL.DIA_PER == 0)
                        {
                            BoldMode("POSICAO DO DIA");
                        }
                        else
                        {
                            BoldMode("POSICAO DO PERIODO");
                            AlignLeft();
                            BoldMode("Entre: " + REL.DATA_INICIO.ToShortDateString() + " e " + REL.DATA_FINAL.ToShortDateString());                            
                        }
                    }
                    // The single rule under the title prints before the first block only.
                    if (impresso_data == 0)
                    {
                        Linha();
                        impresso_data = 1;
                    }

                    // Condensed mode is switched on before each block on the 58 roll.
                    if (BOBINA58)
                    { 
                        CondensedMode(PrinterModeState.On);
                    }
                    AlignLeft();
                    string CTE = "Contas Servicos";
                    // Each line is the label, then a filler and the value, with spaces in the
                    // filler and the value padding turned into dots. The label keeps its spaces
                    // because Replace applies only to the bracketed part. For example, "Seq Cupom"
                    // (9 characters) with 42 at a width of 32 gives the label, 21 dots and then
                    // 42.
                    Append(CTE + ("".PadRight(App.NCOLUNAS58 - CTE.Length - 4) + item.N_CONTA_COM_SERVICO.ToString().PadLeft(4)).Replace(" ", "."));
                    CTE = "Contas Convenio";
                    Append(CTE + ("".PadRight(App.NCOLUNAS58 - CTE.Length - 4) + item.N_CONTA_CONVENIO.ToString().PadLeft(4)).Replace(" ", "."));
                    CTE = "Contas com Desconto";
                    Append(CTE + ("".PadRight(App.NCOLUNAS58 - CTE.Length - 4) + item.N_CONTA_COM_DESCONTO.ToString().PadLeft(4)).Replace(" ", "."));
                    CTE = "Contas com Acrescimo";
                    Append(CTE + ("".PadRight(App.NCOLUNAS58 - CTE.Length - 4) + item.N_CONTA_COM_ACRESCIMO.ToString().PadLeft(4)).Replace(" ", "."));
                    CTE = "Contas Canceladas";
                    Append(CTE + ("".PadRight(App.NCOLUNAS58 - CTE.Length - 4) + item.N_CONTA_CANCELADA.ToString().PadLeft(4)).Replace(" ", "."));
                    CTE = "Vlr Ctas Canceladas";
                    // Amounts use a 9-character slot instead of 4 and are formatted with two
                    // decimals.
                    Append(CTE + ("".PadRight(App.NCOLUNAS58 - CTE.Length - 9) + string.Format("{0:N2}", item.VALOR_CONTA_CANCELADA).ToString().PadLeft(9)).Replace(" ", "."));
                    CTE = "Contas Cortesia";
                    Append(CTE + ("".PadRight(App.NCOLUNAS58 - CTE.Length - 4) + item.N_CONTA_CORTESIA.ToString().PadLeft(4)).Replace(" ", "."));
                    CTE = "Contas Cupom Perdido";
                    Append(CTE + ("".PadRight(App.NCOLUNAS58 - CTE.Length - 4) + item.N_CUPOM_PERDIDO.ToString().PadLeft(4)).Replace(" ", "."));
                    CTE = "Estornos Servico";
                    Append(CTE + ("".PadRight(App.NCOLUNAS58 - CTE.Length - 4) + item.N_ESTORNO_SERVICO.ToString().PadLeft(4)).Replace(" ", "."));
                    CTE = "Vlr Est Servico";
                    Append(CTE + ("".PadRight(App.NCOLUNAS58 - CTE.Length - 9) + string.Format("{0:N2}",item.VALOR_ESTORNO).ToString().PadLeft(9)).Replace(" ", "."));
                    CTE = "Relatorios Emitidos";
                    Append(CTE + ("".PadRight(App.NCOLUNAS58 - CTE.Length - 4) + item.N_RELATORIO_EMITIDO.ToString().PadLeft(4)).Replace(" ", "."));
                    CTE = "Rec Debito Convenio";
                    Append(CTE + ("".PadRight(App.NCOLUNAS58 - CTE.Length - 4) + item.N_RECEBS_DEBIT_CONVENIO.ToString().PadLeft(4)).Replace(" ", "."));
                    CTE = "Seq Cupom";
                    Append(CTE + ("".PadRight(App.NCOLUNAS58 - CTE.Length - 4) + _sequenciais.SEQUENCIAL.ToString().PadLeft(4)).Replace(" ", "."));
                    CTE = "Seq Abertura";
                    Append(CTE + ("".PadRight(App.NCOLUNAS58 - CTE.Length - 4) + _sequenciais.SEQUENCIAL_ABERTURA.ToString().PadLeft(4)).Replace(" ", "."));
                    CTE = "Seq Fundo Caixa";
                    Append(CTE + ("".PadRight(App.NCOLUNAS58 - CTE.Length - 4) + _sequenciais.SEQUENCIAL_FUNDO.ToString().PadLeft(4)).Replace(" ", "."));
                    CTE = "Seq Relatorios";
                    Append(CTE + ("".PadRight(App.NCOLUNAS58 - CTE.Length - 4) + _sequenciais.SEQUENCIAL_RELATORIOS.ToString().PadLeft(4)).Replace(" ", "."));
                    // Printed only when App.PARAMETROS.GERA_RPS is 1. The series and number are
                    // joined by a space, which Replace turns into a dot. A result longer than 4
                    // characters is not cut, so the line grows past the width.
                    if (App.PARAMETROS.GERA_RPS==1)
                    { 
                        CTE = "Sequencial RPS";
                        Append(CTE + ("".PadRight(App.NCOLUNAS58 - CTE.Length - 4) + (_sequenciais.SERIE_RPS + " " + _sequenciais.SEQUENCIAL_RPS.ToString()).PadLeft(4)).Replace(" ", "."));
                    }
                    CTE = "Sequencial RZ";
                    Append(CTE + ("".PadRight(App.NCOLUNAS58 - CTE.Length - 4) +  _sequenciais.SEQUENCIAL_RZ.ToString().PadLeft(4)).Replace(" ", "."));
                    CTE = "Sequencial Sangria";
                    Append(CTE + ("".PadRight(App.NCOLUNAS58 - CTE.Length - 4) + _sequenciais.SEQUENCIAL_SANGRIA.ToString().PadLeft(4)).Replace(" ", "."));
                    CTE = "Zeramentos Total";
                    Append(CTE + ("".PadRight(App.NCOLUNAS58 - CTE.Length - 4) + _sequenciais.SEQUENCIAL_ZERA_TOTAL.ToString().PadLeft(4)).Replace(" ", "."));
                }
                NormalWidth();               
            }
            catch
            {

            }
                     
            Monta_Rodape(E_ENTRADA, E_RPS);            
            await PrintBuffer(_buffer);
            return true;
        }

        /// <summary>
        /// Lists agreement payments in the requested period: document, name, dd/MM date and amount
        /// per payment, with the count and the sum at the end. The title always shows the date
        /// range and has no FECHAMENTO variant. Exceptions in the loop are caught, and the totals,
        /// footer and send still follow.
        /// </summary>
        public async Task<bool> Imprime_PagamentosConvenios(PEDE_REL_CAIXA REL, List<TAB_CONVENIO_PAGO> ListaConvenioPago)
        {
            await GravaOcorrencia.Grava_Ocorrencia(26, 0);
            bool E_ENTRADA = false;
            bool E_RPS = false;

            if (!Carrega_Impressora())
            {
                return false;
            }
            if (string.IsNullOrEmpty(SelectedDevice))
            {
                return false;
            }

            if ((USA_WIFI == true) && (string.IsNullOrEmpty(IP_WIFI)))
            {
                return false;
            }

            _buffer = null;
            Monta_Cabecalho();            

            await Cabecalho_Relatorio();
            
            int impresso_cabecalho = 0;

            int QTE = 0;
            decimal TOTAL = 0;

            try
            {  
                await Task.Delay(80);
                foreach (TAB_CONVENIO_PAGO item in ListaConvenioPago)
                {

                    // The title and column header print with the first payment, so an empty list
                    // shows only the Total Listado line.
                    if (impresso_cabecalho == 0)
                    {
                        impresso_cabecalho = 1;
                        AlignCenter();
                        BoldMode("CONVENIOS PAGOS");
                        BoldMode("De " + REL.DATA_INICIO.ToShortDateString() + " a " + REL.DATA_FINAL.ToShortDateString());
                        AlignLeft();
                        if (BOBINA58)
                        { 
                            CondensedMode(PrinterModeState.On);
                        }
                        BoldMode("Cpf/Cnpj       Nome          Data    Valor");
                    }
                    
                    // Count and sum grow before the row is formatted, so every payment is counted
                    // whether or not its row prints.
                    QTE++;
                    TOTAL += item.VALOR_PAGO;

                    string CPF_CNPJ = "";
                    // Only 11- or 14-character documents are formatted. Any other length leaves
                    // CPF_CNPJ empty, and the row is not printed even though it is already in the
                    // totals.
                    if (item.CPF_CNPJ_CONVENIO.Length == 11)
                    {
                        CPF_CNPJ = formatar_string.Formatar(item.CPF_CNPJ_CONVENIO, "###.###.###-##");
                    }
                    else if(item.CPF_CNPJ_CONVENIO.Length == 14)
                    {
                        CPF_CNPJ = formatar_string.Formatar(item.CPF_CNPJ_CONVENIO, "##.###.###/####-##");
                    }

                    string NOME = item.NOME;
                    if (!string.IsNullOrEmpty(NOME))
                    {
                        // Names are cut to 12 characters to fit the column.
                        if (NOME.Length > 12)
                        {
                            NOME = NOME.Substring(0, 12);
                        }
                    }

                    // Only day and month are printed, so payments from different years look alike.
                    string DATA = item.DATA_PAGAMENTO.ToString("dd/MM");
                
                    if (!String.IsNullOrEmpty(CPF_CNPJ))
                    {
                        // A formatted CNPJ is 18 characters and shares its line only with the
                        // name, while the date and amount go to a second line indented by 15. A
                        // formatted CPF (14 characters) fits on one 42-character line:
                        // 14+1+12+1+5+1+8.
                        if (CPF_CNPJ.Length == 18)
                        {
                            Append(CPF_CNPJ + " "+NOME.PadRight(12));
                            Append("".PadRight(15)+ DATA + " " + string.Format("{0:N2}", item.VALOR_PAGO).PadLeft(8));
                        }
                        else
                        {
                            Append(CPF_CNPJ.PadRight(14) + " " + NOME.PadRight(12) + " " + DATA+ " " + string.Format("{0:N2}", item.VALOR_PAGO).PadLeft(8));
                        }
                    }
                }
            }
            catch
            {

            }
            NormalWidth();
            // The count and sum print even when the list is empty or the loop stopped partway,
            // showing whatever was gathered.
            Append("Total Listado: " + QTE.ToString().PadLeft(5)+ string.Format("{0:N2}", TOTAL).PadLeft(10));            
            Monta_Rodape(E_ENTRADA, E_RPS);                      
            await PrintBuffer(_buffer);
            return true;
        }

        /// <summary>
        /// Lists agreement debits grouped by agreement name, with a subtotal after each name and
        /// the overall count and sum at the end. A subtotal closes only when the name differs from
        /// the previous row's, so rows are expected sorted by name. Exceptions in the loop are
        /// caught, and the last subtotal, totals, footer and send still follow.
        /// </summary>
        public async Task<bool> Imprime_ListaConvenioDebito(List<TAB_CONVENIO_DEBITOS> ListaConvenioDebito)
        {
            await GravaOcorrencia.Grava_Ocorrencia(26, 0);
            bool E_ENTRADA = false;
            bool E_RPS = false;

            if (!Carrega_Impressora())
            {
                return false;
            }
            if (string.IsNullOrEmpty(SelectedDevice))
            {
                return false;
            }

            if ((USA_WIFI == true) && (string.IsNullOrEmpty(IP_WIFI)))
            {
                return false;
            }

            _buffer = null;
            Monta_Cabecalho();            

            await Cabecalho_Relatorio();
            
            int impresso_cabecalho = 0;

            int QTE = 0;
            decimal TOTAL = 0;

            string NOME_ANT = "";

            decimal TOTAL_PARCIAL = 0;

            try
            {
                await Task.Delay(80);

                foreach (TAB_CONVENIO_DEBITOS
                    item in ListaConvenioDebito)
                {

                    // The title and column header print with the first debit. On the 58 roll the
                    // header is split over two lines to match the two-line rows.
                    if (impresso_cabecalho == 0)
                    {
                        impresso_cabecalho = 1;
                        AlignCenter();
                        BoldMode("DEBITOS DOS CONVENIOS");
                        AlignLeft();
                        if (BOBINA58)
                        { 
                            CondensedMode(PrinterModeState.On);
                        }
                        if(BOBINA58)
                        { 
                            BoldMode("Convenio        Seq Nome");
                            BoldMode("  Data    Debito");
                        }
                        else
                        {
                            BoldMode("Convenio        Seq Nome    Data    Debito");
                        }
                    }
                    // A subtotal is printed only when the name changes and the running subtotal is
                    // positive. On the first row NOME_ANT is empty, so that name is only
                    // recorded.
                    if (NOME_ANT != item.NOME && (TOTAL_PARCIAL > 0 || string.IsNullOrEmpty(NOME_ANT)))
                    {
                        if (string.IsNullOrEmpty(NOME_ANT))
                        {
                            NOME_ANT = item.NOME;
                        }
                        else
                        {
                            NOME_ANT = item.NOME;
                            if (BOBINA58)
                            { 
                                Append("----------".PadLeft(App.NCOLUNAS58));
                                BoldMode(string.Format("{0:N2}", TOTAL_PARCIAL).PadLeft(App.NCOLUNAS58));
                            }
                            else
                            {
                                Append("------------".PadLeft(App.NCOLUNAS80));
                                BoldMode(string.Format("{0:N2}", TOTAL_PARCIAL).PadLeft(App.NCOLUNAS80));
                            }
                            TOTAL_PARCIAL = 0;
                        }
                    }

                    AlignLeft();

                    // Example with debits A 10, A 5 and B 7. A's rows print, then a subtotal of 15
                    // when B arrives, then B's row. B's subtotal of 7 prints after the loop,
                    // followed by "Total Listado" with 3 and 22.
                    QTE++;
                    TOTAL += item.VALOR_DEBITO;
                    TOTAL_PARCIAL += item.VALOR_DEBITO;

                    string NOME = item.NOME;
                    if(!string.IsNullOrEmpty(NOME))
                    { 
                        // Names are cut to 14 characters for the row; plates over 7 are cut on the
                        // caller's item itself.
                        if(NOME.Length>14)
                        {
                            NOME = NOME.Substring(0, 14);
                        }
                    }
                    if (!string.IsNullOrEmpty(item.PLACA))
                    {
                        if (item.PLACA.Length > 7)
                        {
                            item.PLACA = item.PLACA.Substring(0, 7);
                        }
                    }
                    string DATA = item.DATA_HORA.ToString("dd/MM");

                    // On the 58 roll each debit takes two lines: name, sequence and plate, then
                    // date and amount. The wider layout joins them into one.
                    if (BOBINA58)
                    { 
                        Append(NOME.PadRight(14) + " " + item.SEQUENCIAL.ToString().PadLeft(4) + " " + formatar_string.RemoverAcentuacao(item.PLACA)); 
                        Append(" " + DATA+ " " + string.Format("{0:N2}", item.VALOR_DEBITO).PadLeft(8));
                    }
                    else
                    {
                        Append(NOME.PadRight(14) + " " + item.SEQUENCIAL.ToString().PadLeft(4) + " "+formatar_string.RemoverAcentuacao(item.PLACA) + " " + DATA + " " + string.Format("{0:N2}", item.VALOR_DEBITO).PadLeft(8));
                    }
                }
            }
            catch
            {

            }

            // Closes the last name's subtotal, which no name change triggers.
            if (TOTAL_PARCIAL>0)
            {
                if (BOBINA58)
                { 
                    Append("------------".PadLeft(App.NCOLUNAS58));
                    BoldMode(string.Format("{0:N2}", TOTAL_PARCIAL).PadLeft(App.NCOLUNAS58));
                }
                else
                {
                    Append("------------".PadLeft(App.NCOLUNAS80));
                    BoldMode(string.Format("{0:N2}", TOTAL_PARCIAL).PadLeft(App.NCOLUNAS80));
                }
            }

            NormalWidth();
            // The final line shows how many debits were listed and their sum.
            BoldMode("Total Listado: " + QTE.ToString().PadLeft(5) + string.Format("{0:N2}", TOTAL).PadLeft(10));
            Monta_Rodape(E_ENTRADA, E_RPS);                
            await PrintBuffer(_buffer);
            return true;
        }

        #endregion

        #region NFSe
        /// <summary>
        /// Prints a summary of a processed NFSe or RPS from the response object: id, issue date,
        /// status, provider and taker documents, amount, and number, series, batch, authorisation
        /// and message when present, followed by the RPS messages and the footer. It returns true
        /// after handing the buffer to PrintBuffer.
        /// </summary>
        public async Task<bool> Imprime_NFSe(aldeVio.ModelTecnoSpeed.TECNO_PROCESSADO NFSE)
        {
            bool E_ENTRADA = false;
            bool E_RPS = false;

            if (!Carrega_Impressora())
            {
                return false;
            }

            if (string.IsNullOrEmpty(SelectedDevice))
            {
                return false;
            }

            if ((USA_WIFI == true) && (string.IsNullOrEmpty(IP_WIFI)))
            {
                return false;
            }


            _buffer = null;
            Monta_Cabecalho();           
            AlignCenter();
            BoldMode(DateTime.Now.ToShortDateString() + " - " + DateTime.Now.ToShortTimeString());
            ExpandedMode(PrinterModeState.On);
            // The title reads NFSe when App.PARAMETROS.GERA_NFSE is 1, and RPS otherwise.
            if (App.PARAMETROS.GERA_NFSE == 1)
            {
                Append("Resumo da NFSe");
            }
            else
            {
                Append("Resumo do RPS");
            }
            // A PRODUCAO_TESTE of 0 adds a Modo Homologacao line to the slip.
            if (App.CLIENTERPS.PRODUCAO_TESTE == 0)
            {
                Append("Modo Homologacao");
            }
            NormalWidth();
            Linha();
            AlignLeft();
            NormalWidth();
            Append("Id: " + NFSE.id);
            Append("Emissao: " + NFSE.emissao);
            Append("Situacao: " + NFSE.situacao);
            // A null or empty prestador prints no line. 11 characters get the CPF mask and any
            // other length the CNPJ mask. Tomador follows the same rule below.
            if (!String.IsNullOrEmpty(NFSE.prestador))
            {
                if (NFSE.prestador.Length > 0)
                {
                    if (NFSE.prestador.Length == 11)
                    {
                        Append("Prestador: " + formatar_string.Formatar(NFSE.prestador, "###.###.###-##"));
                    }
                    else
                    {
                        Append("Prestador: " + formatar_string.Formatar(NFSE.prestador, "##.###.###/####-##"));
                    }
                }
                else
                {
                    Append("Prestador: nao informado");
                }
            }
            if (!String.IsNullOrEmpty(NFSE.tomador))
            {
                if (NFSE.tomador.Length > 0)
                {
                    if (NFSE.tomador.Length == 11)
                    {
                        Append("Tomador: " + formatar_string.Formatar(NFSE.tomador, "###.###.###-##"));
                    }
                    else
                    {
                        Append("Tomador: " + formatar_string.Formatar(NFSE.tomador, "##.###.###/####-##"));
                    }
                }
                else
                {
                    Append("Tomador CPF/CNPJ: nao informado");
                }
            }
            Append("Valor do Servico: " + string.Format("{0:N2}", NFSE.valorServico));
            // Number and batch print only when positive; series, authorisation and message only
            // when not null.
            if (NFSE.numeroNfse > 0)
            {
                Append("Numero: " + NFSE.numeroNfse.ToString());
            }
            if (NFSE.serie != null)
            {
                Append("Serie: " + NFSE.serie);
            }
            if (NFSE.lote > 0)
            {
                Append("Lote: " + NFSE.lote.ToString());
            }
            if (NFSE.autorizacao != null)
            {
                Append("Autorizacao: " + NFSE.autorizacao);
            }
            if (NFSE.mensagem != null)
            {
                Append("Mensagem:" + NFSE.mensagem);
            }

            //impressao das mensagens do rps
            if (!string.IsNullOrEmpty(App.MSG.MSG_RPS1) || !string.IsNullOrEmpty(App.MSG.MSG_RPS2) || !string.IsNullOrEmpty(App.MSG.MSG_RPS3) || !string.IsNullOrEmpty(App.MSG.MSG_RPS4) || !string.IsNullOrEmpty(App.MSG.MSG_RPS5))
            {
                // Same RPS message block as the other RPS slips, but without a closing rule; the
                // footer starts with its own rule.
                Linha();
                AlignCenter();
                if (!string.IsNullOrEmpty(App.MSG.MSG_RPS1))
                {
                    Append(App.MSG.MSG_RPS1);
                }
                if (!string.IsNullOrEmpty(App.MSG.MSG_RPS2))
                {
                    Append(App.MSG.MSG_RPS2);
                }
                if (!string.IsNullOrEmpty(App.MSG.MSG_RPS3))
                {
                    Append(App.MSG.MSG_RPS3);
                }
                if (!string.IsNullOrEmpty(App.MSG.MSG_RPS4))
                {
                    Append(App.MSG.MSG_RPS4);
                }
                if (!string.IsNullOrEmpty(App.MSG.MSG_RPS5))
                {
                    Append(App.MSG.MSG_RPS5);
                }
            }
            Monta_Rodape(E_ENTRADA, E_RPS);            
            await PrintBuffer(_buffer);
            return true;
        }

        /// <summary>
        /// Prints a provisional receipt from a consultation response: the id of its first document,
        /// the message and the protocol, then the RPS messages and the footer. It returns true
        /// after handing the buffer to PrintBuffer.
        /// </summary>
        public async Task<Boolean> Imprime_NFSe_Provisorio(aldeVio.ModelTecnoSpeed.TECNO_RETORNO_CONSULTA_RPS RETORNO)
        {
            bool E_ENTRADA = false;
            bool E_RPS = false;

            if (!Carrega_Impressora())
            {
                return false;
            }

            if (string.IsNullOrEmpty(SelectedDevice))
            {
                return false;
            }

            if ((USA_WIFI == true) && (string.IsNullOrEmpty(IP_WIFI)))
            {
                return false;
            }

            _buffer = null;
            Monta_Cabecalho();           
            AlignCenter();
            BoldMode(DateTime.Now.ToShortDateString() + " - " + DateTime.Now.ToShortTimeString());
            ExpandedMode(PrinterModeState.On);
            // The title depends on App.PARAMETROS.GERA_NFSE, as on the summary slip.
            if (App.PARAMETROS.GERA_NFSE == 1)
            {
                Append("Recibo Provisorio da NFSe");
            }
            else
            {
                Append("Recibo Provisorio do RPS");
            }
            NormalWidth();
            Linha();
            AlignLeft();
            NormalWidth();
            // The documents list must hold at least one entry. An empty list throws here, outside
            // any catch, so the exception reaches the caller.
            Append("id:" + RETORNO.documents[0].id);
            Append("Mensagem:" + RETORNO.message);
            Append("Protocolo:" + RETORNO.protocol);

            //impressao das mensagens do rps
            if (!string.IsNullOrEmpty(App.MSG.MSG_RPS1) || !string.IsNullOrEmpty(App.MSG.MSG_RPS2) || !string.IsNullOrEmpty(App.MSG.MSG_RPS3) || !string.IsNullOrEmpty(App.MSG.MSG_RPS4) || !string.IsNullOrEmpty(App.MSG.MSG_RPS5))
            {
                Linha();
                AlignCenter();
                if (!string.IsNullOrEmpty(App.MSG.MSG_RPS1))
                {
                    Append(App.MSG.MSG_RPS1);
                }
                if (!string.IsNullOrEmpty(App.MSG.MSG_RPS2))
                {
                    Append(App.MSG.MSG_RPS2);
                }
                if (!string.IsNullOrEmpty(App.MSG.MSG_RPS3))
                {
                    Append(App.MSG.MSG_RPS3);
                }
                if (!string.IsNullOrEmpty(App.MSG.MSG_RPS4))
                {
                    Append(App.MSG.MSG_RPS4);
                }
                if (!string.IsNullOrEmpty(App.MSG.MSG_RPS5))
                {
                    Append(App.MSG.MSG_RPS5);
                }
            }
            Monta_Rodape(E_ENTRADA, E_RPS);            
            await PrintBuffer(_buffer);
            return true;
        }
    
        public async Task<Boolean> ImprimeErroTecnospeed(string ERRO_WEBSERVICE)
        {
            if (!Carrega_Impressora())
            {
                return false;
            }

            if (string.IsNullOrEmpty(SelectedDevice))
            {
                return false;
            }

            if ((USA_WIFI == true) && (string.IsNullOrEmpty(IP_WIFI)))
            {
                return false;
            }


            // Prints a web-service error text between the shop header and the plain footer. A null
            // or empty text adds no line, because Append(string) skips it.
            _buffer = null;
            Monta_Cabecalho();
            Append(ERRO_WEBSERVICE);
            Monta_Rodape(false,false);
            await PrintBuffer(_buffer);
            return true;
        }
        #endregion



        #endregion


        #region Modos de impressão

        /// <summary>
        /// Command Enable / Disable Italic font
        /// </summary>
        /// <param name="value"></param>
        public void ItalicMode(string value)
        {
            // Appends whatever bytes the library's Italic(value) returns for the text. This
            // wrapper adds no line feed of its own, since Append(byte[]) never does.
            Append(_command.FontMode.Italic(value));
        }

        /// <summary>
        /// Command Enable / Disable Italic font
        /// </summary>
        /// <param name="state"></param>
        public void ItalicMode(PrinterModeState state)
        {
            // The state overloads switch a mode on or off for the bytes that follow, instead of
            // wrapping a given text.
            Append(_command.FontMode.Italic(state));
        }

        /// <summary>
        /// Command Enable / Disable Bold font
        /// </summary>
        /// <param name="value"></param>
        public void BoldMode(string value)
        {
            // Used for most emphasised lines in this class. The line ending, if any, comes from
            // the library's Bold(value) bytes, since the byte overload of Append adds none.
            Append(_command.FontMode.Bold(value));
        }

        /// <summary>
        /// Command Enable / Disable Bold font
        /// </summary>
        /// <param name="state"></param>
        public void BoldMode(PrinterModeState state)
        {
            Append(_command.FontMode.Bold(state));
        }

        /// <summary>
        /// Command Enable Underline font
        /// </summary>
        /// <param name="value"></param>
        public void UnderlineMode(string value)
        {
            Append(_command.FontMode.Underline(value));
        }

        /// <summary>
        /// Command Enable / Disable Underline font
        /// </summary>
        /// <param name="state"></param>
        public void UnderlineMode(PrinterModeState state)
        {
            Append(_command.FontMode.Underline(state));
        }

        /// <summary>
        /// Command Enabled Double width
        /// </summary>
        /// <param name="value"></param>
        public void ExpandedMode(string value)
        {
            Append(_command.FontMode.Expanded(value));
        }

        /// <summary>
        /// Command Enable / Disable Double width
        /// </summary>
        /// <param name="state"></param>
        public void ExpandedMode(PrinterModeState state)
        {
            // Monta_Cabecalho decides when text fits in this mode by comparing its length with
            // half the line width.
            Append(_command.FontMode.Expanded(state));
        }

        /// <summary>
        /// Command Print String Highlighted
        /// </summary>
        /// <param name="value"></param>
        public void CondensedMode(string value)
        {
            Append(_command.FontMode.Condensed(value));
        }

        /// <summary>
        /// Command Enable / Disable Print String Highlighted
        /// </summary>
        public void CondensedMode(PrinterModeState state)
        {
            // The reports switch this on only for the 58 roll, so that their 42-column rows fit.
            Append(_command.FontMode.Condensed(state));
        }

        /// <summary>
        /// Normal Width
        /// </summary>
        public void NormalWidth()
        {
            // Called after expanded titles throughout the class to return to single width.
            Append(_command.FontWidth.Normal());
        }

        /// <summary>
        /// Double Width 2
        /// </summary>
        public void DoubleWidth2()
        {
            Append(_command.FontWidth.DoubleWidth2());
        }

        /// <summary>
        /// Double Width 3
        /// </summary>
        public void DoubleWidth3()
        {
            Append(_command.FontWidth.DoubleWidth3());
        }

        /// <summary>
        /// Double Height On
        /// </summary>
        public void DuplaAlturaOn()
        {
            Append(_command.FontWidth.DuplaAlturaOn());
        }

        /// <summary>
        /// Double Height Off
        /// </summary>
        public void DuplaAlturaOff()
        {
            Append(_command.FontWidth.DuplaAlturaOff());
        }

        /// <summary>
        /// Alignment left
        /// </summary>
        public void AlignLeft()
        {
            Append(_command.Alignment.Left());
        }

        /// <summary>
        /// Alignment right
        /// </summary>
        public void AlignRight()
        {
            Append(_command.Alignment.Right());
        }

        /// <summary>
        /// Alignment center
        /// </summary>
        public void AlignCenter()
        {
            Append(_command.Alignment.Center());
        }

        /// <summary>
        /// Command Print with full paper cut
        /// </summary>
        public void FullPaperCut()
        {
            Append(_command.PaperCut.Full());
        }

        /// <summary>
        /// Command Print with partial paper cut
        /// </summary>
        public void PartialPaperCut()
        {
            // Monta_Rodape ends every footer with this cut.
            Append(_command.PaperCut.Partial());
        }

        /// <summary>
        /// Command open cash drawer
        /// </summary>
        public void OpenDrawer()
        {
            Append(_command.Drawer.Open());
        }

        /// <summary>
        /// QR Code
        /// </summary>
        /// <param name="qrData"></param>
        public void QrCodePrint(string qrData)
        {
            Append(_command.QrCodePrint.Print(qrData));
        }

        /// <summary>
        /// QR Code with size
        /// </summary>
        /// <param name="qrData"></param>
        /// <param name="qrCodeSize"></param>
        public void QrCodePrint(string qrData, QrCodeSize qrCodeSize)
        {
            Append(_command.QrCodePrint.Print(qrData, qrCodeSize));
        }

        /// <summary>
        /// Code 128
        /// </summary>
        /// <param name="code"></param>
        public void Code128(string code)
        {
            Append(_command.BarCode.Code128(code));
        }

        /// <summary>
        /// Code 39
        /// </summary>
        /// <param name="code"></param>
        public void Code39(string code)
        {
            Append(_command.BarCode.Code39(code));
        }

        /// <summary>
        /// EAN 13
        /// </summary>
        /// <param name="code"></param>
        public void Ean13(string code)
        {
            Append(_command.BarCode.Ean13(code));
        }

        /// <summary>
        /// Append line to buffer.
        /// </summary>
        /// <param name="value"></param>
        public void Append(string value)
        {
            // Adds the text plus a line feed. Null or empty text adds nothing, not even the line
            // feed, so an empty string cannot be used to print a blank line.
            AppendString(value, true);
        }

        /// <summary>
        /// Append line to buffer.
        /// </summary>
        /// <param name="value"></param>
        public void Append(byte[] value)
        {
            // A null command array is ignored, so a library call that returns null leaves the
            // buffer unchanged.
            if (value == null)
                return;

            // Each call copies the existing buffer into a new array, so _buffer is never modified
            // in place, and a reference taken earlier keeps the old bytes.
            List<byte> printQueue = new List<byte>();
            if (_buffer != null)
                printQueue.AddRange(_buffer);

            printQueue.AddRange(value);

            _buffer = printQueue.ToArray();
        }

        /// <summary>
        /// Append string to buffer.
        /// </summary>
        /// <param name="value"></param>
        public void AppendWithoutLf(string value)
        {
            AppendString(value, false);
        }

        /// <summary>
        /// Append string to buffer.
        /// </summary>
        /// <param name="value"></param>
        private void AppendString(string value, bool useLf)
        {
            if (string.IsNullOrEmpty(value))
                return;

            // The line feed is a bare "\n"; NewLine adds "\r" before it.
            if (useLf)
                value += "\n";

            List<byte> printQueue = new List<byte>();
            if (_buffer != null)
                printQueue.AddRange(_buffer);

            // Text is encoded with code page 850, so characters it lacks are replaced by the
            // encoder's default fallback. Plates have their accents removed with RemoverAcentuacao
            // before they get here.
            var bytes = System.Text.Encoding.GetEncoding(850).GetBytes(value);

            printQueue.AddRange(bytes);

            _buffer = printQueue.ToArray();
        }

        /// <summary>
        /// Command Skip a line
        /// </summary>
        public void NewLine()
        {
            // Goes through Append(string), so each call adds "\r\n": the carriage return plus the
            // appended line feed.
            Append("\r");
        }

        /// <summary>
        /// Command Skip lines
        /// </summary>
        /// <param name="lines"></param>
        public void NewLines(int lines)
        {
            // Used by Monta_Rodape for the LINHAS_RODAPE feed and to leave room before the
            // signature on the loss declaration.
            for (int i = 1; i < lines; i++)
            {
                NewLine();
            };
        }

        /// <summary>
        /// Clear the print buffer.
        /// </summary>
        public void Clear()
        {
            // Same effect as the _buffer = null that each print method runs before building.
            _buffer = null;
        }

        #endregion        
    }
}
