using System;

namespace Zenvavan.Operation
{
    /// <summary>
    /// Runs operations handed to it.
    /// </summary>
    public interface IOperator : IDisposable
    {
        bool RunOperation<T>(IOperation<T> operation, out T result);

        bool RunOperation(IOperation operation);
    }
}
