/*
 * Contract for an edit option offering named choices, each mapped by string key to a
 * TechnicalLogo.
 */
using Assets.Scripts.Components.EditMedia;
using System.Collections.Generic;
using Assets.Scripts.Components.LoadMedia;

namespace Assets.Scripts.Business.EditMediaOptions
{
    interface IChoicesMediaOption
    {
        Dictionary<string, TechnicalLogo> GetChoices();
    }
}
