namespace Fenvovan.LORRERIX.Mic.Generics
{
    /// <summary>
    /// Despite the name, every non-null value overwrites the last, keeping the latest one.
    /// </summary>
    public class SetIfNoneProperty<T>
    {
        public T Value { get; private set; }

        public void Update(T value)
        {
            if (value != null)
            {
                Value = value;
            }
        }
    }
}
