namespace Fenvovan.LORRERIX.Mic.Generics
{
    /// <summary>
    /// Logical AND over all updates; the first update sets the value.
    /// </summary>
    public class AndProperty<T>
    {
        public T Value { get; private set; }
        private bool _isSet;

        public void Update(T value)
        {
            Value = _isSet ? (dynamic)Value & (dynamic)value : value;
            _isSet = true;
        }
    }
}
