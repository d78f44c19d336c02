using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using Prism.Runtime.UAS.AbstractLanguage;

namespace Prism.Libraries.QuestionComposition.Databases.Translation.Common
{

    /// <summary>
    /// this class allow you to hold a collection of Sql Elment that can be concatenated by a delimit,ex:
    /// 
    /// SqlElementsCollection elments=new SqlElementsCollection();
    /// elments.Add(new SqlColumn(Age));
    /// elments.Add(new SqlColumn(Salary));
    /// elments.Delimiter=" ";
    /// 
    /// returns
    /// "[Age] [Salary]"
    /// 
    /// and 
    /// 
    /// SqlElementsCollection elments=new SqlElementsCollection();
    /// elments.Add(new SqlColumn(Age));
    /// elments.Add(new SqlColumn(Salary));
    /// elments.Delimiter=" + ";
    /// 
    /// returns
    /// "[Age] + [Salary]"
    /// </summary>
    public class SqlElementsCollection : Element
    {
        #region Mambers
        private enum Action{Add,remove};
        private ElementCollection elementsCollection;
        
        private string delimiter;

        /// <summary>
        /// Holds the Tags[0] value of every table declaration already kept. Clear empties it
        /// together with the elements.
        /// </summary>
        private ArrayList tablesAddedToCollection;
        #endregion

        #region Constructors
        public SqlElementsCollection()
        {
            this.Type = "ElementCollection";
            this.Delimiter = " ";
            this.elementsCollection = new ElementCollection();
            tablesAddedToCollection = new ArrayList();

        }

        /// <summary>
        /// Uses the given collection as is, without copying it or deduplicating it. Its table
        /// declarations are not recorded in tablesAddedToCollection.
        /// </summary>
        public SqlElementsCollection(ElementCollection elements)
        {
            this.Type = "ElementCollection";
            this.Delimiter = " ";
            this.elementsCollection = elements;
            tablesAddedToCollection = new ArrayList();

        }
        #endregion

        #region Properities

        /// <summary>
        /// Get or Set an element by index
        /// </summary>
        public IElement this[int index]
        {
            get { return elementsCollection[index]; }
            set { elementsCollection[index] = value; }
        }

        /// <summary>
        /// get an element by uniqueName
        /// </summary>
        public IElement this[string uniqueName]
        {
            get { return elementsCollection[uniqueName]; }
        }

        /// <summary>
        /// Remove an element by a given index
        /// </summary>
        public void Remove(int index)
        {
             elementsCollection.Remove(index);

        }

        /// <summary>
        /// Remove an element by a given UniqueId
        /// </summary>
        public void Remove(string uniqueName)
        {
            elementsCollection.Remove(uniqueName);
        }

        /// <summary>
        /// Remove an element by a given IElement
        /// </summary>
        public void Remove(IElement member)
        {
            elementsCollection.Remove(member);
        }


        /// <summary>
        /// Add an element to the collection
        /// </summary>
        public void Add(IElement member)
        {

            //Checking is the member is of SqlElementsCollection or ElementsCollection type
            //and calls the specific AddCollection method
            if(member is SqlElementsCollection)
            {
                AddCollection((SqlElementsCollection)member, Action.Add);
                return;
            }
            else
            {
                if(member is ElementCollection)
                {
                    AddCollection((ElementCollection)member, Action.Add);
                    return;
                }
            }


            //if the ElementCollection doesnt already contain the element its getting added
            if (!Contains(member.UniqueName))
            {
               //checking if we already delared the table
                if (member.Name!=null && member.Name.Equals("DeclareTableVar"))
                {
                    //checking we have already added the variable table 
                    if (!tablesAddedToCollection.Contains(member.Tags[0].Value))
                    { 
                       
                        elementsCollection.Add(member);
                        tablesAddedToCollection.Add(member.Tags[0].Value);
                    }
                    else
                    { 
                    //in this case we dont add anythis cuse we already have added it
                    }
                }
                else
                {
                    elementsCollection.Add(member);
                }
            }
        }

        /// <summary>
        /// Insert an element to the collection
        /// </summary>
        public void Insert(int index, IElement element)
        {
            //Checking is the member is of SqlElementsCollection or ElementsCollection type
            //and calls the specific InsertCollection method
            if (element is SqlElementsCollection)
            {
                InsertCollection(index,(SqlElementsCollection)element, Action.Add);
                return;
            }
            else
            {
                if (element is ElementCollection)
                {
                    InsertCollection(index,(ElementCollection)element, Action.Add);
                    return;
                }
            }

            //if the ElementCollection doesnt already contain the element its getting added
            if (!Contains(element.UniqueName))
            {
                //checking if we already delared the table
                if (element.Name != null && element.Name.Equals("DeclareTableVar"))
                {
                    //checking we have already added the variable table 
                    if (!tablesAddedToCollection.Contains(element.Tags[0].Value))
                    {

                        elementsCollection.Insert(index,element);
                        tablesAddedToCollection.Add(element.Tags[0].Value);
                    }
                    else
                    {
                        //in this case we dont add anythis cuse we already have added it
                    }
                }
                else
                {
                    elementsCollection.Insert(index, element);
                }
            }

        }

