/*
 * Base view model for the service screens. It exposes CODIGO_SERVICO, DESCRICAO, VALOR_SERVICO and
 * PRECO_FIXO of the _servico record as bindable pass-through properties, plus a bindable
 * ServicoList and the IsBusy and LoadingMessage pair. Derived view models set the navigation,
 * validator, repository and record fields. The record properties dereference _servico, so they
 * work only after it is assigned.
 */
using FluentValidation.Results;
using aldeVio.Models;
using aldeVio.Services.Servicos;
using aldeVio.Validator.Servicos;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace aldeVio.ViewModels.Servicos
{
    public class BaseServicoViewModel : INotifyPropertyChanged
    {
        #region Fields
        public TAB_SERVICOS _servico;
        public INavigation _navigation;
        public ServicoValidador _servicoValidator;
        public IServicoRepository _servicoRepository;
        string loadingMessage;
        bool isbusy;
        List<TAB_SERVICOS> _servicoList;
        #endregion

        #region Properties

        public string LoadingMessage
        {
            get
            {
                return loadingMessage;
            }
            set
            {
                loadingMessage = value;
                NotifyPropertyChanged(nameof(LoadingMessage));
            }
        }
        /// <summary>
        /// Derived commands return early while this is true, so it also prevents overlapping
        /// repository calls.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return isbusy;
            }
            set
            {
                isbusy = value;
                NotifyPropertyChanged(nameof(IsBusy));
            }
        }

        public int CODIGO_SERVICO
        {
            get { return _servico.CODIGO_SERVICO; }
            set
            {
                _servico.CODIGO_SERVICO = value;
                NotifyPropertyChanged(nameof(CODIGO_SERVICO));
            }
        }
        public string DESCRICAO
        {
            get { return _servico.DESCRICAO; }
            set
            {
                // Stored upper-cased, so "troca" reads back as "TROCA"; a null value makes ToUpper
                // throw before anything is stored.
                _servico.DESCRICAO = value.ToUpper();
                NotifyPropertyChanged(nameof(DESCRICAO));
            }
        }
        public decimal VALOR_SERVICO
        {
            get { return _servico.VALOR_SERVICO; }
            set
            {
                _servico.VALOR_SERVICO = value;
                NotifyPropertyChanged(nameof(VALOR_SERVICO));
            }
        }
        /// <summary>
        /// Held as an int rather than a bool; AddServicoViewModel sets it to 1 for each new record.
        /// </summary>
        public int PRECO_FIXO
        {
            get { return _servico.PRECO_FIXO; }
            set
            {
                _servico.PRECO_FIXO = value;
                NotifyPropertyChanged(nameof(PRECO_FIXO));
            }
        }

        /// <summary>
        /// Assigning a new list raises the notification; changing the contents of the existing List
        /// does not, since List&lt;T&gt; raises no change events.
        /// </summary>
        public List<TAB_SERVICOS> ServicoList
        {
            get
            {
                return _servicoList;
            }
            set
            {
                _servicoList = value;
                NotifyPropertyChanged(nameof(ServicoList));
            }
        }
        #endregion


        #region PropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
