/*
 * Keeps a set of numbering counters in one stored TAB_SEQUENCIAL record and hands them out. Every
 * method builds its own SequencialRepository and reads the record with GetAllSequencial. When the
 * record's IDENTIFICADOR is null, it uses the record returned by CriaPadraoSequencial instead.
 * Most Pega_ methods return a counter's value and, when asked to increment, add one, wrap back to
 * 1 past a limit and save the whole record through UpdateSequencial. The ZERA_ and Zera_ methods
 * overwrite counters with fixed values and save.
 */
using aldeVio.Models;
using aldeVio.Services.Sequencial;
using System;
using System.Threading.Tasks;


namespace aldeVio.Utils
{

        /// <summary>
        /// No field keeps the record between calls, so each method works on whatever the last
        /// UpdateSequencial saved. App.SEQUENCIAL_RZ is the one value outside the record that this
        /// class writes.
        /// </summary>
        public static class Pega_Sequencial
    {

        /// <summary>
        /// Returns the record without changing or saving it. Callers get the default record from
        /// CriaPadraoSequencial when the stored one has no IDENTIFICADOR.
        /// </summary>
        public static async Task<TAB_SEQUENCIAL> Pega_TODOS_SEQUENCIAIS()
        {
            ISequencialRepository _sequencialRepository = new SequencialRepository();

            TAB_SEQUENCIAL SEQUENCIAL_ENCONTRADO = await _sequencialRepository.GetAllSequencial();

            TAB_SEQUENCIAL _sequencial = new TAB_SEQUENCIAL();

            // A null IDENTIFICADOR is the test for "no record yet". The same test opens every
            // method below, so a change to how an empty table is detected has to be repeated in
            // each of them.
            if (SEQUENCIAL_ENCONTRADO.IDENTIFICADOR == null)
            {
                _sequencial = await _sequencialRepository.CriaPadraoSequencial();
            }
            else
                _sequencial = SEQUENCIAL_ENCONTRADO;

            return _sequencial;

        }



        /// <summary>
        /// Hands out the general counter SEQUENCIAL in the range 1..9999. With INCREMENTAR false,
        /// the value is only read and nothing is saved.
        /// </summary>
        public static async Task<int> Pega_SEQUENCIAL(Boolean INCREMENTAR)
        {
            ISequencialRepository _sequencialRepository = new SequencialRepository();

            TAB_SEQUENCIAL SEQUENCIAL_ENCONTRADO = await _sequencialRepository.GetAllSequencial();

            TAB_SEQUENCIAL _sequencial = new TAB_SEQUENCIAL();

            if (SEQUENCIAL_ENCONTRADO.IDENTIFICADOR == null)
            {
                _sequencial = await _sequencialRepository.CriaPadraoSequencial();
            }
            else
                _sequencial = SEQUENCIAL_ENCONTRADO;


            // Taken before the increment, so the caller uses the current number and the next call
            // gets the following one. For example, a stored 41 returns 41 and saves 42.
            int RETORNO = _sequencial.SEQUENCIAL;

            if (INCREMENTAR)
            {
                _sequencial.SEQUENCIAL++;


                // Keeps the counter in 1..9999 after the increment. A stored 9999 returns 9999 and
                // saves 1, never 10000.
                if (_sequencial.SEQUENCIAL > 9999)
                {
                    _sequencial.SEQUENCIAL = 1;
                }


                // Saves the whole record, so every other counter is written back with the values
                // read at the start of this call.
                await _sequencialRepository.UpdateSequencial(_sequencial);


            }

            return RETORNO;

        }

