/*
 * Kinds of editor control used when editing a media item, from text fields to lists and notes.
 */
namespace Assets.Scripts.Business.EditMediaOptions
{
	public enum EditMediaOptionButtonType
	{
		InputFieldSingleLine,
		InputFieldMultiLine,
		Choices,
		DateField,
		DurationField,
		EditableList,
		EditableListWithLanguagePicker,
		NoteField,
		SynopsisField,
		AdditionnalItems
	}
}
