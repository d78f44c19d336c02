/*
 * Root of a progress tree that walks its nodes and reports each step to an optional handler. Start
 * makes the root the current node and reports the caption at 0. Each MoveNext advances with
 * ProgNode.NextNode, builds the node's message, reports rounded percent progress and records any
 * cancel the handler sets. End clears the current node and reports 100 with the text "done". Start
 * must run before MoveNext, because MoveNext returns false while the current node is null.
 */
using System;

namespace Prism.Runtime.Common.Tools.ProgressReporting
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class ProgTree : ProgNode
    {
        public const String RootNodeType = "ROOT";

        #region Ctor

        public ProgTree(String caption)
            : this(null, caption)
        {
        }

        public ProgTree(ProgressReportHandler reportHandler, String caption)
            : base(caption, string.Empty, ProgTree.RootNodeType, 0)
        {
            // The root uses itself as Parent, so it never has a null parent.
            this.Parent = this;
            _reportHandler = reportHandler;
        }

        #endregion

        #region Variable's

        private ProgressReportHandler _reportHandler;

        private ProgNode _currNode;

        /// <summary>
        /// Set when a handler marks a report Cancel. Nothing in this class clears it, including
        /// Start.
        /// </summary>
        private bool _cancelRequested;

        #endregion

        #region Properties

        public bool CancelRequested
        {
            get { return _cancelRequested; }
        }

        public ProgNode Current
        {
            get { return _currNode; }
        }

        public ProgressReportHandler ReportHandler
        {
            get { return _reportHandler; }
            set { _reportHandler = value; }
        }

        #endregion

        #region Methods

        public void Start()
        {			
            _currNode = this;
            if (_reportHandler != null)
                _reportHandler(new ProgressReport(this.Caption, 0));
        }

        /// <summary>
        /// Returns false before Start, after End, and once NextNode returns null. For example, a
        /// node whose GetProgressTillMe is 0.456 is reported as Math.Round(45.6) = 46.
        /// </summary>
        public bool MoveNext()
        {
            if (_currNode == null)
                return false;
            _currNode = _currNode.NextNode();
            if (_currNode == null)
                return false;

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            _currNode.BuildProgressMessage(sb);

            if (_reportHandler != null)
            {
                ProgressReport rep = new ProgressReport(_currNode, sb.ToString(), (int)Math.Round((float)100 * _currNode.GetProgressTillMe()));
                _reportHandler(rep);
                // Cancel is read after the handler returns, so a handler cancels by setting it on
                // the report it receives. The loop's caller has to check CancelRequested.
                if (rep.Cancel)
                    _cancelRequested = true;
            }

            return true;
        }

        public void End()
        {
            End(null);
        }

        /// <summary>
        /// With a null node, ProgressReport substitutes ProgNode.Empty. Afterwards MoveNext returns
        /// false until Start runs again.
        /// </summary>
        public void End(ProgNode node)
        {
            _currNode = null;
            if (_reportHandler != null)
                _reportHandler(new ProgressReport(node, "done", 100));
        }

        /// <summary>
        /// For the root, progress before it is 0 and its share is the whole, 1. It has no sibling,
        /// so NextSigbling returns null.
        /// </summary>
        internal override float GetProgressTillMe() { return 0; }

        internal override float GetPercentile() { return 1; }

        public override ProgNode NextSigbling() { return null; }

        public override ProgTree Root { get { return this; } }

        #endregion

    }
}
