/*
 * Migration step to version 3 that turns empty users and passwords in stored credentials into
 * null, then saves the configuration.
 */
namespace Assets.Scripts.Business.Migration
{
    internal class MigrationToV03 : MigrationTask
    {
        public override bool SetVersion
        {
            get { return true; }
        }

        public override int DbVersion
        {
            get { return 3; }
        }

        protected internal override void DoWork()
        {
            var credentials = ZappitiBusiness.Instance.Configuration.Credentials;
            // A null credentials collection leaves nothing to change, so the save is skipped.
            if (credentials == null)
                return;

            foreach (var item in credentials)
            {
                if (string.IsNullOrEmpty(item.Value.User))
                    item.Value.User = null;

                // A password equal to the fixed encrypted literal is cleared the same way as an
                // empty one.
                if (string.IsNullOrEmpty(item.Value.CryptedPassword) || item.Value.CryptedPassword == "RKq7+6j7504WnWWdZVjzfR==")
                    item.Value.CryptedPassword = null;
            }

            ZappitiBusiness.Instance.SaveConfiguration();
        }
    }
}
