/*
 * Treats a destroyed Unity object as null: UnityEngine.Object overloads ==, so a destroyed object
 * compares equal to null even though the reference is still set, while other objects get a plain
 * null test.
 */
using UnityEngine;
namespace CoreSystem
{
    public static class CoreExtensions
    {
        public static bool IsNull(this object obj)
        {
            bool r = false;

            if (obj is UnityEngine.Object)
            {
                if (((UnityEngine.Object)obj) == null)
                {
                    r = true;
                }
            }
            else
            {
                if (obj == null)
                {
                    r = true;
                }
            }

            return r;
        }
    }
}
