/*
 * Validates a TAB_CONVENIO record: name and phone are required, the phone needs ten or more
 * characters, and CPF_CNPJ must pass Valida.valida_CPF_CNPJ.
 */
using FluentValidation;
using aldeVio.Models;
using aldeVio.Utils;

namespace aldeVio.Validator.Convenios
{
    public class ConvenioValidador : AbstractValidator<TAB_CONVENIO>
    {
        public ConvenioValidador()
        {
            RuleFor(c => c.NOME).NotEmpty().WithMessage("Nome não pode ser vazio.");
            RuleFor(c => c.TELEFONE).NotEmpty().WithMessage("Telefone de contato não pode ser vazio ou incompleto.");
            // A null phone passes this length rule and is caught by the NotEmpty rule above.
            RuleFor(c => c.TELEFONE).MinimumLength(10).WithMessage("Celular de contato está incompleto.");
            RuleFor(c => c.CPF_CNPJ).Must(c => Valida.valida_CPF_CNPJ(c)).WithMessage("CPF ou CNPJ é invalido");
        }
    }
}
