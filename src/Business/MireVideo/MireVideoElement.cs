/*
 * Data holder for one entry of a tree of named items, each with an id, icon, button type, path and
 * a nested child list.
 */
using System;
using Renvetec.Api.Common;

namespace Assets.Scripts.Business.MireVideo
{
    public class MireVideoElement
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public string DisplayName { get; set; }

		public string Icon { get; set; }

		public ButtonType Type { get; set; }

		public string Path { get; set; }

		public MireVideoList Children { get; set; }

	}
}
