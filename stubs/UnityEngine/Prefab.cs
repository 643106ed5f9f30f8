// Prefabs as data: Resources.Load<GameObject> builds the tree from one JSON file under Resources/.
// A node is {"name", "active" (default true), "components": [...], "children": [...]}, and every node gets a
// RectTransform. A component is {"type": a type name (short for UnityEngine, UnityEngine.UI and TMPro, else the full
// name), then member: value}. A value for a member that holds an object is a node path: relative to the component's
// node ("." for that node, "a/b" below it) or from the prefab's root ("/a/b"); the member takes the node, its transform,
// or its component of the member's type. A Sprite member takes a blank sprite of the given name. A Selectable given no
// targetGraphic takes the Graphic on its own node, as the editor sets it when the component is added.
// The prefab itself is an asset: not in the scene, so its components get no messages until it is instantiated.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine.UI;

namespace UnityEngine
{
    static class Prefab
    {
        static readonly string[] Namespaces = { "UnityEngine", "UnityEngine.UI", "TMPro" };

        /// <summary>The prefab tree in the file, or null when the file holds something else.</summary>
        internal static JObject Read(string file) =>
            file.EndsWith(".json") && JToken.Parse(File.ReadAllText(file)) is JObject o && (o["components"] != null || o["children"] != null) ? o : null;

        internal static GameObject Build(JObject tree)
        {
            var members = new List<(Component, JObject)>();
            var root = Node(tree, null, members);
            foreach (var (component, json) in members)
            {
                foreach (var p in json.Properties().Where(p => p.Name != "type")) Set(component, p, root);
                if (component is Selectable s && json["targetGraphic"] == null && json["image"] == null)
                    s.targetGraphic = s.GetComponent<Graphic>();
            }
            return root;
        }

        static GameObject Node(JObject json, Transform parent, List<(Component, JObject)> members)
        {
            var go = new GameObject((string)json["name"], new RectTransform());
            if (parent == null)
            {
                go.isAsset = true;
                Engine.Roots.Remove(go);
            }
            else go.transform.SetParent(parent, false);
            go.SetActiveQuietly((bool?)json["active"] ?? true);
            foreach (JObject c in json["components"] ?? new JArray())
                members.Add((go.AddComponent(TypeOf((string)c["type"])), c));
            foreach (JObject child in json["children"] ?? new JArray()) Node(child, go.transform, members);
            return go;
        }

        static Type TypeOf(string name) =>
            AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                .FirstOrDefault(t => t.FullName == name || t.Name == name && Namespaces.Contains(t.Namespace))
            ?? throw new InvalidDataException("No component type " + name);

        static void Set(Component component, JProperty p, GameObject root)
        {
            var type = component.GetType();
            var property = type.GetProperty(p.Name);
            var field = property == null ? type.GetField(p.Name) : null;
            var memberType = property?.PropertyType ?? field?.FieldType ?? throw new InvalidDataException(type.Name + " has no member " + p.Name);
            object value;
            if (typeof(Sprite).IsAssignableFrom(memberType)) value = new Sprite { name = (string)p.Value };
            else if (typeof(Object).IsAssignableFrom(memberType))
            {
                var path = (string)p.Value;
                var node = path == "." ? component.transform
                    : path.StartsWith("/") ? root.transform.Find(path.Substring(1)) : component.transform.Find(path);
                if (node == null) throw new InvalidDataException("No node " + path + " for " + type.Name + "." + p.Name);
                value = memberType == typeof(GameObject) ? node.gameObject
                    : memberType.IsInstanceOfType(node) ? node : (object)node.GetComponent(memberType);
            }
            else value = p.Value.ToObject(memberType);
            if (property != null) property.SetValue(component, value);
            else field.SetValue(component, value);
        }
    }
}
