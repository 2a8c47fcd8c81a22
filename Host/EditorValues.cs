// Helpers for the values a scene's author set in the editor: arrays of scene objects and prefab children.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace MazeMilitia.Host
{
    static class EditorValues
    {
        /// Fills an array field of scene objects (GameObject or a component type) with new children of the owner, one a name.
        public static void Objects(Component owner, string field, params string[] names)
        {
            FieldInfo f = owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            Type element = f.FieldType.GetElementType();
            Array array = Array.CreateInstance(element, names.Length);
            for (int i = 0; i < names.Length; i++)
            {
                GameObject go = Child(owner.gameObject, names[i], element == typeof(GameObject) ? new Type[0] : new[] { element });
                array.SetValue(element == typeof(GameObject) ? (object)go : go.GetComponent(element), i);
            }
            f.SetValue(owner, array);
        }

        /// A new button child (an Image and a Button) whose On Click runs the given call, with a Label text if one is given.
        public static Button Button(GameObject parent, string name, UnityAction onClick = null, string label = null)
        {
            Button button = Child(parent, name, typeof(Image), typeof(Button)).GetComponent<Button>();
            if (onClick != null) button.onClick.AddListener(onClick);
            if (label != null) Label(button, label);
            return button;
        }

        /// A new Label text child of the button.
        public static void Label(Button button, string text) { Child(button.gameObject, "Label", typeof(Text)).GetComponent<Text>().text = text; }

        /// A new child object carrying the given components.
        public static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            var go = new GameObject(name, components);
            go.transform.SetParent(parent.transform, false);
            return go;
        }
    }
}
