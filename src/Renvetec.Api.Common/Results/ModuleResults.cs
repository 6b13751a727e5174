/*
 * ModulesResult returns an array of ModuleButton and ModuleShowcaseResult returns a single one.
 * The set, positions, reset and showcase-setting results add no field, so their inherited error
 * code is the answer.
 */
namespace Renvetec.Api.Common.Results
{
    // Answers about main menu modules and the showcase.

    public class ModulesResult : ErrorCodeResult
    {
        public ModuleButton[] Modules { get; set; }
    }

    public class SetModuleResult : ErrorCodeResult
    {
    }

    public class ModulesPositionsResult : ErrorCodeResult
    {
    }

    public class ResetModulesResult : ErrorCodeResult
    {
    }

    public class ModuleShowcaseResult : ErrorCodeResult
    {
        public ModuleButton ModuleShowcase { get; set; }
    }

    public class SetModuleAsShowcaseResult : ErrorCodeResult
    {
    }
}
