/*
 * Rebuilds a dimension member from the elements MemberWriter produces. ReadContent first returns
 * any member the serialization context already holds, unless a Level element follows. When the
 * reader stands on a Level element, the level is read, and a builder chosen by the start node name
 * creates a Member, AllMember, EmptyMember or VirtualMember from the attributes; a member already
 * in the session cache is reused instead. Otherwise the member is rebuilt from its unique name
 * alone within the context dimension, as the all member, a time member or a plain member of the
 * last level. Each result is added to the context so that later references to the same unique name
 * return it.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.UalClient;

namespace Prism.Libraries.QuestionComposition.Serialization
{
    /// <summary>
    /// Reads a "PrismMember" object from an XML file.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "Reviewed.")]
    public class MemberReader : GenericReader
    {
        /// <summary>
        /// One signature shared by the four per-element builders, so ReadContent can pick one and
        /// call it once.
        /// </summary>
        private delegate IMember ReadContentMethod(ILevel parentLevel, NameValueCollection attributes);


        private IMember Member_ReadContent(ILevel parentLevel, NameValueCollection attributes)
        {
            DataSource source = session.Cache.GetDataSource(dataSourceName);
            // HasChildren must be present and read True or False, without regard to case;
            // bool.Parse throws on any other text or on a missing attribute.
            bool hasChildren = bool.Parse(attributes[MemberWriter.ATTR_HASCHILDREN]);
            
            string name = attributes[MemberWriter.ATTR_NAME];
            // The date-time constructor is used only for a non-OLAP source when DateTimeInfo is
            // present and the name differs from the fixed string compared here; every other case
            // builds the member from its name, unique name and caption.
            if (name != "B05AF705BB8D449bB44528D7B791A699" && !source.ParentConnection.IsOlap && attributes[MemberWriter.ATTR_DATETIMEINFO] != null) // DateTime member.
            {
                return new Member(source, (Level)parentLevel, hasChildren, MemberDateTime.FromString(attributes[MemberWriter.ATTR_DATETIMEINFO]), true);
            }
            else // Normal member OR OLAP member.
            {
                string uniqueName = attributes[MemberWriter.ATTR_UNIQUENAME];
                string caption = attributes[MemberWriter.ATTR_CAPTION];
                return new Member(source, (Level)parentLevel, name, uniqueName, caption, hasChildren, true);
            }
        }

        private IMember AllMember_ReadContent(ILevel parentLevel, NameValueCollection attributes)
        {
            // An all member takes everything from its parent level; the attributes are not read.
            return new AllMember(parentLevel);
        }

        private IMember VirtualMember_ReadContent(ILevel parentLevel, NameValueCollection attributes)
        {
            string uniqueName = attributes[MemberWriter.ATTR_UNIQUENAME];
            if (attributes[MemberWriter.ATTR_APPLICATIONLEVEL] != null) session.Cache.GetLevel(dataSourceName, attributes[MemberWriter.ATTR_APPLICATIONLEVEL]);

            // The stored integer is cast back to the enum, and a missing attribute makes int.Parse
            // throw.
            MemberEqualityMethod equalityMethod = (MemberEqualityMethod)int.Parse(attributes[MemberWriter.ATTR_EQUALITYMETHOD]);

            if (equalityMethod == MemberEqualityMethod.DateTime)
            {
                // Getting the DateTime attributes.
                string[] dateTimeAttribute = attributes[MemberWriter.ATTR_DATETIME].Split(new char[] { ',' });
                
                int year = System.Convert.ToInt32(dateTimeAttribute[0]);
                int quarter = System.Convert.ToInt32(dateTimeAttribute[1]);
                int month = System.Convert.ToInt32(dateTimeAttribute[2]);
                int day = System.Convert.ToInt32(dateTimeAttribute[3]);

                int hour;
                int minute;
                int second;

                // With more than four values, the next three are read as hour, minute and second;
                // otherwise all three are set to -1.
                if (dateTimeAttribute.Length > 4)
                {
                    hour = System.Convert.ToInt32(dateTimeAttribute[4]);
                    minute = System.Convert.ToInt32(dateTimeAttribute[5]);
                    second = System.Convert.ToInt32(dateTimeAttribute[6]);
                }
                else
                {
                    hour = minute = second = -1;
                }


                // A quarter of -1 selects the constructor taking year, month, day and time; any
                // other quarter builds a Time_Quarters member from the year and quarter alone.
                if (quarter == -1) // Year.
                {
                    return new VirtualMember(parentLevel, uniqueName, year, month, day, hour, minute, second);
                }
                else // Quarter.
                {
                    return new VirtualMember(parentLevel, uniqueName, LevelTypes.Time_Quarters, year, quarter);
                }

            }
            else if (equalityMethod == MemberEqualityMethod.MemberAttribute)
            {
                string attributeName = attributes[MemberWriter.ATTR_ATTRIBUTENAME];
                string attributeValue = attributes[MemberWriter.ATTR_ATTRIBUTEVALUE];
                
                // Equality by member attribute keeps only the attribute's name and value beside
                // the unique name.
                return new VirtualMember(parentLevel, uniqueName, attributeName, attributeValue);
            }
            else // Caption.
            {
                string caption = attributes[MemberWriter.ATTR_CAPTION];
                
                // Any other equality method rebuilds the member from its caption.
                return new VirtualMember(parentLevel, uniqueName, caption, -1);
            }
        }

        private IMember EmptyMember_ReadContent(ILevel parentLevel, NameValueCollection attributes)
        {
            string uniqueName = attributes[MemberWriter.ATTR_UNIQUENAME];
            string caption = attributes[MemberWriter.ATTR_CAPTION];

            // An empty member keeps only its unique name and caption.
            return new EmptyMember(parentLevel, uniqueName, caption);
        }

        protected override GenericReader GetGenericReader(string nodeName)
        {
            // Level and AllLevel children get readers bound to this session and data source; other
            // node names go to the base lookup.
            if (nodeName == "Level")
            {
                return new LevelReader(session, dataSourceName);
            }
            else if (nodeName == "AllLevel")
            {
                return new AllLevelReader(session, dataSourceName);
            }
            else
            {
                return base.GetGenericReader(nodeName);
            }
        }

        protected override object ReadContent(SerializationContext context, NameValueCollection startElementAttributes)
        {
            string uniqueName = startElementAttributes[MemberWriter.ATTR_UNIQUENAME];
            // A member the context already holds is returned only when no Level element follows;
            // when one follows, the element is read in full below even if the unique name is
            // known.
            if (context != null && context.ContainsMember(this.dataSourceName, uniqueName) && xtr.Name != MemberWriter.NODE_LEVEL)
            {
                // Existing member.
                return (IMember)context.GetMember(this.dataSourceName, uniqueName);
            }



            IMember member = null;

            // Set the dimension context of the member (simple dimension, not OLAP hierarchy).
            if (xtr.Name != MemberWriter.NODE_LEVEL)
            {
                int pos;
                string s;

                DataSource ds = context.GetDataSource(this.dataSourceName);
                
                // The dimension is found only when none is set yet: for [Region].[North], the
                // prefix [Region] up to the first "].[" is looked up among the data source's
                // dimensions.
                if (ContextDimension == null)
                {
                    // A null data source, or a unique name with no "].[" after its first
                    // character, throws below; so does a prefix that matches no dimension.
                    if (ds != null && (pos = uniqueName.IndexOf("].[")) > 0)
                    {
                        IDimension x;
                        s = uniqueName.Substring(0, (pos + 1));
                        if (s != null && ds.Dimensions.TryGet(s, out x))
                        {
                            ContextDimension = x;
                        }
                        if (ContextDimension == null)
                        {
                            throw new InvalidOperationException("Unrecoverable error in deserialization of member (dimensionality undefined).");
                        }
                    }
                    else
                    {
                        throw new InvalidOperationException("Unrecoverable error in deserialization of member (dimensionality undefined).");
                    }
                }


                // ALL_MEMBER.
                if (AllMember.CreateUniqueName(ContextDimension).Equals(uniqueName))
                {
                    // The all member is recognized by comparing the name with the unique name
                    // AllMember builds for the dimension; the dimension's All_Level level is then
                    // required, and its absence throws.
                    ILevel allLevel = ContextDimension.Levels.Cast<ILevel>().FirstOrDefault(l => l.LevelType == LevelTypes.All_Level);

                    if (allLevel != null)
                    {
                        // When the All level has no member attributes, its existing first
                        // member is reused; otherwise a new AllMember is created.
                        if (allLevel.MemberAttributes.Count == 0)
                        {
                            // Index 0 requires the All level to hold at least one member.
                            member = allLevel.Members[0];
                        }
                        else // All members with attributes are created from their serialized UniqueName string representation.
                        {
                            member = this.AllMember_ReadContent(allLevel, startElementAttributes);
                        }
                    }
                    else
                    {
                        throw new InvalidOperationException("Unrecoverable error in deserialization of AllMember (all level no present).");
                    }
                }

                // TIME_MEMBER.
                else if (ContextDimension is ITimeDimension)
                {
                    if ((pos = uniqueName.IndexOf("].[")) > 0)
                    {
                        // Defaults for year, quarter, month, day, hour, minute and second; a
                        // fragment that is missing or is not a number keeps its default.
                        int[] dates = new int[] { 1, 1, 1, 1, 0, 0, 0 };
                        string[] fragments = uniqueName.Split(new string[] { "].[" }, StringSplitOptions.RemoveEmptyEntries);

                        // Fragment 0 is the dimension part and is skipped, and fragment i fills
                        // dates[i-1]: [Time].[2020].[3].[7].[15] splits into [Time, 2020, 3, 7,
                        // 15], and after bracket trimming this gives year 2020, quarter 3, month 7
                        // and day 15.
                        for (int i = 1; i < fragments.Length; i++)
                        {
                            int aux;
                            if (int.TryParse(fragments[i].Trim(new char[] { '[', ']' }), out aux)) dates[i - 1] = aux;
                        }

                        // The quarter in dates[1] is not passed on; the DateTime is built from
                        // year, month, day, hour, minute and second, so the example becomes 2020,
                        // month 7, day 15 at 0:00:00.
                        member = Member.CreateDateTimeMember(ContextDimension.ParentDataSource, ContextDimension as ITimeDimension,
                                                             new System.DateTime(dates[0], dates[2], dates[3], dates[4], dates[5], dates[6]));
                    }
                    else
                    {
                        // A name without "].[" can't be split, so an EmptyMember whose caption
                        // names the start node marks the failed read.
                        member = new EmptyMember(ContextDimension.LastLevel, uniqueName, "Read Error <" + this.StartNode + ">");
                    }

                }
                else
                {
                    if ((pos = uniqueName.IndexOf("].[")) > 0)
                    {
                        // Takes the text after "].[" without the final character: for
                        // [Region].[North], pos is 7 and Substring(10, 5) gives North, which
                        // serves as both name and caption.
                        s = uniqueName.Substring(pos + 3, uniqueName.Length - (pos + 4));
                        // The rebuilt member goes on the dimension's last level, with no children.
                        member = new Member(ContextDimension.ParentDataSource, (Level)ContextDimension.LastLevel, s, uniqueName, s, false, true);
                    }
                    else
                    {
                        member = new EmptyMember(ContextDimension.LastLevel, uniqueName, "Read Error <" + this.StartNode + ">");
                    }
                }
            }
            else
            {
                // The Level child is read first, so that the chosen builder receives the parent
                // level.
                ILevel level = (ILevel)base.ReadNode(MemberWriter.NODE_LEVEL, context);

                ReadContentMethod rd;

                // The start node name written by MemberWriter selects the builder; any other name
                // throws ArgumentException.
                if (this.StartNode == MemberWriter.START_ELEMENT_ALLMEMBER)
                {
                    rd = AllMember_ReadContent;
                }
                else if (this.StartNode == MemberWriter.START_ELEMENT_EMPTYMEMBER)
                {
                    rd = EmptyMember_ReadContent;
                }
                else if (this.StartNode == MemberWriter.START_ELEMENT_MEMBER)
                {
                    rd = Member_ReadContent;
                }
                else if (this.StartNode == MemberWriter.START_ELEMENT_VIRTUALMEMBER)
                {
                    rd = VirtualMember_ReadContent;
                }
                else
                {
                    throw new ArgumentException("Unexpected object.");
                }


                // REPAIRED FOR CONNECTION COMPLIANCE:
                if (session.Cache.HasMember(dataSourceName, uniqueName))
                {

                    member = session.Cache.GetMember(dataSourceName, uniqueName);
                }
                else
                {
                    member = rd(level, startElementAttributes);

                }

            }




            // Member caching logic.
            if (context != null)
            {
                // Each path, including a reused cached member, adds its result here, so a later
                // reference-only element with the same unique name returns it at the top of this
                // method.
                context.AddMember(member);
            }


            return member;
        }


        /// <summary>
        /// Reads back a serialized member from an XML file.
        /// </summary>
        /// <param name="xml">XML to read from.</param>
        /// <returns>Created member.</returns>
        public IMember CreateMember(string xml)
        {
            // A null string throws ArgumentNullException; the object Read returns is cast to
            // IMember.
            if (xml == null) throw new ArgumentNullException("xml");

            return (IMember)Read(xml, null);
        }



        #region Betatron, Constructors
        protected UalSession session;
        protected string dataSourceName;

        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", Justification = "Reviewed.")]
        public MemberReader(UalSession session, string dataSourceName)
        {
            if (session == null) throw new ArgumentNullException("session");
            if (dataSourceName == null) throw new ArgumentNullException("dataSourceName");

            this.session = session;
            this.dataSourceName = dataSourceName;
        }
        #endregion


    }



}
