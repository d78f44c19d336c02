/*
 * Joins any number of SQL elements into one expression with a single binary operator, such as And,
 * Or or addition. The operator element comes from a constructor argument or from a subclass
 * constructor through BinaryOperator, and Add refuses elements until it is set. Elements are
 * stored in a SqlElementsCollection, whose Add skips elements whose UniqueName is already present
 * and flattens nested collections. StringValue and Validation both walk that collection and count
 * only elements that are themselves valid, so an invalid operand drops out of the text along with
 * its separator.
 */
using System;
using System.Text;
using System.Collections;
using Prism.Runtime.UAS.AbstractLanguage;

namespace Prism.Libraries.QuestionComposition.Databases.Translation.Common
{
    /// <summary>
    /// this class allow you to accomlate many elements to be operated on by an 
    /// Binary operator ,ex:
    /// 
    /// new AccumelatedBinaryOperator(sqlType, andOperator);
    ///     .Add(Element1);
    ///     .Add(Element2);
    ///     .Add(Element3);
    ///     
    /// it will then return 
    /// 
    /// "Element1 And Element2 And Element3"
    /// 
    /// the binary operator could be any binary operator
    /// like + Divide * Substract
    /// </summary>
    public class AccumelatedBinaryOperator : Element
    {
        #region Members
        
        IElement binaryOperator;
        SqlType sqlType;
        SqlElementsCollection elementCollection;
        #endregion

        #region Constructors
        public AccumelatedBinaryOperator(SqlType sqlType)
        {
            // Left null so a subclass can assign the operator after this constructor runs; until
            // then Add throws ArgumentException.
            this.binaryOperator = null;

            this.sqlType = sqlType;
            this.Type = "BooleanElement";
            this.elementCollection = new SqlElementsCollection();
        }

        public AccumelatedBinaryOperator(SqlType sqlType,IElement binaryOprator) 
            : this(sqlType)
        {
           if(binaryOprator==null)
            {
                throw new ArgumentNullException("BinaryOprator cant be null");
            }

           this.binaryOperator = binaryOprator;
        }
        #endregion
        
        #region Properities
        public SqlElementsCollection ElementCollection
        {
            get { return elementCollection; }
            set 
            {
                if(value==null)
                {
                    throw new ArgumentNullException("ElementCollection cant be null");
                }

                elementCollection = value; 
            }
        }

        public IElement BinaryOperator{
            get { return binaryOperator; }
            set 
            {
                if (value == null)
                {
                    throw new ArgumentNullException("BinaryOperator cant be null");
                }

                binaryOperator = value; 
            }
        }

        public override ElementValidation Validation
        {
            get
            {
                bool anyValid=false;

                for(int i=0;i<ElementCollection.Count;i++)
                {
                    if(ElementCollection[i].Validation.Valid)
                    {
                        anyValid=true;
                    }
                }

                // Valid only when an operator exists and at least one element is valid. The result
                // is written into the inherited validation object, so every read changes and
                // returns that same instance.
                if ((BinaryOperator == null) || (!anyValid))
                {
                    validation.Valid = false;
                }
                else
                {
                    validation.Valid = true;
                }
                return validation;
            }

            set{validation=value;}
        }
        #endregion

        #region Methods
        public void Add( IElement element)
        {
            if(element==null)
            {
                throw new ArgumentNullException("Element cant be null");
            }

            if(BinaryOperator==null)
            {
                throw new ArgumentException("Cant assigen elements to the AccumelatedBinaryOperator befor assigening BinaryOperator");
            }

            this.elementCollection.Add(element);
        }

        public void Clear()
        {
            this.ElementCollection.Clear();
        }
        public override string StringValue()
        {
            // An empty collection returns "" without reading BinaryOperator; a collection holding
            // only invalid elements also ends as "".
            if(ElementCollection.Count==0)
            {
                return "";
            }
            StringBuilder stringBuilder=new StringBuilder();
            
            string binaryToAdd=BinaryOperator.Expression;
            // Removes @Param1 up to @ParamN, where N is the operator's parameter count. With
            // Expression "@Param1 AND @Param2" and two parameters, binaryToAdd becomes " AND ".
            for(int i=1;i<BinaryOperator.Parameters.Count+1;i++)
            {
                binaryToAdd = binaryToAdd.Replace("@Param"+i.ToString(), "");
            }


            // The separator goes before every valid element except the first one written. With A
            // valid, B invalid and C valid, the output is "A AND C". The collection's own
            // Delimiter is not used here.
            bool addedFirst = false;
            for (int i = 0; i < ElementCollection.Count; i++)
            {
                if (ElementCollection[i].Validation.Valid)
                {
                    if (addedFirst)
                    {
                        stringBuilder.Append(binaryToAdd);

                    }

                    stringBuilder.Append(ElementCollection[i].StringValue());
                    addedFirst = true;
                }
            }
            return stringBuilder.ToString();
        }

        public override object Clone()
        {
            // Always builds a plain AccumelatedBinaryOperator, even when called on a subclass. The
            // operator element is shared by reference, while the elements and the validation are
            // cloned. Reading Validation here recomputes Valid before it is copied.
            return new AccumelatedBinaryOperator(this.sqlType,this.BinaryOperator) 
            {
                Type=this.Type,
                ElementCollection=(SqlElementsCollection)ElementCollection.Clone(),
                Validation = (ElementValidation)this.Validation.Clone()
            };
        }

        public override IElement ReferencesClone(ArrayList referencesList, Hashtable index)
        {
            // Works like Clone, except that each element is rebuilt through ReferencesClone with
            // the given references list and index.
            return new AccumelatedBinaryOperator(this.sqlType, this.BinaryOperator)
            {
                Type = this.Type,
                ElementCollection = (SqlElementsCollection)ElementCollection.ReferencesClone(referencesList,index),
                Validation = (ElementValidation)this.Validation.Clone()
            };
        }
        #endregion
    }
}
