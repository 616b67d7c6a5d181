/*
 * Exposes create, read, update and delete calls for TAB_CARTOES records by awaiting the matching
 * DatabaseHelper method and handing back its result unchanged, with no caching, validation or
 * other state beyond the helper instance.
 */
using aldeVio.Helpers;
using aldeVio.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace aldeVio.Services
{
    public class CartaoRepository : ICartaoRepository
    {
        /// <summary>
        /// Created once per repository in the constructor, so each repository instance works
        /// through its own helper.
        /// </summary>
        private DatabaseHelper _databaseHelper;

        public CartaoRepository()
        {
            _databaseHelper = new DatabaseHelper();
        }

        public async Task DeleteCartao(TAB_CARTOES cartao)
        {
            await _databaseHelper.DeleteCartao(cartao);
        }

        public async Task<List<TAB_CARTOES>> GetAllCartao()
        {
            return await _databaseHelper.GetAllCartao();
        }

        public async Task<TAB_CARTOES> GetCartao(int cartao_ID)
        {
            return await _databaseHelper.GetCartao(cartao_ID);
        }

        public async Task<TAB_CARTOES> InsertCartao(TAB_CARTOES cartao)
        {
            return await _databaseHelper.InsertCartao(cartao);
        }

        public async Task UpdateCartao(TAB_CARTOES cartao)
        {
            await _databaseHelper.UpdateCartao(cartao);
        }
    }
}
