using System;

namespace Renvetec.Api.Common.Results
{
    // Answers of item edits, pictures and animated backgrounds.

    /// <summary>
    /// A button changed by an edit, and what each open menu must do with it.
    /// </summary>
    public class ButtonRefresh
    {
        public Button Button { get; set; }
        public ButtonRefreshAction[] ActionsToPerform { get; set; }
    }

    /// <summary>
    /// IsInThisMenu false removes the button from the target menu; true adds or updates it at
    /// PositionInMenu.
    /// </summary>
    public class ButtonRefreshAction
    {
        public Guid TargetMenuId { get; set; }
        public bool IsInThisMenu { get; set; }
        public int PositionInMenu { get; set; }
    }

    public class PutItemResult : ErrorCodeResult
    {
    }

    public class CreateEmptyResult : ErrorCodeResult
    {
        public ButtonRefresh[] ButtonToRefresh { get; set; }
    }

    public class DeleteItemResult : ErrorCodeResult
    {
        public ButtonRefresh[] ButtonsToRefresh { get; set; }
    }

    public class SetSeenStateResult : ErrorCodeResult
    {
        public ButtonRefresh[] ButtonsToRefresh { get; set; }
    }

    public class SetAllowedForChildrenResult : ErrorCodeResult
    {
        public ButtonRefresh[] ButtonsToRefresh { get; set; }
    }

    public class ForceTechnicalInfoResult : ErrorCodeResult
    {
        public TechnicalInfo TechnicalInfo { get; set; }
    }

    public class SetTechnicalInfoResult : ErrorCodeResult
    {
        public TechnicalInfo TechnicalInfo { get; set; }
    }

    public class ChangePictureResult : ErrorCodeResult
    {
        public ButtonRefresh[] ButtonsToRefresh { get; set; }
    }

    public class SearchPictureResult : ErrorCodeResult
    {
        public PictureResult[] SearchEntities { get; set; }
    }

    /// <summary>
    /// A picture offered by a scraper; CulturesName lists its languages.
    /// </summary>
    public class PictureResult
    {
        public string Uri { get; set; }
        public string PreviewUri { get; set; }
        public string[] CulturesName { get; set; }
        public int ScraperPriority { get; set; }
        public double Rating { get; set; }
        public ScraperName PictureSource { get; set; }
    }

    public class PicturesHashResult : ErrorCodeResult
    {
        public PictureHash[] Pictures { get; set; }
    }

    public class GetAnimatedBackgroundResult : ErrorCodeResult
    {
        public string BytesInBase64 { get; set; }
    }

    public class GetAnimatedBackgroundInfoResult : ErrorCodeResult
    {
        public string AnimatedBackgroundId { get; set; }
        public long LastModificationTicks { get; set; }
    }

    public class SetIsAnimatedBackgroundEnabledResult : ErrorCodeResult
    {
    }
}
