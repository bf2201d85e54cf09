/*
 * Holds a value and raises OnValueChanged only when a set replaces it with an unequal one; the
 * constructor's initial value raises nothing.
 */
using System;
using System.Collections.Generic;

namespace Extensions.ObservedValue
{
    /// <summary>
    /// A value that raises OnValueChanged when it is set to something different.
    /// </summary>
    public class ObservedValue<T>
    {
        public ObservedValue(T value)
        {
            this.value = value;
        }

        public event Action OnValueChanged;

        private T value;

        public T Value
        {
            get { return value; }
            set
            {
                // Equality follows EqualityComparer<T>.Default, so setting the same mutated object
                // again raises no event.
                if (EqualityComparer<T>.Default.Equals(this.value, value))
                {
                    return;
                }
                this.value = value;
                if (OnValueChanged != null)
                {
                    OnValueChanged();
                }
            }
        }
    }
}
