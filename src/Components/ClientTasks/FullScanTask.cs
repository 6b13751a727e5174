/*
 * Task-list entry for a full library scan. Its run calls the controller's Scan with true, true,
 * false and ends in the same step, and its progress stays at zero.
 */
using System.Collections;
using Assets.Scripts.Business;
using Assets.Scripts.Business.Pictures;
using Assets.Scripts.Framework;
using Assets.Scripts.Models;
using Assets.Scripts.Controllers.Applications;

namespace Assets.Scripts.Components.ClientTasks {

	public class FullScanTask : ClientTask {


		protected override TaskItemModel InitTaskItemModel() {
			TaskItemModel model = new TaskItemModel {
				Id = "FullScan",
				Info = LocalizationComponent.TranslateText("Task.FullScan"),
				ValueActuel = 0,
				ValueMax = 0,
			};
			return model;
		}

		protected override IEnumerator ProtectedRun() {
			ZappitiController.Instance.Scan(true, true, false);
			yield break;
		}
	}
}
