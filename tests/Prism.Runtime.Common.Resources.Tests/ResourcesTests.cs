using System;
using System.IO;
using System.Reflection;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.Common.Resources.Branding;
using Prism.Runtime.Common.Resources.Licensing;
using Prism.Runtime.Common.Resources.Menus;
using Prism.Runtime.Common.Resources.UI;
using Xunit;

public class ResourcesTests
{
    [Fact]
    public void Brand_GivesProductNamesAndKeepsLicenceRequired()
    {
        Assert.Equal("Prism", Brand.Brand_prism);
        Assert.Equal("RenneTia", Brand.Brand_rennetia);
        // AppStatics parses the flags with Boolean.Parse; the licence check stays required.
        Assert.True(Boolean.Parse(Brand.IsLicenseRequired));
        Assert.False(Boolean.Parse(Brand.IsRebranded));
        Assert.Null(Brand.ResourceManager.GetString("NoSuchKey"));
    }

    [Fact]
    public void ResourceExtractor_GetString_ReadsANamedTableAndGivesEmptyForAFailedLookup()
    {
        Assert.Equal("Prism", ResourceExtractor.GetString("Prism.Runtime.Common.Resources.Branding.Brand", "Brand_prism"));
        // a table that is not in the assembly: the lookup fails and yields an empty string
        Assert.Equal(string.Empty, ResourceExtractor.GetString("Prism.Runtime.Common.Resources.NoSuchTable", "Brand_prism"));
    }

    [Fact]
    public void Licensing_FaultMessagesTakeTheBrandName()
    {
        string message = string.Format(Licensing.FaultLicenseException_OxygenDown_branded, Brand.Brand_prism);

        Assert.Contains("Prism", message);
        Assert.DoesNotContain("{0}", message);
    }

    [Fact]
    public void Menus_CaptionsAreDistinctKeysAndDocumentTitlesExist()
    {
        // Editors dispatch menu clicks by comparing the caption text.
        Assert.NotEqual(IS_QuestionComposition.ByEditor_AddMeasuredValue, IS_QuestionComposition.ByEditor_RemoveMeasuredValue);
        Assert.False(string.IsNullOrEmpty(IS_Canvas.Paste));
        Assert.Equal("Sheet", DocumentHeirarchy.Sheet);
    }

    [Fact]
    public void AnimatedGif_ReadsFramesAndDelaysInMilliseconds()
    {
        var gif = new AnimatedGif();
        using (Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream("Prism.Runtime.Common.Resources.Tests.Images.Animated.arrows.gif"))
        {
            gif.Read(s);
        }

        Assert.Equal(2, gif.GetFrameCount());
        Assert.Equal(100, gif.GetDelay(0));
        Assert.Equal(200, gif.GetDelay(1));
        Assert.Equal(1, gif.GetFrame(1).Width);
        // A missing resource gives a null stream, and Read must fail on it.
        Assert.Throws<ArgumentNullException>(() => new AnimatedGif().Read(null));
    }
}
