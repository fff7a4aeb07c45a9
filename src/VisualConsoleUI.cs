/*
 * Runs a debug console window driven by ToggleConsole: opening it builds one button per function
 * listed by RemoteFunctionOperator.Instance and fills a text with every variable from
 * MonitoringManager.Instance, shown as path/name: value. While open, Update rewrites that text
 * each frame. Buttons are cached by function path, so reopening adds buttons only for new paths
 * and destroys those whose path has vanished. A click calls the operator with the path and the
 * clicked button.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace VisualDebug
{
    /// <summary>
    /// The debug console window: one button per registered remote function and a text with the
    /// watched variables, refreshed while the console is open.
    /// </summary>
    public class VisualConsoleUI : MonoBehaviour
    {
        [SerializeField] private GameObject _root;
        [SerializeField] private Transform _functionsParent;
        [SerializeField] private Button _functionButtonPrefab;
        [SerializeField] private TMP_Text _monitorText;

        /// <summary>
        /// Keyed by function path, so a path listed twice gets only one button.
        /// </summary>
        private readonly Dictionary<string, Button> _buttons = new Dictionary<string, Button>();

        public bool IsOpen { get; private set; }

        public void ToggleConsole(bool enable)
        {
            IsOpen = enable;

            if (_root != null)
                _root.SetActive(enable);

            if (enable)
            {
                RefreshFunctions();
                RefreshMonitor();
            }
        }

        /// <summary>
        /// Runs every frame while open so the watched values stay current; a closed console does no
        /// work.
        /// </summary>
        private void Update()
        {
            if (IsOpen)
                RefreshMonitor();
        }

        /// <summary>
        /// Adds a button for every function that has none yet and drops buttons of functions that
        /// are gone.
        /// </summary>
        private void RefreshFunctions()
        {
            // Without a prefab the method returns before the cleanup loop, so stale buttons also
            // stay.
            if (_functionButtonPrefab == null)
                return;

            var paths = new HashSet<string>();
            foreach (RemoteFunctionOperator.RemoteFunction function in RemoteFunctionOperator.Instance.Functions)
            {
                paths.Add(function.Path);
                if (_buttons.ContainsKey(function.Path))
                    continue;

                Button button = Instantiate(_functionButtonPrefab, _functionsParent != null ? _functionsParent : transform);
                // The listener captures this local string rather than reading function.Path when
                // clicked.
                string path = function.Path;
                button.onClick.AddListener(() => RemoteFunctionOperator.Instance.Call(path, button));

                TMP_Text label = button.GetComponentInChildren<TMP_Text>();
                if (label != null)
                    label.text = path;

                _buttons.Add(path, button);
            }

            // Loops over a copy of the keys because removing from the dictionary while enumerating
            // it would throw.
            foreach (string path in new List<string>(_buttons.Keys))
            {
                if (paths.Contains(path))
                    continue;

                // Unity's null check skips a button already destroyed elsewhere; its entry is
                // still removed.
                if (_buttons[path] != null)
                    Destroy(_buttons[path].gameObject);
                _buttons.Remove(path);
            }
        }

        private void RefreshMonitor()
        {
            if (_monitorText == null)
                return;

            var text = new StringBuilder();
            foreach (MonitoringManager.MonitoredVariable variable in MonitoringManager.Instance.Variables)
            {
                text.Append(variable.CardPath).Append('/').Append(variable.VariableName).Append(": ");
                text.AppendLine(Describe(variable.ReadValue()));
            }

            _monitorText.text = text.ToString();
        }

        /// <summary>
        /// Collections are shown by their item count.
        /// </summary>
        private static string Describe(object value)
        {
            if (value == null)
                return "null";

            // A string is not an ICollection, so it prints as its text, not as a count.
            if (value is ICollection collection)
                return $"{collection.Count} items";

            return value.ToString();
        }
    }
}
