/*
 * Fills in and checks a media item's technical details. ComputeTechnicalInformation makes sure
 * TechnicalInfo exists and merges TrueTechnicalInfo into it when that is present.
 * IsMediaInfoScanNeeded then asks IsMissingTechnicalInformation whether any required field is
 * still null. Computing first lets merged values count before a scan is requested.
 */
using Renvetec.Api.Common;

namespace Assets.Scripts.Helpers.TechnicalInformation
{
    public class TechnicalInfoHelper
    {
        public void ComputeTechnicalInformation(Media media)
        {
            if (media == null)
                return;

            // An empty object is created first so the merge has a target even when no info was
            // stored.
            if (media.TechnicalInfo == null)
                media.TechnicalInfo = new TechnicalInfo();

            if (media.TrueTechnicalInfo != null)
                media.TechnicalInfo.MergeTechnicalInformation(media.TrueTechnicalInfo);

        }

        public bool IsMediaInfoScanNeeded(Media media)
        {
            // A null media is reported as needing a scan rather than throwing.
            if (media == null)
                return true;

            if (IsMissingTechnicalInformation(media.TechnicalInfo))
                return true;

            return false;
        }

        public bool IsMissingTechnicalInformation(TechnicalInfo technicalInformation)
        {
            // A single null among the twelve checked fields is enough; e.g. everything set except
            // HDR still returns true.
            return technicalInformation == null || technicalInformation.AudioChannels == null
                   || technicalInformation.AudioCodec == null || technicalInformation.AudioFormatProfile == null
                   || technicalInformation.Container == null || technicalInformation.HDR == null
                   || technicalInformation.Height == null || technicalInformation.ScanType == null
                   || technicalInformation.VideoAspectRatio == null || technicalInformation.VideoCodec == null
                   || technicalInformation.VideoDefinition == null || technicalInformation.VideoFramerate == null
                   || technicalInformation.Width == null;
        }
    }
}
