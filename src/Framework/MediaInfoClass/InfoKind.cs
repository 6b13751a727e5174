/*
 * Kinds of info that can be requested: name, text, measure, options, combined name or measure
 * text, info and how-to.
 */
namespace Assets.Scripts.Framework.MediaInfoClass
{
    //---------------------------------------------------------------------------
    public enum InfoKind
    {
        Name,
        Text,
        Measure,
        Options,
        NameText,
        MeasureText,
        Info,
        HowTo
    };
}
