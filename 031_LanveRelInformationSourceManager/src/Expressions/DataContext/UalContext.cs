/*
 * Groups a named list of references with the evaluators that work on it, and keeps every
 * evaluator's Context pointing at that same list. Each added evaluator, and each new Members list,
 * is pushed to all evaluators. XML saving and loading extend the base class with a child element
 * that holds the evaluators, written only when at least one exists.
 */
using LanveRel.InformationSourceManager.Expressions.Quering;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace LanveRel.InformationSourceManager.Expressions.DataContext
{
    public class UalContext : XmlAble
    {
        private string _name;
        private UalRefs _members;
        private List<EvaluatorBase> _evaluators;

        public UalContext()
        {
        }
        public UalContext(string name, EvaluatorBase evaluator)
            : this(name, new UalRefs(), evaluator)
        {
        }
        public UalContext(UalRefs members, EvaluatorBase evaluator)
            : this(string.Empty, members, evaluator)
        {
        }
        public UalContext(string name, UalRefs members, EvaluatorBase evaluator)
            : this()
        {
            // The name-only constructor passes an empty member list.
            PrismNullArgumentException.VerifyNotNull(members, "members");
            PrismNullArgumentException.VerifyNotNull(evaluator, "evaluator");

            Name = name;
            // Members is assigned before AddEvaluator so the evaluator receives this list as its
            // context, not a lazily created empty one.
            Members = members;
            AddEvaluator(evaluator);
        }

        [XmlAttribute]
        public string Name { get { return _name; } set { _name = value; } }
        public UalRefs Members
        {
            get
            {
                if (_members == null)
                    _members = new UalRefs();
                return _members;
            }
            set
            {
                _members = value;
                // The Evaluators getter creates the list on demand and never returns null, so this
                // propagation runs every time, even with zero evaluators.
                if (Evaluators != null)
                    Evaluators.ToList().ForEach(e => e.Context = value);
            }
        }
        public IEnumerable<EvaluatorBase> Evaluators
        {
            get
            {
                if (_evaluators == null)
                    _evaluators = new List<EvaluatorBase>();
                return _evaluators.AsEnumerable();
            }
        }

        public override XElement GetXml()
        {
            XElement root = base.GetXml();

            // With no evaluators, no "UalContext.Evaluators" element is written, which LoadXml
            // handles by skipping the loop.
            if (_evaluators != null && _evaluators.Count > 0)
            {
                XElement eval = new XElement("UalContext.Evaluators");
                foreach (var evaluator in _evaluators)
                    eval.Add(evaluator.GetXml());
                root.Add(eval);
            }
            return root;
        }
        public override void LoadXml(XElement root)
        {
            base.LoadXml(root);
            XElement evalRoot = root.Element("UalContext.Evaluators");
            // Loaded evaluators are appended to any existing ones. A child that does not create an
            // EvaluatorBase reaches AddEvaluator as null and throws from its null check.
            if (evalRoot != null && !evalRoot.IsEmpty)
            {
                foreach (var e in evalRoot.Elements())
                    AddEvaluator(XmlAble.Create(e, true) as EvaluatorBase);
            }
        }

        public void AddEvaluator(EvaluatorBase evaluator)
        {
            PrismNullArgumentException.VerifyNotNull(evaluator, "evaluator");

            if (_evaluators == null)
                _evaluators = new List<EvaluatorBase>();
            // Each evaluator shares the Members instance, so later edits to the list are seen by
            // all evaluators without reassignment.
            evaluator.Context = Members;
            _evaluators.Add(evaluator);
        }
    }
}
