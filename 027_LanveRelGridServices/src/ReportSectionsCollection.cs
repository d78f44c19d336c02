/*
 * Keeps report sections both in insertion order, for access by index, and in a Hashtable keyed by
 * section Name, for lookup by name. As sections are added it chains neighbours through PrevSection
 * and NextSection. Add, Remove and Clear change both stores together, and Clear also disposes
 * every section.
 */
namespace LanveRel.GridServices
{
    using System;
    using System.Collections;



    public class ReportSectionsCollection
    {

        public ReportSectionsCollection(ReportPanel panel)
        {
            this.panel = panel;
        }

        ReportPanel panel;
        Hashtable table = new Hashtable();
        ArrayList list = new ArrayList();

        /// <summary>
        /// Throws ArgumentOutOfRangeException for an index outside 0..Count-1.
        /// </summary>
        public ReportSection this[int index]
            { 
            get 
            {
                return (list[index] as ReportSection); 
            }
        }

        /// <summary>
        /// Returns null for an unknown name, as Hashtable does for a missing key.
        /// </summary>
        public ReportSection this[string key] 
        { 
            get {
                return (table[key] as ReportSection); 
            }
        }

        public int Count
        {
            get {return (list.Count);}
        }

        /// <summary>
        /// Matches by name only, so a different section object with the same Name also counts as
        /// contained.
        /// </summary>
        public bool Contains(ReportSection section)
        {
            return (table.ContainsKey(section.Name));
        }

        public bool ContainsDimensionality(Prism.Libraries.QuestionComposition.Data.IDimension dimension)
        {
            for(int i = 0; i < this.list.Count; i++)
            {
                ReportSection section = this.list[i] as ReportSection;

                if(section.ContainsDimensionality(dimension))
                {
                    return(true);
                }
            }

            return(false);
        }

#region Add, Remove and Clear Methods

        /// <summary>
        /// Links the new section after the current last one, and the first section added gets no
        /// links set; a Name already in the table makes Hashtable.Add throw ArgumentException.
        /// </summary>
        public void Add(ReportSection section)
        {
            if(list.Count > 0)
            {
                ReportSection PrevSection = list[list.Count-1] as ReportSection;
                section.PrevSection = PrevSection;
                section.NextSection = null;
                PrevSection.NextSection = section;
            }

            list.Add(section);
            table.Add(section.Name, section);
        }

        /// <summary>
        /// Joins the previous and next sections around the removed one; when the removed section
        /// has no previous section, the links are left unchanged.
        /// </summary>
        public void Remove(ReportSection section)
        {
            ReportSection prevSection = section.PrevSection; 
            if(prevSection != null)
            {
                prevSection.NextSection = section.NextSection;
                if(section.NextSection != null)
                {
                    section.NextSection.PrevSection = prevSection;
                }
            }

            table.Remove(section.Name);
            list.Remove(section);
        }

        /// <summary>
        /// Disposes each section before dropping it, so sections must not be used after Clear.
        /// </summary>
        public void Clear()
        {
            for(int i=0; i<this.list.Count; i++)
            {
                ReportSection section = this.list[i] as ReportSection;

                // free resouces
                section.Dispose();
            }          

            table.Clear();
            list.Clear();
        }

#endregion Add, Remove and Clear Methods
    }
}
