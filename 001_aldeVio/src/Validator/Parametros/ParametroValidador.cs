/*
 * Declares no rules, so every TAB_PARAMETROS instance validates successfully.
 */
using FluentValidation;
using aldeVio.Models;

namespace aldeVio.Validator.Parametros
{
    public class ParametroValidador : AbstractValidator<TAB_PARAMETROS>
    {
        public ParametroValidador()
        {
        }
    }
}
