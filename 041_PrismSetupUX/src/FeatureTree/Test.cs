using System;

namespace Prism.Setup.UX.FeatureTree
{
    /// <summary>
    /// A prerequisite check that a selected feature needs before installing. The checking screen runs
    /// the tests one at a time, showing Title, and shows ErrorMessage when one fails.
    /// </summary>
    public abstract class Test
    {
        public string Title { get; set; }

        public string ErrorMessage { get; set; }

        /// <summary>The check itself: true when the machine passes.</summary>
        protected abstract bool Check();

        /// <summary>Runs the check and hands its result to onCompleted; an exception fails the test with its message.</summary>
        public void Execute(Action<bool> onCompleted)
        {
            bool passed;
            try
            {
                passed = Check();
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
                passed = false;
            }
            onCompleted(passed);
        }
    }
}
