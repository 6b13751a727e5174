/*
 * Always hands out a new WinOSXMediaInfoHelper, whatever the platform.
 */
namespace Assets.Scripts.Helpers.AnalyseHelpers.MediaInfoHelpers
{
    public class FactoryMediaInfoHelper
    {
        public static AbstractMediaInfoHelper Create()
        {
            return new WinOSXMediaInfoHelper();
        }
    }
}
