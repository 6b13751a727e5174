/*
 * Abstract base for the copy-paste and cut-paste tasks, carrying cancel and done flags and the
 * FileOperation to run.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Framework;
using Assets.Scripts.Models;
using Assets.Scripts.Components.Elements;
using Assets.Scripts.Helpers;
using File = System.IO.File;
using System.Threading;

namespace Assets.Scripts.Components.ClientTasks {
	public abstract class FileOperationTask : ClientTask {
		/// <summary>
		/// Static, so this single slot is shared by every instance of every subclass.
		/// </summary>
		private static readonly Semaphore Semaphore = new Semaphore(1, 1);

		/// <summary>
		/// Only code inside this class can set this flag.
		/// </summary>
		public bool IsCanceled { get; private set; }

		public bool IsDone { get; set; }

		public FileOperation FileOperation { get; set; }

		protected override IEnumerator ProtectedRun() {
			yield break;
		}

		#region Callbacks

		protected void CancelTask() {
		}

		#endregion
	}
}
