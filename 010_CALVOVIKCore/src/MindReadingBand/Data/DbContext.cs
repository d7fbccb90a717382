/*
 * Wraps one lazily created SQLite connection to sleep.db3 in the app data folder and exposes
 * generic insert, update, delete and list helpers plus two queries on BraceletReport rows by
 * start_time. Initialize creates the BraceletReport table and is meant to run before those
 * queries. ReportSaver writes its report through AddEntity and UpdateEntity.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SQLite;
using Xamarin.Essentials;
using Xamarin.Forms.Internals;
using CALVOVIK.Core.DAL;

namespace MindReadingBand.Data
{
    public class DbContext
    {
        private static DbContext _instance;

        private SQLiteAsyncConnection _db;

        /// <summary>
        /// Created on first access, and every caller shares the same connection.
        /// </summary>
        public static DbContext Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new DbContext();
                }
                return _instance;
            }
        }

        private DbContext()
        {
            var path = Path.Combine(FileSystem.AppDataDirectory, "sleep.db3");
            // DateTimes are stored as ticks, so the start_time comparisons below are exact tick
            // comparisons.
            _db = new SQLiteAsyncConnection(path, storeDateTimeAsTicks: true);
        }

        public async Task Initialize()
        {
            await _db.CreateTableAsync<BraceletReport>();
        }

        public async Task<List<T>> GetEntities<T>() where T : new()
        {
            return await _db.Table<T>().ToListAsync();
        }
        public async Task DeleteEntities<T>(IEnumerable<T> entities) where T : new()
        {
            // All deletes run in one transaction, so a failing delete rolls back the ones before
            // it.
            await _db.RunInTransactionAsync(db => entities.ForEach(a => db.Delete(a)));
        }

        public async Task<int> UpdateEntity<T>(T entity) where T : new()
        {
            return await _db.UpdateAsync(entity);
        }

        public async Task<int> UpdateEntities<T>(List<T> entities) where T : new()
        {
            return await _db.UpdateAllAsync(entities);
        }

        public async Task<int> AddEntity<T>(T entity)
        {
            return await _db.InsertAsync(entity);
        }

        public async Task<List<BraceletReport>> GetBraceletReports(DateTime startTime)
        {
            return await _db.Table<BraceletReport>()
                .Where(r => r.start_time >= startTime)
                .ToListAsync();
        }
        /// <summary>
        /// Needs an exact start_time match and returns null when no row has it.
        /// </summary>
        public async Task<BraceletReport> GetMattressReport(DateTime startTime)
        {
            return await _db.Table<BraceletReport>()
                .Where(r => r.start_time == startTime)
                .FirstOrDefaultAsync();
        }
    }
}
