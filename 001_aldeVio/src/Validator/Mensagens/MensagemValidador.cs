/*
 * Declares no rules, so every TAB_MSG instance validates successfully.
 */
using FluentValidation;
using aldeVio.Models;

namespace aldeVio.Validator.Mensagens
{
    public class MensagemValidador : AbstractValidator<TAB_MSG>
    {
        public MensagemValidador()
        {
        }
    }
}
