namespace Prism.Libraries.QuestionComposition.Serialization {
    using System;
    using System.Collections.Specialized;

    using UalClient;
    using Data;
    using Data.Slicers;
    using Data.Sets;


    using Prism.Runtime.Common.Collections;
    using Data.Parameterization;
    using Data.Calculations;



    /// <summary>
    /// This class extends the ParameterizedReader class and its purpose is to deserialize the whole Set XPlorElement included set definition and the slicer element.
    /// </summary>
	public class SetReader : ParameterizedReader {
        /// <summary>
        /// Creates a reader for the given session and data source.
        /// </summary>
        public SetReader(UalSession session, string dataSourceName) {
            if (session == null)
                throw new ArgumentNullException("session");

            if (dataSourceName == null)
                throw new ArgumentNullException("dataSourceName");

            this.session = session;
            this.dataSourceName = dataSourceName;
        }

        /// <summary>
        /// Reads the content of the set XPlorElement. Parameters are resolved and applied to the set.
        /// </summary>
        protected override object ReadContent(SerializationContext context, NameValueCollection startElementAttributes) {
            string uniqueId, caption, description, owner;
            long lastModified = 0L;
            bool isCustomGroup;
            Prism.Runtime.Common.Collections.StringCollection parameterOrder;
            ISlicer slicer;
            MemberSlicer members = null;
            Set filterSet;

            uniqueId = startElementAttributes["UniqueId"];
            caption = startElementAttributes["Caption"];
            description = startElementAttributes["Description"];
            owner = startElementAttributes["Owner"];

            // A missing LastModified leaves 0. A non-numeric value makes Convert.ToInt64 throw a
            // FormatException.
            if(startElementAttributes["LastModified"] != null)
                lastModified = Convert.ToInt64(startElementAttributes["LastModified"]);

            // Only the exact string "1" marks a custom group. "true" or "0" both leave it false.
            isCustomGroup = startElementAttributes["CustomGroup"] == "1";
           
            parameterOrder = this.ReadStringCollection();

            slicer = (ISlicer)this.ReadNode("Slicer", context);
            this.ContextDimension = slicer.Dimensionality;

            if (xtr.Name == "Members") {
                members = (MemberSlicer)ReadNode("Members", context);
            }
            else {
                if (slicer.Dimensionality == null)
                    throw new InvalidOperationException("Slicer has no dimensionality.");

                // When Members is absent an empty member slicer is made over the slicer's
                // dimensionality, with a new GUID so its id cannot clash with a stored one.
                members = new MemberSlicer(session, slicer.Dimensionality, Guid.NewGuid().ToString()); //We don't want UID duplications
            }
            
            if (members == null) {
                filterSet = new Set(slicer, uniqueId, caption, description, parameterOrder);
            }
            else {
                filterSet = new Set(slicer, members, uniqueId, caption, description, parameterOrder);
            }

            filterSet.Owner = owner;
            filterSet.LastModified = lastModified;
            filterSet.IsCustomGroup = isCustomGroup;            
            // Parameters are applied last, once the set and all its properties exist.
            this.ReadParameters(filterSet, context);            

            return filterSet;
        }
    }
}
