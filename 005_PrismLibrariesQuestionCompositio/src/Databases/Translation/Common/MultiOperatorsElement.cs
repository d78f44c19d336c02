/*
 * Renders an expression in which each gap between two operands has its own binary operator, so
 * mixed operators such as + then * can follow each other. StringValue writes operand 0, operator
 * 0, operand 1 and so on. Validation reports valid when any operand is valid.
 */
using System;
using System.Linq;
using System.Text;
using Prism.Runtime.UAS.AbstractLanguage;

namespace Prism.Libraries.QuestionComposition.Databases.Translation.Common
{
    public class MultiOperatorsElement : Element
    {
        public MultiOperatorsElement()
        {
            this.binaryOperators = new ElementCollection();
            this.operands = new ElementCollection();
        }

        #region Propeties
        private ElementCollection binaryOperators;
        public ElementCollection BinaryOperators
        {
            get { return binaryOperators; }
            set { binaryOperators = value; }
        }

        private ElementCollection operands;
        public ElementCollection Operands
        {
            get { return operands; }
            set { operands = value; }
        }

        public override string StringValue()
        {
            StringBuilder s = new StringBuilder();

            if (Operands.Count > 0)
            {
                // There must be exactly one operator fewer than operands. Three operands need two
                // operators and give operand0, op0, operand1, op1, operand2. Any other count
                // throws.
                if (Operands.Count - 1 != BinaryOperators.Count)
                {
                    throw new ArgumentException("BinaryOperators.Count - 1 != Operands.Count");
                }

                // Unlike the accumulated operators, invalid operands are still written into the
                // text here.
                for (int i = 0; i < Operands.Count; i++)
                {
                    s.Append(Operands[i].StringValue());
                    if (i < BinaryOperators.Count)
                    {
                        string binaryOperatorString = BinaryOperatorStringCreator(BinaryOperators[i]);
                        s.Append(binaryOperatorString);
                    }
                }
            }

            return s.ToString();
        }

        public override ElementValidation Validation
        {
            get
            {
                bool validOperand = false;
                for (int i = 0; i < Operands.Count; i++)
                {
                    if (Operands[i].Validation.Valid)
                    {
                        validOperand = true;
                    }
                }
                // Valid as soon as one operand is valid. The result is stored in the inherited
                // validation object and that same instance is returned.
                if (!validOperand)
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
        internal string BinaryOperatorStringCreator(IElement binaryOperator)
        {
            // Accepts only operators with exactly two parameters. @Param1 and @Param2 are stripped
            // from Expression, leaving just the operator text and its spacing.
            if(binaryOperator.Parameters.Count!=2)
            {
                throw new ArgumentException("Not BinaryOperator");
            }

            string binaryOperatorString=binaryOperator.Expression;
            for(int i=1;i<binaryOperator.Parameters.Count+1;i++)
            {
                binaryOperatorString=binaryOperatorString.Replace("@Param"+i,"");
            }

            return binaryOperatorString;
        }
        #endregion
        
    }
}
