/*
 * Declares an empty Unity component that adds no fields or behavior.
 */
using UnityEngine;

namespace FieldMonitor 
{
    public class Demo : MonoBehaviour
    {
        public Demo()
        {
        }
    }
}
