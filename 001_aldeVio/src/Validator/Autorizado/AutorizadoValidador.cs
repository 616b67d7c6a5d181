using FluentValidation;
using aldeVio.Models;

namespace aldeVio.Validator.Autorizado
{
    /// <summary>
    /// Device licence record rules, as first asked at start-up: store name, store number 1 to 9 and
    /// the person responsible for the device.
    /// </summary>
    public class AutorizadoValidador : AbstractValidator<TAB_AUTORIZADO>
    {
        public AutorizadoValidador()
        {
            RuleFor(c => c.NOME_LOJA).NotEmpty().WithMessage("Nome da Loja não pode ser vazio.");
            RuleFor(c => c.NUMERO_LOJA).InclusiveBetween(1, 9).WithMessage("Número da Loja deve ser de 1 a 9.");
            RuleFor(c => c.SOLICITADO_POR).NotEmpty().WithMessage("Responsável não pode ser vazio.");
        }
    }
}
