// Stand-in for uSequencer's property timeline (namespace WellFired): keyed values of a component's property, interpolated over time and applied while the sequencer plays.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace WellFired
{
    public class USTimelineProperty : MonoBehaviour
    {
        public List<USPropertyInfo> Properties = new List<USPropertyInfo>();

        public USPropertyInfo GetProperty(string propertyName, Component component)
        {
            return Properties.Find(p => p.propertyName == propertyName && p.Component == component);
        }

        internal void Process(float time)
        {
            foreach (USPropertyInfo property in Properties)
            {
                property.SetValue(time);
            }
        }
    }

    [Serializable]
    public class USPropertyKey
    {
        public float time;
        public object value;
    }

    [Serializable]
    public class USPropertyInfo
    {
        public string propertyName;
        public Component Component;
        public List<USPropertyKey> keys = new List<USPropertyKey>();

        public object GetValueForTime(float time)
        {
            if (keys.Count == 0)
            {
                return null;
            }
            if (time <= keys[0].time)
            {
                return keys[0].value;
            }
            for (int i = 1; i < keys.Count; i++)
            {
                USPropertyKey a = keys[i - 1];
                USPropertyKey b = keys[i];
                if (time < b.time)
                {
                    float t = (time - a.time) / (b.time - a.time);
                    if (a.value is float && b.value is float)
                    {
                        return Mathf.Lerp((float)a.value, (float)b.value, t);
                    }
                    if (a.value is Vector2 && b.value is Vector2)
                    {
                        return Vector2.Lerp((Vector2)a.value, (Vector2)b.value, t);
                    }
                    if (a.value is Vector3 && b.value is Vector3)
                    {
                        return Vector3.Lerp((Vector3)a.value, (Vector3)b.value, t);
                    }
                    if (a.value is Quaternion && b.value is Quaternion)
                    {
                        return Quaternion.Slerp((Quaternion)a.value, (Quaternion)b.value, t);
                    }
                    if (a.value is Color && b.value is Color)
                    {
                        return Color.Lerp((Color)a.value, (Color)b.value, t);
                    }
                    return a.value;
                }
            }
            return keys[keys.Count - 1].value;
        }

        internal void SetValue(float time)
        {
            object value = GetValueForTime(time);
            if (Component == null || value == null)
            {
                return;
            }
            Type type = Component.GetType();
            PropertyInfo property = type.GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance);
            if (property != null && property.CanWrite)
            {
                property.SetValue(Component, value);
                return;
            }
            FieldInfo field = type.GetField(propertyName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (field != null)
            {
                field.SetValue(Component, value);
            }
        }
    }
}
