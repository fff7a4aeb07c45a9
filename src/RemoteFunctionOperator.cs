using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace VisualDebug
{
    /// <summary>
    /// The debug console's list of functions. Code registers a function under a path like
    /// "Functions/FreeMoney"; the console shows one button per path and calls the function with
    /// that button. A path registered again replaces the old function.
    /// </summary>
    public class RemoteFunctionOperator
    {
        public class RemoteFunction
        {
            public object Owner;
            public Action<Button> Action;
            public string Path;
        }

        private readonly List<RemoteFunction> _functions = new List<RemoteFunction>();

        public static RemoteFunctionOperator Instance { get; } = new RemoteFunctionOperator();

        public IReadOnlyList<RemoteFunction> Functions
        {
            get
            {
                RemoveDestroyedOwners();
                return _functions;
            }
        }

        public void RegisterRemoteFunction(object owner, Action<Button> action, string path)
        {
            if (action == null || string.IsNullOrEmpty(path))
                return;

            _functions.RemoveAll(x => x.Path == path);

            _functions.Add(new RemoteFunction { Owner = owner, Action = action, Path = path });
        }

        /// <summary>
        /// Calls the function registered under the path; false when there is none.
        /// </summary>
        public bool Call(string path, Button button = null)
        {
            RemoveDestroyedOwners();

            RemoteFunction function = _functions.Find(x => x.Path == path);
            if (function == null)
                return false;

            function.Action(button);
            return true;
        }

        /// <summary>
        /// Functions whose owner was a Unity object that has since been destroyed go away with it.
        /// </summary>
        private void RemoveDestroyedOwners()
        {
            _functions.RemoveAll(x => x.Owner is UnityEngine.Object unityObject && unityObject == null);
        }
    }
}
