using System.Linq;
using Xunit;

namespace aldeVio.Tests
{
    /// <summary>Issue 5: start-up, first-run registration, login page, operator login, main menu.</summary>
    public class InicioTests : Cenario
    {
        [Fact]
        public void Primeiro_uso_registra_o_aparelho_inativo_por_7_dias_e_cria_os_padroes()
        {
            var cnpj = Registrar();
            var aut = Tabela("TAB_AUTORIZADO").Single(a => (string)a["CPF_CNPJ"] == cnpj);
            Assert.False((bool)aut["ATIVO"]);
            Assert.Equal(7, ((System.DateTime)aut["DATA_VALIDADE"] - System.DateTime.Now).TotalDays, 0);
            foreach (var t in new[] { "TAB_SENHAS", "TAB_MSG", "TAB_PARAMETROS", "TAB_EXTRAS", "TAB_SEQUENCIAL" })
                Assert.Contains(Tabela(t), r => (string)r["IDENTIFICADOR"] == cnpj);
        }
    }
}
