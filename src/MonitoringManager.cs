/*
 * Holds one shared list of watched variables behind a static instance. AddMonitoredVariable
 * appends an entry and does not check for duplicates, so adding the same owner and name twice
 * gives two entries. Reading Variables first removes entries whose owner is gone. Each value is
 * fetched by reflection only when ReadValue is called, and a name that matches nothing returns
 * null.
 */
using System.Collections.Generic;
using System.Reflection;

namespace VisualDebug
{
    /// <summary>
    /// Variables the debug console watches: a field or property of an owner, read by name each
    /// time the console shows it. Cards group variables under a category path.
    /// </summary>
    public class MonitoringManager
    {
        public class MonitoredVariable
        {
            private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

            public object Owner;
            public string VariableName;
            public string CategoryPath;
            public string CardPath;

            /// <summary>
            /// A destroyed Unity object compares equal to null through Unity's overloaded operator
            /// while its reference is still set, so both checks are needed.
            /// </summary>
            public bool OwnerGone => Owner == null || (Owner is UnityEngine.Object unityObject && unityObject == null);

            /// <summary>
            /// The current value, looked up through the owner's type and its base types.
            /// </summary>
            public object ReadValue()
            {
                if (OwnerGone)
                    return null;

                // Each level is searched with DeclaredOnly, so private members of base classes are
                // found too; at one level a field wins over a property of the same name.
                for (var type = Owner.GetType(); type != null; type = type.BaseType)
                {
                    FieldInfo field = type.GetField(VariableName, Flags | BindingFlags.DeclaredOnly);
                    if (field != null)
                        return field.GetValue(Owner);

                    PropertyInfo property = type.GetProperty(VariableName, Flags | BindingFlags.DeclaredOnly);
                    // Indexers need arguments, so they are skipped and the search moves on to the
                    // base type.
                    if (property != null && property.GetIndexParameters().Length == 0)
                        return property.GetValue(Owner);
                }

                return null;
            }
        }

        private readonly List<MonitoredVariable> _variables = new List<MonitoredVariable>();

        public static MonitoringManager Instance { get; } = new MonitoringManager();

        public IReadOnlyList<MonitoredVariable> Variables
        {
            get
            {
                // Pruning happens on every read; the caller gets the internal list itself, not a
                // copy.
                _variables.RemoveAll(x => x.OwnerGone);
                return _variables;
            }
        }

        public void AddMonitoredVariable(object owner, string variableName, string categoryPath, string cardPath)
        {
            if (owner == null || string.IsNullOrEmpty(variableName))
                return;

            _variables.Add(new MonitoredVariable
            {
                Owner = owner,
                VariableName = variableName,
                CategoryPath = categoryPath,
                CardPath = cardPath
            });
        }
    }
}
