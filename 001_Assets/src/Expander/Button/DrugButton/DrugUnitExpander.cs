/*
 * Same drag behaviour as DrugExpander, on an object that also carries a Button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace CoreSystem.Expander
{
    [RequireComponent(typeof(Button))]
    public class DrugUnitExpander :
        DrugExpander
    {
    }
}
