// Stands in for the ArabicSupport plug-in (shapes Arabic text for the renderer, which is not
// rebuilt here): the text is returned as given.
namespace ArabicSupport
{
    public class ArabicFixer
    {
        public static string Fix(string str, bool showTashkeel, bool useHinduNumbers)
        {
            return str;
        }
    }
}
