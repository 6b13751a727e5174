/*
 * A plain data holder with one settable Guid, StorageId, and no behavior.
 */
using System;
using Assets.Scripts.Framework;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Results;
using UnityEngine;

namespace Assets.Scripts.Business
{
    public class RenvetecInfo
    {
        public Guid StorageId { get; set; }
    }
}
