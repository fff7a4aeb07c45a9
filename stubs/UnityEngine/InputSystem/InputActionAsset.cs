// Stand-in for UnityEngine.InputSystem.InputActionAsset (Unity Input System): action maps and control schemes, read from and written to .inputactions JSON, with binding overrides saved as JSON.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    public class InputActionAsset : ScriptableObject, IEnumerable<InputAction>
    {
        private readonly List<InputActionMap> _maps = new List<InputActionMap>();
        private readonly List<InputControlScheme> _controlSchemes = new List<InputControlScheme>();

        public ReadOnlyArray<InputActionMap> actionMaps => new ReadOnlyArray<InputActionMap>(_maps.ToArray());

        public ReadOnlyArray<InputControlScheme> controlSchemes => new ReadOnlyArray<InputControlScheme>(_controlSchemes.ToArray());

        /// <summary>
        /// Restricts the devices the bindings resolve on; null means all devices. PlayerInput sets it
        /// to its user's paired devices.
        /// </summary>
        public ReadOnlyArray<InputDevice>? devices { get; set; }

        /// <summary>
        /// Only bindings in this group are used (bindings without groups always are).
        /// </summary>
        public InputBinding? bindingMask { get; set; }

        /// <summary>
        /// Unlike Unity, which also takes a map id written as "{...}", this stub matches map names
        /// only, ignoring case.
        /// </summary>
        public InputActionMap FindActionMap(string mapName, bool throwIfNotFound = false)
        {
            if (mapName == null)
            {
                throw new ArgumentNullException(nameof(mapName));
            }
            foreach (var map in _maps)
            {
                if (string.Equals(map.name, mapName, StringComparison.OrdinalIgnoreCase))
                {
                    return map;
                }
            }
            if (throwIfNotFound)
            {
                throw new ArgumentException($"Cannot find action map '{mapName}' in '{this}'", nameof(mapName));
            }
            return null;
        }

        /// <summary>
        /// "Map/Action" looks in one map; a plain name looks in every map, first match wins.
        /// </summary>
        public InputAction FindAction(string actionName, bool throwIfNotFound = false)
        {
            if (actionName == null)
            {
                throw new ArgumentNullException(nameof(actionName));
            }
            // Unlike Unity, where FindAction also takes an action id written as "{...}", this stub
            // searches by name only. It first tries "Map/Action" in that map, then the whole
            // string as a plain name in every map.
            var slash = actionName.IndexOf('/');
            if (slash > 0)
            {
                var map = FindActionMap(actionName.Substring(0, slash));
                var action = map?.FindAction(actionName.Substring(slash + 1));
                if (action != null)
                {
                    return action;
                }
            }
            foreach (var map in _maps)
            {
                var action = map.FindAction(actionName);
                if (action != null)
                {
                    return action;
                }
            }
            if (throwIfNotFound)
            {
                throw new ArgumentException($"No action '{actionName}' in '{this}'", nameof(actionName));
            }
            return null;
        }

        public InputControlScheme? FindControlScheme(string name)
        {
            foreach (var scheme in _controlSchemes)
            {
                if (string.Equals(scheme.name, name, StringComparison.OrdinalIgnoreCase))
                {
                    return scheme;
                }
            }
            return null;
        }

        public IEnumerator<InputAction> GetEnumerator()
        {
            foreach (var map in _maps)
            {
                foreach (var action in map.actionList)
                {
                    yield return action;
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public override string ToString()
        {
            return string.IsNullOrEmpty(name) ? "<Unnamed InputActionAsset>" : name;
        }

        #region Overrides

        public void RemoveAllBindingOverrides()
        {
            foreach (var map in _maps)
            {
                map.RemoveAllBindingOverrides();
            }
        }

        /// <summary>
        /// {"bindings":[{"action":"Map/Action","id":"...","path":"&lt;Keyboard&gt;/k"}]} with one entry
        /// per overridden binding.
        /// </summary>
        public string SaveBindingOverridesAsJson()
        {
            return WriteOverrides(_maps);
        }

        /// <summary>
        /// Applies the overrides of a SaveBindingOverridesAsJson string, matching bindings by id.
        /// Throws on text that is not such JSON.
        /// </summary>
        public void LoadBindingOverridesFromJson(string json, bool removeExisting = true)
        {
            if (removeExisting)
            {
                RemoveAllBindingOverrides();
            }
            ReadOverrides(json, _maps);
        }

        internal static string WriteOverrides(IEnumerable<InputActionMap> maps)
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                {
                    writer.WriteStartObject();
                    writer.WriteStartArray("bindings");
                    foreach (var map in maps)
                    {
                        for (var i = 0; i < map.bindingCount; i++)
                        {
                            var binding = map.GetBinding(i);
                            if (binding.overridePath == null)
                            {
                                continue;
                            }
                            var action = map.ActionOf(binding);
                            // Unlike Unity, which also saves overridden interactions and
                            // processors for each binding, this stub writes only the override
                            // path.
                            writer.WriteStartObject();
                            writer.WriteString("action", action != null ? $"{map.name}/{action.name}" : binding.action ?? string.Empty);
                            writer.WriteString("id", binding.id.ToString());
                            writer.WriteString("path", binding.overridePath);
                            writer.WriteEndObject();
                        }
                    }
                    writer.WriteEndArray();
                    writer.WriteEndObject();
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        internal static void ReadOverrides(string json, IEnumerable<InputActionMap> maps)
        {
            if (json == null)
            {
                throw new ArgumentNullException(nameof(json));
            }
            using (var document = JsonDocument.Parse(json))
            {
                if (!document.RootElement.TryGetProperty("bindings", out var entries) || entries.ValueKind != JsonValueKind.Array)
                {
                    return;
                }
                foreach (var entry in entries.EnumerateArray())
                {
                    var id = ReadString(entry, "id");
                    if (id == null || !Guid.TryParse(id.Trim('{', '}'), out var bindingId))
                    {
                        continue;
                    }
                    foreach (var map in maps)
                    {
                        var index = map.FindBindingIndexById(bindingId);
                        if (index >= 0)
                        {
                            map.SetOverride(index, ReadString(entry, "path"));
                            break;
                        }
                    }
                }
            }
        }

        #endregion

        #region JSON of the asset

        /// <summary>
        /// The asset in Unity's .inputactions shape: {"name","maps":[{"name","id","actions":[...],
        /// "bindings":[...]}],"controlSchemes":[...]}.
        /// </summary>
        public string ToJson()
        {
            return WriteMaps(_maps, name, _controlSchemes);
        }

        public static InputActionAsset FromJson(string json)
        {
            if (json == null)
            {
                throw new ArgumentNullException(nameof(json));
            }
            var asset = CreateInstance<InputActionAsset>();
            using (var document = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
            {
                var root = document.RootElement;
                var assetName = ReadString(root, "name");
                if (!string.IsNullOrEmpty(assetName))
                {
                    asset.name = assetName;
                }

                if (root.TryGetProperty("maps", out var maps) && maps.ValueKind == JsonValueKind.Array)
                {
                    foreach (var mapElement in maps.EnumerateArray())
                    {
                        asset._maps.Add(asset.ReadMap(mapElement));
                    }
                }

                if (root.TryGetProperty("controlSchemes", out var schemes) && schemes.ValueKind == JsonValueKind.Array)
                {
                    foreach (var schemeElement in schemes.EnumerateArray())
                    {
                        var requirements = new List<InputControlScheme.DeviceRequirement>();
                        if (schemeElement.TryGetProperty("devices", out var deviceElements) && deviceElements.ValueKind == JsonValueKind.Array)
                        {
                            foreach (var deviceElement in deviceElements.EnumerateArray())
                            {
                                requirements.Add(new InputControlScheme.DeviceRequirement
                                {
                                    controlPath = ReadString(deviceElement, "devicePath"),
                                    isOptional = ReadBool(deviceElement, "isOptional")
                                });
                            }
                        }
                        asset._controlSchemes.Add(new InputControlScheme(ReadString(schemeElement, "name"), requirements, ReadString(schemeElement, "bindingGroup")));
                    }
                }
            }
            return asset;
        }

        /// <summary>
        /// A map of the asset's JSON; the asset gives no ids, so maps, actions and bindings get
        /// stable ones made from their names.
        /// </summary>
        private InputActionMap ReadMap(JsonElement mapElement)
        {
            // This stub does not read any "id" property in the JSON, unlike Unity, which keeps the
            // ids stored in an .inputactions file. Here, names alone decide the ids, so renaming a
            // map or action changes them.
            var map = new InputActionMap(ReadString(mapElement, "name")) { _asset = this };

            if (mapElement.TryGetProperty("actions", out var actions) && actions.ValueKind == JsonValueKind.Array)
            {
                foreach (var actionElement in actions.EnumerateArray())
                {
                    // Unlike Unity, which reads each action's "interactions", "processors" and
                    // "initialStateCheck" properties, this stub reads only the name, type and
                    // expected control type.
                    var action = new InputAction(
                        ReadString(actionElement, "name"),
                        ParseType(ReadString(actionElement, "type")),
                        NullIfEmpty(ReadString(actionElement, "expectedControlType")));
                    action.id = MakeId("action", $"{map.name}/{action.name}");
                    map.AttachAction(action);
                }
            }

            if (mapElement.TryGetProperty("bindings", out var bindings) && bindings.ValueKind == JsonValueKind.Array)
            {
                foreach (var bindingElement in bindings.EnumerateArray())
                {
                    map.AddBindingInternal(ReadBinding(bindingElement));
                }
            }
            return map;
        }

        private static InputBinding ReadBinding(JsonElement element)
        {
            // Unlike Unity, which reads each binding's "id", "interactions" and "processors"
            // properties, this stub reads none of them.
            return new InputBinding
            {
                name = NullIfEmpty(ReadString(element, "name")),
                path = ReadString(element, "path") ?? string.Empty,
                groups = NullIfEmpty(ReadString(element, "groups")),
                action = NullIfEmpty(ReadString(element, "action")),
                isComposite = ReadBool(element, "isComposite"),
                isPartOfComposite = ReadBool(element, "isPartOfComposite")
            };
        }

        internal static string WriteMaps(IEnumerable<InputActionMap> maps, string assetName, IEnumerable<InputControlScheme> schemes)
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                {
                    writer.WriteStartObject();
                    if (assetName != null)
                    {
                        writer.WriteString("name", assetName);
                    }
                    writer.WriteStartArray("maps");
                    foreach (var map in maps)
                    {
                        writer.WriteStartObject();
                        writer.WriteString("name", map.name ?? string.Empty);
                        writer.WriteString("id", map.id.ToString());
                        writer.WriteStartArray("actions");
                        foreach (var action in map.actionList)
                        {
                            writer.WriteStartObject();
                            writer.WriteString("name", action.name ?? string.Empty);
                            writer.WriteString("type", action.type.ToString());
                            writer.WriteString("id", action.id.ToString());
                            writer.WriteString("expectedControlType", action.expectedControlType ?? string.Empty);
                            writer.WriteBoolean("initialStateCheck", action.type != InputActionType.Button);
                            writer.WriteEndObject();
                        }
                        writer.WriteEndArray();
                        writer.WriteStartArray("bindings");
                        for (var i = 0; i < map.bindingCount; i++)
                        {
                            var binding = map.GetBinding(i);
                            writer.WriteStartObject();
                            writer.WriteString("name", binding.name ?? string.Empty);
                            writer.WriteString("id", binding.id.ToString());
                            writer.WriteString("path", binding.path ?? string.Empty);
                            writer.WriteString("groups", binding.groups ?? string.Empty);
                            writer.WriteString("action", binding.action ?? string.Empty);
                            writer.WriteBoolean("isComposite", binding.isComposite);
                            writer.WriteBoolean("isPartOfComposite", binding.isPartOfComposite);
                            writer.WriteEndObject();
                        }
                        writer.WriteEndArray();
                        writer.WriteEndObject();
                    }
                    writer.WriteEndArray();
                    if (schemes != null)
                    {
                        writer.WriteStartArray("controlSchemes");
                        foreach (var scheme in schemes)
                        {
                            writer.WriteStartObject();
                            writer.WriteString("name", scheme.name ?? string.Empty);
                            writer.WriteString("bindingGroup", scheme.bindingGroup ?? string.Empty);
                            writer.WriteStartArray("devices");
                            foreach (var requirement in scheme.deviceRequirements)
                            {
                                writer.WriteStartObject();
                                writer.WriteString("devicePath", requirement.controlPath ?? string.Empty);
                                writer.WriteBoolean("isOptional", requirement.isOptional);
                                writer.WriteEndObject();
                            }
                            writer.WriteEndArray();
                            writer.WriteEndObject();
                        }
                        writer.WriteEndArray();
                    }
                    writer.WriteEndObject();
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        private static InputActionType ParseType(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return InputActionType.Value;
            }
            return Enum.TryParse(text, true, out InputActionType type) ? type : InputActionType.Value;
        }

        private static string ReadString(JsonElement element, string property)
        {
            return element.ValueKind == JsonValueKind.Object && element.TryGetProperty(property, out var value) && value.ValueKind == JsonValueKind.String
                ? value.GetString()
                : null;
        }

        private static bool ReadBool(JsonElement element, string property)
        {
            if (element.ValueKind != JsonValueKind.Object || !element.TryGetProperty(property, out var value))
            {
                return false;
            }
            if (value.ValueKind == JsonValueKind.True)
            {
                return true;
            }
            return value.ValueKind == JsonValueKind.String && bool.TryParse(value.GetString(), out var parsed) && parsed;
        }

        private static string NullIfEmpty(string text)
        {
            return string.IsNullOrEmpty(text) ? null : text;
        }

        /// <summary>
        /// A stable id from a key, so that assets built in code get the same ids on every run and
        /// saved overrides find their bindings again.
        /// </summary>
        internal static Guid MakeId(string kind, string key)
        {
            using (var md5 = MD5.Create())
            {
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(kind + ":" + (key ?? string.Empty))));
            }
        }

        #endregion
    }
}
