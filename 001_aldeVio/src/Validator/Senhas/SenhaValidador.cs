/*
 * Requires SENHA_MESTRE to be set; the custom message applies to NotEmpty only, so a null value
 * also reports NotNull's default message.
 */
using FluentValidation;
using aldeVio.Models;

namespace aldeVio.Validator.Senhas
{
    public class SenhaValidador : AbstractValidator<TAB_SENHAS>
    {
        public SenhaValidador()
        {
            RuleFor(c => c.SENHA_MESTRE).NotNull().NotEmpty().WithMessage("Senha MESTRE não pode ser vazio.");
        }
    }
}
