/*
 * ORs each update into Value, which starts at default(T), so a bool stays true once set.
 */
namespace Fenvovan.LORRERIX.Mic.Generics
{
    public class OrProperty<T>
    {
        public T Value { get; private set; }

        public void Update(T value)
        {
            Value = (dynamic)Value | (dynamic)value;
        }
    }
}
