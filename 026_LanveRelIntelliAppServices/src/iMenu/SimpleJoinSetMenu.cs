/*
 * Builds a context menu that asks how to combine a newly chosen Set with an existing Set of the
 * same dimensionality. Each choice calls the handler once: with newSet, with a SetTools
 * combination of the two sets, or with null for Cancel. When newSet is a measures set, only
 * Replace, Append and Cancel are offered. Any other set gets Replace, Union, Intersect, Exclude
 * and Cancel. Combinations are computed inside the callbacks when a choice is executed, not while
 * the menu is built.
 */
using LanveRel.InformationSourceManager.Tools;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Menus;
using Prism.Runtime.Common.Resources;
using System;

namespace LanveRel.IntelliAppServices.iMenu
{
    public class SimpleJoinSetMenu : PrismCustomContextMenuItems
    {
        public SimpleJoinSetMenu(Set existingSet, Set newSet, Tools.SetHandler handler)
            : base("EM", "EM")
        {
            PrismNullArgumentException.VerifyNotNull(newSet, "newSet");
            PrismNullArgumentException.VerifyNotNull(existingSet, "existingSet");
            PrismNullArgumentException.VerifyNotNull(newSet.Dimensionality, "newSet.Dimensionality");
            PrismNullArgumentException.VerifyNotNull(existingSet.Dimensionality, "existingSet.Dimensionality");

            // A mismatch throws ArgumentException that names both dimensionalities.
            if (newSet.Dimensionality != existingSet.Dimensionality)
            {
                throw new ArgumentException("Expecting sets with same dimensionality, got " + newSet.Dimensionality.ToString() +
                    " and " + existingSet.Dimensionality.ToString());
            }

            // The handler is checked after the dimensionality test, so a mismatch is reported even
            // when the handler is also null.
            PrismNullArgumentException.VerifyNotNull(handler, "handler");

            this.Add(new PrismLabelItem("Select <b>Join Behavior</b>:"));

            // Only newSet is tested. Because the dimensionalities match, the existing set is in
            // the same dimensionality.
            if (Tools.SetTools.IsMeasures(newSet))
            {
                PrismContextMenuItem replace = new PrismContextMenuItem("Replace");
                replace.Tooltip = "Replace defined Measures with new ones.";
                replace.ExecutionCallback = delegate(object sender, EventArgs e)
                {
                    handler(newSet);
                };

                PrismContextMenuItem add = new PrismContextMenuItem("Append");
                add.Tooltip = "Append Measures to defined ones.";
                add.ExecutionCallback = delegate(object sender, EventArgs e)
                {
                    // The existing set is passed first and the new measures second.
                    handler(Tools.SetTools.Append(existingSet, newSet));
                };

                PrismContextMenuItem cancel = new PrismContextMenuItem("Cancel");
                // Starting a new group separates Cancel from the choices that change the set.
                cancel.IsFirstInGroup = true;
                cancel.Tooltip = "Ignore new Measures and leave the defined ones.";
                cancel.ExecutionCallback = delegate(object sender, EventArgs e)
                {
                    // Null tells the handler to keep the existing set, so every handler must
                    // accept null.
                    handler(null);
                };

                this.Add(replace);
                this.Add(add);
                this.Add(cancel);
                // Returning here keeps the set-operation entries out of the measures menu.
                return;
            }

            PrismContextMenuItem replace1 = new PrismContextMenuItem("Replace");
            // The tooltips embed both captions in bold markup, the same markup used by the label
            // above.
            replace1.Tooltip = "Ignore <b>" + existingSet.Caption + "</b> and replace it with <b>" + newSet.Caption + "</b>.";
            replace1.ExecutionCallback = delegate(object sender, EventArgs e)
            {
                handler(newSet);
            };

            PrismContextMenuItem union = new PrismContextMenuItem("Union");
            union.Tooltip = "Union <b>" + existingSet.Caption + "</b> with <b>" + newSet.Caption + "</b>.";
            // Each construction loads the icon again through ResourceExtractor.
            union.Image = ResourceExtractor.GetImage("QuestionComposition.slicer_union_small.png");
            union.ExecutionCallback = delegate(object sender, EventArgs e)
            {
                handler(Tools.SetTools.Union(existingSet, newSet));
            };

            PrismContextMenuItem intersect = new PrismContextMenuItem("Intersect");
            intersect.Tooltip = "Intersect <b>" + existingSet.Caption + "</b> with <b>" + newSet.Caption + "</b>.";
            intersect.Image = ResourceExtractor.GetImage("QuestionComposition.slicer_intersection_small.png");
            intersect.ExecutionCallback = delegate(object sender, EventArgs e)
            {
                handler(Tools.SetTools.Intersect(existingSet, newSet));
            };

            PrismContextMenuItem exclude = new PrismContextMenuItem("Exclude");
            // Argument order matters: newSet is removed from existingSet, not the other way round.
            exclude.Tooltip = "Exclude <b>" + newSet.Caption + "</b> from <b>" + existingSet.Caption + "</b>.";
            exclude.Image = ResourceExtractor.GetImage("QuestionComposition.exception_slicer_small.png");
            exclude.ExecutionCallback = delegate(object sender, EventArgs e)
            {
                handler(Tools.SetTools.Exclude(existingSet, newSet));
            };

            PrismContextMenuItem cancel1 = new PrismContextMenuItem("Cancel");
            // As in the measures branch, Cancel opens its own group and passes null to the
            // handler.
            cancel1.IsFirstInGroup = true;
            cancel1.Tooltip = "Ignore <b>" + newSet.Caption + "</b> and leave <b>" + existingSet.Caption + "</b>.";
            cancel1.ExecutionCallback = delegate(object sender, EventArgs e)
            {
                handler(null);
            };

            this.Add(replace1);
            this.Add(union);
            this.Add(intersect);
            this.Add(exclude);
            this.Add(cancel1);
        }
    }
}
