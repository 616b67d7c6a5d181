/*
 * Validates a TAB_OPERADORES record: the code must be non-empty and non-zero, and the name and
 * password must be non-empty.
 */
using FluentValidation;
using aldeVio.Models;

namespace aldeVio.Validator.Operadores
{
    public class OperadorValidator : AbstractValidator<TAB_OPERADORES>
    {
        public OperadorValidator()
        {
            RuleFor(c => c.CODIGO_OPERADOR).NotEmpty().WithMessage("Código não deve ser vazio.");
            // Zero gets its own message, so together with NotEmpty above a zero code can produce
            // two errors.
            RuleFor(c => c.CODIGO_OPERADOR).NotEqual(0).WithMessage("Código deve ser maior que Zero.");
            RuleFor(c => c.NOME_OPERADOR).NotEmpty().WithMessage("Nome não pode ser vazio.");
            RuleFor(c => c.SENHA_OPERADOR).NotEmpty().WithMessage("Senha não pode ser vazia.");
        }
    }
}
