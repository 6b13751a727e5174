/*
 * Migration step to version 1 that deletes the current collection's local cache file. It then
 * resets that collection's last synchronisation time and saves the configuration.
 */
using System;
using System.IO;

namespace Assets.Scripts.Business.Migration
{
    internal class MigrationToV01 : MigrationTask
    {
        public override bool SetVersion
        {
            get { return true; }
        }

        public override int DbVersion
        {
            get { return 1; }
        }

        protected internal override void DoWork()
        {
            // Remove cache file to force resynchronisation
            string path = BusinessPath.GetUserPath(ZappitiBusiness.Instance.AuthKey);

            // Each missing level (user folder, collection folder, cache file) ends the step
            // quietly and leaves the sync date untouched.
            if (!Directory.Exists(path))
                return;

            path = Path.Combine(path, ZappitiBusiness.Instance.Collection);

            if (!Directory.Exists(path))
                return;

            string localDB = Path.Combine(path, "LocalCacheDB.dat");

            if (!File.Exists(localDB)) 
                return;

            File.Delete(localDB);

            var date = ZappitiBusiness.Instance.Configuration.GetCollectionDate(ZappitiBusiness.Instance.Collection);
            // DateTime.MinValue.Ticks is 0, the earliest possible time, and it is persisted by the
            // save that follows.
            date.DateLastSynchro = DateTime.MinValue.Ticks;
            ZappitiBusiness.Instance.SaveConfiguration();
        }
    }
}
