namespace Fenvovan.LORRERIX.Mic.Generics
{
    /// <summary>
    /// Logical AND over all updates. For bool the start value is false, so the result stays false.
    /// </summary>
    public class AndProperty<T>
    {
        public T Value { get; private set; }

        public void Update(T value)
        {
            Value = (dynamic)Value & (dynamic)value;
        }
    }
}
