/*
 * Collects database objects to upgrade, keeping only those whose version is above upgrade_version.
 * Each Set method stamps the given version on the item and drops it if not newer; each Get method
 * prunes its list again and returns that same list, not a copy. Call SetUpgradeVersion before the
 * setters, since with the default 0 every positive version is kept.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace Tiger.MobileReport.ClientModels
{
    [Serializable]
    public class DbUpdateInstance
    {
        private int upgrade_version { get; set; }

        private List<SqlProc> Procs = new List<SqlProc>();

        private List<SqlFunction> Funcs = new List<SqlFunction>();

        private List<SqlView> Views = new List<SqlView>();

        private List<SqlUpdateCollection> SqlUpdateCollections = new List<SqlUpdateCollection>();

        public void SetUpgradeVersion(int upgrade_version)
        {
            this.upgrade_version = upgrade_version;
        }

        public void SetProc(int version, SqlProc proc)
        {
            // Example: with upgrade_version 5, SetProc(5, p) is dropped and SetProc(7, q) is kept
            // with q.version set to 7.
            if (version <= upgrade_version) return;
            proc.version = version;
            Procs.Add(proc);
        }

        public virtual List<SqlProc> GetProcs()
        {
            // Removal happens here as well as in SetProc because SetUpgradeVersion may raise the
            // threshold after items were added.
            Procs.RemoveAll(a => a.version <= upgrade_version);
            return Procs;
        }

        public void SetFunc(int version, SqlFunction func)
        {
            if (version <= upgrade_version) return;
            func.version = version;
            Funcs.Add(func);
        }

        public virtual List<SqlFunction> GetFunctions()
        {
            Funcs.RemoveAll(a => a.version <= upgrade_version);
            return Funcs;
        }

        public void SetView(int version, SqlView view)
        {
            if (version <= upgrade_version) return;
            view.version = version;
            Views.Add(view);
        }

        public virtual List<SqlView> GetViews()
        {
            Views.RemoveAll(a => a.version <= upgrade_version);
            return Views;
        }

        public void SetUpdateCollection(int version, SqlUpdateCollection updateCollection)
        {
            if (version <= upgrade_version) return;
            updateCollection.version = version;
            SqlUpdateCollections.Add(updateCollection);
        }

        public virtual List<SqlUpdateCollection> GetSqlUpdateCollections()
        {
            SqlUpdateCollections.RemoveAll(a => a.version <= upgrade_version);
            return SqlUpdateCollections;
        }

        /// <summary>
        /// The copy shares the pruned lists with this instance, so changes to either show in both.
        /// </summary>
        public DbUpdateInstance ToDbUpdateInstance()
        {
            return new DbUpdateInstance()
            {
                upgrade_version = this.upgrade_version,
                Funcs = this.GetFunctions(),
                Procs = this.GetProcs(),
                Views = this.GetViews(),
                SqlUpdateCollections = this.GetSqlUpdateCollections(),
            };
        }

    }
}
