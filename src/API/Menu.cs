/*
 * Menu built by ApiHelper; Buttons is null when the source had none.
 */
using System;

namespace Assets.Scripts.API
{
	public class Menu
	{
		public Guid Id { get; set; }

		public Button[] Buttons { get; set; }
	}
}
