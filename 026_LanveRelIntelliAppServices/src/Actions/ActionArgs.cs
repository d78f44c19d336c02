/*
 * Holds the state that one run of an action tree passes from action to action.
 */
using System.Collections.Generic;

namespace LanveRel.IntelliAppServices.Actions
{
    public class ActionArgs
    {
        public ActionArgs()
        {
            // Execute pushes each action onto this stack before running it and pops it afterwards,
            // so the top entry is the innermost running action.
            ExecutionStack = new Stack<ActionBase>();
        }
        public Stack<ActionBase> ExecutionStack { get; private set; }
    }
}
