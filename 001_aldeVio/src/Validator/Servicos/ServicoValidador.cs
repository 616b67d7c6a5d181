/*
 * Validates a TAB_SERVICOS record: the code must be non-empty and non-zero, and the description
 * and value must be non-empty.
 */
using FluentValidation;
using aldeVio.Models;

namespace aldeVio.Validator.Servicos
{
    public class ServicoValidador : AbstractValidator<TAB_SERVICOS>
    {
        public ServicoValidador()
        {
            RuleFor(c => c.CODIGO_SERVICO).NotEmpty().WithMessage("Código não pode ser vazio.");
            RuleFor(c => c.CODIGO_SERVICO).NotEqual(0).WithMessage("Código não pode ser zero.");
            // WithMessage attaches only to NotEmpty, so a null description also gets NotNull's
            // default message.
            RuleFor(c => c.DESCRICAO).NotNull().NotEmpty().WithMessage("Nome do serviço não pode ser vazio.");
            RuleFor(c => c.VALOR_SERVICO).NotEmpty().WithMessage("Valor do serviço não pode ser vazio.");
        }
    }
}
