/*
 * Tests choosing a provider by name and reading dates from time unique names. ProviderBase
 * implements IProvider with fixed names and empty bodies. The first test emits a subclass of it at
 * runtime under the MDX back-end's assembly and type name, registers that assembly, and asks
 * ProviderInfo for providers by name. The second test reads years, quarters, months and days with
 * UniqueNameTimeParser, including its fallback to a date string.
 */
using System;
using System.Data;
using System.Reflection;
using System.Reflection.Emit;
using Prism.Runtime.Base;
using Prism.Runtime.UAS.Providers;
using Prism.Runtime.UAS.Providers.MetaDataConsumers;
using Prism.Runtime.UAS.Providers.MetaDataInformation;
using Xunit;

namespace Prism.Runtime.UAS.Tests
{
    /// <summary>Base of the provider class emitted below under the MDX back-end's assembly and class name.</summary>
    public class ProviderBase : IProvider
    {
        /// <summary>
        /// Fixed values and empty bodies are enough, since the test checks only which type the
        /// lookup instantiates.
        /// </summary>
        public string Name { get { return "mdx"; } }
        public string FriendlyName { get { return "MDX"; } }
        public bool MetadataAvailable { get { return true; } }
        public IDbConnection Connection { get; set; }
        public string Translate(object q, out object[] p) { p = null; return q.ToString(); }
        public IQueryRowReader GetNativeRowReader(object q, object r, object[] p) { return null; }
        public void GetMembers(IDataSourceInfo s, IDimensionInfo d, ILevelInfo l, IMemberConsumer c) { }
        public void GetChildren(IDataSourceInfo s, IDimensionInfo d, ILevelInfo l, IMemberInfo m, IMemberConsumer c) { }
        public void GetMemberAttributes(IDataSourceInfo s, IDimensionInfo d, ILevelInfo l, IMemberInfo m, IMemberAttributeConsumer c) { }
        public void GetAvailableMemberAttributesForLevel(IDataSourceInfo s, IDimensionInfo d, ILevelInfo l, IMemberAttributeConsumer c) { }
        public void GetPossibleValuesForMemberAttribute(IDataSourceInfo s, IDimensionInfo d, ILevelInfo l, IMemberAttributeInfo a, IMemberAttributeConsumer c) { }
        public void GetAllValuesForMemberAttribute(IDataSourceInfo s, IDimensionInfo d, ILevelInfo l, IMemberInfo m, string n, IMemberAttributeConsumer c) { }
        public void GetParentMember(IDataSourceInfo s, IDimensionInfo d, ILevelInfo l, IMemberInfo m, IMemberConsumer c) { }
        public void GetAncestorMember(IDataSourceInfo s, IDimensionInfo d, ILevelInfo l, IMemberInfo m, ILevelInfo a, IMemberConsumer c) { }
        public void GetDefaultMemberForDimension(IDataSourceInfo s, IDimensionInfo d, IMemberConsumer c) { }
        public void GetDefaultMemberForMeasureDimension(IDataSourceInfo s, IDimensionInfo d, IMeasureConsumer c) { }
    }

    public class ProviderTests
    {
        [Fact]
        public void ProviderInfoChoosesProviderByName()
        {
            // The assembly exists in memory only (Run access). Its name and the type's full name
            // mirror those of the MDX back-end.
            AssemblyBuilder ab = AppDomain.CurrentDomain.DefineDynamicAssembly(
                new AssemblyName("Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2"), AssemblyBuilderAccess.Run);
            TypeBuilder tb = ab.DefineDynamicModule("Mdx2").DefineType(
                "Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.DotNetProvider", TypeAttributes.Public, typeof(ProviderBase));
            // The emitted type gets a public parameterless constructor, and the lookup below
            // returns an instance of exactly this type.
            tb.DefineDefaultConstructor(MethodAttributes.Public);
            tb.CreateType();
            // The emitted assembly is registered with Assemblies before any provider lookup is
            // made.
            Assemblies.Register(ab);

            IProvider p = ProviderInfo.GetProvider("MDX.MS");
            Assert.Equal("Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.DotNetProvider", p.GetType().FullName);
            // "csv" yields null, while "sqlite" below throws: the two names take different failure
            // paths.
            Assert.Null(ProviderInfo.GetProvider("csv"));
            // The relational back-end assembly is not installed.
            Assert.ThrowsAny<InvalidOperationException>(() => ProviderInfo.GetProvider("sqlite"));
        }

        [Fact]
        public void TimeParserReadsUniqueNames()
        {
            UniqueNameTimeParser parser = new UniqueNameTimeParser();
            DateTime day;
            // With the bracket flag true, "[Q1]" is passed over and "[2]" and "[15]" give month
            // and day, so the result is 15 February 2004.
            Assert.True(parser.ParseDay("[Time].[2004].[Q1].[2].[15]", 0, null, true, out day));
            Assert.Equal(new DateTime(2004, 2, 15), day);
            // "x" is not a unique name, so the fallback string is used. It is read here as day 5,
            // month 3 of 2004.
            Assert.True(parser.ParseDay("x", 0, "05/03/2004", false, out day));
            Assert.Equal(new DateTime(2004, 3, 5), day);

            int year, month, quarter;
            Assert.True(parser.ParseMonth("[Time].[2004].[Q2].[5]", 0, null, true, out year, out month));
            Assert.Equal(2004, year);
            Assert.Equal(5, month);
            // The lower-case "q3" is accepted and gives quarter 3.
            Assert.True(parser.ParseQuarter("[Time].[2004].[q3]", 0, null, out year, out quarter));
            Assert.Equal(3, quarter);
            // "[All]" is not a year, and "[2004]" alone has no month part, so both parses return
            // false.
            Assert.False(parser.ParseYear("[Time].[All]", 0, null, out year));
            Assert.False(parser.ParseMonth("[Time].[2004]", 0, null, false, out year, out month));
        }
    }
}
