using System;
using LanveRel.InformationSourceManager.Abacus.DAL;
using LanveRel.InformationSourceManager.Abacus.DAL.Interfaces;
using LanveRel.InformationSourceManager.Abacus.DAL.Model;
using LanveRel.InformationSourceManager.Abacus.Model.Querying;
using LanveRel.InformationSourceManager.Abacus.Remote;
using LanveRel.InformationSourceManager.Abacus.Tools;
using Predicate = LanveRel.InformationSourceManager.Abacus.Model.Querying.Predicate;

namespace LanveRel.InformationSourceManager.Abacus.Model
{
    /// <summary>
    /// Defines how a table build treats an existing table.
    /// </summary>
    public enum TableBuildBehavior { Ignore, IgnoreIfExists, Sync, AccumulativeSync, Temporary }
}
