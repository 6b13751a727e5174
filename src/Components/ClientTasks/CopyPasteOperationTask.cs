/*
 * Builds the task-list entry for a copy-and-paste file operation: a waiting message, zero progress
 * and an always-visible Cancel button wired to the inherited CancelTask callback.
 */
using Assets.Scripts.Components.Elements;
using Assets.Scripts.Models;

namespace Assets.Scripts.Components.ClientTasks {

	public class CopyPasteOperationTask : FileOperationTask {

		protected override TaskItemModel InitTaskItemModel() {
			return new TaskItemModel {
				Id = "CopyPasteOperation",
				Info = LocalizationComponent.TranslateText("FileOperation.Waiting"),
				ValueActuel = 0,
				ValueMax = 0,
				UiElement = new UiElement {
					IsVisible = () => true,
					Caption = LocalizationComponent.TranslateText("Button.Cancel"),
					Type = UiElementTypes.Button,
					OnClickAction = CancelTask
				}
			};
		}
	}
}
