// Stand-in for Unity's engine: the base of every engine object. A destroyed object equals null.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string _name;
        internal bool Destroyed;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0);
        }

        public static void Destroy(Object obj, float t)
        {
            Player.Destroy(obj, t);
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return Player.Components().Where(type.IsInstanceOfType).ToArray();
        }

        internal virtual void DestroyNow()
        {
            Destroyed = true;
        }

        public static bool operator ==(Object x, Object y)
        {
            var xNull = (object)x == null || x.Destroyed;
            var yNull = (object)y == null || y.Destroyed;
            return xNull || yNull ? xNull && yNull : ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public override bool Equals(object other)
        {
            // Destroyed, this equals any non-Object argument here, as the cast gives null; Unity
            // returns false for such arguments.
            return this == other as Object;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
