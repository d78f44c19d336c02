/*
 * Declares no members, so all of its behavior is inherited from BrandStringProvider.
 */
using Prism.Setup.UX.Branding;
using System;
using System.Windows;
using Prism.Setup.UX.Resources;

namespace Prism.Setup.UX.Converter
{
    public class MultiStringFormetter : BrandStringProvider
    {
    }
}
