/*
 * Layout and look properties a menu can configure, such as sizes, margins, alignment, mirror
 * effect, and camera or button angles.
 */
namespace Assets.Scripts.Business
{
	public enum MenuSettingsPropertyEnum
	{
		ButtonSize,
		TextureSize,
		ZoomRange,
		MirrorEffectColor,
		MirrorEffectHeight,
		SelectionBorderPosition,
		ForceTitleVisible,
		SelectionBorderMarginTRBL,
		ColsAndRows,
		AlignmentHV,
		PaddingTRBL,
		MarginTRBL,
		InnerLine,
		ButtonHorizontalMargin,
		VerticalAlignment,
		ButtonsOffsets,
		EulerCameraAngles,
		EulerButtonAngles,
		XSpacing,
	}
}
