// Stand-in for Easy Save 2 (ES2, save-data library): values by key, one file each in the data folder, as JSON.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine;

public static class ES2
{
    static readonly ES2Settings defaults = new ES2Settings();
    static readonly JsonSerializerSettings json = new JsonSerializerSettings
    {
        ContractResolver = new FieldResolver(),
        TypeNameHandling = TypeNameHandling.Auto,
        ObjectCreationHandling = ObjectCreationHandling.Replace,
        ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
        ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
    };

    public static bool initialised { get; private set; }

    static ES2() { EngineLoop.OnReset += () => initialised = false; }

    public static void Init() { initialised = true; }

    public static void Save<T>(T data, string identifier, ES2Settings settings)
    {
        // The stub writes JSON text; Easy Save 2 writes its own binary format.
        Write(identifier, settings ?? defaults, Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(data, typeof(T), json)));
    }

    public static T Load<T>(string identifier, ES2Settings settings)
    {
        return JsonConvert.DeserializeObject<T>(Read(identifier, settings ?? defaults), json);
    }

    public static List<T> LoadList<T>(string identifier, ES2Settings settings) { return Load<List<T>>(identifier, settings); }
    public static Dictionary<TKey, TValue> LoadDictionary<TKey, TValue>(string identifier, ES2Settings settings) { return Load<Dictionary<TKey, TValue>>(identifier, settings); }

    public static bool Exists(string identifier) { return Exists(identifier, defaults); }
    public static bool Exists(string identifier, ES2Settings settings)
    {
        settings = settings ?? defaults;
        return settings.saveLocation == ES2Settings.SaveLocation.PlayerPrefs ? PlayerPrefs.HasKey(PrefsKey(identifier)) : File.Exists(PathOf(identifier));
    }

    public static void Delete(string identifier) { Delete(identifier, defaults); }
    public static void Delete(string identifier, ES2Settings settings)
    {
        settings = settings ?? defaults;
        if (settings.saveLocation == ES2Settings.SaveLocation.PlayerPrefs) PlayerPrefs.DeleteKey(PrefsKey(identifier));
        else if (File.Exists(PathOf(identifier))) File.Delete(PathOf(identifier));
    }

    static void Write(string identifier, ES2Settings settings, byte[] plain)
    {
        byte[] bytes = settings.encrypt ? Encrypt(plain, settings.encryptionPassword) : plain;
        if (settings.saveLocation == ES2Settings.SaveLocation.PlayerPrefs) PlayerPrefs.SetString(PrefsKey(identifier), Convert.ToBase64String(bytes));
        else File.WriteAllBytes(PathOf(identifier), bytes);
    }

    static string Read(string identifier, ES2Settings settings)
    {
        if (!Exists(identifier, settings)) throw new FileNotFoundException("ES2: no data saved as " + identifier);
        byte[] bytes = settings.saveLocation == ES2Settings.SaveLocation.PlayerPrefs
            ? Convert.FromBase64String(PlayerPrefs.GetString(PrefsKey(identifier)))
            : File.ReadAllBytes(PathOf(identifier));
        return Encoding.UTF8.GetString(settings.encrypt ? Decrypt(bytes, settings.encryptionPassword) : bytes);
    }

    static string PrefsKey(string identifier) { return "ES2/" + identifier; }

    // The key becomes the file name in the data folder; characters a file name cannot hold are escaped.
    static string PathOf(string identifier)
    {
        if (string.IsNullOrEmpty(identifier)) throw new ArgumentException("ES2: empty identifier");
        char[] bad = Path.GetInvalidFileNameChars();
        var sb = new StringBuilder();
        foreach (char c in identifier)
            if (c == '%' || c == '/' || c == '\\' || Array.IndexOf(bad, c) >= 0) sb.Append('%').Append(((int)c).ToString("X4"));
            else sb.Append(c);
        string name = sb.ToString();
        if (name == "." || name == "..") name = name.Replace(".", "%002E");
        // The whole identifier is one file name here, so a "?tag=" suffix is not parsed; Easy Save
        // 2 uses such a suffix to keep several tagged values in one file.
        return Path.Combine(Application.persistentDataPath, name);
    }

    // AES-256-CBC; the key comes from the password by PBKDF2 with a random salt. File: salt, IV, cipher text.
    const int SaltSize = 16, Iterations = 10000;

    static byte[] Encrypt(byte[] plain, string password)
    {
        byte[] salt = RandomNumberGenerator.GetBytes(SaltSize);
        using (Aes aes = Aes.Create())
        {
            aes.Key = Rfc2898DeriveBytes.Pbkdf2(password ?? "", salt, Iterations, HashAlgorithmName.SHA256, 32);
            aes.GenerateIV();
            byte[] cipher = aes.EncryptCbc(plain, aes.IV);
            return salt.Concat(aes.IV).Concat(cipher).ToArray();
        }
    }

    static byte[] Decrypt(byte[] data, string password)
    {
        if (data.Length < SaltSize + 16) throw new CryptographicException("ES2: the data is not encrypted");
        using (Aes aes = Aes.Create())
        {
            aes.Key = Rfc2898DeriveBytes.Pbkdf2(password ?? "", data.AsSpan(0, SaltSize), Iterations, HashAlgorithmName.SHA256, 32);
            return aes.DecryptCbc(data.AsSpan(SaltSize + 16), data.AsSpan(SaltSize, 16));
        }
    }

    // Saves public fields, [SerializeField] private ones and public get/set auto-properties (by their backing
    // field, so no getter with side effects runs); not static, readonly, [NonSerialized], delegates or engine objects.
    // An object (not a text or collection) in a private [SerializeField] field is not written with its holder: it is
    // the holder's cache of values the game saves under keys of their own and loads when the field is empty.
    sealed class FieldResolver : DefaultContractResolver
    {
        /// <summary>
        /// Any type is saved here by reflection over its fields; Easy Save 2 saves only the types
        /// it supports or has an ES2Type written for.
        /// </summary>
        protected override List<MemberInfo> GetSerializableMembers(Type type)
        {
            var list = new List<MemberInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0 || typeof(Delegate).IsAssignableFrom(f.FieldType) || typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType)) continue;
                    bool serializeField = f.GetCustomAttribute<SerializeField>() != null;
                    if (serializeField && !f.IsPublic && f.FieldType.IsClass && f.FieldType != typeof(string) && !typeof(System.Collections.IEnumerable).IsAssignableFrom(f.FieldType)) continue;
                    if (f.IsPublic || serializeField || AutoProperty(f) != null) list.Add(f);
                }
            return list;
        }

        static PropertyInfo AutoProperty(FieldInfo f)
        {
            if (!f.Name.StartsWith("<") || !f.Name.EndsWith(">k__BackingField")) return null;
            PropertyInfo p = f.DeclaringType.GetProperty(f.Name.Substring(1, f.Name.Length - 17), BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
            return p != null && p.GetGetMethod() != null && p.GetSetMethod() != null ? p : null;
        }

        // A private field hidden by a same-named field of a subclass is kept under "Type.name".
        protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
        {
            var props = new List<JsonProperty>();
            var seen = new HashSet<string>();
            foreach (MemberInfo m in GetSerializableMembers(type))
            {
                JsonProperty p = CreateProperty(m, memberSerialization);
                p.Readable = p.Writable = true;
                PropertyInfo auto = AutoProperty((FieldInfo)m);
                if (auto != null) p.PropertyName = auto.Name;
                if (!seen.Add(p.PropertyName)) { p.PropertyName = m.DeclaringType.Name + "." + p.PropertyName; seen.Add(p.PropertyName); }
                props.Add(p);
            }
            return props;
        }
    }
}
