/*
 * Takes the user back to the page whose ToString equals "aldeVio.MainPage". It removes every page
 * stacked between that page and the top of the navigation stack, then pops the top page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace aldeVio.Utils
{
    public static class BackToHome
    {
        public static void VoltarNome(INavigation _navigation)
        {
            String Pagina = "aldeVio.MainPage";

            List<Page> PAGINAS = _navigation.NavigationStack.ToList();

            // Reversing puts the top of the stack first. RemoveAt(0) then leaves the current page
            // alone, so PopAsync can remove it at the end.
            PAGINAS.Reverse();
            PAGINAS.RemoveAt(0);
            List<Page> manter = new List<Page>();

            foreach (var item in PAGINAS)
                    {
                    if(item.ToString() == Pagina)
                    {
                        break;
                    }
                    manter.Add(item);
                }

            foreach (var item in manter)
            {
                if (item.ToString() == Pagina)
                {
                    break;
                }
                else
                    _navigation.RemovePage(item);

            }

            _navigation.PopAsync();

        }

    }
}
