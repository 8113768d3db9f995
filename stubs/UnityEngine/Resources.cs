// Stand-in for the Unity engine: Resources.Load, which reads a prefab from Resources/<path>.json
// beside the program and returns it as a template that Instantiate copies into the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// A prefab file holds an object: its "name", "active" (true when left out), "components" (each
    /// a "type" by full name and its "fields" by field name) and "children". A field that refers to
    /// an object names it by its path inside the prefab ("" for the root, "Child/Grandchild").
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<string, GameObject> templates = new Dictionary<string, GameObject>();
        private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        /// <summary>
        /// Only JSON prefabs load here, and each comes back as a GameObject template; Unity's
        /// Resources.Load also loads textures, audio and other asset kinds. Both give null when no
        /// asset lies at the path.
        /// </summary>
        public static Object Load(string path)
        {
            GameObject template;
            if (templates.TryGetValue(path, out template))
                return template;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file))
                return null;
            using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(file)))
            {
                var fieldValues = new List<(Component, JsonElement)>();
                template = Build(document.RootElement, null, fieldValues);
                foreach (var (component, values) in fieldValues)
                    foreach (JsonProperty property in values.EnumerateObject())
                        SetField(component, property.Name, property.Value, template);
            }
            templates[path] = template;
            return template;
        }

        private static GameObject Build(JsonElement data, Transform parent, List<(Component, JsonElement)> fieldValues)
        {
            var gameObject = new GameObject(data.GetProperty("name").GetString(), false);
            JsonElement element;
            if (data.TryGetProperty("active", out element))
                gameObject.SetActiveQuietly(element.GetBoolean());
            if (parent != null)
                gameObject.transform.Link(parent);
            if (data.TryGetProperty("components", out element))
                foreach (JsonElement componentData in element.EnumerateArray())
                {
                    Type type = FindType(componentData.GetProperty("type").GetString());
                    Component component = gameObject.components.FirstOrDefault(c => c.GetType() == type) ?? gameObject.AddComponent(type);
                    JsonElement values;
                    if (componentData.TryGetProperty("fields", out values))
                        fieldValues.Add((component, values));
                }
            if (data.TryGetProperty("children", out element))
                foreach (JsonElement child in element.EnumerateArray())
                    Build(child, gameObject.transform, fieldValues);
            return gameObject;
        }

        private static Type FindType(string name)
        {
            Type type;
            if (types.TryGetValue(name, out type))
                return type;
            type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);
            if (type == null)
                throw new InvalidDataException("Unknown component type " + name);
            types[name] = type;
            return type;
        }

        private static void SetField(object target, string name, JsonElement value, GameObject root)
        {
            FieldInfo field = Serialization.Field(target.GetType(), name);
            if (field == null)
                throw new InvalidDataException(target.GetType().Name + " has no serialized field " + name);
            field.SetValue(target, Convert(value, field.FieldType, field.GetValue(target), root));
        }

        private static object Convert(JsonElement value, Type type, object existing, GameObject root)
        {
            if (typeof(Object).IsAssignableFrom(type))
            {
                GameObject found = root;
                foreach (string part in value.GetString().Split('/', StringSplitOptions.RemoveEmptyEntries))
                    found = found.transform.children.Select(t => t.gameObject).First(g => g.name == part);
                return type == typeof(GameObject) ? found : (object)found.GetComponent(type);
            }
            if (type == typeof(string))
                return value.GetString();
            if (type.IsEnum)
                return Enum.Parse(type, value.GetString());
            if (type == typeof(bool))
                return value.GetBoolean();
            if (type.IsPrimitive)
                return System.Convert.ChangeType(value.GetDouble(), type);
            if (type.IsArray || typeof(IList).IsAssignableFrom(type))
            {
                Type elementType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = value.EnumerateArray().Select(v => Convert(v, elementType, null, root)).ToList();
                IList list = type.IsArray ? Array.CreateInstance(elementType, items.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < items.Count; i++)
                    if (type.IsArray)
                        list[i] = items[i];
                    else
                        list.Add(items[i]);
                return list;
            }
            object instance = existing ?? Activator.CreateInstance(type, true);
            foreach (JsonProperty property in value.EnumerateObject())
                SetField(instance, property.Name, property.Value, root);
            return instance;
        }
    }
}
