// Stand-in for EasyEditor (EasyEditor): the inspector attributes and the add-on's example type; they only describe how the editor draws a field, so they hold their arguments.
using System;

namespace EasyEditor
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public class InspectorAttribute : Attribute
    {
        public string group = "";
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class VisibilityAttribute : Attribute
    {
        public readonly string id;
        public readonly object value;

        public VisibilityAttribute(string id, object value)
        {
            this.id = id;
            this.value = value;
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class CommentAttribute : Attribute
    {
        public readonly string comment;

        public CommentAttribute(string comment)
        {
            this.comment = comment;
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class PopupAttribute : Attribute
    {
        public readonly object[] list;

        public PopupAttribute(params string[] list)
        {
            this.list = list;
        }

        public PopupAttribute(params int[] list)
        {
            this.list = Array.ConvertAll(list, x => (object)x);
        }
    }

    [Serializable]
    public class Ingredient
    {
    }
}
