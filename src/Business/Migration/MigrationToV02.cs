/*
 * Migration step to version 2 that rewrites the current collection's local cache file without ISO
 * entries. It leaves everything alone when the user folder, collection folder or file is missing.
 */
using System.IO;
using System.Linq;

namespace Assets.Scripts.Business.Migration
{
    internal class MigrationToV02 : MigrationTask
    {
        public override bool SetVersion
        {
            get { return true; }
        }

        public override int DbVersion
        {
            get { return 2; }
        }

        protected internal override void DoWork()
        {
            // Remove ISO from the cache because ISO are not supported in this version

            string path = BusinessPath.GetUserPath(ZappitiBusiness.Instance.AuthKey);

            if (!Directory.Exists(path))
                return;

            path = Path.Combine(path, ZappitiBusiness.Instance.Collection);

            if (!Directory.Exists(path))
                return;

            string localDB = Path.Combine(path, "LocalCacheDB.dat");

            if (!File.Exists(localDB))
                return;

            // A line is dropped when it ends in .iso in any letter case, e.g. "Movie.ISO"; the
            // other lines keep their order and then overwrite the whole file.
            var lines = File.ReadAllLines(localDB).Where(k=>!k.EndsWith(".iso", System.StringComparison.InvariantCultureIgnoreCase)).ToArray();

            File.WriteAllLines(localDB, lines);
        }
    }
}
