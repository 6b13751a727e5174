/*
 * Request bodies for main menu modules, made of public get/set properties with no logic. Each
 * class carries the ApiKey and AuthKey Guids and a Collection string, and adds only the fields its
 * own call needs: a subset choice, a module id, an activation flag or a map of positions.
 */
using System;
using System.Collections.Generic;

namespace Renvetec.Api.Common.Requests
{
    // Main menu modules and the showcase.

    /// <summary>
    /// Which modules a ModulesRequest asks for.
    /// </summary>
    public enum ModuleRequestSubSet
    {
        /// <summary>
        /// All is the first member, so its value is 0, and a ModulesRequest whose
        /// ModuleRequestSubSet is never set asks for All.
        /// </summary>
        All,
        MainMenu,
        Disabled
    }

    public class ModulesRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public ModuleRequestSubSet ModuleRequestSubSet { get; set; }
        public bool IsExplorerAndMusicEnabled { get; set; }
        public bool IsGarveraEnabled { get; set; }
    }

    public class SetModuleRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid ModuleId { get; set; }
        public bool ActivationStatus { get; set; }
    }

    /// <summary>
    /// Positions maps module ids to their new positions.
    /// </summary>
    public class ModulesPositionsRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        /// <summary>
        /// A dictionary holds each module id at most once, so a request can give one module only
        /// one position. The type itself does not stop two ids from sharing a position, and the map
        /// stays null unless it is set.
        /// </summary>
        public Dictionary<Guid, int> Positions { get; set; }
    }

    public class ResetModulesRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
    }

    public class ModuleShowcaseRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
    }

    public class SetModuleAsShowcaseRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid ModuleId { get; set; }
    }
}
