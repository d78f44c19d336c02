/*
 * Carries one progress step to a handler: a message, a percent value and the node it concerns.
 * Cancel is the only writable member, so the handler uses it to answer the tree.
 */
using System;

namespace Prism.Runtime.Common.Tools.ProgressReporting
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class ProgressReport
    {
        #region Ctor

        public ProgressReport(String msg, Int32 progress)
            : this(null, msg, progress)
        {
        }

        public ProgressReport(ProgNode node, String msg, Int32 progress)
        {
            // A null node becomes ProgNode.Empty, so ProgressNode is never null for ToString or
            // for handlers.
            if (node == null)
                node = ProgNode.Empty;

            _msg = msg;
            _progress = progress;
            ProgressNode = node;

        }

        #endregion

        #region Variable's

        private string _msg;

        private int _progress;

        private bool _cancel;

        #endregion

        #region Properties	

        public ProgNode ProgressNode { get; private set; }

        public bool Cancel
        {
            get { return _cancel; }
            set { _cancel = value; }
        }

        public String MSG { get { return _msg; } }

        public Int32 Progress { get { return _progress; } }

        #endregion

        #region Methods

        public override String ToString()
        {
            // Progress is padded to three digits: 7 gives "007" and 100 gives "100".
            return string.Format("{0:000} -- {1} -- [{2}]", Progress, this.ProgressNode, MSG);
        }

        #endregion

    }
}
