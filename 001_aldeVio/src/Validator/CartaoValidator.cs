/*
 * Declares validation rules for a TAB_CARTOES record: the code must be non-empty and non-zero, and
 * the name must be non-empty.
 */
using FluentValidation;
using aldeVio.Models;

namespace aldeVio.Validator
{
    public class CartaoValidator : AbstractValidator<TAB_CARTOES>
    {
        public CartaoValidator()
        {
            RuleFor(c => c.COD_CARTAO).NotEmpty().WithMessage("Código não pode ser vazio.");
            RuleFor(c => c.COD_CARTAO).NotEqual(0).WithMessage("Código não pode ser zero.");
            RuleFor(c => c.NOME_CARTAO).NotEmpty().WithMessage("Nome não pode ser vazio.");
        }
    }
}
