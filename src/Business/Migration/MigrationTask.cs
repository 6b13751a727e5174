/*
 * Abstract migration step made of a target DbVersion, a SetVersion flag and the DoWork action.
 */
namespace Assets.Scripts.Business.Migration
{
    public abstract class MigrationTask 
    {
        public abstract bool SetVersion { get; }
        public abstract int DbVersion { get; }

        protected internal abstract void DoWork();
    }
}
