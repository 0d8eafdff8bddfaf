namespace Zenvavan.Operation
{
    public class Operator : IOperator
    {
        public bool RunOperation<T>(IOperation<T> operation, out T result)
        {
            result = operation.Execute();
            return true;
        }

        public bool RunOperation(IOperation operation)
        {
            operation.Execute();
            return true;
        }

        public void Dispose()
        {
        }
    }
}
