/*
 * Asynchronous data-access contract with an Initialize step, generic reads filtered by expression
 * predicates, and insert, update and delete for a single object or a collection, each write
 * returning an int count.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace SelreLix.Core.DAL
{
    public interface IDataContext
    {
        Task<bool> Initialize();

        #region Read
        /// <summary>
        /// CountAsync and FirstOrDefault default their predicate to null, while Where always takes
        /// one.
        /// </summary>
        Task<int> CountAsync<T>(Expression<Func<T, bool>> predExpr = null) where T : new();

        Task<T> FirstOrDefault<T>(Expression<Func<T, bool>> predExpr = null) where T : new();

        Task<List<T>> Where<T>(Expression<Func<T, bool>> predExpr) where T : new();

        Task<List<T>> GetAllEntities<T>() where T : new();
        #endregion

        #region Write

        /// <summary>
        /// Write methods take untyped objects or IEnumerable, not generic T.
        /// </summary>
        Task<int> InsertAsync(object item); 

        Task<int> InsertAllAsync(System.Collections.IEnumerable items);

        Task<int> UpdateAsync(object item); 

        Task<int> UpdateAllAsync(System.Collections.IEnumerable items);

        Task<int> DeleteAsync(object item); 

        Task<int> DeleteAllAsync(System.Collections.IEnumerable items);

        #endregion
    }
}
