namespace Fenvovan.LORRERIX.Mic.Generics
{
    /// <summary>
    /// Keeps the first non-null value.
    /// </summary>
    public class SetIfNoneProperty<T>
    {
        public T Value { get; private set; }

        public void Update(T value)
        {
            if (value != null && Value == null)
            {
                Value = value;
            }
        }
    }
}
