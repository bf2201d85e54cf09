/*
 * Declares three field attributes that each carry one value for the Unity inspector: a serialized
 * property name, whether zero passes as positive, and a warning message for a null field. Each may
 * appear once per field and is inherited.
 */
using System;
using UnityEngine;

namespace Extensions.Attributes
{
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public sealed class DrawAsReorderableListAttribute : PropertyAttribute
    {
        private readonly string serializedPropertyName;

        public DrawAsReorderableListAttribute(string serializedPropertyName)
        {
            this.serializedPropertyName = serializedPropertyName;
        }

        public string SerializedPropertyName { get { return serializedPropertyName; } }
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public sealed class PositiveAttribute : PropertyAttribute
    {
        private readonly bool allowZero;

        /// <summary>
        /// Without an argument, zero is allowed.
        /// </summary>
        public PositiveAttribute()
        {
            allowZero = true;
        }

        public PositiveAttribute(bool allowZero)
        {
            this.allowZero = allowZero;
        }

        public bool AllowZero { get { return this.allowZero; } }
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public class WarningIfNullAttribute : PropertyAttribute
    {
        private readonly string warningMessage;

        /// <summary>
        /// The message is stored as given; nothing here checks the field.
        /// </summary>
        public WarningIfNullAttribute(string warningMessage)
        {
            this.warningMessage = warningMessage;
        }

        public string WarningMessage { get { return warningMessage; } }
    }
}
