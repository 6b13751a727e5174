/*
 * Data holder for one category of search results: its id, search type, the buttons it shows and
 * whether it is a person result.
 */
using System;
using System.Collections.Generic;
using Renvetec.Api.Common;

namespace Assets.Scripts.Components.Search
{
    /// <summary>
    /// list of the search results 
    /// </summary>
    public class SearchCategorieResult
    {
        public Guid id { get; set; }

        public List<Renvetec.Api.Common.Button> Buttons { get; set; }

        public SearchType Type { get; set; }

        public bool IsPersonResult { get; set; }
    }
}
