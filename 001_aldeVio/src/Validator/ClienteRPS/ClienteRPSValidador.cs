using FluentValidation;
using aldeVio.Models;
using aldeVio.Utils;

namespace aldeVio.Validator.ClienteRPS
{
    /// <summary>
    /// Company (RPS/NFS-e issuer) rules: name, CPF/CNPJ, mobile and contact e-mail are required,
    /// as the menus' registration check expects; the accountant's e-mail may be empty but must be
    /// valid when given.
    /// </summary>
    public class ClienteRPSValidador : AbstractValidator<TAB_CLIENTE_RPS>
    {
        public ClienteRPSValidador()
        {
            RuleFor(c => c.NOME).NotEmpty().WithMessage("Nome não pode ser vazio.");
            RuleFor(c => c.CPF_CNPJ).Must(c => Valida.valida_CPF_CNPJ(c)).WithMessage("CPF ou CNPJ é invalido");
            RuleFor(c => c.CELULAR).NotEmpty().WithMessage("Celular de contato não pode ser vazio.");
            RuleFor(c => c.EMAIL_CONTATO).Must(c => Valida.IsValidEmail(c)).WithMessage("Email de contato é inválido.");
            RuleFor(c => c.EMAIL).Must(c => string.IsNullOrEmpty(c) || Valida.IsValidEmail(c)).WithMessage("Email do contador é inválido.");
        }
    }
}
