/*
 * Generic value pair holding two fields of possibly different types.
 */
namespace PrimitivesPro
{
    public struct Pair<T0, T1>
    {
        public T0 p0;
        public T1 p1;

        public Pair(T0 p0, T1 p1)
        {
            this.p0 = p0;
            this.p1 = p1;
        }
    }
}
