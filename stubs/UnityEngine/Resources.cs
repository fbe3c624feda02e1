// Stand-in for Unity's Resources: data (.xml as TextAsset), prefabs (.prefab files) and sounds (.wav as AudioClip),
// read from the Resources folder beside the game's assembly. A .prefab file is XML: a <GameObject name= [active=]
// [tag=] [layer=] [position=] [rotation=] [scale=]> holds one element per component, named after its class, whose
// attributes set the component's fields, and its child <GameObject>s.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace UnityEngine
{
    /// <summary>
    /// Only bytes is offered in this stub; Unity's TextAsset also gives the contents as text.
    /// </summary>
    public class TextAsset : Object
    {
        public byte[] bytes { get; internal set; }
    }

    /// <summary>
    /// Only length is kept here, unlike Unity's AudioClip, which also reports samples, channels and
    /// frequency.
    /// </summary>
    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        internal static string Root
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        // Assets are loaded once and kept; a missing file gives null.
        public static Object Load(string path, Type type)
        {
            string key = type.Name + ":" + path;
            Object asset;
            if (loaded.TryGetValue(key, out asset))
                return asset;
            string file = Path.Combine(Root, path);
            // Only TextAsset from .xml, AudioClip from .wav and GameObject from .prefab are found
            // here; any other requested type, Object included, gives null, whereas Unity loads any
            // asset type stored under Resources.
            if (type == typeof(TextAsset) && File.Exists(file + ".xml"))
                asset = new TextAsset { bytes = File.ReadAllBytes(file + ".xml") };
            else if (type == typeof(AudioClip) && File.Exists(file + ".wav"))
                asset = ReadWave(file + ".wav");
            else if (type == typeof(GameObject) && File.Exists(file + ".prefab"))
                asset = PrefabLoader.Build(path, true);
            if (asset == null)
                return null;
            asset.name = Path.GetFileName(path);
            loaded[key] = asset;
            return asset;
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            // The asset is loaded at once and the request comes back already done with progress 1,
            // whereas Unity's LoadAsync finishes over later frames.
            return new ResourceRequest { asset = Load<T>(path), isDone = true, progress = 1f };
        }

        // The clip's length is its data size over the byte rate given in the RIFF header.
        static AudioClip ReadWave(string file)
        {
            byte[] data = File.ReadAllBytes(file);
            // Byte rate and data size are read at fixed offsets 28 and 40, so the length fits only
            // a WAV whose data chunk directly follows a 44-byte header; Unity reads the file's
            // real chunk layout.
            int byteRate = BitConverter.ToInt32(data, 28);
            int dataSize = BitConverter.ToInt32(data, 40);
            return new AudioClip { length = byteRate > 0 ? (float)dataSize / byteRate : 0f };
        }
    }

    // Builds a GameObject hierarchy from a .prefab file: all objects and components first, then every field,
    // so references anywhere in the file resolve before any Awake runs.
    static class PrefabLoader
    {
        static readonly Dictionary<string, Type> componentTypes = new Dictionary<string, Type>();

        internal static GameObject Build(string path, bool asAsset)
        {
            var doc = new XmlDocument();
            doc.Load(Path.Combine(Resources.Root, path + ".prefab"));
            var fieldsToSet = new List<KeyValuePair<XmlElement, Component>>();
            GameObject root = BuildObject(doc.DocumentElement, null, fieldsToSet);
            root.assetPath = path;
            foreach (var pair in fieldsToSet)
                SetFields(pair.Value, pair.Key, root);
            return root;
        }

        static GameObject BuildObject(XmlElement element, Transform parent, List<KeyValuePair<XmlElement, Component>> fieldsToSet)
        {
            var go = new GameObject(element.GetAttribute("name"), false);
            if (element.GetAttribute("active") == "false")
                go.SetActive(false);
            if (element.HasAttribute("tag"))
                go.tag = element.GetAttribute("tag");
            if (element.HasAttribute("layer"))
                go.layer = LayerMask.NameToLayer(element.GetAttribute("layer"));
            if (parent != null)
                go.transform.SetParent(parent, false);
            if (element.HasAttribute("position"))
                go.transform.localPosition = (Vector3)Convert(element.GetAttribute("position"), typeof(Vector3), null);
            if (element.HasAttribute("rotation"))
                go.transform.localEulerAngles = (Vector3)Convert(element.GetAttribute("rotation"), typeof(Vector3), null);
            if (element.HasAttribute("scale"))
                go.transform.localScale = (Vector3)Convert(element.GetAttribute("scale"), typeof(Vector3), null);
            foreach (XmlElement child in element.ChildNodes.OfType<XmlElement>())
            {
                if (child.Name == "GameObject")
                    BuildObject(child, go.transform, fieldsToSet);
                else
                    fieldsToSet.Add(new KeyValuePair<XmlElement, Component>(child, go.AddRaw(ComponentType(child.Name))));
            }
            return go;
        }

        static Type ComponentType(string name)
        {
            Type type;
            if (!componentTypes.TryGetValue(name, out type))
            {
                type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                    .FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
                if (type == null)
                    throw new InvalidDataException("Unknown component in prefab: " + name);
                componentTypes[name] = type;
            }
            return type;
        }

        // Attributes set public fields or settable properties; child elements fill [Serializable] item arrays.
        static void SetFields(object target, XmlElement element, GameObject root)
        {
            foreach (XmlAttribute attribute in element.Attributes)
                SetMember(target, attribute.Name, member => Convert(attribute.Value, member, root));
            foreach (XmlElement list in element.ChildNodes.OfType<XmlElement>())
            {
                SetMember(target, list.Name, type =>
                {
                    Type itemType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                    var items = list.ChildNodes.OfType<XmlElement>().Select(itemElement =>
                    {
                        object item = Activator.CreateInstance(itemType);
                        SetFields(item, itemElement, root);
                        return item;
                    }).ToList();
                    return MakeList(type, itemType, items);
                });
            }
        }

        static void SetMember(object target, string name, Func<Type, object> valueOfType)
        {
            FieldInfo field = target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public);
            if (field != null)
            {
                field.SetValue(target, valueOfType(field.FieldType));
                return;
            }
            PropertyInfo property = target.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
            if (property == null || !property.CanWrite)
                throw new InvalidDataException("No field " + name + " on " + target.GetType().Name);
            property.SetValue(target, valueOfType(property.PropertyType));
        }

        static object MakeList(Type type, Type itemType, IList items)
        {
            if (type.IsArray)
            {
                Array array = Array.CreateInstance(itemType, items.Count);
                items.CopyTo(array, 0);
                return array;
            }
            var list = (IList)Activator.CreateInstance(type);
            foreach (var item in items)
                list.Add(item);
            return list;
        }

        static float[] Numbers(string text)
        {
            return text.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
        }

        static object Convert(string text, Type type, GameObject root)
        {
            if (type == typeof(string))
                return text;
            if (type.IsEnum)
                return Enum.Parse(type, text);
            if (type.IsPrimitive)
                return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Vector4) || type == typeof(Color))
            {
                float[] n = Numbers(text).Concat(new float[4]).ToArray();
                if (type == typeof(Vector2))
                    return new Vector2(n[0], n[1]);
                if (type == typeof(Vector3))
                    return new Vector3(n[0], n[1], n[2]);
                if (type == typeof(Vector4))
                    return new Vector4(n[0], n[1], n[2], n[3]);
                return new Color(n[0], n[1], n[2], n[3]);
            }
            if (type == typeof(List<EventDelegate>))
                return text.Split(';').Select(s => Event(s, root)).ToList();
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type itemType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = text.Split(';').Select(s => Convert(s, itemType, root)).ToList();
                var typed = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(itemType));
                items.ForEach(item => typed.Add(item));
                return MakeList(type, itemType, typed);
            }
            return Reference(text, type, root);
        }

        // "@Prefabs/..." or "@Sounds/..." loads an asset; any other text is a path inside the prefab.
        static object Reference(string text, Type type, GameObject root)
        {
            GameObject go;
            if (text.StartsWith("@"))
            {
                if (type == typeof(AudioClip))
                    return Resources.Load<AudioClip>(text.Substring(1));
                go = Resources.Load<GameObject>(text.Substring(1));
            }
            else
            {
                Transform t = text == "." ? root.transform : root.transform.Find(text);
                if (t == null)
                    throw new InvalidDataException("No object " + text + " in prefab " + root.name);
                go = t.gameObject;
            }
            if (type == typeof(GameObject))
                return go;
            return go.GetComponent(type);
        }

        // "path:Method" or "path:Method(argPath)": the first component at path that has the method.
        static EventDelegate Event(string text, GameObject root)
        {
            string[] parts = text.Split(new[] { ':' }, 2);
            string methodName = parts[1], argPath = null;
            int open = methodName.IndexOf('(');
            if (open >= 0)
            {
                argPath = methodName.Substring(open + 1, methodName.Length - open - 2);
                methodName = methodName.Substring(0, open);
            }
            var holder = (GameObject)Reference(parts[0], typeof(GameObject), root);
            foreach (var comp in holder.components.OfType<MonoBehaviour>())
            {
                MethodInfo method = Lifecycle.Find(comp.GetType(), methodName, argPath != null);
                if (method == null)
                    continue;
                object[] args = argPath == null ? null : new[] { Reference(argPath, method.GetParameters()[0].ParameterType, root) };
                MonoBehaviour target = comp;
                return new EventDelegate(() => method.Invoke(target, args));
            }
            throw new InvalidDataException("No method " + methodName + " at " + parts[0] + " in prefab " + root.name);
        }
    }
}
