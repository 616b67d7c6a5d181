// The Host's input: a line answers the dialog on screen; otherwise it acts on the current page (see README).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace aldeVio.Host
{
    public partial class Telefone
    {
        static readonly CultureInfo PtBr = new CultureInfo("pt-BR");
        int _vistas;

        /// <summary>
        /// One line of input. With a dialog on screen the line answers it. Otherwise:
        ///   mostra                 prints what the current page shows and binds
        ///   Nome=valor             sets a named control's value, or else a bound property of the page
        ///   clica Nome             clicks a named button (or a button or toolbar item by its text)
        ///   executa Comando [arg]  runs a bound command
        ///   toca Lista N           taps row N (from 0) of a named list
        ///   menu Lista N Texto     runs the context action (long press) or swipe item with that text on row N of a named list
        ///   linha Lista N [K]      presses the K-th button (from 0; the first without K) inside row N of a named list
        ///   volta                  the phone's back button
        ///   offline | online       the phone's connection
        ///   espera texto           waits (up to a minute) until a line with that text has been printed
        /// </summary>
        public void Executar(string linha)
        {
            if (linha == null) return;
            if (linha.StartsWith("espera "))
            {
                try { _vistas = EsperarIndice(linha.Substring(7).Trim(), 60, _vistas) + 1; }
                catch (TimeoutException) { Escrever("[espera] não apareceu: " + linha.Substring(7).Trim()); }
                return;
            }
            if (ResponderDialogo(linha)) return;
            linha = linha.Trim();
            if (linha.Length == 0) return;
            Laco.Post(_ =>
            {
                try { Interpretar(linha); }
                catch (Exception e) { Escrever("[erro] " + e.GetBaseException().Message); }
            }, null);
        }

        void Interpretar(string linha)
        {
            var pagina = PaginaAtual ?? Topo();
            string verbo = linha.Split(' ')[0], resto = linha.Substring(verbo.Length).Trim();
            switch (verbo)
            {
                case "mostra": Mostrar(pagina); return;
                case "clica": Clicar(pagina, resto); return;
                case "executa":
                    {
                        var partes = resto.Split(new[] { ' ' }, 2);
                        var cmd = Propriedade(pagina.BindingContext, partes[0])?.GetValue(pagina.BindingContext) as ICommand
                            ?? throw new ArgumentException("comando não encontrado: " + partes[0]);
                        cmd.Execute(partes.Length > 1 ? partes[1] : null);
                        return;
                    }
                case "toca":
                    {
                        var partes = resto.Split(' ');
                        Lista(pagina, partes[0]).NotifyRowTapped(int.Parse(partes[1]), null);
                        return;
                    }
                case "menu":
                    {
                        var partes = resto.Split(new[] { ' ' }, 3);
                        var celula = Lista(pagina, partes[0]).TemplatedItems[int.Parse(partes[1])];
                        var acao = celula.ContextActions.FirstOrDefault(m => m.Text == partes[2])
                            ?? Arvore(celula).OfType<SwipeView>().SelectMany(s => new[] { s.LeftItems, s.RightItems, s.TopItems, s.BottomItems })
                                .Where(i => i != null).SelectMany(i => i).OfType<SwipeItem>().FirstOrDefault(m => m.Text == partes[2])
                            ?? throw new ArgumentException("ação não encontrada: " + partes[2]);
                        if (acao is SwipeItem deslize) deslize.OnInvoked();
                        else ((IMenuItemController)acao).Activate();
                        return;
                    }
                case "linha":
                    {
                        var partes = resto.Split(' ');
                        var botao = Arvore(Lista(pagina, partes[0]).TemplatedItems[int.Parse(partes[1])]).OfType<Button>()
                            .Skip(partes.Length > 2 ? int.Parse(partes[2]) : 0).FirstOrDefault()
                            ?? throw new ArgumentException("botão não encontrado na linha " + partes[1]);
                        botao.SendClicked();
                        return;
                    }
                case "volta":
                    if (pagina.SendBackButtonPressed()) return;
                    if (App.MainPage.Navigation.ModalStack.Count > 0) App.MainPage.Navigation.PopModalAsync();
                    else if (App.MainPage is NavigationPage np && np.Navigation.NavigationStack.Count > 1) np.PopAsync();
                    else Encerrar();
                    return;
                case "offline":
                case "online":
                    Conexao(verbo == "online");
                    return;
            }
            int igual = linha.IndexOf('=');
            if (igual <= 0) throw new ArgumentException("não entendi: " + linha);
            Definir(pagina, linha.Substring(0, igual).Trim(), linha.Substring(igual + 1));
        }

        /// <summary>Switches the phone's connection in both connectivity stand-ins.</summary>
        public static void Conexao(bool ligada)
        {
            Plugin.Connectivity.CrossConnectivity.SetConnected(ligada);
            Xamarin.Essentials.Connectivity.SetNetworkAccess(ligada ? Xamarin.Essentials.NetworkAccess.Internet : Xamarin.Essentials.NetworkAccess.None);
        }

        /// <summary>The element registered under a name (x:Name) in the page or in any view inside it.</summary>
        public static object Nomeado(Element raiz, string nome)
        {
            foreach (var e in Arvore(raiz))
            {
                var achado = e.FindByName(nome);
                if (achado != null) return achado;
                var campo = e.GetType().GetField(nome, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (campo != null && campo.GetValue(e) is Element el) return el;
            }
            return null;
        }

        static ListView Lista(Page pagina, string nome) =>
            Nomeado(pagina, nome) as ListView ?? throw new ArgumentException("lista não encontrada: " + nome);

        static IEnumerable<Element> Arvore(Element raiz)
        {
            yield return raiz;
            foreach (var filho in ((IElementController)raiz).LogicalChildren.ToList())
                foreach (var e in Arvore(filho))
                    yield return e;
        }

        static PropertyInfo Propriedade(object o, string nome) =>
            o?.GetType().GetProperty(nome, BindingFlags.Instance | BindingFlags.Public | BindingFlags.FlattenHierarchy);

        void Clicar(Page pagina, string nome)
        {
            switch (Nomeado(pagina, nome) ?? Arvore(pagina).OfType<Button>().FirstOrDefault(b => b.Text == nome))
            {
                case Button b: b.SendClicked(); return;
                case ImageButton ib: ib.SendClicked(); return;
                case View v when v.GestureRecognizers.OfType<TapGestureRecognizer>().Any():
                    foreach (var t in v.GestureRecognizers.OfType<TapGestureRecognizer>().ToList()) t.SendTapped(v);
                    return;
            }
            var item = pagina.ToolbarItems.FirstOrDefault(t => t.Text == nome)
                ?? (pagina.Parent as Page)?.ToolbarItems.FirstOrDefault(t => t.Text == nome);
            if (item == null) throw new ArgumentException("botão não encontrado: " + nome);
            ((IMenuItemController)item).Activate();
        }

        void Definir(Page pagina, string nome, string valor)
        {
            switch (Nomeado(pagina, nome))
            {
                case Entry e:
                    Focar(e, true);
                    e.Text = valor;
                    Focar(e, false);
                    e.SendCompleted();
                    return;
                case Editor ed: Focar(ed, true); ed.Text = valor; Focar(ed, false); return;
                case SearchBar sb: sb.Text = valor; sb.OnSearchButtonPressed(); return;
                case Switch sw: sw.IsToggled = Verdadeiro(valor); return;
                case CheckBox cb: cb.IsChecked = Verdadeiro(valor); return;
                case Xamarin.Forms.RadioButton rb: rb.IsChecked = Verdadeiro(valor); return;
                case DatePicker dp: dp.Date = DateTime.Parse(valor, PtBr); return;
                case Picker pk:
                    {
                        var itens = (pk.ItemsSource ?? (IEnumerable)pk.Items).Cast<object>().ToList();
                        int i = itens.FindIndex(o => string.Equals(Exibicao(pk, o), valor.Trim(), StringComparison.OrdinalIgnoreCase));
                        pk.SelectedIndex = i >= 0 ? i : int.Parse(valor);
                        return;
                    }
                case BindableObject outro:
                    var p = Propriedade(outro, "Text") ?? Propriedade(outro, "SelectedIndex") ?? Propriedade(outro, "IsChecked");
                    if (p != null) { p.SetValue(outro, Converter(valor, p.PropertyType)); return; }
                    break;
            }
            var ctx = pagina.BindingContext;
            var prop = Propriedade(ctx, nome) ?? throw new ArgumentException("nada com o nome " + nome);
            prop.SetValue(ctx, Converter(valor, prop.PropertyType));
        }

        static void Focar(VisualElement v, bool foco) =>
            v.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, foco);

        static bool Verdadeiro(string v) => new[] { "1", "s", "sim", "true", "on" }.Contains(v.Trim().ToLowerInvariant());

        static object Converter(string valor, Type tipo)
        {
            var t = Nullable.GetUnderlyingType(tipo) ?? tipo;
            if (t == typeof(string)) return valor;
            if (valor.Trim().Length == 0 && t != tipo) return null;
            if (t == typeof(bool)) return Verdadeiro(valor);
            if (t.IsEnum) return Enum.Parse(t, valor, true);
            if (t == typeof(DateTime)) return DateTime.Parse(valor, PtBr);
            return System.Convert.ChangeType(valor.Trim(), t, PtBr);
        }

        static string Exibicao(Picker pk, object item)
        {
            if (item is string s) return s;
            if (pk.ItemDisplayBinding is Binding b && b.Path != null)
                return Propriedade(item, b.Path)?.GetValue(item)?.ToString();
            return item?.ToString();
        }

        /// <summary>Prints the current page: its named controls with their values, then what its view model binds.</summary>
        public void Mostrar(Page pagina)
        {
            Escrever($"[mostra] {pagina.GetType().Name} \"{pagina.Title}\"");
            var vistos = new HashSet<object>();
            foreach (var e in Arvore(pagina))
            {
                var nomes = NomesDe(e);
                foreach (var par in nomes)
                    if (vistos.Add(par.Value)) Escrever($"  #{par.Key}: {Descrever(par.Value)}");
            }
            foreach (var t in pagina.ToolbarItems) Escrever($"  [barra] {t.Text}");
            var ctx = pagina.BindingContext;
            if (ctx == null) return;
            foreach (var p in ctx.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public).OrderBy(p => p.Name))
            {
                // what the app declares, not what Xamarin.Forms' own page carries (a page bound to itself)
                if (p.GetIndexParameters().Length > 0 || p.DeclaringType.Assembly == typeof(Element).Assembly) continue;
                object v;
                try { v = p.GetValue(ctx); } catch { continue; }
                if (v is ICommand) Escrever($"  >{p.Name}");
                else if (v is string || v == null || v.GetType().IsPrimitive || v is decimal || v is DateTime || v.GetType().IsEnum) Escrever($"  {p.Name} = {Formatar(v)}");
                else if (v is ICollection c) Escrever($"  {p.Name} = [{c.Count}] {string.Join(" | ", c.Cast<object>().Take(10).Select(Resumo))}");
                else if (v.GetType().Namespace?.StartsWith("aldeVio") == true) Escrever($"  {p.Name} = {Resumo(v)}");
            }
        }

        static IEnumerable<KeyValuePair<string, object>> NomesDe(Element e)
        {
            var escopo = NameScope.GetNameScope(e);
            var campo = escopo?.GetType().GetField("_names", BindingFlags.Instance | BindingFlags.NonPublic);
            if (campo?.GetValue(escopo) is IDictionary<string, object> nomes)
                foreach (var par in nomes) yield return par;
        }

        static string Formatar(object v) => v == null ? "(nulo)" : v is IFormattable f ? f.ToString(null, PtBr) : v.ToString();

        /// <summary>A model row in one line: its non-empty simple properties.</summary>
        public static string Resumo(object o)
        {
            if (o == null || o is string || o.GetType().IsPrimitive || o is decimal) return Formatar(o);
            var partes = o.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .Where(p => p.GetIndexParameters().Length == 0 && (p.PropertyType == typeof(string) || p.PropertyType.IsPrimitive || p.PropertyType == typeof(decimal)))
                .Select(p => { object v; try { v = p.GetValue(o); } catch { v = null; } return (p.Name, v); })
                .Where(x => x.v != null && !(x.v is string s && s.Length == 0) && !(x.v is int i && i == 0) && !(x.v is decimal d && d == 0))
                .Take(8).Select(x => $"{x.Name}={Formatar(x.v)}");
            return "{" + string.Join(", ", partes) + "}";
        }

        static string Descrever(object o)
        {
            switch (o)
            {
                case Entry e: return $"Entry \"{e.Text}\"" + (e.IsEnabled ? "" : " (inativo)") + (e.IsVisible ? "" : " (oculto)");
                case Editor e: return $"Editor \"{e.Text}\"";
                case Label l: return $"Label \"{l.Text}\"" + (l.IsVisible ? "" : " (oculto)");
                case Button b: return $"Button \"{b.Text}\"" + (b.IsEnabled ? "" : " (inativo)") + (b.IsVisible ? "" : " (oculto)");
                case Switch s: return $"Switch {(s.IsToggled ? "ligado" : "desligado")}";
                case Picker p: return $"Picker [{string.Join(" | ", (p.ItemsSource ?? (IEnumerable)p.Items).Cast<object>().Select(i => Exibicao(p, i)))}] escolhido: {p.SelectedIndex}";
                case ListView lv: return $"ListView [{(lv.ItemsSource as IEnumerable)?.Cast<object>().Count() ?? 0}] {string.Join(" | ", ((lv.ItemsSource as IEnumerable)?.Cast<object>() ?? new object[0]).Take(10).Select(Resumo))}";
                case VisualElement v: return v.GetType().Name + (v.IsVisible ? "" : " (oculto)");
                default: return o?.GetType().Name;
            }
        }
    }
}