        public void Move(int index, int targetIndex)
        {
            elementsCollection.Move(index, targetIndex);
        }

        public void Replace(int firstIndex, int secondIndex)
        {
            elementsCollection.Replace(firstIndex, secondIndex);
        }
     
        /// <summary>
        /// returns the count of elements in the collection
        /// </summary>
        public int Count
        {
            get { return elementsCollection.Count; }
        }

        public void Clear()
        {
            elementsCollection.Clear();
            tablesAddedToCollection.Clear();
        }

        /// <summary>
        /// Check if the given IElement already exists in the ElementCollection
        /// </summary>
        public bool Exists(IElement member)
        {
            return elementsCollection.Exists(member);
        }

        /// <summary>
        /// Check if the ElementCollection contains element with the given UniqueName
        /// </summary>
        public bool Contains(string uniqueName)
        {
            return elementsCollection.Contains(uniqueName); ;
        }

        /// <summary>
        /// the delimiter of the beetwin the Sql collection to be concatted
        /// </summary>
       public string Delimiter
        {
            get { return delimiter; }
            set { delimiter = value; }
        }
        #endregion Mambers


        #region Methods
        /// <summary>
        /// The list of seen tables is copied, so duplicate suppression goes on working the same way
        /// in the clone.
        /// </summary>
        public override object Clone()
        {
            return new SqlElementsCollection() 
            {
                Type=this.Type,
                Delimiter=this.Delimiter,
                elementsCollection=(ElementCollection)this.elementsCollection.Clone(),
                tablesAddedToCollection=(ArrayList)this.tablesAddedToCollection.Clone()
            };
        }

        /// <summary>
        /// The tables list is copied as it is, and each element is cloned through ReferencesClone.
        /// The elements are added directly, so they are not deduplicated again.
        /// </summary>
        public override IElement ReferencesClone(ArrayList referencesList, Hashtable index)
        {
            SqlElementsCollection newColletion = new SqlElementsCollection();

            newColletion.Type=this.Type;
            newColletion.Delimiter=this.Delimiter;
            newColletion.tablesAddedToCollection = (ArrayList)this.tablesAddedToCollection.Clone();

            for (int i = 0; i < elementsCollection.Count; i++)
            {
                newColletion.elementsCollection.Add(elementsCollection[i].ReferencesClone(referencesList, index));
            }

            return newColletion;
        }

        /// <summary>
        /// A delimiter follows every position except the last, even when the element there is
        /// invalid. With parts A, invalid B, C and " + ", the result is "A +  + C".
        /// </summary>
        public override string StringValue()
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < elementsCollection.Count; i++)
            {
                if (elementsCollection[i].Validation.Valid)
                {
                    sb.Append(elementsCollection[i].StringValue());
                }
                if (i != elementsCollection.Count - 1)
                {
                    sb.Append(Delimiter);
                }
            }

