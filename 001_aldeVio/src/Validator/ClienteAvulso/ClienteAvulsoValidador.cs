using FluentValidation;
using aldeVio.Models;
using aldeVio.Utils;

namespace aldeVio.Validator.ClienteAvulso
{
    /// <summary>
    /// Walk-in client rules: at least a valid CPF/CNPJ and the name.
    /// </summary>
    public class ClienteAvulsoValidador : AbstractValidator<TAB_CLIENTES_AVULSOS>
    {
        public ClienteAvulsoValidador()
        {
            RuleFor(c => c.CPF_CNPJ).Must(c => Valida.valida_CPF_CNPJ(c)).WithMessage("CPF ou CNPJ é invalido");
            RuleFor(c => c.NOME).NotEmpty().WithMessage("Nome não pode ser vazio.");
        }
    }
}
