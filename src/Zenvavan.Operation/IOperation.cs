namespace Zenvavan.Operation
{
    /// <summary>
    /// An operation without a result; its inputs come through its constructor.
    /// </summary>
    public interface IOperation
    {
        void Execute();
    }
}
