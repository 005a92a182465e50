/*
 * Collects named parameters and renders them as one PatientAPI XML fragment, each key becoming an
 * element that holds its value. Keys and values are inserted without escaping, and Add throws on a
 * repeated key because it relies on Dictionary.Add.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace AlnoLor
{
    public class PatientApiFormatter
    {
        private Dictionary<String, String> _items = new Dictionary<String, String>();

        public void Add(String key, String value)
        {
            _items.Add(key, value);
        }

        public void Add(String key, Int32 value)
        {
            _items.Add(key, value.ToString());
        }

        public String FormattedItems
        {
            get
            {
                StringBuilder s = new StringBuilder(128);
                s.Append("<PatientAPI>");
                foreach (String key in _items.Keys)
                    s.AppendFormat("<{0}>{1}</{0}>", key, _items[key]);
                s.Append("</PatientAPI>");
                return s.ToString();
            }
        }
    }
}