            /// <summary>
            /// Forces SEQUENCIAL to 1 and saves, so it returns 1 on every call. The other counters
            /// are written back unchanged.
            /// </summary>
            public static async Task<int> Zera_SEQUENCIAL_ENTRADA()
            {
                ISequencialRepository _sequencialRepository = new SequencialRepository();

                TAB_SEQUENCIAL SEQUENCIAL_ENCONTRADO = await _sequencialRepository.GetAllSequencial();

                TAB_SEQUENCIAL _sequencial = new TAB_SEQUENCIAL();

                if (SEQUENCIAL_ENCONTRADO.IDENTIFICADOR == null)
                {
                    _sequencial = await _sequencialRepository.CriaPadraoSequencial();
                }
                else
                    _sequencial = SEQUENCIAL_ENCONTRADO;


            _sequencial.SEQUENCIAL=1;

                int RETORNO = _sequencial.SEQUENCIAL;

          

            await _sequencialRepository.UpdateSequencial(_sequencial);

            return RETORNO;

        }

        /// <summary>
        /// SERIE_RPS is text. The result is the series as it was before any change.
        /// </summary>
        public static async Task<string> Pega_SERIE_RPS(Boolean INCREMENTAR)
        {
        ISequencialRepository _sequencialRepository = new SequencialRepository();

        TAB_SEQUENCIAL SEQUENCIAL_ENCONTRADO = await _sequencialRepository.GetAllSequencial();

        TAB_SEQUENCIAL _sequencial = new TAB_SEQUENCIAL();

        if (SEQUENCIAL_ENCONTRADO.IDENTIFICADOR == null)
        {
            _sequencial = await _sequencialRepository.CriaPadraoSequencial();
        }
        else
            _sequencial = SEQUENCIAL_ENCONTRADO;


        string RETORNO = _sequencial.SERIE_RPS;

        if (INCREMENTAR)
        {
            // This is string concatenation, not arithmetic: 1.ToString() is "1", so a series "5"
            // is saved as "51", not "6".
            _sequencial.SERIE_RPS = _sequencial.SERIE_RPS + 1.ToString();
            await _sequencialRepository.UpdateSequencial(_sequencial);
        }

        return RETORNO;

}

/// <summary>
/// Works like Pega_SEQUENCIAL but with the range 1..99999, and a wrap also changes SERIE_RPS.
/// </summary>
public static async Task<int> Pega_SEQUENCIAL_RPS(Boolean INCREMENTAR)
{
    ISequencialRepository _sequencialRepository = new SequencialRepository();

    TAB_SEQUENCIAL SEQUENCIAL_ENCONTRADO = await _sequencialRepository.GetAllSequencial();

    TAB_SEQUENCIAL _sequencial = new TAB_SEQUENCIAL();

    if (SEQUENCIAL_ENCONTRADO.IDENTIFICADOR == null)
    {
        _sequencial = await _sequencialRepository.CriaPadraoSequencial();
    }
    else
        _sequencial = SEQUENCIAL_ENCONTRADO;


    int RETORNO = _sequencial.SEQUENCIAL_RPS;

    if (INCREMENTAR)
    {
        _sequencial.SEQUENCIAL_RPS++;


        // On wrap, the method returns the new value 1 instead of the old one. A stored 99999
        // returns 1, saves SEQUENCIAL_RPS as 1 and appends "1" to SERIE_RPS. Below the limit, a
        // stored 120 returns 120 and saves 121.
        if (_sequencial.SEQUENCIAL_RPS > 99999)
        {
            _sequencial.SEQUENCIAL_RPS = 1;
            _sequencial.SERIE_RPS = _sequencial.SERIE_RPS + 1.ToString();

            RETORNO = _sequencial.SEQUENCIAL_RPS;

        }


        await _sequencialRepository.UpdateSequencial(_sequencial);

    }

    return RETORNO;

    }


/// <summary>
/// Unlike the other counters, this one returns the value after the increment when INCREMENTAR is
/// true. A stored 7 saves and returns 8, and a stored 9999 saves and returns 1.
/// </summary>
public static async Task<int> Pega_SEQUENCIAL_RZ(Boolean INCREMENTAR)
{
    ISequencialRepository _sequencialRepository = new SequencialRepository();

    TAB_SEQUENCIAL SEQUENCIAL_ENCONTRADO = await _sequencialRepository.GetAllSequencial();

    TAB_SEQUENCIAL _sequencial = new TAB_SEQUENCIAL();

    if (SEQUENCIAL_ENCONTRADO.IDENTIFICADOR == null)
    {
        _sequencial = await _sequencialRepository.CriaPadraoSequencial();
    }
    else
        _sequencial = SEQUENCIAL_ENCONTRADO;


    int RETORNO = _sequencial.SEQUENCIAL_RZ;

    if (INCREMENTAR)
    {
        _sequencial.SEQUENCIAL_RZ++;


        if (_sequencial.SEQUENCIAL_RZ > 9999)
        {
            _sequencial.SEQUENCIAL_RZ = 1;
        }

            // Overwrites the pre-increment value captured above, so callers of this method get the
            // number just saved.
            RETORNO = _sequencial.SEQUENCIAL_RZ;


            await _sequencialRepository.UpdateSequencial(_sequencial);

    }

            // Set on every call, whether or not it increments, so App.SEQUENCIAL_RZ always holds
            // the value this method last returned.
            App.SEQUENCIAL_RZ = RETORNO;

            return RETORNO;

    }
        /// <summary>
        /// Same pattern as Pega_SEQUENCIAL, for SEQUENCIAL_RELATORIOS. It returns the old value,
        /// wraps 9999 to 1, and saves only when INCREMENTAR is true.
        /// </summary>
        public static async Task<int> Pega_SEQUENCIAL_RELATORIOS(Boolean INCREMENTAR)
        {
            ISequencialRepository _sequencialRepository = new SequencialRepository();

            TAB_SEQUENCIAL SEQUENCIAL_ENCONTRADO = await _sequencialRepository.GetAllSequencial();

            TAB_SEQUENCIAL _sequencial = new TAB_SEQUENCIAL();

            if (SEQUENCIAL_ENCONTRADO.IDENTIFICADOR == null)
            {
                _sequencial = await _sequencialRepository.CriaPadraoSequencial();
            }
            else
                _sequencial = SEQUENCIAL_ENCONTRADO;


            int RETORNO = _sequencial.SEQUENCIAL_RELATORIOS;

            if (INCREMENTAR)
            {
                _sequencial.SEQUENCIAL_RELATORIOS++;


                // A stored 9999 returns 9999 and saves 1.
                if (_sequencial.SEQUENCIAL_RELATORIOS > 9999)
                {
                    _sequencial.SEQUENCIAL_RELATORIOS = 1;
                }


                await _sequencialRepository.UpdateSequencial(_sequencial);

            }
            return RETORNO;

        }
        /// <summary>
        /// Same pattern as Pega_SEQUENCIAL, for SEQUENCIAL_SANGRIA in the range 1..9999. It returns
        /// the value before the increment.
        /// </summary>
        public static async Task<int> Pega_SEQUENCIAL_SANGRIA(Boolean INCREMENTAR)
        {
            ISequencialRepository _sequencialRepository = new SequencialRepository();

            TAB_SEQUENCIAL SEQUENCIAL_ENCONTRADO = await _sequencialRepository.GetAllSequencial();

            TAB_SEQUENCIAL _sequencial = new TAB_SEQUENCIAL();

            if (SEQUENCIAL_ENCONTRADO.IDENTIFICADOR == null)
            {
                _sequencial = await _sequencialRepository.CriaPadraoSequencial();
            }
            else
                _sequencial = SEQUENCIAL_ENCONTRADO;


            int RETORNO = _sequencial.SEQUENCIAL_SANGRIA;

            if (INCREMENTAR)
            {
                _sequencial.SEQUENCIAL_SANGRIA++;


                // Wraps after the increment, so 10000 is never saved.
                if (_sequencial.SEQUENCIAL_SANGRIA > 9999)
                {
                    _sequencial.SEQUENCIAL_SANGRIA = 1;
                }


                await _sequencialRepository.UpdateSequencial(_sequencial);

            }
            return RETORNO;

        }
        /// <summary>
        /// Same pattern as Pega_SEQUENCIAL, for SEQUENCIAL_FUNDO. It returns the old value, and a
        /// save happens only when INCREMENTAR is true.
        /// </summary>
        public static async Task<int> Pega_SEQUENCIAL_FUNDO(Boolean INCREMENTAR)
        {
            ISequencialRepository _sequencialRepository = new SequencialRepository();

            TAB_SEQUENCIAL SEQUENCIAL_ENCONTRADO = await _sequencialRepository.GetAllSequencial();

            TAB_SEQUENCIAL _sequencial = new TAB_SEQUENCIAL();

            if (SEQUENCIAL_ENCONTRADO.IDENTIFICADOR == null)
            {
                _sequencial = await _sequencialRepository.CriaPadraoSequencial();
            }
            else
                _sequencial = SEQUENCIAL_ENCONTRADO;


            int RETORNO = _sequencial.SEQUENCIAL_FUNDO;

            if (INCREMENTAR)
            {
                _sequencial.SEQUENCIAL_FUNDO++;


                // A stored 9999 returns 9999 and saves 1.
                if (_sequencial.SEQUENCIAL_FUNDO > 9999)
                {
                    _sequencial.SEQUENCIAL_FUNDO = 1;
                }


                await _sequencialRepository.UpdateSequencial(_sequencial);

            }
            return RETORNO;

        }
        /// <summary>
        /// Same pattern as Pega_SEQUENCIAL, for SEQUENCIAL_ABERTURA in the range 1..9999. It
        /// returns the value before the increment.
        /// </summary>
        public static async Task<int> Pega_SEQUENCIAL_ABERTURA(Boolean INCREMENTAR)
        {
            ISequencialRepository _sequencialRepository = new SequencialRepository();

            TAB_SEQUENCIAL SEQUENCIAL_ENCONTRADO = await _sequencialRepository.GetAllSequencial();

            TAB_SEQUENCIAL _sequencial = new TAB_SEQUENCIAL();

            if (SEQUENCIAL_ENCONTRADO.IDENTIFICADOR == null)
            {
                _sequencial = await _sequencialRepository.CriaPadraoSequencial();
            }
            else
                _sequencial = SEQUENCIAL_ENCONTRADO;


            int RETORNO = _sequencial.SEQUENCIAL_ABERTURA;

            if (INCREMENTAR)
            {
                _sequencial.SEQUENCIAL_ABERTURA++;


                if (_sequencial.SEQUENCIAL_ABERTURA > 9999)
                {
                    _sequencial.SEQUENCIAL_ABERTURA = 1;
                }

                // Saves the whole record, including the counters this method did not touch.
                await _sequencialRepository.UpdateSequencial(_sequencial);

            }
            return RETORNO;

        }
        /// <summary>
        /// Same pattern as Pega_SEQUENCIAL, for SEQUENCIAL_EXTRA_1. It returns the old value and
        /// wraps 9999 to 1.
        /// </summary>
        public static async Task<int> Pega_SEQUENCIAL_EXTRA_1(Boolean INCREMENTAR)
        {
            ISequencialRepository _sequencialRepository = new SequencialRepository();

            TAB_SEQUENCIAL SEQUENCIAL_ENCONTRADO = await _sequencialRepository.GetAllSequencial();

            TAB_SEQUENCIAL _sequencial = new TAB_SEQUENCIAL();

            if (SEQUENCIAL_ENCONTRADO.IDENTIFICADOR == null)
            {
                _sequencial = await _sequencialRepository.CriaPadraoSequencial();
            }
            else
                _sequencial = SEQUENCIAL_ENCONTRADO;


            int RETORNO = _sequencial.SEQUENCIAL_EXTRA_1;

            if (INCREMENTAR)
            {
                _sequencial.SEQUENCIAL_EXTRA_1++;


                if (_sequencial.SEQUENCIAL_EXTRA_1 > 9999)
                {
                    _sequencial.SEQUENCIAL_EXTRA_1 = 1;
                }

                await _sequencialRepository.UpdateSequencial(_sequencial);

            }
            return RETORNO;

        }
        /// <summary>
        /// Same pattern as Pega_SEQUENCIAL, for SEQUENCIAL_EXTRA_2. It returns the old value and
        /// wraps 9999 to 1.
        /// </summary>
        public static async Task<int> Pega_SEQUENCIAL_EXTRA_2(Boolean INCREMENTAR)
        {
            ISequencialRepository _sequencialRepository = new SequencialRepository();

            TAB_SEQUENCIAL SEQUENCIAL_ENCONTRADO = await _sequencialRepository.GetAllSequencial();

            TAB_SEQUENCIAL _sequencial = new TAB_SEQUENCIAL();

            if (SEQUENCIAL_ENCONTRADO.IDENTIFICADOR == null)
            {
                _sequencial = await _sequencialRepository.CriaPadraoSequencial();
            }
            else
                _sequencial = SEQUENCIAL_ENCONTRADO;


            int RETORNO = _sequencial.SEQUENCIAL_EXTRA_2;

            if (INCREMENTAR)
            {
                _sequencial.SEQUENCIAL_EXTRA_2++;


                if (_sequencial.SEQUENCIAL_EXTRA_2 > 9999)
                {
                    _sequencial.SEQUENCIAL_EXTRA_2 = 1;
                }

                await _sequencialRepository.UpdateSequencial(_sequencial);

            }
            return RETORNO;

        }
        /// <summary>
        /// Same pattern as Pega_SEQUENCIAL, for SEQUENCIAL_EXTRA_3. It returns the old value and
        /// wraps 9999 to 1.
        /// </summary>
        public static async Task<int> Pega_SEQUENCIAL_EXTRA_3(Boolean INCREMENTAR)
        {
            ISequencialRepository _sequencialRepository = new SequencialRepository();

            TAB_SEQUENCIAL SEQUENCIAL_ENCONTRADO = await _sequencialRepository.GetAllSequencial();

            TAB_SEQUENCIAL _sequencial = new TAB_SEQUENCIAL();

            if (SEQUENCIAL_ENCONTRADO.IDENTIFICADOR == null)
            {
                _sequencial = await _sequencialRepository.CriaPadraoSequencial();
            }
            else
                _sequencial = SEQUENCIAL_ENCONTRADO;


            int RETORNO = _sequencial.SEQUENCIAL_EXTRA_3;

            if (INCREMENTAR)
            {
                _sequencial.SEQUENCIAL_EXTRA_3++;


                if (_sequencial.SEQUENCIAL_EXTRA_3 > 9999)
                {
                    _sequencial.SEQUENCIAL_EXTRA_3 = 1;
                }

                await _sequencialRepository.UpdateSequencial(_sequencial);

            }
            return RETORNO;

        }
            /// <summary>
            /// Hands out SEQUENCIAL_ZERA_TOTAL with the same return-then-increment pattern. After
            /// ZERA_CONTADOR_ZERAMENTO has set it to 0, the first incrementing call returns 0 and
            /// saves 1.
            /// </summary>
            public static async Task<int> Pega_SEQUENCIAL_ZERAMENTO_TOTAL(Boolean INCREMENTAR)
            {
                ISequencialRepository _sequencialRepository = new SequencialRepository();

                TAB_SEQUENCIAL SEQUENCIAL_ENCONTRADO = await _sequencialRepository.GetAllSequencial();

                TAB_SEQUENCIAL _sequencial = new TAB_SEQUENCIAL();

                if (SEQUENCIAL_ENCONTRADO.IDENTIFICADOR == null)
                {
                    _sequencial = await _sequencialRepository.CriaPadraoSequencial();
                }
                else
                    _sequencial = SEQUENCIAL_ENCONTRADO;


                int RETORNO = _sequencial.SEQUENCIAL_ZERA_TOTAL;

                if (INCREMENTAR)
                {
                    _sequencial.SEQUENCIAL_ZERA_TOTAL++;


                    // A stored 9999 returns 9999 and saves 1.
                    if (_sequencial.SEQUENCIAL_ZERA_TOTAL > 9999)
                    {
                        _sequencial.SEQUENCIAL_ZERA_TOTAL = 1;
                    }

                    await _sequencialRepository.UpdateSequencial(_sequencial);

                }
                return RETORNO;

            }

