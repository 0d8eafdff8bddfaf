namespace Zenvavan.Operation
{
    /// <summary>
    /// An operation that yields a result; its inputs come through its constructor.
    /// </summary>
    public interface IOperation<T>
    {
        T Execute();
    }
}
