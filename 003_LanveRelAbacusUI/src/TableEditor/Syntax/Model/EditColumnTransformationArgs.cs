/*
 * Carries the outcome of a column transformation edit: the edited ColumnTransformation and a
 * Success or Fail result. The transformation starts null and the result starts as Fail until a
 * caller sets them.
 */
using LanveRel.InformationSourceManager.Abacus.Model.Transformations;

namespace LanveRel.Abacus.UI.TableEditor.Syntax.Model
{
    public class EditColumnTransformationArgs
    {
        public enum Result { Success, Fail }
        // Private memebrs
        ColumnTransformation _columnTransformation = null;
        /// <summary>
        /// Defaults to Fail, so a caller that never sets DialogResult reads the edit as failed.
        /// </summary>
        EditColumnTransformationArgs.Result _result = Result.Fail;


        #region C'tor

        public EditColumnTransformationArgs()
        {
        }

        #endregion

        #region Properties    
        public ColumnTransformation ColumnTransformation
        {
            get { return _columnTransformation; }
            set { _columnTransformation = value; }
        }

        public EditColumnTransformationArgs.Result DialogResult
        {
            get { return _result; }
            set { _result = value; }
        }
        #endregion
        
    }
}
