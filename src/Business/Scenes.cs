namespace Assets.Scripts.Business
{
    //DOC: this allow autocompletion, error checks & overall simplify the code
    public static class Scenes
    {
        /// <summary>
        /// Each value must match a scene name in the build settings exactly.
        /// </summary>
        public const string CheckUpdates = "CheckUpdates";
        /// <summary>
        /// The member name and the scene name differ; the string "Demo" is what gets loaded.
        /// </summary>
        public const string Renvetec = "Demo";
    }
}
