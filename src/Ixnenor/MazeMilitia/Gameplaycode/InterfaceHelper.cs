using System.Collections.Generic;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Finds the components that implement an interface, e.g. every participant of a mediator on
    /// the player's object.
    /// </summary>
    public static class InterfaceHelper
    {
        /// <summary>
        /// The components on the component's GameObject that implement T, in component order; with
        /// includeChildren, those on its children as well, inactive ones included. The list is a
        /// List&lt;T&gt;, and is empty when nothing implements T.
        /// </summary>
        public static IList<T> GetInterfaceComponents<T>(Component component, bool includeChildren = false) where T : class
        {
            List<T> interfaceComponents = new List<T>();
            if (component == null)
            {
                return interfaceComponents;
            }

            Component[] components = includeChildren
                ? component.GetComponentsInChildren<Component>(true)
                : component.GetComponents<Component>();
            for (int i = 0; i < components.Length; i++)
            {
                T interfaceComponent = components[i] as T;
                if (interfaceComponent != null)
                {
                    interfaceComponents.Add(interfaceComponent);
                }
            }
            return interfaceComponents;
        }
    }
}
