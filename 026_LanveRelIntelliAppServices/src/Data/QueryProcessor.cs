/*
 * Keeps QueryOperationAttribute entries sorted by Order and creates new operation instances from
 * them on request.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.IntelliAppServices.Data
{

    public class QueryProcessor
    {
        public IEnumerable<QueryOperation> GetOperations(OperationType type)
        {
            List<QueryOperation> opers = new List<QueryOperation>();
            foreach (var attr in _operations)
            {
                // Skips attributes whose type, masked with the requested type, equals Dummy. Each
                // remaining attribute yields a new instance on every call, stamped with the
                // attribute's order and type.
                if ((attr.OperationType & type) == OperationType.Dummy)
                    continue;

                var op = (QueryOperation)Activator.CreateInstance(attr.Type, new object[0]);
                op.Order = attr.Order;
                op.Type = attr.OperationType;
                opers.Add(op);
            }
            return opers;
        }

        private List<QueryOperationAttribute> _operations = new List<QueryOperationAttribute>();
        public void AddOperation(QueryOperationAttribute operation)
        {
            PrismNullArgumentException.VerifyNotNull(operation, "operation");
            int pos = 0;
            // Inserts after every entry of equal or lower Order, so ties keep their insertion
            // order. For example, adding a 2 to orders 0,2,2,5 places it at index 3.
            for (; pos < _operations.Count; pos++)
            {
                if (_operations[pos].Order > operation.Order)
                    break;
            }
            _operations.Insert(pos, operation);
        }
    }
}