        /// <summary>
        /// Resets ten counters to 1 in a single save. SERIE_RPS and SEQUENCIAL_ZERA_TOTAL keep
        /// their values.
        /// </summary>
        public static async Task<int> ZERA_SEQUENCIAIS()
        {
            ISequencialRepository _sequencialRepository = new SequencialRepository();

            TAB_SEQUENCIAL SEQUENCIAL_ENCONTRADO = await _sequencialRepository.GetAllSequencial();

            TAB_SEQUENCIAL _sequencial = new TAB_SEQUENCIAL();

            if (SEQUENCIAL_ENCONTRADO.IDENTIFICADOR == null)
            {
                _sequencial = await _sequencialRepository.CriaPadraoSequencial();
            }
            else
                _sequencial = SEQUENCIAL_ENCONTRADO;


            // Each reset value is 1, not 0, matching the value the Pega_ methods wrap to.
            _sequencial.SEQUENCIAL = 1;

            _sequencial.SEQUENCIAL_ABERTURA = 1;
            _sequencial.SEQUENCIAL_EXTRA_1 = 1;
            _sequencial.SEQUENCIAL_EXTRA_2 = 1;
            _sequencial.SEQUENCIAL_EXTRA_3 = 1;
            _sequencial.SEQUENCIAL_FUNDO = 1;
            _sequencial.SEQUENCIAL_RELATORIOS = 1;
            _sequencial.SEQUENCIAL_RPS = 1;
            _sequencial.SEQUENCIAL_RZ = 1;
            _sequencial.SEQUENCIAL_SANGRIA = 1;

                // Returned unchanged: this method does not add to SEQUENCIAL_ZERA_TOTAL. Counting
                // resets is left to Pega_SEQUENCIAL_ZERAMENTO_TOTAL.
                int RETORNO = _sequencial.SEQUENCIAL_ZERA_TOTAL;

            await _sequencialRepository.UpdateSequencial(_sequencial);

            return RETORNO;

        }
        /// <summary>
        /// Clears only the reset counter and leaves every other counter as read.
        /// </summary>
        public static async Task<int> ZERA_CONTADOR_ZERAMENTO()
        {
            ISequencialRepository _sequencialRepository = new SequencialRepository();

            TAB_SEQUENCIAL SEQUENCIAL_ENCONTRADO = await _sequencialRepository.GetAllSequencial();

            TAB_SEQUENCIAL _sequencial = new TAB_SEQUENCIAL();

            if (SEQUENCIAL_ENCONTRADO.IDENTIFICADOR == null)
            {
                _sequencial = await _sequencialRepository.CriaPadraoSequencial();
            }
            else
                _sequencial = SEQUENCIAL_ENCONTRADO;


            // Set to 0, below the 1 that the other resets use, so the method returns 0 and the
            // next Pega_SEQUENCIAL_ZERAMENTO_TOTAL(true) returns 0 and saves 1.
            _sequencial.SEQUENCIAL_ZERA_TOTAL = 0;

            int RETORNO = _sequencial.SEQUENCIAL_ZERA_TOTAL;

            await _sequencialRepository.UpdateSequencial(_sequencial);

            return RETORNO;

        }

    }
}