            return sb.ToString();
        }




        /// <summary>
        /// Runs the same filtering as Add for each part, recursing into nested collections. The
        /// action argument is only passed on.
        /// </summary>
        private void AddCollection(SqlElementsCollection elements, Action action)
        {
            for (int i = 0; i < elements.Count; i++)
            {
                //checking if it is a variable table
                if (elements[i].Name != null && elements[i].Name.Equals("DeclareTableVar"))
                {

                    //checking we have already added the variable table 
                    if (!tablesAddedToCollection.Contains(elements[i].Tags[0].Value))
                    {

                        elementsCollection.Add(elements[i]);
                        tablesAddedToCollection.Add(elements[i].Tags[0].Value);
                    }
                    else
                    {
                        //in this case we dont add anythis cuse we already have added it
                    }
                }
                //check if new SqlElementsCollection
                else if (elements[i] is SqlElementsCollection)
                {
                    AddCollection((SqlElementsCollection)elements[i], action);
                }
                //else check if its a genral sql elememtcollection
                else if (elements[i] is ElementCollection)
                {
                    AddCollection((ElementCollection)elements[i], action);
                }
                //it must be IElemnts
                else if (!Contains(elements[i].UniqueName))
                {
                    //checking if it is a variable table
                    if (elements[i].Name != null && elements[i].Name.Equals("DeclareTableVar"))
                    {

                        //checking we have already added the variable table 
                        if (!tablesAddedToCollection.Contains(elements[i].Tags[0].Value))
                        {

                            elementsCollection.Add(elements[i]);
                            tablesAddedToCollection.Add(elements[i].Tags[0].Value);
                        }
                        else
                        {
                            //in this case we dont add anythis cuse we already have added it
                        }
                    }
                    else
                    {
                        elementsCollection.Add(elements[i]);
                    }
                }
            }
        }
   
        /// <summary>
        /// Unlike the other overload, a plain element here is checked only by UniqueName, without
        /// the table declaration test.
        /// </summary>
        private void AddCollection( ElementCollection elements, Action action)
        {
            for (int i = 0; i < elements.Count; i++)
            {
                //checking if it is a variable table
                if (elements[i].Name != null && elements[i].Name.Equals("DeclareTableVar"))
                {
                    //checking we have already added the variable table 
                    if (!tablesAddedToCollection.Contains(elements[i].Tags[0].Value))
                    {
                        tablesAddedToCollection.Add(elements[i].Tags[0].Value);
                        elementsCollection.Add(elements[i]);
                    }
                    else
                    {
                        //in this case we dont add anythis cuse we already have added it
                    }
                }
                else if (elements[i] is SqlElementsCollection)
                {
                    AddCollection((SqlElementsCollection)elements[i], action);
                }
                else if (elements[i] is ElementCollection)
                {
                    AddCollection((ElementCollection)elements[i], action);
                }
                else if (!Contains(elements[i].UniqueName))
                {
                    elementsCollection.Add(elements[i]);
                }
            }
        }

        private void InsertCollection(int index, SqlElementsCollection elements, Action action)
        {
            for (int i = 0; i < elements.Count; i++)
            {
                //checking if it is a variable table
                if (elements[i].Name != null && elements[i].Name.Equals("DeclareTableVar"))
                {

                    //checking we have already added the variable table 
                    if (!tablesAddedToCollection.Contains(elements[i].Tags[0].Value))
                    {
                        tablesAddedToCollection.Add(elements[i].Tags[0].Value);
                        elementsCollection.Insert(index,elements[i]);
                        index++;
                    }
                    else
                    {
                        //in this case we dont add anythis cuse we already have added it
                    }
                }
                //check if new SqlElementsCollection
                else if (elements[i] is SqlElementsCollection)
                {
                    int countBefore = Count;
                    InsertCollection(index, (SqlElementsCollection)elements[i], action);
                    index += Count - countBefore;
                }
                //else check if its a genral sql elememtcollection
                else if (elements[i] is ElementCollection)
                {
                    int countBefore = Count;
                    InsertCollection(index, (ElementCollection)elements[i], action);
                    index += Count - countBefore;
                }
                //it must be IElemnts
                else if (!Contains(elements[i].UniqueName))
                {
                    //checking if it is a variable table
                    if (elements[i].Name != null && elements[i].Name.Equals("DeclareTableVar"))
                    {

                        //checking we have already added the variable table 
                        if (!tablesAddedToCollection.Contains(elements[i].Tags[0].Value))
                        {
                            elementsCollection.Add(elements[i]);
                            tablesAddedToCollection.Add(elements[i].Tags[0].Value);
                        }
                        else
                        {
                            //in this case we dont add anythis cuse we already have added it
                        }
                    }
                    else
                    {
                        elementsCollection.Insert(index, elements[i]);
                        index++;
                    }
                }
            }
        }

        private void InsertCollection(int index,ElementCollection elements, Action action)
        {
            for (int i = 0; i < elements.Count; i++)
            {
                //checking if it is a variable table
                if (elements[i].Name != null && elements[i].Name.Equals("DeclareTableVar"))
                {
                    //checking we have already added the variable table 
                    if (!tablesAddedToCollection.Contains(elements[i].Tags[0].Value))
                    {
                        tablesAddedToCollection.Add(elements[i].Tags[0].Value);
                        elementsCollection.Insert(index,elements[i]);
                        index++;
                    }
                    else
                    {
                        //in this case we dont add anythis cuse we already have added it
                    }
                }
                else if (elements[i] is SqlElementsCollection)
                {
                    int countBefore = Count;
                    InsertCollection(index, (SqlElementsCollection)elements[i], action);
                    index += Count - countBefore;
                }
                else if (elements[i] is ElementCollection)
                {
                    int countBefore = Count;
                    InsertCollection(index, (ElementCollection)elements[i], action);
                    index += Count - countBefore;
                }
                else if (!Contains(elements[i].UniqueName))
                {

                    // Inserts the element at index. Once inserted, Contains is true, so the block
                    // that follows adds nothing further.
                    if (!Contains(elements[i].UniqueName))
                    {
                        elementsCollection.Insert(index,elements[i]);
                        index++;
                    }

                    if (!Contains(elements[i].UniqueName))
                    {
                        //checking if it is a variable table
                        if (elements[i].Name != null && elements[i].Name.Equals("DeclareTableVar"))
                        {

                            //checking we have already added the variable table 
                            if (!tablesAddedToCollection.Contains(elements[i].Tags[0].Value))
                            {

                                elementsCollection.Insert(index,elements[i]);
                                tablesAddedToCollection.Add(elements[i].Tags[0].Value);
                            }
                            else
                            {
                                //in this case we dont add anythis cuse we already have added it
                            }
                        }
                        else
                        {
                            elementsCollection.Insert(index,elements[i]);
                        }

                    }

                    
                }
            }
        }

        #endregion Methods

    }
}
