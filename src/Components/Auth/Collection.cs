namespace Assets.Scripts.Components.Auth
{
    using Assets.Scripts.Business;

    using Renvetec.Api.Common.Results;

    /// <summary>
    /// The collection.
    /// </summary>
    public class Collection
    {
        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the alias.
        /// </summary>
        public string Alias { get; set; }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        public CollectionInitType Type { get; set; }

        /// <summary>
        /// The to string.
        /// </summary>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public override string ToString()
        {
            // The alias is the display text, so a null alias gives a null string.
            return this.Alias;
        }

        /// <summary>
        /// The from.
        /// </summary>
        /// <param name="collection">
        /// The collection.
        /// </param>
        /// <returns>
        /// The <see cref="Collection"/>.
        /// </returns>
        public static Collection From(CollectionInfo collection)
        {
            // Maps the API's Collection field to Id; results built here are always marked
            // Initialized.
            return new Collection { Alias = collection.Alias, Id = collection.Collection, Type = CollectionInitType.Initialized };
        }
    }
}
